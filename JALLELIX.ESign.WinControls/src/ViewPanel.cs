#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

#endregion

namespace JALLELIX.ESign.WinControls
{
	/// <summary>
	/// Panel that shows the content of a file: through the content handler the service picks for
	/// the file's extension, as text when the content is text, and otherwise the name of the file
	/// drawn in TextColor.
	/// </summary>
	public class ViewPanel : BorderPanel
	{
		#region Private Fields

		private Color textColor = Color.LightGray;
		private IFileContentHandler handler;
		private TextBox textView;
		private string caption;

		#endregion

		#region Public Properties

		/// <summary>
		/// The colour of the name drawn when the content cannot be shown.
		/// </summary>
		public Color TextColor
		{
			get { return textColor; }
			set
			{
				textColor = value;
				Invalidate();
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Shows the content of a file.
		/// </summary>
		/// <param name="name">The name of the file; its extension picks the content handler.</param>
		/// <param name="content">The content of the file.</param>
		public void Load(string name, byte[] content)
		{
			Clear();

			Control control = Service.GetContentHandler(Path.GetExtension(name));
			handler = control as IFileContentHandler;
			if (handler != null)
			{
				Controls.Add(control);
				handler.LoadFile(name, content);
			}
			else if (IsText(content))
			{
				textView = new TextBox();
				textView.Multiline = true;
				textView.ReadOnly = true;
				textView.ScrollBars = ScrollBars.Both;
				textView.WordWrap = false;
				textView.BorderStyle = BorderStyle.None;
				textView.BackColor = BackColor;
				textView.Font = Control.DefaultFont;
				textView.Dock = DockStyle.Fill;
				using (StreamReader reader = new StreamReader(new MemoryStream(content), Encoding.Default, true))
				{
					textView.Text = reader.ReadToEnd();
				}
				Controls.Add(textView);
			}
			else
			{
				caption = name;
			}
			Invalidate();
		}

		/// <summary>
		/// Closes the content shown.
		/// </summary>
		public void Clear()
		{
			if (handler != null)
			{
				handler.CloseFile();
				Controls.Remove((Control)handler);
				handler = null;
			}
			if (textView != null)
			{
				Controls.Remove(textView);
				textView.Dispose();
				textView = null;
			}
			caption = null;
			Invalidate();
		}

		#endregion

		#region Protected Methods

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (!string.IsNullOrEmpty(caption))
			{
				using (StringFormat format = new StringFormat())
				using (Brush brush = new SolidBrush(textColor))
				{
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Center;
					e.Graphics.DrawString(caption, Font, brush, ClientRectangle, format);
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Content without NUL characters in its first 8000 bytes is taken as text.
		/// </summary>
		private static bool IsText(byte[] content)
		{
			if (content == null)
			{
				return false;
			}
			int length = Math.Min(content.Length, 8000);
			for (int i = 0; i < length; i++)
			{
				if (content[i] == 0)
				{
					return false;
				}
			}
			return true;
		}

		private static Service Service
		{
			get { return JALLELIX.ServiceContainer.Get<Service>(); }
		}

		#endregion
	}
}
