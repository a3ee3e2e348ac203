/*
 * Runs, queries and fills commands against the bindings its hierarchy provider gathers afresh on
 * every call, and lets CollectedCommandBindings walk them as a chain. When created with
 * manageState it hooks Application.Idle and refreshes the enabled and checked state of every
 * CommandBarItem in ManagedUIElements, which PopulateToolStrip fills. Static helpers find a
 * control's manager by walking up its parents. Dispose unhooks the idle handler and clears the
 * registrations.
 */
using System;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms.Commands {
    public sealed class CommandManager : IDisposable {
        EventHandler idleHandler;
        IHierarchyProvider hierarcyProvider;
        CommandBarItemCollection managedUIElements = new CommandBarItemCollection();

        public CommandManager( bool manageState, IHierarchyProvider hierarcyProvider ) {
            this.hierarcyProvider = hierarcyProvider;
            // Dispose removes this same delegate from Application.Idle; while hooked, the static
            // event keeps this manager reachable, so the finalizer cannot run until Dispose is
            // called.
            this.idleHandler = new EventHandler( Idle );
            if( manageState ) {
                Application.Idle += idleHandler;
            }
        }

        ~CommandManager() {
            Dispose( false );
        }

        public void Dispose() {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        void Dispose( bool mainThread ) {
            Application.Idle -= idleHandler;
            managedUIElements.Clear();
        }

        public IHierarchyProvider HierarchyProvider {
            get { return hierarcyProvider; }
        }

        public CommandBarItemCollection ManagedUIElements {
            get { return managedUIElements; }
        }

        void Idle( object sender, EventArgs args ) {
            UpdateCommandBars( managedUIElements );
        }

        /// <summary>
        /// Bindings are collected anew on each call, so changes in the hierarchy take effect on the
        /// next execute, query or refresh.
        /// </summary>
        CollectedCommandBindings CollectBindings() {
            CollectedCommandBindings bindings = new CollectedCommandBindings();
            hierarcyProvider.CollectBindings( delegate( CommandBinding binding, bool last ) {
                bindings.AddBinding( binding, last );
            } );
            return bindings;
        }

        public static ICommandManagerProvider GetCommandManagerProvider( Control control ) {
            if( control == null )
                throw new ArgumentNullException( "control" );

            // The control itself is checked before its parents; null when no control up the chain
            // provides a manager.
            ICommandManagerProvider provider = control as ICommandManagerProvider;
            if( provider != null ) {
                return provider;
            }
            if( control.Parent != null ) {
                return GetCommandManagerProvider( control.Parent );
            }
            return null;
        }

        [Obsolete( "Use ExecuteCommand(ExecuteEventArgs, Control) method instead." )]
        public static bool ExecuteCommand( string command, ExecuteEventArgs args, Control childControl ) {
            // The command parameter is ignored; the name in args is used.
            return ExecuteCommand( args, childControl );
        }

        public static bool ExecuteCommand( ExecuteEventArgs args, Control childControl ) {
            ICommandManagerProvider provider = GetCommandManagerProvider( childControl );
            return ( provider != null ? provider.CommandManager.ExecuteCommand( args ) : false );
        }

        /// <summary>
        /// A binding runs only if its state query allows it, and it counts as done only when it had
        /// a handler that set Handled; a disabled binding's handler is never called.
        /// </summary>
        static bool ExecuteCommandChained( CollectedCommandBindings collectedBindings, ExecuteEventArgs args ) {
            return collectedBindings.ExecuteInChain( args.Command, delegate( CommandBinding binding ) {
                QueryStateEventArgs queryArgs = new QueryStateEventArgs( args.Command, args.Arguments );
                binding.RaiseQueryState( queryArgs );
                return queryArgs.CanExecute && binding.RaiseExecute( args ) && args.Handled;
            } );
        }

        [Obsolete( "Use ExecuteCommand(ExecuteEventArgs)" )]
        public bool ExecuteCommand( string command, ExecuteEventArgs args ) {
            return ExecuteCommand( args );
        }

        public bool ExecuteCommand( ExecuteEventArgs args ) {
            if( args == null ) {
                throw new ArgumentNullException( "args" );
            }
            return ExecuteCommandChained( CollectBindings(), args ) && args.Handled;
        }

        /// <summary>
        /// Uses only the given provider's bindings, with no hierarchy lookup.
        /// </summary>
        public static bool ExecuteCommand( ICommandBindingsProvider provider, ExecuteEventArgs args  ) {
            if( provider == null ) {
                throw new ArgumentNullException( "provider" );
            }
            if( args == null ) {
                throw new ArgumentNullException( "args" );
            }
            return ExecuteCommandChained(
                new CollectedCommandBindings( provider.CommandBindings ),
                args ) && args.Handled;
        }

        /// <summary>
        /// True only for a binding that has a query handler reporting CanExecute, or only an execute
        /// handler.
        /// </summary>
        static bool QueryStateChained( CollectedCommandBindings collectedBindings, QueryStateEventArgs args ) {
            return collectedBindings.ExecuteInChain( args.Command, delegate( CommandBinding binding ) {
                if( binding.RaiseQueryState( args ) && args.CanExecute ) {
                    return true;
                }
                return false;
            } );
        }

        public static QueryStateEventArgs QueryState( string command, object arguments, Control childControl ) {
            if( childControl == null )
                throw new ArgumentNullException( "childControl" );

            ICommandManagerProvider provider = GetCommandManagerProvider( childControl );
            if( provider != null ) {
                return provider.CommandManager.QueryState( command, arguments );
            }
            return null;
        }

        /// <summary>
        /// Returns the args even when no binding answered; CanExecute and Checked then keep the
        /// values QueryStateEventArgs starts with.
        /// </summary>
        public QueryStateEventArgs QueryState( string command, object arguments ) {
            CollectedCommandBindings bindings = CollectBindings();

            QueryStateEventArgs args = new QueryStateEventArgs( command, arguments );
            QueryStateChained( bindings, args );
            return args;
        }

        internal void UpdateCommandBars( CommandBarItemCollection items ) {
            CollectedCommandBindings bindings = CollectBindings();

            // One binding collection serves the whole pass. Entries without a command are left as
            // they are; for the rest, no enabling binding means disabled and unchecked, whatever
            // Checked the handlers set. Example: a handler setting CanExecute false and Checked
            // true leaves the entry disabled and unchecked.
            foreach( CommandBarItem item in items ) {
                QueryStateEventArgs args;

                if( !String.IsNullOrEmpty( item.Command ) ) {
                    args = new QueryStateEventArgs( item.Command, item.Arguments );
                    if( QueryStateChained( bindings, args ) ) {
                        item.Enabled = args.CanExecute;
                        item.Checked = args.Checked;
                    } else {
                        item.Enabled = false;
                        item.Checked = false;
                    }
                }
            }
        }

        static bool PopulateDynamicItems( string command, CollectedCommandBindings collectedBindings, PopulateItemsEventArgs args ) {
            return collectedBindings.ExecuteInChain( command, delegate( CommandBinding binding ) {
                if( binding.RaisePopulateDynamicItems( args ) ) {
                    return true;
                }
                return false;
            } );
        }

        internal void PopulateDynamicItems( string command, PopulateItemsEventArgs args ) {
            if( String.IsNullOrEmpty( command ) ) {
                throw new ArgumentNullException( "command" );
            }
            if( args == null ) {
                throw new ArgumentNullException( "args" );
            }
            CollectedCommandBindings bindings = CollectBindings();
            if( PopulateDynamicItems( command, bindings, args ) ) {
                // Updates the entries the bindings just put into Items, so the menu items built
                // from them next start with the right state rather than disabled.
                UpdateCommandBars( args.Items );
            }
        }
    }
}
