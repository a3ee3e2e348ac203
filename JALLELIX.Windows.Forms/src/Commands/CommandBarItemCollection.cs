using System.Collections.ObjectModel;

namespace JALLELIX.Windows.Forms.Commands {
    /// <summary>
    /// A collection of <see cref="CommandBarItem"/> objects.
    /// </summary>
    public class CommandBarItemCollection : Collection<CommandBarItem> {
        /// <summary>
        /// Gets the item associated with a command and ignores any merge index.
        /// </summary>
        /// <value>The <see cref="CommandBarItem"/>.</value>
        public CommandBarItem this[string command] {
            get {
                foreach( CommandBarItem item in this ) {
                    // Matching is ordinal and case-sensitive, and the first match wins. Every item
                    // needs a non-null Command, because Equals is called on it. Returns null when
                    // nothing matches.
                    if( item.Command.Equals( command, System.StringComparison.Ordinal ) ) {
                        return item;
                    }
                }
                return null;
            }
        }

        public void Merge( System.Collections
            .Generic.IEnumerable<CommandBarItem> items ) {
            CommandBarItem.MergeCommandBarItems( items, this );
        }

        public void Merge( params CommandBarItem[] items ) {
            CommandBarItem.MergeCommandBarItems( items, this );
        }
    }
}
