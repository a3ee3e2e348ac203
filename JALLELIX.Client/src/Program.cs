using System;
using System.Windows.Forms;
using JALLELIX.ESign.WinControls;

namespace JALLELIX.Client
{
	/// <summary>
	/// The JALLELIX shell: registers the services the libraries only look up and shows the main
	/// window around the hosted client service.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Starts the shell. The command line is left to the hosted controls (FileViewer reads
		/// -open, -sign and -moniker itself).
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// Both are internal with private constructors; ResourceService reads the resources
			// section of this program's configuration.
			ServiceContainer.Add(Create("JALLELIX.ResourceService, JALLELIX"));
			ServiceContainer.Add(Create("JALLELIX.Windows.Forms.IconService, JALLELIX.Windows.Forms"));

			// ESign's client service; its controls find it again through ServiceContainer.
			Service service = new Service();
			ServiceContainer.Add(service);

			using (MainForm form = new MainForm(service))
			{
				ServiceContainer.Add(form);
				Application.Run(form);
			}
		}

		/// <summary>
		/// Creates a service by its type name through its private constructor.
		/// </summary>
		private static IService Create(string typeName)
		{
			return (IService)Activator.CreateInstance(Type.GetType(typeName, true), true);
		}
	}
}
