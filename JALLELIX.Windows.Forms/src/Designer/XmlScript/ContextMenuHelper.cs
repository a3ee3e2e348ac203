/*
 * Builds three shared context menus on first access and caches them in static fields, so every box
 * asking for the same menu gets the same collection. ValueBasedTaskMenu offers New, Move Up, Move
 * Down and Delete; CollapsedTaskMenu and StandardTaskMenu hold the same Move Up, Move Down and
 * Delete items in separate collections.
 */
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Designer.XmlScript {
    /// <summary>
    ///     Provide the context menu for object graphic display in
    ///     the JALLELIX.Windows.Forms.Designer.XmlScript namespace.
    /// </summary>
    public static class ContextMenuHelper {
        /// <summary>
        /// Each field stays null until its property is first read, then holds the built menu for
        /// the rest of the process.
        /// </summary>
        private static CommandBarItemCollection valueBasedTaskMenu;
        private static CommandBarItemCollection collapsedTaskMenu;
        private static CommandBarItemCollection standardTaskMenu;

        /// <summary>
        ///     Gets the context menu used by ValueBasedTask
        /// </summary>
        public static CommandBarItemCollection ValueBasedTaskMenu {
            get {
                if (valueBasedTaskMenu == null) {
                    valueBasedTaskMenu = new CommandBarItemCollection();

                    var mn = new CommandBarItem(CommandStore.New);

                    var mu = new CommandBarItem(CommandStore.MoveUp);
                    // Beginning a group here separates New from the move commands.
                    mu.BeginGroup = true;

                    var md = new CommandBarItem(CommandStore.MoveDown);

                    var d = new CommandBarItem(CommandStore.Delete);
                    // Delete begins its own group in every menu, setting it apart from the move
                    // commands.
                    d.BeginGroup = true;

                    valueBasedTaskMenu.Add(mn);
                    valueBasedTaskMenu.Add(mu);
                    valueBasedTaskMenu.Add(md);
                    valueBasedTaskMenu.Add(d);
                }
                return valueBasedTaskMenu;
            }
        }

        /// <summary>
        ///     Gets the context menu used by CollapsedTaskBox
        /// </summary>
        public static CommandBarItemCollection CollapsedTaskMenu {
            get {
                if (collapsedTaskMenu == null) {
                    // Same items as StandardTaskMenu but a separate collection, so changing one
                    // menu leaves the other as it is.
                    collapsedTaskMenu = new CommandBarItemCollection();

                    var mu = new CommandBarItem(CommandStore.MoveUp);

                    var md = new CommandBarItem(CommandStore.MoveDown);

                    var d = new CommandBarItem(CommandStore.Delete);
                    d.BeginGroup = true;


                    collapsedTaskMenu.Add(mu);
                    collapsedTaskMenu.Add(md);
                    collapsedTaskMenu.Add(d);
                }
                return collapsedTaskMenu;
            }
        }

        /// <summary>
        ///     Gets the context menu used by StandardTask
        /// </summary>
        public static CommandBarItemCollection StandardTaskMenu {
            get {
                if (standardTaskMenu == null) {
                    // Built with the same item order as CollapsedTaskMenu: Move Up, Move Down,
                    // then Delete in a new group.
                    standardTaskMenu = new CommandBarItemCollection();

                    var mu = new CommandBarItem(CommandStore.MoveUp);

                    var md = new CommandBarItem(CommandStore.MoveDown);

                    var d = new CommandBarItem(CommandStore.Delete);
                    d.BeginGroup = true;


                    standardTaskMenu.Add(mu);
                    standardTaskMenu.Add(md);
                    standardTaskMenu.Add(d);
                }
                return standardTaskMenu;
            }
        }
    }
}
