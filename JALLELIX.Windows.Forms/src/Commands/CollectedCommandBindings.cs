using System;
using System.Collections.Generic;

namespace JALLELIX.Windows.Forms.Commands {
    /// <summary>
    /// The bindings gathered along the hierarchy, grouped per command name in the order they were
    /// found. A binding found again is kept once, at its first place.
    /// </summary>
    internal sealed class CollectedCommandBindings {
        Dictionary<string, System.Collections.Generic.List<CommandBinding>> chains = new Dictionary<string, System.Collections.Generic.List<CommandBinding>>();

        public CollectedCommandBindings() {
        }

        public CollectedCommandBindings( CommandBindingCollection bindings ) {
            if( bindings == null ) {
                throw new ArgumentNullException( "bindings" );
            }
            foreach( CommandBinding binding in bindings ) {
                AddBinding( binding, true );
            }
        }

        /// <summary>
        /// Adds the binding at the end of its command's chain, or at the front when last is false.
        /// </summary>
        public void AddBinding( CommandBinding binding, bool last ) {
            System.Collections.Generic.List<CommandBinding> chain;
            if( !chains.TryGetValue( binding.Command, out chain ) ) {
                chain = new System.Collections.Generic.List<CommandBinding>();
                chains.Add( binding.Command, chain );
            }
            if( chain.Contains( binding ) ) {
                return;
            }
            if( last ) {
                chain.Add( binding );
            } else {
                chain.Insert( 0, binding );
            }
        }

        /// <summary>
        /// Calls the handler for each binding of the command in order, and stops at the first
        /// that returns true. Returns false when none does.
        /// </summary>
        public bool ExecuteInChain( string command, Func<CommandBinding, bool> handler ) {
            System.Collections.Generic.List<CommandBinding> chain;
            if( command != null && chains.TryGetValue( command, out chain ) ) {
                foreach( CommandBinding binding in chain ) {
                    if( handler( binding ) ) {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
