/*
 * Ties one command name to optional execute, state query and item filling handlers; each internal
 * Raise method runs its handler and reports whether one was attached, which CommandBindingRoute
 * and the CommandManager chains read.
 */
using System;

namespace JALLELIX.Windows.Forms.Commands {
    public class CommandBinding {
        /// <summary>
        /// Key under which CommandBindingCollection stores the binding and groups same-named
        /// bindings into a route.
        /// </summary>
        string command;

        public CommandBinding( string command ) {
            if( String.IsNullOrEmpty( command ) ) {
                throw new ArgumentNullException( "command" );
            }
            this.command = command;
        }

        public CommandBinding( Command command ) {
            if( command == null ) {
                throw new ArgumentNullException( "command" );
            }
            this.command = command.Name;
        }

        public string Command {
            get { return command; }
        }

        public event ExecuteEventHandler Execute;

        /// <summary>
        /// Returns true whenever a handler is attached, whether or not it set Handled; the Raise
        /// methods are virtual so a route can forward to its targets.
        /// </summary>
        internal virtual bool RaiseExecute( ExecuteEventArgs args ) {
            if( Execute != null ) {
                Execute( args );
                return true;
            }
            return false;
        }


        public event PopulateItemsEventHandler PopulateItems;

        internal virtual bool RaisePopulateDynamicItems( PopulateItemsEventArgs args ) {
            if( PopulateItems != null ) {
                PopulateItems( args );
                return true;
            }
            return false;
        }

        public event QueryStateEventHandler QueryState;

        internal virtual bool RaiseQueryState( QueryStateEventArgs args ) {
            if( QueryState != null ) {
                QueryState( args );
                return true;
            }
            // A binding that only executes or only fills items keeps the default state (enabled),
            // as ExecuteCommand and CommandExtender take it; command bars would otherwise disable it.
            return Execute != null || PopulateItems != null;
        }

        public override string ToString() {
            return "Binding=" + command ?? "";
        }
    }
}
