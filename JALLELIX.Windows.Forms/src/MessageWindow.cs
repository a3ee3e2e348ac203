using System;
using System.Text;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Proporciona diferentes métodos para mostrar mensajes al usuario en forma localizada.
	/// </summary>
	public static class MessageWindow
	{
		private static IResourceService Resources
		{
			get
			{
				return ServiceContainer.Get<IResourceService>();
			}
		}
		/// <summary>
		/// Muestra un mensaje, obtenido de las llaves de recursos solicitadas, en una caja de mensajes con los colores determinados.
		/// </summary>
		/// <param name="owner">Objeto <b>IWin32Window</b> empleado como contenedor del mensaje</param>
		/// <param name="prefix">Prefijo de las llaves de recurso a solicitar</param>
		/// <param name="text">Cuerpo del mensaje</param>
		/// <param name="title">Título del mensaje</param>
		/// <param name="buttons">Constante <b>MessageBoxButtons</b> que especifica los botones presentes en la caja de mensajes</param>
		/// <param name="icon">Constante <b>MessageBoxIcon</b> que especifica el icono que se mostrará en la caja de mensajes</param>
		/// <returns></returns>
		public static DialogResult ShowLocalized(IWin32Window owner, string prefix, string text, string title,
			MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			// Text and title are both looked up under the same prefix. For example, prefix
			// "Error_" with "Save" and "Title" reads the keys for those two names under "Error_".
			return MessageBox.Show(owner, Resources.GetString(prefix, text), Resources.GetString(prefix, title), buttons, icon);
		}
		/// <summary>
		/// Muestra un mensaje, obtenido de las llaves de recursos solicitadas, en una caja de mensajes con los colores determinados.
		/// </summary>
		/// <param name="owner">Objeto <b>IWin32Window</b> empleado como contenedor del mensaje</param>
		/// <param name="prefix">Prefijo de las llaves de recurso a solicitar</param>
		/// <param name="text">Cuerpo del mensaje</param>
		/// <param name="additionalText">Texto adicional que será agregado con base a qué contiene salto de línea el título.</param>
		/// <param name="title">Título del mensaje</param>
		/// <param name="buttons">Constante <b>MessageBoxButtons</b> que especifica los botones presentes en la caja de mensajes</param>
		/// <param name="icon">Constante <b>MessageBoxIcon</b> que especifica el icono que se mostrará en la caja de mensajes</param>
		/// <returns></returns>
		public static DialogResult ShowLocalized(IWin32Window owner, string prefix, string text, string additionalText,
			string title, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			// additionalText is appended unlocalized, after a line break.
			return MessageBox.Show(owner, Resources.GetString(prefix, text) + Environment.NewLine + additionalText,
				Resources.GetString(prefix, title), buttons, icon);
		}
		/// <summary>
		/// Muestra una caja de mensajes solicitando la confirmación de eliminación de varios elementos.
		/// </summary>
		/// <param name="owner">Objeto <b>IWin32Window</b> empleado como contenedor del mensaje</param>
		/// <param name="names">Lista de los elementos que se desean eliminar</param>
		/// <returns>Una de las constantes <b>DialogResult</b> que identifica al botón seleccionado por el usuario</returns>
		public static DialogResult ConfirmDelete(IWin32Window owner, string[] names)
		{
			if (names == null)
			{
				throw new ArgumentNullException("names");
			}
			// Several names are joined with commas, with no spaces, into a single {0} placeholder
			// of the "DeleteItems" template.
			if (names.Length > 1)
			{
				string message = String.Format(Resources.CurrentCulture,
					Resources.GetString("Confirm_", "DeleteItems"), String.Join(",", names));
				return MessageBox.Show(owner, message, Resources.GetString("Title_", "Delete"),
					MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			}
			else if (names.Length == 1)
			{
				// One name uses the singular "DeleteItem" message instead.
				return ConfirmDelete(owner, names[0]);
			}
			// An empty array shows no dialog and returns None, so callers must not treat anything
			// other than No as consent.
			return DialogResult.None;
		}

		/// <summary>
		/// Muestra una caja de mensajes solicitando la confirmación de eliminación uno o mas elementos seleccionados.
		/// </summary>
		/// <param name="owner">Objeto <b>IWin32Window</b> empleado como contenedor del mensaje</param>
		/// <returns>Una de las constantes <b>DialogResult</b> que identifica al botón seleccionado por el usuario</returns>
		public static DialogResult ConfirmDelete(IWin32Window owner, string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			// The "DeleteItem" template is formatted in the resource service culture, with the
			// name as {0}.
			string message = String.Format(Resources.CurrentCulture,
				Resources.GetString("Confirm_", "DeleteItem"), name);
			return MessageBox.Show(owner, message, Resources.GetString("Title_", "Delete"),
				MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
		}

		/// <summary>
		/// Muestra una caja de mensajes solicitando la confirmación de eliminación uno o mas elementos seleccionados.
		/// </summary>
		/// <returns>Una de las constantes <b>DialogResult</b> que identifica al botón seleccionado por el usuario</returns>
		public static DialogResult ConfirmDelete(IWin32Window owner)
		{
			return MessageBox.Show(owner, Resources.GetString("Confirm_", "DeleteSelectedItems"), Resources.GetString("Title_", "Delete"),
				MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
		}
	}
}
