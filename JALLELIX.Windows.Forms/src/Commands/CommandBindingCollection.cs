/*
 * Holds command bindings keyed by command name and, instead of rejecting a second binding for a
 * name, folds the bindings into one CommandBindingRoute under that name. Insertions and
 * replacements pass through CheckForExisting, which returns the binding to store, or null when
 * nothing new goes into the list. Removal first tries the binding itself and then looks inside a
 * route.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JALLELIX.Windows.Forms.Commands {
    public class CommandBindingCollection : KeyedCollection<string, CommandBinding> {
        /// <summary>
        /// Each Add wraps the handlers in a new binding and returns it, so the caller can later
        /// pass it to RemoveRange even after it was folded into a route.
        /// </summary>
        public CommandBinding Add( Command command, ExecuteEventHandler execute ) {
            CommandBinding binding = new CommandBinding( command );
            binding.Execute += execute;
            base.Add( binding );
            return binding;
        }

        public CommandBinding Add( Command command, QueryStateEventHandler queryState, ExecuteEventHandler execute ) {
            CommandBinding binding = new CommandBinding( command );
            binding.QueryState += queryState;
            binding.Execute += execute;
            base.Add( binding );
            return binding;
        }

        public CommandBinding Add( Command command, PopulateItemsEventHandler populate ) {
            CommandBinding binding = new CommandBinding( command );
            binding.PopulateItems += populate;
            base.Add( binding );
            return binding;
        }

        protected override string GetKeyForItem( CommandBinding item ) {
            return item.Command;
        }

        public void AddRange( IEnumerable<CommandBinding> bindings ) {
            if( bindings == null )
                throw new ArgumentNullException( "bindings" );
            foreach( CommandBinding item in bindings ) {
                Add( item );
            }
        }

        public void RemoveRange( IEnumerable<CommandBinding> bindings ) {
            if( bindings == null )
                throw new ArgumentNullException( "bindings" );
            foreach( CommandBinding item in bindings ) {
                // A binding folded into a route is not itself in the collection, so it is removed
                // from the route's targets instead.
                if( !Remove( item ) ) {
                    CommandBinding existing;
                    if( TryGetValue( item.Command, out existing ) && existing is CommandBindingRoute ) {
                        ((CommandBindingRoute)existing).Targets.Remove( item );
                    }
                }
            }
        }

        /// <summary>
        /// Same instance again: null, nothing stored. A second binding: the first is taken out of
        /// the list and the key dictionary by hand, since removing from Items skips
        /// KeyedCollection's key upkeep, and a new route holding both is returned. Further bindings
        /// join the existing route and return null.
        /// </summary>
        CommandBinding CheckForExisting( CommandBinding binding ) {
            CommandBinding existing = null;
            if( TryGetValue( binding.Command, out existing ) )  {
                if( binding == existing ) {
                    return null;
                } else {
                    CommandBindingRoute route = existing as CommandBindingRoute;
                    if( route == null ) {
                        Items.Remove( existing );
                        if( Dictionary != null ) {
                            Dictionary.Remove( existing.Command );
                        }
                        route = new CommandBindingRoute( existing.Command );
                        route.Targets.Add( existing );
                        route.Targets.Add( binding );
                        return route;
                    }
                    else {
                        route.Targets.Add( binding );
                        return null;
                    }
                }
            }
            return binding;
        }

        protected override void SetItem( int index, CommandBinding item ) {
            CommandBinding existing;
            // Position of the same-named binding before CheckForExisting may take it out, which
            // shifts later positions by one. Example: A, B, C with A2 set at 2 removes A, giving
            // B, C, so the route is written at 1 in place of C; set at 0 instead, the route is
            // inserted at 0, giving route, B, C.
            int existingIndex = TryGetValue( item.Command, out existing ) ? Items.IndexOf( existing ) : -1;
            CommandBinding target = CheckForExisting( item );
            if( target != null ) {
                if( target != item && existingIndex == index ) {
                    base.InsertItem( index, target );
                } else {
                    if( target != item && existingIndex < index ) {
                        index--;
                    }
                    base.SetItem( index, target );
                }
            }
        }

        protected override void InsertItem( int index, CommandBinding item ) {
            CommandBinding target = CheckForExisting( item );
            if( target  != null ) {
                // Taking out the replaced binding shrinks the list, so an Add at the old end would
                // point past it. Example: A, B plus A2 at 2 leaves B, clamps the index to 1 and
                // gives B and the route.
                if( index > this.Items.Count ) {
                    index = this.Items.Count;
                }
                base.InsertItem( index, target );
            }
        }

        public bool TryGetValue( string command, out CommandBinding binding ) {
            binding = null;

            // KeyedCollection may not have built its dictionary yet, so the lookup falls back to a
            // linear search.
            if( Dictionary != null ) {
                return Dictionary.TryGetValue( command, out binding );
            } 
                
            foreach( CommandBinding item in Items ) {
                if( item.Command.Equals( command ) ) {
                    binding = item;
                    return true;
                }
            }
            return false;
        }
    }
}
