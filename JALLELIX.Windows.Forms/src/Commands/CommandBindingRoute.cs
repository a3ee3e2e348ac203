/*
 * A binding that stands for several bindings of one command: its own handlers answer first, and
 * only when it has none are the targets asked in list order.
 */
using System.Collections.Generic;

namespace JALLELIX.Windows.Forms.Commands {
    public class CommandBindingRoute : CommandBinding {
        List<CommandBinding> targets;

        public CommandBindingRoute( string command )
            : base( command ) {
        }

        public CommandBindingRoute( Command command )
            : base( command ) {
        }

        public IList<CommandBinding> Targets {
            get {
                if( targets == null ) {
                    targets = new List<CommandBinding>();
                }
                return targets;
            }
        }

        internal override bool RaiseExecute( ExecuteEventArgs args ) {
            if( !base.RaiseExecute( args ) ) {
                // Stops at the first target with a handler, so later targets are not called.
                foreach( CommandBinding binding in targets ) {
                    if( binding.RaiseExecute( args ) ) {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        internal override bool RaisePopulateDynamicItems( PopulateItemsEventArgs args ) {
            if( !base.RaisePopulateDynamicItems( args ) ) {
                foreach( CommandBinding binding in targets ) {
                    if( binding.RaisePopulateDynamicItems( args ) ) {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        internal override bool RaiseQueryState( QueryStateEventArgs args ) {
            if( !base.RaiseQueryState( args ) ) {
                bool s = false;
                bool f = true;
                // All answering targets share args, so each sees the value the one before left.
                // The result is true only if every answering target left CanExecute true: with A
                // setting true and B false it ends false. The method returns whether any target
                // answered.
                foreach( CommandBinding binding in targets ) {
                    if( binding.RaiseQueryState( args ) ) {
                        if( f ) {
                            f = args.CanExecute;
                        }
                        s = true;
                    }
                }
                args.CanExecute = f;
                return s;
            }
            return true;
        }
    }
}
