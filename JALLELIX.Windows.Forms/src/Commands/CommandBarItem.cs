/*
 * Describes one command entry and builds the WinForms item that shows it: a toolbar button, a
 * drop-down button or a menu item. Each is created on first use and kept, and later changes to
 * text, icon, enabled, checked and display style are pushed to whichever already exist.
 * PopulateToolStrip turns a list of entries into those items, finds the command manager provider
 * and registers each entry with the manager so its state updates can reach it. Clicks go to that
 * manager as ExecuteEventArgs. Sub-items are built when a drop-down opens, after a dynamic
 * command's bindings have filled Items. MergeCommandBarItems combines entry trees by matching
 * command names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms.Commands {
    public class CommandBarItem : IDisposable {
        string text;
        string localizationKey;
        string iconKey;
        string command;
        string name;
        /// <summary>
        /// Cache for the Command resolved from CommandStore by name; the Command constructor fills
        /// it directly, so such entries need no lookup.
        /// </summary>
        Command commandInstance;

        bool beginGroup;
        CommandBarItemCollection items;
        object arguments;
        MergeAction mergeAction;
        int mergeIndex;
        bool enabled;
        bool _checked;
        /// <summary>
        /// Set by PopulateToolStrip each time the entry is placed on a strip; while it is null,
        /// clicks do nothing and dynamic children are not requested.
        /// </summary>
        ICommandManagerProvider executeTarget;
        /// <summary>
        /// Applied only while the entry has a non-empty icon key; without one the items show text
        /// only.
        /// </summary>
        ToolStripItemDisplayStyle displayStyle = ToolStripItemDisplayStyle.ImageAndText;

        public CommandBarItem() {
        }

        /// <summary>
        /// The command name doubles as the entry's name and localization key, so the text comes
        /// from resources under that name and merges match on it.
        /// </summary>
        public CommandBarItem( string command ) {
            this.command = command;
            this.name = command;
            this.localizationKey = command;
        }

        public CommandBarItem( Command command ) {
            if( command == null ) {
                throw new ArgumentNullException( "command" );
            }
            this.command = command.Name;
            commandInstance = command;
            this.name = command.Name;
            this.localizationKey = command.Name;
        }

        /// <summary>
        /// Passes false, which makes Dispose return at once; the WinForms items are disposed only
        /// through an explicit Dispose call.
        /// </summary>
        ~CommandBarItem() {
            this.Dispose( false );
        }

        public void Dispose() {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        protected virtual void Dispose( bool mainThread ) {
            if( ! mainThread ) {
                return;
            }
            if( menuKind != null ) {
                menuKind.Dispose();
            }
            if( buttonKind != null ) {
                buttonKind.Dispose();
            }
            if( dropDownButtonKind != null ) {
                dropDownButtonKind.Dispose();
            }
        }

        protected static IIconService Icons {
            get { return ServiceContainer.Get<IIconService>(); }
        }

        protected static IResourceService Resources {
            get { return ServiceContainer.Get<IResourceService>(); }
        }

        public string Text {
            get {
                // With no explicit text, the text is resolved from the localization key and stored
                // in the field, so later reads skip the lookup until LocalizationKey clears it.
                // For key Save, the two-argument lookup with Command_ is tried first; a null
                // result, or one equal to Save itself, falls back to a lookup of Save alone.
                if( string.IsNullOrEmpty( text ) && ! string.IsNullOrEmpty( localizationKey ) ) {
                    text = Resources.GetString( "Command_", localizationKey );
                    if( text == null || text == localizationKey ) {
                        text = Resources.GetString( localizationKey );
                    }
                    OnTextChanged();
                }
                return text;
            }
            set {
                this.text = value;
                OnTextChanged();
            }
        }

        void OnTextChanged() {
            if( menuKind != null ) {
                menuKind.Text = text;
            }
            if( buttonKind != null ) {
                buttonKind.Text = text;
            }
            if( dropDownButtonKind != null ) {
                dropDownButtonKind.Text = text;
            }
        }

        public string LocalizationKey {
            get { return localizationKey; }
            set {
                localizationKey = value;
                OnLocalizationKeyChanged();
            }
        }

        void OnLocalizationKeyChanged() {
            // Only forgets the cached text; items already built keep the old text until Text is
            // next read or set.
            text = null;
        }

        public string IconKey {
            get {
                // A null key triggers a lookup on the UICommand; for other commands it stays null,
                // so the lookup repeats on every read, while an empty string counts as set and
                // stops it.
                if( iconKey == null )
                    ResolveIconKey();
                return iconKey;
            }
            set {
                iconKey = value;
                OnIconKeyChanged();
            }
        }

        void OnIconKeyChanged() {
            if( buttonKind != null ) {
                buttonKind.ImageIndex = Icons.GetImageIndex( iconKey );
            }
            if( dropDownButtonKind != null ) {
                dropDownButtonKind.ImageIndex = Icons.GetImageIndex( iconKey );
            }
            if( menuKind != null ) {
                menuKind.ImageIndex = Icons.GetImageIndex( iconKey );
            }

            // The display style depends on whether the key is empty, so it is recomputed whenever
            // the key changes.
            OnDisplayStyleChanged();
        }

        public string Command {
            get { return command; }
            set { command = value; }
        }

        public string Name {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Returns null for an empty command name. A found command is cached; a lookup that yields
        /// null is retried on the next read.
        /// </summary>
        Command CommandInstance {
            get {
                if( string.IsNullOrEmpty( command ) ) {
                    return null;
                }
                if( commandInstance == null ) {
                    commandInstance = CommandStore.GetCommand( command );
                }
                return commandInstance;
            }
        }

        /// <summary>
        /// Dynamic commands get their sub-items from command bindings each time the drop-down
        /// opens.
        /// </summary>
        bool IsDynamic {
            get { return CommandInstance != null && CommandInstance is IDynamicCommand; }
        }

        public bool BeginGroup {
            get { return beginGroup; }
            set { beginGroup = value; }
        }

        /// <summary>
        /// Created on first read; HasItems checks without creating it, so plain entries never
        /// allocate a collection.
        /// </summary>
        public CommandBarItemCollection Items {
            get {
                if( items == null ) {
                    items = new CommandBarItemCollection();
                }
                return items;
            }
        }

        public bool HasItems {
            get {
                if( items == null ) {
                    return false;
                }
                return items.Count > 0;
            }
        }

        public object Arguments {
            get { return arguments; }
            set { arguments = value; }
        }

        [DefaultValue( MergeAction.Append )]
        public MergeAction MergeAction {
            get { return this.mergeAction; }
            set { this.mergeAction = value; }
        }

        public int MergeIndex {
            get { return this.mergeIndex; }
            set { this.mergeIndex = value; }
        }

        /// <summary>
        /// Starts false, so items built before the manager's first state update appear disabled.
        /// </summary>
        public bool Enabled {
            get { return enabled; }
            set {
                enabled = value;
                OnEnabledChanged();
            }
        }

        void OnEnabledChanged() {
            if( buttonKind != null ) {
                buttonKind.Enabled = this.enabled;
            }
            if( dropDownButtonKind != null ) {
                dropDownButtonKind.Enabled = this.enabled;
            }
            if( menuKind != null ) {
                menuKind.Enabled = this.enabled;
            }
        }

        public bool Checked {
            get { return this._checked; }
            set {
                this._checked = value;
                OnCheckedChanged();
            }
        }

        void OnCheckedChanged() {
            // The drop-down button item has no checked state, so only the button and the menu item
            // are touched.
            if( buttonKind != null ) {
                buttonKind.Checked = this._checked;
            }
            if( menuKind != null ) {
                menuKind.Checked = this._checked;
            }
        }

        public ToolStripItemDisplayStyle DisplayStyle {
            get { return displayStyle; }
            set {
                this.displayStyle = value;
                OnDisplayStyleChanged();
            }
        }

        void OnDisplayStyleChanged() {
            // With an empty icon key the stored style is ignored: DisplayStyle set to Image still
            // yields Text for both items.
            if( menuKind != null ) {
                if( ! string.IsNullOrEmpty( this.iconKey ) ) {
                    menuKind.DisplayStyle = this.displayStyle;
                } else {
                    menuKind.DisplayStyle = ToolStripItemDisplayStyle.Text;
                }
            }
            if( buttonKind != null ) {
                if( ! string.IsNullOrEmpty( this.iconKey ) ) {
                    buttonKind.DisplayStyle = this.displayStyle;
                } else {
                    buttonKind.DisplayStyle = ToolStripItemDisplayStyle.Text;
                }
            }
        }

        ToolStripButton buttonKind;
        /// <summary>
        /// Built on first read from the entry's current state; later changes reach it through the
        /// change handlers. Reading IconKey below may resolve the key, and its change handler then
        /// corrects the display style chosen here from the still unresolved field.
        /// </summary>
        ToolStripButton ButtonKind {
            get {
                if( buttonKind == null ) {
                    buttonKind = new ToolStripButton();
                    buttonKind.Text = Text;
                    buttonKind.Enabled = this.enabled;
                    buttonKind.Checked = this._checked;
                    if( ! string.IsNullOrEmpty( this.iconKey ) ) {
                        buttonKind.DisplayStyle = this.displayStyle;
                    } else {
                        buttonKind.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    }
                    buttonKind.ImageIndex = Icons.GetImageIndex( IconKey );
                    buttonKind.ImageScaling = ToolStripItemImageScaling.None;
                    // Reads executeTarget, command and arguments at click time, so a later
                    // PopulateToolStrip or Arguments change applies without rebuilding the button.
                    buttonKind.Click += delegate {
                        if( executeTarget != null && ! String.IsNullOrEmpty( command ) ) {
                            ExecuteEventArgs args = new ExecuteEventArgs( command, arguments );
                            executeTarget.CommandManager.ExecuteCommand( args );
                        }
                    };
                }
                return buttonKind;
            }
        }

        ToolStripMenuItem menuKind;
        ToolStripMenuItem MenuKind {
            get {
                if( menuKind == null ) {
                    menuKind = new ToolStripMenuItem();
                    menuKind.Text = Text;
                    menuKind.Enabled = this.enabled;
                    menuKind.Checked = this._checked;
                    if( ! string.IsNullOrEmpty( this.iconKey ) ) {
                        menuKind.DisplayStyle = this.displayStyle;
                    } else {
                        menuKind.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    }
                    menuKind.ImageIndex = Icons.GetImageIndex( IconKey );
                    // Menu images scale to the row height, while toolbar buttons keep the image
                    // list's size.
                    menuKind.ImageScaling = ToolStripItemImageScaling.SizeToFit;

                    // Sub-items are rebuilt on every opening, which replaces the placeholder
                    // separator and picks up changes to Items or to dynamic content.
                    menuKind.DropDownOpening += delegate {
                        PopulateChilds( menuKind.DropDown, menuKind.DropDownItems );
                    };

                    menuKind.Click += delegate {
                        if( executeTarget != null && ! string.IsNullOrEmpty( command ) ) {
                            ExecuteEventArgs args = new ExecuteEventArgs( command, arguments );
                            executeTarget.CommandManager.ExecuteCommand( args );
                        }
                    };
                }
                return menuKind;
            }
        }

        ToolStripDropDownButton dropDownButtonKind;
        ToolStripDropDownButton DropDownButtonKind {
            get {
                if( dropDownButtonKind == null ) {
                    dropDownButtonKind = new ToolStripDropDownButton();
                    dropDownButtonKind.Text = this.Text;
                    dropDownButtonKind.Enabled = this.enabled;
                    dropDownButtonKind.ImageIndex = Icons.GetImageIndex( IconKey );
                    // The drop-down list is given the small images, whatever the owning bar uses;
                    // this item gets no checked state or display style.
                    dropDownButtonKind.DropDown.ImageList = Icons.SmallImages;
                    dropDownButtonKind.ImageScaling = ToolStripItemImageScaling.None;

                    dropDownButtonKind.DropDownOpening += delegate {
                        PopulateChilds( dropDownButtonKind.DropDown, dropDownButtonKind.DropDownItems );
                    };
                }
                return dropDownButtonKind;
            }
        }

        void ResolveIconKey() {
            UICommand uic = CommandInstance as UICommand;
            if( uic != null ) {
                iconKey = uic.IconKey;
                OnIconKeyChanged();
            }
        }

        /// <summary>
        /// For a dynamic command the bindings first fill Items through the manager, which also sets
        /// the state of the new entries. The old drop-down items are then cleared and Items is
        /// rebuilt as menu items with the same execute target, so nested entries appear as menu
        /// items even under a toolbar drop-down button.
        /// </summary>
        void PopulateChilds( ToolStrip toolStrip, ToolStripItemCollection collection ) {
            if( IsDynamic && executeTarget != null ) {
                PopulateItemsEventArgs args = new PopulateItemsEventArgs( arguments, Items );
                executeTarget.CommandManager.PopulateDynamicItems( command, args );
            }
            
            collection.Clear();
            PopulateToolStrip( toolStrip, true, Items, executeTarget );
        }

        /// <summary>
        /// One bold copy of the default control font, created on first use and shared by all
        /// entries to mark the default command.
        /// </summary>
        static Font cachedFont;

        static Font CachedFont {
            get {
                if( cachedFont == null ) {
                    cachedFont = new Font( Control.DefaultFont, FontStyle.Bold );
                }
                return cachedFont;
            }
        }

        /// <summary>
        /// Sets the font either way, so an entry that lost its default status returns to the normal
        /// font.
        /// </summary>
        void SetDefault( bool isDefault ) {
            Font f = isDefault ? CachedFont : Control.DefaultFont;
            if( buttonKind != null ) {
                buttonKind.Font = f;
            }
            if( menuKind != null ) {
                menuKind.Font = f;
            }
            if( dropDownButtonKind != null ) {
                dropDownButtonKind.Font = f;
            }
        }

        public static void PopulateToolStrip( ToolStrip toolStrip, bool isMenu, IEnumerable<CommandBarItem> commandBarItems, ICommandManagerProvider executeTarget ) {
            PopulateToolStrip( toolStrip, isMenu, commandBarItems, executeTarget, null );
        }

        public static void PopulateToolStrip( ToolStrip toolStrip, bool isMenu, IEnumerable<CommandBarItem> commandBarItems ) {
            PopulateToolStrip( toolStrip, isMenu, commandBarItems, null, null );
        }

        public static void PopulateToolStrip( ToolStrip toolStrip, bool isMenu, params CommandBarItem[] commandBarItems ) {
            PopulateToolStrip( toolStrip, isMenu, commandBarItems, null, null );
        }

        /// <summary>
        /// Builds all items before touching the strip, then clears and refills it in one layout
        /// pass. Each entry's WinForms item is created once and reused, so populating again with
        /// the same entries puts the same item objects back.
        /// </summary>
        public static void PopulateToolStrip( ToolStrip toolStrip, bool isMenu, IEnumerable<CommandBarItem> commandBarItems, ICommandManagerProvider executeTarget, string defaultCommand ) {
            if( toolStrip == null )
                throw new ArgumentNullException( "toolStrip" );
            if( commandBarItems == null )
                throw new ArgumentNullException( "commandBarItems" );

            if( executeTarget == null ) {
                // The strip itself is not checked, and a strip not yet parented under a provider
                // makes this throw.
                for( Control c = toolStrip.Parent; c != null; c = c.Parent ) {
                    if( ( executeTarget = c as ICommandManagerProvider ) != null ) {
                        break;
                    }
                }
                if( executeTarget == null ) {
                    throw new ArgumentException( "ICommandManagerProvider instance not found in control tree." );
                }
            }

            List<ToolStripItem> items = new List<ToolStripItem>();

            // Keeps BeginGroup on the first entry from adding a separator: entries A, B with
            // B.BeginGroup give A, separator, B, while BeginGroup on A alone adds nothing.
            bool firstController = true;
            foreach( CommandBarItem item in commandBarItems ) {
                if( item == null ) {
                    throw new ArgumentException( "CommandBarItem instance is null." );
                }
                // Overwritten each time the entry is placed, so an entry used on two strips
                // forwards clicks to the target of the one populated last.
                item.executeTarget = executeTarget;
                if( item.beginGroup && !firstController ) {
                    items.Add( new ToolStripSeparator() );
                }

                ToolStripItem tsi;

                // Empty drop-downs get a placeholder child of their own so that they get an arrow
                // and raise DropDownOpening. PopulateChilds clears it when the real children are built.
                if( isMenu ) {
                    tsi = item.MenuKind;
                    if( item.IsDynamic && item.MenuKind.DropDownItems.Count == 0 ) {
                        item.MenuKind.DropDownItems.Add( new ToolStripSeparator() );
                    }
                } else {
                    // Toolbar entries with static children or a dynamic command become drop-down
                    // buttons, which get a placeholder when empty; other entries become plain
                    // buttons.
                    if( item.HasItems || item.IsDynamic ) {
                        tsi = item.DropDownButtonKind;
                        if( item.DropDownButtonKind.DropDownItems.Count == 0 ) {
                            item.dropDownButtonKind.DropDownItems.Add( new ToolStripSeparator() );
                        }
                    } else {
                        tsi = item.ButtonKind;
                    }
                }

                if( tsi != null ) {
                    if( !string.IsNullOrEmpty( defaultCommand ) ) {
                        // Only the entry whose command equals defaultCommand turns bold; every
                        // other entry is reset to the normal font.
                        item.SetDefault( item.command == defaultCommand );
                    } else {
                        item.SetDefault( false );
                    }
                    items.Add( tsi );

                    // The check keeps an entry that is placed again from being registered twice;
                    // registered entries get Enabled and Checked from the manager's state updates.
                    if( !executeTarget.CommandManager.ManagedUIElements.Contains( item ) ) {
                        executeTarget.CommandManager.ManagedUIElements.Add( item );
                    }
                }

                firstController = false;
            }

            toolStrip.SuspendLayout();
            toolStrip.Items.Clear();
            // An image list already set, such as the one a CommandBar picked for LargeIcons, is
            // kept.
            if( toolStrip.ImageList == null ) {
                toolStrip.ImageList = Icons.SmallImages;
            }
            toolStrip.Items.AddRange( items.ToArray() );
            toolStrip.ResumeLayout();
        }

        public override string ToString() {
            return "CommandBar=" + command;
        }

        //----------------------------------------------------------------------
        // merge utility

        public static void MergeCommandBarItems( IEnumerable<CommandBarItem> sourceItems, CommandBarItemCollection targetItems ) {
            foreach( CommandBarItem sourceItem in sourceItems ) {
                CommandBarItem child;
                // Every lookup keys on the source entry's name, matched against the target
                // entries' command names. Append adds the source entry object itself only when no
                // match exists, Insert adds it without checking for a match, MatchOnly merges the
                // source's children into the match's children, Remove drops the match, and Replace
                // puts the source entry in the match's position. Example: target File, Edit with a
                // Replace source for Edit yields File and the new Edit in second place.
                switch( sourceItem.MergeAction ) {
                case MergeAction.Append:
                    child = targetItems[sourceItem.name];
                    if( child == null ) {
                        targetItems.Add( sourceItem );
                    }
                    break;
                case MergeAction.Insert:
                    if( sourceItem.mergeIndex > targetItems.Count ) {
                        targetItems.Insert( 0, sourceItem );
                    } else {
                        targetItems.Insert( sourceItem.mergeIndex, sourceItem );
                    }
                    break;
                case MergeAction.MatchOnly:
                    child = targetItems[sourceItem.name];
                    if( child != null ) {
                        MergeCommandBarItems( sourceItem.Items, child.Items );
                    }
                    break;
                case MergeAction.Remove:
                    child = targetItems[sourceItem.name];
                    if( child != null ) {
                        targetItems.Remove( child );
                    }
                    break;
                case MergeAction.Replace:
                    child = targetItems[sourceItem.name];
                    if( child != null ) {
                        int index = targetItems.IndexOf( child );
                        targetItems[index] = sourceItem;
                    }
                    break;
                }
            }
        }
    }
}
