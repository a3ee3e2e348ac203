#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using JALLELIX.Windows.Forms;

#endregion

namespace JALLELIX.ESign.WinControls
{
	public class AboutDialog : FormBase
	{
		#region Private Fields

		private IContainer components;
		private PictureBox aboutPicture;
		private Button btn_Ok;
		private Label lbl_Copyright;
		private Label lbl_Version;
		private Label lbl_Warning;

		#endregion

		#region Public Constructors

		public AboutDialog()
		{
			InitializeComponent();

			#region Content Area

			// When Resources is null, the labels keep whatever text InitializeComponent and the
			// localization component gave them.
			if (Resources != null)
			{
				aboutPicture.Image = (Image) Resources.GetObject("aboutlogo");

				AssemblyName currentAssemblyName = Assembly.GetExecutingAssembly().GetName();
				// The resource text is used as a format string: its first placeholder receives
				// DateTime.Today.Year, so the shown year follows the system clock.
				lbl_Copyright.Text = String.Format(Resources.GetString("Label_AboutCopyright"), DateTime.Today.Year);
				lbl_Version.Text = String.Format(Resources.GetString("Label_AboutVersion"), currentAssemblyName.Version);
			}

			#endregion
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Executes the Dispose operation.
		/// </summary>
		///
		/// <param name="disposing">
		/// true to release both managed and unmanaged resources; false to release
		///   only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Designer Code

		/// <summary>
		/// btn_Ok is both AcceptButton and CancelButton and has DialogResult.Cancel, so Enter, Esc
		/// and a click all close the dialog with the same result.
		/// </summary>
		private void InitializeComponent()
		{
			aboutPicture = new PictureBox();
			btn_Ok = new Button();
			lbl_Copyright = new Label();
			lbl_Version = new Label();
			lbl_Warning = new Label();
			((ISupportInitialize) localization).BeginInit();
			((ISupportInitialize) commands).BeginInit();
			((ISupportInitialize) aboutPicture).BeginInit();
			SuspendLayout();
			//
			// aboutPicture
			//
			aboutPicture.Location = new Point(0, -1);
			aboutPicture.Name = "aboutPicture";
			aboutPicture.Size = new Size(438, 84);
			aboutPicture.TabIndex = 0;
			aboutPicture.TabStop = false;
			//
			// btn_Ok
			//
			commands.SetCommand(btn_Ok, (string) null);
			btn_Ok.DialogResult = DialogResult.Cancel;
			btn_Ok.Location = new Point(351, 276);
			btn_Ok.Name = "btn_Ok";
			localization.SetResourceKey(btn_Ok, "Button_OK");
			btn_Ok.Size = new Size(75, 23);
			btn_Ok.TabIndex = 1;
			btn_Ok.Text = "OK";
			btn_Ok.UseVisualStyleBackColor = true;
			//
			// lbl_Copyright
			//
			lbl_Copyright.Location = new Point(12, 103);
			lbl_Copyright.Name = "lbl_Copyright";
			localization.SetResourceKey(lbl_Copyright, "Label_AboutCopyright");
			lbl_Copyright.Size = new Size(414, 21);
			lbl_Copyright.TabIndex = 2;
			//
			// lbl_Version
			//
			lbl_Version.Location = new Point(12, 133);
			lbl_Version.Name = "lbl_Version";
			localization.SetResourceKey(lbl_Version, "Label_AboutVersion");
			lbl_Version.Size = new Size(414, 23);
			lbl_Version.TabIndex = 3;
			//
			// lbl_Warning
			//
			lbl_Warning.Location = new Point(12, 168);
			lbl_Warning.Name = "lbl_Warning";
			localization.SetResourceKey(lbl_Warning, "Label_AboutWarning");
			lbl_Warning.Size = new Size(414, 94);
			lbl_Warning.TabIndex = 4;
			//
			// AboutDialog
			//
			AcceptButton = btn_Ok;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btn_Ok;
			ClientSize = new Size(438, 311);
			Controls.Add(lbl_Warning);
			Controls.Add(lbl_Version);
			Controls.Add(lbl_Copyright);
			Controls.Add(btn_Ok);
			Controls.Add(aboutPicture);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			HelpButton = true;
			IconResourceKey = "about";
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "AboutDialog";
			localization.SetResourceKey(this, "Caption_About");
			StartPosition = FormStartPosition.CenterScreen;
			Text = "About";
			((ISupportInitialize) localization).EndInit();
			((ISupportInitialize) commands).EndInit();
			((ISupportInitialize) aboutPicture).EndInit();
			ResumeLayout(false);
		}

		#endregion
	}
}
