using System.Windows.Forms;

namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Provides an implementation of <see cref="IHierarchyProvider"/> for the Microsoft
	/// Windows Forms support.
	/// </summary>	
	internal class WindowsFormsHierarchyProvider : IHierarchyProvider
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsFormsHierarchyProvider"/> class.
        /// </summary>
        /// <param name="root">The root <see cref="Control"/>.</param>
		public WindowsFormsHierarchyProvider(Control root)
		{
			this.root = root;
		}

        /// <summary>
        /// Gets the root <see cref="Control"/>.
        /// </summary>
        public Control Root
        {
			get
            {
				return this.root;
			}
		}

        #region IHierarchyProvider Members
        /// <summary>
        /// Collects the bindings.
        /// </summary>
        /// <param name="addBinding">The adding binding handler.</param>
        public void CollectBindings(AddBindingHandler addBinding)
        {
            // Collect hierarchy of current active controls.
			Control current = this.root;
			// The first pass walks down from the root through each container's ActiveControl and
			// collects bindings at every level.
			while(current != null)
			{
				// Collect interface.
				ICommandBindingsProvider bindingsProvider = current as ICommandBindingsProvider;
				if(bindingsProvider != null)
				{
					foreach(CommandBinding binding in bindingsProvider.CommandBindings)
					{
						addBinding(binding, true);
					}
				}
				// get the active control within the container
				ContainerControl container = current as ContainerControl;
				if(container != null)
				{
					current = container.ActiveControl;
					continue;
				}
                // A context menu is not a ContainerControl, so routing jumps to the control that
                // owns the menu and continues from there.
                ContextMenu contextMenu = current as ContextMenu;
                if (contextMenu != null)
                {
                    current = contextMenu.OwnerControl;
                    continue;
                }
				// get the provider and ask for the link command
				IHierarchyProvider command = current as IHierarchyProvider;
				if(command != null)
				{
					// A non-container provider adds its own bindings, and the downward walk stops
					// at it.
					command.CollectBindings(addBinding);
				}
				break;
			}
			
			// Continue with hierarchy of bindings provider.
			while(current != null)
			{
				ICommandBindingsProvider bindingsProvider = current as ICommandBindingsProvider;
				if(bindingsProvider != null)
				{
					foreach(CommandBinding search in bindingsProvider.CommandBindings)
					{                        
						// Every binding is reported with last set to true.
						addBinding(search, true);
					}
				}
				current = current.Parent;
			}
        }
        #endregion

		private Control root;
	}
}
