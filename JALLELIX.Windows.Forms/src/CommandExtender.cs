/*
 * Adds Command and BindingsProvider properties to buttons in the designer. Each button is tied to
 * the binding found by its command name in its provider's CommandBindings. EndInit hooks the Click
 * event of every button that has a command, and a click raises that binding's Execute. On every
 * Application.Idle, each binding's QueryState is raised, and its CanExecute result sets the
 * button's Enabled state.
 */
namespace JALLELIX.Windows.Forms {
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using JALLELIX.Windows.Forms.Commands;

	[ProvideProperty("Command", typeof(ButtonBase))]
	[ProvideProperty("BindingsProvider", typeof(ButtonBase))]
	public sealed class CommandExtender : Component, IExtenderProvider, ISupportInitialize {
		Dictionary<ButtonBase, string> commandKeys;
		Dictionary<ButtonBase, ICommandBindingsProvider> commandBindings;
		EventHandler executeHandler;

		public CommandExtender() {
			this.commandKeys = new Dictionary<ButtonBase, string>();
			this.commandBindings = new Dictionary<ButtonBase, ICommandBindingsProvider>();

			// Application.Idle is a static event, so the handler must be removed in Dispose, or
			// the event keeps this component reachable.
			Application.Idle += new EventHandler(this.UpdateHandler);
			this.executeHandler = new EventHandler(this.ClickHandler);
		}

		protected override void Dispose(bool disposing) {
			Application.Idle -= new EventHandler(this.UpdateHandler);
		}

		#region IExtenderProvider Members

		public bool CanExtend(object extendee) {
			return true;
		}

		#endregion

		#region Properties

		bool ShouldSerializeCommand(ButtonBase control) {
			string commandKey = null;
			commandKeys.TryGetValue(control, out commandKey);
			// Tells the designer to write the property only when a command is set.
			return !String.IsNullOrEmpty(commandKey);
		}

		void ResetCommand(ButtonBase button) {
			if (button == null) throw new ArgumentNullException("button");

			commandKeys.Remove(button);
		}
		
		public void SetCommand(ButtonBase button, string value) {
			if (button == null) throw new ArgumentNullException("button");

			// A null or empty value removes the button, so it no longer has its Enabled state
			// updated on idle.
			if (!String.IsNullOrEmpty(value)) {
				this.commandKeys[button] = value;
			}
			else {
				this.commandKeys.Remove(button);
			}
		}

		[DefaultValue("")]
		[Category("Behavior")]
		[Description("Command to be executed when button is clicked.")]
		public string GetCommand(ButtonBase button) {
			if (button == null) throw new ArgumentNullException("button");

			string command = null;
			this.commandKeys.TryGetValue(button, out command);
			return command;
		}


		public void SetBindingsProvider(ButtonBase button, ICommandBindingsProvider provider) {
			if (button == null) throw new ArgumentNullException("button");

			if (provider != null) {
				this.commandBindings[button] = provider;
			}
			else {
				this.commandBindings.Remove(button);
			}
		}

		void ResetBindingsProvider(ButtonBase button) {
			this.commandBindings.Remove(button);
		}

		[DefaultValue(null)]
		[Category("Behavior")]
		[Description("Command to be executed when button is clicked.")]
		public ICommandBindingsProvider GetBindingsProvider(ButtonBase button) {
			if (button == null) throw new ArgumentNullException("button");

			ICommandBindingsProvider provider = null;
			this.commandBindings.TryGetValue(button, out provider);
			return provider;
		}

		#endregion

		#region Methods

		CommandBinding GetBinding(ButtonBase button, string command) {
			ICommandBindingsProvider provider = null;
			// Returns null when the button has no provider or the provider has no binding for the
			// command name.
			if (this.commandBindings.TryGetValue(button, out provider) && provider != null) {
				CommandBinding binding = null;
				provider.CommandBindings.TryGetValue(command, out binding);
				return binding;
			}
			return null;
		}
		
		void ClickHandler(object sender, EventArgs e) {
			ButtonBase button = sender as ButtonBase;
			if (button != null) {
				string command = this.commandKeys[button];
				CommandBinding binding = this.GetBinding(button, command);
				ExecuteEventArgs args = new ExecuteEventArgs(command, null);
				binding.RaiseExecute(args);
			}
		}

		void UpdateHandler(object sender, EventArgs e) {
			foreach (KeyValuePair<ButtonBase, string> pair in this.commandKeys) {
				CommandBinding binding = GetBinding(pair.Key, pair.Value);
				// Buttons whose binding cannot be found keep their current Enabled state, which
				// EndInit set to false.
				if (binding != null) {
					QueryStateEventArgs args = new QueryStateEventArgs(pair.Value, null);
					binding.RaiseQueryState(args);
					pair.Key.Enabled = args.CanExecute;
				}
			}
		}

		#endregion

		#region ISupportInitialize Members

		void ISupportInitialize.BeginInit() {
		}

		void ISupportInitialize.EndInit() {
			foreach (KeyValuePair<ButtonBase, string> pair in this.commandKeys) {
				if (pair.Key != null && !String.IsNullOrEmpty(pair.Value)) {
					// Removing the handler before adding it keeps a second EndInit from attaching
					// it twice.
					pair.Key.Click -= this.executeHandler;
					// Buttons start disabled until the next idle pass asks their binding whether
					// the command can run.
					pair.Key.Enabled = false;
					pair.Key.Click += this.executeHandler;
				}
			}
		}

		#endregion
	}
}
