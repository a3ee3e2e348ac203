using System;
using System.Drawing;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Client
{
	/// <summary>
	/// The shell's main window: a command bar filled from the hosted service's band items, and
	/// the band item controls the service loads docked below it.
	/// </summary>
	public class MainForm : FormBase, ICommandBindingsProvider, IBandManagerService
	{
		private IClientService service;
		private bool loading;

		/// <summary>
		/// Initializes a new instance of the <see cref="MainForm"/> class.
		/// </summary>
		/// <param name="service">The hosted client service.</param>
		public MainForm(IClientService service)
		{
			this.service = service;

			this.Text = Resources.GetString("Caption_Client");
			this.ClientSize = new Size(800, 600);
			this.StartPosition = FormStartPosition.CenterScreen;

			CommandBar commandBar = new CommandBar();
			commandBar.Dock = DockStyle.Top;
			this.Controls.Add(commandBar);
			CommandBarItem.PopulateToolStrip(commandBar, false, service.BandItems, this);
		}

		/// <summary>
		/// Runs the service's load command once the window is shown.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			this.CommandManager.ExecuteCommand(new ExecuteEventArgs("ESign.Load", null));
		}

		/// <summary>
		/// Gets the bindings of the hosted service (Load, Help, CheckUpdates, About).
		/// </summary>
		public CommandBindingCollection CommandBindings
		{
			get { return this.service.CommandBindings; }
		}

		/// <summary>
		/// Creates the control of the given type, docks it below the command bar and gives it the
		/// focus, so that its command bindings take part in routing.
		/// </summary>
		public Control LoadBandItem(string text, string type)
		{
			Control control = (Control)Activator.CreateInstance(Type.GetType(type, true));
			control.Name = text;
			control.Dock = DockStyle.Fill;
			loading = true;
			this.Controls.Add(control);
			loading = false;
			control.BringToFront();
			this.ActiveControl = control;
			return control;
		}

		/// <summary>
		/// An update accepted while the control loads (autoCheckUpdates) ends the program: the
		/// window closes once the control has loaded, from the message loop (closed during the
		/// load, Mono loaded the control a second time and its loop did not end).
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (loading && e.CloseReason == CloseReason.ApplicationExitCall)
			{
				e.Cancel = true;
				this.BeginInvoke(new MethodInvoker(Application.Exit));
			}
			base.OnFormClosing(e);
		}
	}
}
