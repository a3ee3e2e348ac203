using System;
using System.Collections.Generic;

namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Provides global command storage.
	/// </summary>
	public class CommandStore
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandStore"/> class.
        /// </summary>
		private CommandStore()
		{
            #region Default commands implementation
			// Add default commands
			AddCommandImpl(ViewHome);
			AddCommandImpl(New);
			AddCommandImpl(Open);
			AddCommandImpl(Save);
			AddCommandImpl(Close);
			AddCommandImpl(Refresh);
			AddCommandImpl(Print);
			AddCommandImpl(Undo);
			AddCommandImpl(Cut);
			AddCommandImpl(Copy);
			AddCommandImpl(Paste);
			// Rename2 shares the name "Edit.Rename" with Rename. Only Rename2 is registered, so a
			// lookup of "Edit.Rename" yields this instance.
			AddCommandImpl(Rename2);
			AddCommandImpl(RenameComplete);
			AddCommandImpl(Properties);
			AddCommandImpl(Validate);
			AddCommandImpl(Zoom);
            AddCommandImpl(ZoomIn);
            AddCommandImpl(ZoomOut);
			AddCommandImpl(Pan);
			AddCommandImpl(RotateLeft);
			AddCommandImpl(RotateRight);
			AddCommandImpl(ExecuteSearch);
			AddCommandImpl(MoveLeft);
			AddCommandImpl(MoveRight);
			AddCommandImpl(MoveUp);
			AddCommandImpl(MoveDown);
			AddCommandImpl(InsertCells);
			AddCommandImpl(DeleteCells);
            AddCommandImpl(InsertColumnLeft);
            AddCommandImpl(InsertColumnRight);
            AddCommandImpl(InsertRowAbove);
            AddCommandImpl(InsertRowBelow);
            #endregion
		}

        /// <summary>
        /// Adds the specified global command.
        /// </summary>
        /// <param name="command">The specified global command.</param>
		public static void AddCommand(Command command)
		{
            // Null is rejected here because AddCommandImpl reads command.Name and would otherwise
            // fail with a less useful exception.
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // An existing entry with the same name is replaced, not duplicated.
            _instance.AddCommandImpl(command);
        }
        
        private void AddCommandImpl(Command command)
        {
            // The indexer overwrites silently. Registering "Edit.Rename" twice leaves one entry,
            // holding the last command added.
            commands[command.Name] = command;
        }

		#region Command Properties

        /// <summary>
        /// Gets the <see cref="UICommand"/> for 'View.HomePage'.
        /// </summary>
		public static UICommand ViewHome
		{
			get 
			{
				// Each getter creates its command on first use and then always returns the same
				// instance. Commands stored in the dictionary and those returned by the properties
				// are therefore identical objects.
				if(viewHome == null)
				{
					viewHome = new UICommand("View.HomePage", "Icon_Home");
				}
				return viewHome;
			}
		}

        /// <summary>
        /// Gets the command with the specified name.
        /// </summary>
        /// <param name="name">The name of the command to get.</param>
        /// <returns>The command with the specified name, or <c>null</c> if there is no such command.</returns>
		public static Command GetCommand(string name)
		{
            // An empty name is rejected the same way as null, so callers get ArgumentNullException
            // for "" too.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            Command command = null;
            // TryGetValue leaves command null when the name is unknown, which is the documented
            // null result.
            _instance.commands.TryGetValue(name, out command);
            return command;
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;File.New&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command New
		{
			get 
			{
				if(_new == null)
				{
					_new = new UICommand("File.New", "Icon_New");
				}
				return _new;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;File.Open&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Open
		{
			get 
			{
				if(_open == null)
				{
					_open = new UICommand("File.Open", "Icon_Open");
				}
				return _open;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;File.Save&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Save
		{
			get 
			{
				if(_save == null)
				{
					_save = new UICommand("File.Save", "Icon_Save");
				}
				return _save;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;File.Close&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Close
		{
			get 
			{				
				if(_close == null)
				{
					_close = new UICommand("File.Close", "Icon_Close");
				}
				return _close;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;View.Refresh&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Refresh
		{
			get 
			{				
				if(_refresh == null)
				{
					_refresh = new UICommand("View.Refresh", "Icon_Refresh");
				}
				return _refresh;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;File.SaveAs&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command SaveAs
		{
			get 
			{				
				if(_saveas == null)
				{
					_saveas = new UICommand("File.SaveAs", "Icon_SaveAs");
				}
				return _saveas;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.Cut&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Cut
		{
            get
            {
                if(_cut == null)
				{
					_cut = new UICommand("Edit.Cut", "Icon_Cut");
				}
                return _cut;				
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.Copy&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Copy
		{
            get
            {
				if(_copy == null)
				{
					_copy = new UICommand("Edit.Copy", "Icon_Copy");
				}
				return _copy;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.Paste&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Paste
		{
			get 
			{				
				if(_paste == null)
				{
					_paste = new UICommand("Edit.Paste", "Icon_Paste");
				}
				return _paste;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.Delete&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Delete
		{
			get 
			{				
				if(_delete == null)
				{
					_delete = new UICommand("Edit.Delete", "Icon_Delete");
				}
				return _delete;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.Rename&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
        [Obsolete("Rename command must be handled with RenameComplete. Use Rename2 to prevent from this warning.")]
        public static Command Rename
        {
            get
            {
                if (_rename == null)
                {
                    _rename = new UICommand("Edit.Rename", "Icon_Rename");
                }
                return _rename;
            }
        }

        /// <summary>
		/// Gets the <see cref="UICommand"/> for &apos;Edit.Rename&apos;.
		/// </summary>
		/// <seealso cref="UICommand"/>
        public static Command Rename2
        {
            get
            {
                if (_rename2 == null)
                {
                    _rename2 = new UICommand("Edit.Rename", "Icon_Rename");
                }
                return _rename2;
            }
        }

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.Validate&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Validate
		{
			get 
			{
				if(_validate == null)
				{
					_validate = new UICommand("Edit.Validate", "Icon_Validate");
				}
				return _validate;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;View.Zoom&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Zoom
		{
			get 
			{				
				if(_zoom == null)
				{
					_zoom = new UICommand("View.Zoom", "Icon_Zoom");
				}
				return _zoom;
			}
		}
        
        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;View.Pan&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Pan
		{
			get 
			{				
				if(_pan == null)
				{
					_pan = new UICommand("View.Pan", "Icon_Pan");
				}
				return _pan;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.RotateLeft&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command RotateLeft
		{
			get 
			{				
				if(_rotateleft == null)
				{
					_rotateleft = new UICommand("Edit.RotateLeft", "Icon_RotateLeft");
				}
				return _rotateleft;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.RotateRight&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command RotateRight
		{
			get 
			{				
				if(_rotateright == null)
				{
					_rotateright = new UICommand("Edit.RotateRight", "Icon_RotateRight");
				}
				return _rotateright;
			}
		}
		
		/// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.Undo&apos;.
		/// </summary>
		/// <seealso cref="UICommand"/>
		public static Command Undo
		{
			get 
			{
				if(_undo == null)
				{
					_undo = new UICommand("Edit.Undo", "Icon_Undo");
				}
				return _undo;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.Properties&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Properties
		{
			get 
			{
				if(_properties == null)
				{
					_properties = new UICommand("Edit.Properties", "Icon_Properties");
				}
				return _properties;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;File.Print&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Print
		{
			get 
			{
				if(_print == null)
				{
					_print = new UICommand("File.Print", "Icon_Print");
				}
				return _print;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;View.ZoomIn&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command ZoomIn
		{
			get 
			{
				if(_zoomIn == null)
				{
					_zoomIn = new UICommand("View.ZoomIn", "Icon_ZoomIn");
				}
				return _zoomIn;
			}
		}

        /// <summary>
		/// Gets the <see cref="UICommand"/> for &apos;View.ZoomOut&apos;.
		/// </summary>
		/// <seealso cref="UICommand"/>
		public static Command ZoomOut
		{
			get 
			{
				if(_zoomOut == null)
				{
					_zoomOut = new UICommand("View.ZoomOut", "Icon_ZoomOut");
				}
				return _zoomOut;
			}
		}

		/// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.Search&apos;.
		/// </summary>
		/// <seealso cref="UICommand"/>
		public static Command ExecuteSearch
		{
			get 
			{
				if(executeSearch == null)
				{
					executeSearch = new UICommand("Edit.Search", "Icon_Search");
				}

				return executeSearch;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;File.Import&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
		public static Command Import
		{
			get 
			{
				if(_import == null)
				{
					_import = new UICommand("File.Import", "Icon_Import");
				}
				return _import;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;File.Export&apos;.
        /// </summary>
		/// <seealso cref="UICommand"/>
		public static Command Export
		{
			get 
			{
				if(_export == null)
				{
					_export = new UICommand("File.Export", "Icon_Export");
				}
				return _export;
			}
		}

		/// <summary>
		/// Gets the <see cref="UICommand"/> for &apos;View.SelectArrow&apos;.
		/// </summary>
        /// <seealso cref="UICommand"/>
		/// <remarks>You can use the SelectArrow command to deselect the current tool on your drawing surface.</remarks>
		public static Command SelectArrow
		{
			get 
			{
				if(selectArrow == null)
				{
					selectArrow = new UICommand("View.SelectArrow", "Icon_SelectArrow");
				}
				return selectArrow;
			}
		}

		/// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.MoveLeft&apos;.
		/// </summary>
        /// <seealso cref="UICommand"/>
		/// <remarks>
		/// You can use the MoveLeft command to move elements of your diagram horizontally.
		/// </remarks>
		public static Command MoveLeft
		{
			get 
			{
				if(moveLeft == null)
				{
					moveLeft = new UICommand("Edit.MoveLeft", "Icon_ArrowLeft");
				}
				return moveLeft;
			}
		}

		/// <summary>
		/// Gets the <see cref="UICommand"/> for &apos;Edit.MoveRight&apos;.
		/// </summary>
        /// <seealso cref="UICommand"/>
		/// <remarks>
		/// You can use the MoveRight command to move elements of your diagram horizontally.
		/// </remarks>
		public static Command MoveRight
		{
			get 
			{
				if(moveRight == null)
				{
					moveRight = new UICommand("Edit.MoveRight", "Icon_ArrowRight");
				}
				return moveRight;
			}
		}

		/// <summary>
		/// Gets the <see cref="UICommand"/> for &apos;Edit.MoveUp&apos;.
		/// </summary>
        /// <seealso cref="UICommand"/>
		/// <remarks>
		/// You can use the MoveUp command to move elements of your diagram vertically.
		/// </remarks>
		public static Command MoveUp
		{
			get 
			{
				if(moveUp == null)
				{
					moveUp = new UICommand("Edit.MoveUp", "Icon_ArrowUp");
				}
				return moveUp;
			}
		}

		/// <summary>
		/// Gets the <see cref="UICommand"/> for &apos;Edit.MoveDown&apos;.
		/// </summary>
        /// <seealso cref="UICommand"/>
		/// <remarks>
		/// You can use the MoveDown command to move elements of your diagram vertically.
		/// </remarks>
		public static Command MoveDown
		{
			get 
			{
				if(moveDown == null)
				{
					moveDown = new UICommand("Edit.MoveDown", "Icon_ArrowDown");
				}
				return moveDown;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Debug.StepInto&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
        public static UICommand DebugStepInto
		{
			get 
			{
				if(debugStepInto == null)
				{
					debugStepInto = new UICommand("Debug.StepInto", "Icon_DebugStepInto");
				}
				return debugStepInto;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Debug.StepOver&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
        public static UICommand DebugStepOver
		{
			get 
			{
				if(debugStepOver == null)
				{
					debugStepOver = new UICommand("Debug.StepOver", "Icon_DebugStepOver");
				}
				return debugStepOver;
			}
		}

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Debug.Run&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
        public static UICommand DebugRun
		{
			get 
			{
				if(debugRun == null)
				{
					debugRun = new UICommand("Debug.Run", "Icon_DebugRun");
				}	
				return debugRun;
			}
		}

        /// <summary>
        /// Gets the <see cref="Command"/> for &apos;Edit.InsertCells&apos;.
        /// </summary>
        /// <seealso cref="DynamicCommand"/>
        public static Command InsertCells
        {
            get
            {
                if (insertCells == null)
                {
                    // Unlike most commands here, this is a DynamicCommand and has no icon key.
                    insertCells = new DynamicCommand("Edit.InsertCells");
                }
                return insertCells;
            }
        }

        /// <summary>
        /// Gets the <see cref="Command"/> for &apos;Edit.DeleteCells&apos;.
        /// </summary>
        /// <seealso cref="DynamicCommand"/>
        public static Command DeleteCells
        {
            get
            {
                if (deleteCells == null)
                {
                    deleteCells = new DynamicCommand("Edit.DeleteCells");
                }
                return deleteCells;
            }
        }

        /// <summary>
        /// Gets the <see cref="Command"/> for &apos;Edit.DeleteRow&apos;.
        /// </summary>
        public static Command DeleteRow
        {
            get 
            {
                if (deleteRow == null)
                {
                    // This overload sets no icon key, so IconKey stays null.
                    deleteRow = new UICommand("Edit.DeleteRow");
                }
                return deleteRow;
            }
        }

        /// <summary>
        /// Gets the <see cref="Command"/> for &apos;Edit.DeleteColumn&apos;.
        /// </summary>
        public static Command DeleteColumn
        {
            get
            {
                if (deleteColumn == null)
                {
                    deleteColumn = new UICommand("Edit.DeleteColumn");
                }
                return deleteColumn;
            }
        }

        /// <summary>
        /// Gets the <see cref="Command"/> for &apos;Edit.InsertColumnLeft&apos;.
        /// </summary>
        public static Command InsertColumnLeft
        {
            get
            {
                if (insertColumnLeft == null)
                {
                    insertColumnLeft = new UICommand("Edit.InsertColumnLeft");
                }
                return insertColumnLeft;
            }
        }

        /// <summary>
        /// Gets the <see cref="Command"/> for &apos;Edit.InsertColumnRight&apos;.
        /// </summary>
        public static Command InsertColumnRight
        {
            get
            {
                if (insertColumnRight == null)
                {
                    insertColumnRight = new UICommand("Edit.InsertColumnRight");
                }
                return insertColumnRight;
            }
        }

        /// <summary>
        /// Gets the <see cref="Command"/> for &apos;Edit.InsertRowAbove&apos;.
        /// </summary>
        public static Command InsertRowAbove
        {
            get
            {
                if (insertRowAbove == null)
                {
                    insertRowAbove = new UICommand("Edit.InsertRowAbove");
                }
                return insertRowAbove;
            }
        }

        /// <summary>
        /// Gets the <see cref="Command"/> for &apos;Edit.InsertRowBelow&apos;.
        /// </summary>
        public static Command InsertRowBelow
        {
            get
            {
                if (insertRowBelow == null)
                {
                    insertRowBelow = new UICommand("Edit.InsertRowBelow");
                }
                return insertRowBelow;
            }
        }

        /// <summary>
        /// Gets the <see cref="Command"/> for &apos;Edit.Templates&apos;.
        /// </summary>
        /// <seealso cref="DynamicCommand"/>
        public static Command TemplateList
        {
            get
            {
                if (templateList == null)
                {
                    templateList = new DynamicCommand("Edit.Templates", "Icon_Template");
                }
                return templateList;
            }
        }

        /// <summary>
        /// Gets the <see cref="Command"/> for &apos;Edit.Template&apos;.
        /// </summary>
        public static Command Template
        {
            get
            {
                if (template == null)
                {
                    template = new UICommand("Edit.Template");
                }
                return template;
            }
        }

        /// <summary>
        /// Gets the <see cref="UICommand"/> for &apos;Edit.RenameComplete&apos;.
        /// </summary>
        /// <seealso cref="UICommand"/>
        public static UICommand RenameComplete
        {
            get
            {
                if (renameComplete == null)
                {
                    renameComplete = new UICommand("Edit.RenameComplete", "Icon_Rename");
                }
                return renameComplete;
            }
        }

        /// <summary>
        /// This is the only initialized static field. It runs the constructor, which fills the
        /// other fields through their getters, so those fields are not null once the class is
        /// initialized.
        /// </summary>
        private static CommandStore _instance = new CommandStore();		
		private static UICommand viewHome;
        private static UICommand _new;
        private static UICommand _open;
        private static UICommand _save;
        private static UICommand _close;
        private static UICommand _refresh;
        private static UICommand _saveas;
        private static UICommand _cut;
        private static UICommand _copy;
        private static UICommand _paste;
        private static UICommand _delete;
        private static UICommand _rename;
        private static UICommand _rename2;
        private static UICommand _validate;
        private static UICommand _zoom;
        private static UICommand _pan;
        private static UICommand _rotateleft;
        private static UICommand _rotateright;
        private static UICommand _undo;
        private static UICommand _properties;
        private static UICommand _print;
        private static UICommand _zoomIn;
        private static UICommand _zoomOut;
        private static UICommand executeSearch;
        private static UICommand _import;
        private static UICommand _export;
        private static UICommand selectArrow;
        private static UICommand moveLeft;
        private static UICommand moveRight;
        private static UICommand moveUp;
        private static UICommand moveDown;
        private static UICommand debugStepInto;
		private static UICommand debugStepOver;
		private static UICommand debugRun;
		private static Command insertCells;
		private static Command deleteCells;
        private static Command deleteRow;
        private static Command deleteColumn;
        private static Command insertColumnLeft;
        private static Command insertColumnRight;
        private static Command insertRowAbove;
        private static Command insertRowBelow;
        /// <summary>
        /// The instance initializer runs before the constructor body, so the dictionary exists when
        /// the default commands are added.
        /// </summary>
        private Dictionary<string, Command> commands = new Dictionary<string, Command>();
        private static Command templateList;
        private static Command template;
        private static UICommand renameComplete;
        #endregion
	}
}
