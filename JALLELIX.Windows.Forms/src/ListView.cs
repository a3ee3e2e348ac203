using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using ContextMenu = JALLELIX.Windows.Forms.Commands.ContextMenu;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// <see cref="System.Windows.Forms.ListView"/> básico mejorado.
	/// </summary>
	/// <typeparam name="T">Tipo de datos que representan los elementos de la lista.</typeparam>
	public abstract class ListView<T> : System.Windows.Forms.ListView, ICommandBindingsProvider
	{
		private List<ListColumn> listedColumns = new List<ListColumn>();
		private ListColumn sortColumn;
		private bool autoSize = true;
		private ContextMenu contextMenu;
		private CommandBindingCollection commandBindings;
		private CommandBarItemCollection commandBarItems = new CommandBarItemCollection();
		private CommandBarItemCollection itemCommands = new CommandBarItemCollection();
		private CommandBarItemCollection listCommands = new CommandBarItemCollection();
		private List<T> selection = new List<T>();
		private int defaultItemImageIndex;
		#region ListView<T> ( .ctor, Resources, Icons )
		/// <summary>
		/// Inicializa una nueva instancia de <see cref="ListView&lt;T&gt;"/>.
		/// </summary>
		protected ListView()
		{
			if (ListView<T>.Resources != null)
			{
				View = DefaultViewStyle;
				SmallImageList = ListView<T>.Icons.SmallImages;
				LargeImageList = ListView<T>.Icons.LargeImages;
				HideSelection = false;

				InitializeColumns();
				InitializeCommands();
			}
		}

		/// <summary>
		/// Obtiene una instancia del <see cref="IResourceService"/> en uso.
		/// </summary>
		protected static IResourceService Resources
		{
			get
			{
				return ServiceContainer.Get<IResourceService>();
			}
		}
		/// <summary>
		/// Obtiene una instancia del <see cref="IIconService"/> en uso.
		/// </summary>
		protected static IIconService Icons
		{
			get
			{
				return ServiceContainer.Get<IIconService>();
			}
		}
		/// <summary>
		/// Obtiene una instancia del <see cref="ServiceSite"/> del formulario que contiene al control.
		/// </summary>
		protected ServiceSite Services
		{
			get
			{
				FormBase form = FindForm() as FormBase;
				if (form != null)
				{
					return form.Services;
				}
				return null;
			}
		}
		#endregion

		#region Listed columns
		/// <summary>
		/// Obtiene la lista de las columnas predeterminadas del control.
		/// </summary>
		/// <remarks>Las columnas predeterminadas se definen con un "translatable resource key": si existe una llave de recurso con el mismo
		/// nombre a un <see cref="ListColumn"/> incluido en la lista, el control dibujará el valor en lugar del nombre de la columna.</remarks>
		protected abstract IEnumerable<ListColumn> GetDefaultListedColumns();
		/// <summary>
		/// Inicializa la colección de las columnas del control.
		/// </summary>
		protected void InitializeColumns()
		{
			SetListedColumns(GetDefaultListedColumns());
		}

		/// <summary>
		/// Obtiene las columnas que forman parte del modelo de datos pero no son visibles por el usuario.
		/// Estas columnas serán utilizadas por el control para realizar operaciones internas no visibles
		/// por el usuario, como la actualización de valores.
		/// </summary>
		/// <returns>Columnas internas del control.</returns>
		protected abstract IEnumerable<ListColumn> GetInternalColumns();
		/// <summary>
		/// Obtiene las columnas que seran mostradas por el control.
		/// </summary>
		/// <returns>Columnas que seran mostradas por el control.</returns>
		public IEnumerable<ListColumn> GetListedColumns()
		{
			return listedColumns.ToArray();
		}
		/// <summary>
		/// Establece la lista de las columnas que seran mostradas por el control al usuario.
		/// </summary>
		/// <param name="columns">Columnas que seran mostradas por el control.</param>
		public void SetListedColumns(IEnumerable<ListColumn> columns)
		{
			listedColumns = new List<ListColumn>(columns);
			UpdateListViewColumnHeaders();
			RefreshData();
		}

		/// <summary>
		/// Actualiza las columnas del control basandose en la lista de columnas que seran mostradas.
		/// </summary>
		protected void UpdateListViewColumnHeaders()
		{
			BeginUpdate();
            // Headers are rebuilt from scratch, so any width or text set earlier is lost; the
            // whole rebuild sits inside BeginUpdate/EndUpdate to avoid a redraw per added header.
            Columns.Clear();
			foreach (ListColumn column in listedColumns)
			{
				ColumnHeader header = new ColumnHeader();
				if (ListView<T>.Resources != null)
				{
					// When the resource service is present, the column name is looked up under the
					// "ColumnHeader_" prefix instead of being shown as is.
					header.Text = ListView<T>.Resources.GetString("ColumnHeader_", column.ColumnName);
				}
				else
				{
					header.Text = column.ColumnName;
				}

				if (column.DataType == typeof(bool))
				{
					header.TextAlign = HorizontalAlignment.Center;
				}
				else if (column.DataType == typeof(int))
				{
					header.TextAlign = HorizontalAlignment.Right;
				}

				Columns.Add(header);
			}
			// Only a single column is stretched to the client width; with two or more columns the
			// widths are left to the auto-size logic in BindData.
			if (Columns.Count == 1)
			{
				// La primera columna se utiliza por defecto para las operaciones de "LabelEdit"
				// Expande la columna al tamaño del control, de forma que el texto puede ser modificado
				Columns[0].Width = ClientSize.Width;
			}
			EndUpdate();
		}
		#endregion

		#region Sorting and "DataFormatters", "EnumFormatter", "BooleanFormatter"
		/// <summary>
		/// Obtiene o establece la columna utilizada para el ordenamiento del contenido.
		/// </summary>
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListColumn SortColumn
		{
			get { return sortColumn; }
			set
			{
				sortColumn = value;
				OnSortColumnChanged();
			}
		}
		/// <summary>
		/// Aplica la logica correspondiente al campo de ordenamiento.
		/// </summary>
		protected virtual void OnSortColumnChanged()
		{
			if (sortColumn != null)
			{
				int columnIndex = -1;
				for (int i = 0; i < listedColumns.Count; i++)
				{
					// The listed column is matched by value, as OnColumnClick does. If nothing
					// matches, the index stays -1 and the sorter is removed.
					if (listedColumns[i].Equals(sortColumn))
					{
						columnIndex = i;
						break;
					}
				}
				// Assigning ListViewItemSorter makes the list re-sort at once with the new column
				// index.
				ListViewItemSorter = columnIndex >= 0 ? new ListViewSorter(this, columnIndex) : null;
			}
		}

		/// <summary>
		/// Aplica una lógica adicional al momento en el que el usuario presiona en una de las etiquetas de columna.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			// e.Column indexes listedColumns directly, which relies on the headers having been
			// built one-to-one from listedColumns.
			ListColumn column = listedColumns[e.Column];
			if (column.Equals(sortColumn))
			{
				// Clicking the current sort column only flips the direction; a different column is
				// sorted by whatever Sorting value is already in effect.
				Sorting = Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			}
			else
			{
				SortColumn = column;
			}
			base.OnColumnClick(e);
		}

		/// <summary>
		/// Formatea el texto para mostrar en la columna seleccionada
		/// utilizando los manejadores de formato especificos.
		/// </summary>
		/// <param name="formatters">Los manejadores de formato para tipos de datos especificos.</param>
		/// <param name="type">El tipo del objeto del cual se obtiene el valor.</param>
		/// <param name="value">Valor al que se aplica el formato, se espera que derive de <paramref name="type"/> o null; null para valor predeterminado.</param>
		/// <returns>Cadena con el valor formateado.</returns>
		protected string FormatCell(Dictionary<Type, FormatColumnHandler> formatters, Type type, object value)
		{
			if (formatters == null)
			{
				throw new ArgumentNullException("formatters");
			}
			FormatColumnHandler formatter = null;
			if (value != null && value != DBNull.Value)
			{
				// The lookup tries the exact type first and then its direct base type only. This
				// is how any enum reaches the Enum entry, since an enum's BaseType is System.Enum;
				// a type two levels below a key gets no formatter and falls back to ToString.
				if (formatters.TryGetValue(type, out formatter) || formatters.TryGetValue(type.BaseType, out formatter))
				{
					return formatter(type, value);
				}
				else
				{
					return value.ToString();
				}
			}
			// Null and DBNull both become an empty cell, never the text of a default value.
			return String.Empty;
		}
		/// <summary>
		/// Obtiene los manejadores de formato por defecto de acuerdo al tipo
		/// de datos que se manejaran por el control.
		/// </summary>
		/// <returns>Manejadores de formato</returns>
		protected Dictionary<Type, FormatColumnHandler> GetDataFormatters()
		{
			return new Dictionary<Type, FormatColumnHandler>()
			{
				{ typeof(DateTime), DateFormatter},
				{ typeof(Boolean), BooleanFormatter},
				{ typeof(Enum), EnumFormatter},
			};
		}
		/// <summary>
		/// Obtiene una cadena que determina el formato utilizado para mostrar las fechas.
		/// </summary>
		protected virtual string DateFormat
		{
			get { return CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern; }
		}
		private string DateFormatter(Type type, object value)
		{
			DateTime date = (DateTime)value;
			// The value is converted to local time before it is tested, so an Unspecified or UTC
			// value shifts by the local offset.
			date = date.ToLocalTime();
			// Year 1 stands for an unset date (DateTime.MinValue and nearby values) and is shown
			// empty instead of as a date in year 0001.
			if (date.Year == 1)
			{
				return String.Empty;
			}
			else
			{
				// The pattern comes from CurrentCulture, but the text is formatted with the
				// resource service culture, so these two cultures can differ.
				return date.ToString(DateFormat, ListView<T>.Resources.CurrentCulture);
			}
		}
		private string BooleanFormatter(Type type, object value)
		{
			if (!(bool)value)
			{
				// True is shown as "#" and false as an empty cell. Boolean headers are centred to
				// match this one-character mark.
				return "";
			}
			return "#";
		}
		private string EnumFormatter(Type type, object value)
		{
			// The enum member name is looked up under the prefix "<EnumTypeName>_". A value with
			// no named member gives a null name to GetString.
			return ListView<T>.Resources.GetString(type.Name + "_", Enum.GetName(type, value));
		}
		#endregion

		#region Data Binding
		/// <summary>
		/// Obtiene las columnas que serán utilizadas para asignar los datos a la lista.
		/// </summary>
		/// <param name="internalColumnCount">Total de columnas utilizadas para el modelo de datos del control.</param>
		/// <returns>Lista de columnas para "binding".</returns>
		protected IList<ListColumn> GetBindingColumns(out int internalColumnCount)
		{
			List<ListColumn> columns = new List<ListColumn>();
			columns.AddRange(GetInternalColumns());
			// Internal columns come first, so every listed column sits at its own index plus
			// internalColumnCount in the returned list.
			internalColumnCount = columns.Count;
			columns.AddRange(GetListedColumns());
			return columns;
		}
		/// <summary>
		/// Accesa a un origen de datos para cargar la lista.
		/// </summary>
		/// <param name="items"></param>
		public void BindData(IEnumerable<T> items)
		{
			if (items == null)
			{
				// Null clears the items and returns early, so auto-size and SelectionComplete do
				// not run for it.
				Items.Clear();
				return;
			}
			int internalColumnCount;
			IList<ListColumn> columns = GetBindingColumns(out internalColumnCount);

			InternalBindData(items, internalColumnCount, columns);
			// Aun cuando el control sea inicializado con auto-tamaño de columnas, se debe reiniciar
			// el estado cuando el origen de datos cambia
			if (autoSize)
			{
				// Columns are sized to their headers only on the first non-null bind; after that
				// autoSize stays false and later binds keep the user's widths.
				AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
				autoSize = false;
			}
			// A rebind replaces every item, so the command bar and the Selection cache are
			// refreshed here.
			RaiseSelectionComplete();
		}
		/// <summary>
		/// Este método provee una manera para que aplicaciones externas puedan cargar datos de acuerdo a una
		/// propia implementación; por ejemplo, se puede utilizar para cargar un pre-caché de elementos.
		/// </summary>
		/// <param name="items">Lista de los elementos que se cargarán.</param>
		protected internal void InternalBindData(IEnumerable<T> items, int internalColumns, IList<ListColumn> columns)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}
			if (columns == null)
			{
				throw new ArgumentNullException("columns");
			}
			Dictionary<Type, FormatColumnHandler> formatters = GetDataFormatters();
			// La lista de los elementos se prepara en memoria, para después ser reemplazada en el control
			List<ListViewItem> itemCache = new List<ListViewItem>();

			foreach (T item in items)
			{
				// The array has one slot per binding column, including internal ones. Listed
				// values fill slots from 0 up, so the trailing internal-count slots stay null. For
				// example, 2 internal columns and 3 listed columns give 5 slots, of which 0 to 2
				// are used.
				string[] data = new string[columns.Count];
				for (int i = internalColumns; i < columns.Count; i++)
				{
					ListColumn column = columns[i];
					// Internal columns are skipped for display; their values are never read here.
					data[i - internalColumns] = FormatCell(formatters, column.DataType, GetColumnData(item, column));
				}
				ListViewItem listItem = new ListViewItem(data);
				// Tag holds the source record; Selection and its setter both cast Tag back to T.
				listItem.Tag = item;

				FormatListItem(listItem, item);

				itemCache.Add(listItem);
			}

			// Items are built off-screen first, so the control is cleared and refilled in one
			// update. An exception during formatting leaves the old items in place.
			BeginUpdate();
			Items.Clear();
			Items.AddRange(itemCache.ToArray());
			EndUpdate();
		}

		/// <summary>
		/// Actualiza el contenido desplegado obtenido desde un origen de datos, implementado por cada control en particular.
		/// </summary>
		public abstract void RefreshData();

		/// <summary>
		/// Obtiene los datos de la columna seleccionada para actualizar la lista.
		/// </summary>
		/// <param name="item">Elemento desde el cual se requiere obtener el valor.</param>
		/// <param name="column">Columna de la cual se obtiene el valor.</param>
		/// <returns>Valor de la columna seleccionada.</returns>
		protected abstract object GetColumnData(T item, ListColumn column);
		#endregion

		#region Commands
		private void InitializeCommands()
		{
			contextMenu = new ContextMenu(this, commandBarItems);
			contextMenu.ImageList = ListView<T>.Icons.SmallImages;

			contextMenu.Opening += delegate(object sender, CancelEventArgs args)
			{
				// The default command is read again each time the menu opens, because
				// DoubleClickCommand is virtual and may depend on state.
				contextMenu.DefaultCommand = DoubleClickCommand;
			};

			// The menu shows commandBarItems, which UpdateCommandBarItems refills whenever the
			// selection completes.
			ContextMenuStrip = contextMenu;

			// Modifica el comportamiento inicial de la tecla F5 para asignar el comando actualizar
			// Esta asignacion tiene prioridad sobre el comando "F5" que tenga la aplicacion actual
			CommandBinding refresh = new CommandBinding("View.Refresh");
			refresh.Execute += delegate(ExecuteEventArgs args)
			{
				RefreshData();
				args.Handled = true;
			};
			CommandBindings.Add(refresh);

			// Asigna el comportamiento inicial de la tecla F2 para asignar la funcion renombrar cuando
			// se esta editando el control de la lista
			// Esta asignacion tiene prioridad sobre el comando "F2" que tenga la aplicacion actual
			CommandBinding rename = new CommandBinding(CommandStore.Rename2);
			rename.QueryState += delegate(QueryStateEventArgs e)
			{
				// Rename is only offered when label editing is on, the subclass allows it and at
				// least one item is selected; Execute relies on this to index SelectedItems[0].
				e.CanExecute = LabelEdit && CanRenameSelection() && SelectedItems.Count > 0;
			};
			rename.Execute += delegate(ExecuteEventArgs e)
			{
				SelectedItems[0].BeginEdit();
				e.Handled = true;
			};
			CommandBindings.Add(rename);

			// Comandos predeterminados cuando no se ha seleccionado elementos de la lista
			CommandBarItem refreshCommand = new CommandBarItem("View.Refresh");
			refreshCommand.BeginGroup = true;
			listCommands.Add(refreshCommand);

			// The subclass hook runs after the base bindings and items exist, so it can add to
			// them or merge with them.
			OnInitializeCommands();
		}
		/// <summary>
		/// Agrega manejadores de eventos adicionales para permitir que el control utilice las
		/// propiedades y métodos correspondientes sobre los comandos.
		/// </summary>
		protected virtual void OnInitializeCommands()
		{

		}

		/// <summary>
		/// Retorna la colección de los CommandBindings para el manejo de comandos en este control.
		/// </summary>
		public CommandBindingCollection CommandBindings
		{
			get
			{
				// The collection is created lazily because InitializeCommands adds to it from the
				// constructor.
				if (commandBindings == null)
				{
					commandBindings = new CommandBindingCollection();
				}
				return commandBindings;
			}
		}

		private void UpdateCommandBarItems()
		{
			// The visible collection is cleared and refilled each time. Item commands and list
			// commands are mutually exclusive, depending on whether anything is selected.
			commandBarItems.Clear();
			if (SelectedItems.Count > 0)
			{
				commandBarItems.AddRange(itemCommands);
				OnUpdateCommandBarItems(true, commandBarItems);
			}
			else
			{
				commandBarItems.AddRange(listCommands);
				OnUpdateCommandBarItems(false, commandBarItems);
			}
		}

		/// <summary>
		/// Worker, called by the implementing class to add commands that are 
		/// defined in the listed commands and item commands.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="items"></param>
		protected virtual void OnUpdateCommandBarItems(bool item, CommandBarItemCollection items)
		{
		}

		/// <summary>
		/// Helper to merge commands
		/// </summary>
		/// <param name="item"></param>
		/// <param name="items"></param>
		protected void MergeCommandBarItems(bool item, IEnumerable<CommandBarItem> items)
		{
			if (item)
			{
				CommandBarItem.MergeCommandBarItems(items, itemCommands);
			}
			else
			{
				CommandBarItem.MergeCommandBarItems(items, listCommands);
			}
		}

		/// <summary>
		/// Ejecuta en comando en base a los elementos seleccionados
		/// </summary>
		/// <param name="command">nombre del comando</param>
		/// <param name="arguments">argumentos del comando</param>
		public void ExecuteCommand(string command, object arguments)
		{
			CommandManager.ExecuteCommand(new ExecuteEventArgs(command, arguments), this);
		}
		/// <summary>
		/// Ejecuta en comando en base a los elementos seleccionados
		/// </summary>
		/// <param name="command">nombre del comando</param>
		/// <param name="arguments">argumentos del comando</param>
		public void ExecuteCommand(Command command, object arguments)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			CommandManager.ExecuteCommand(new ExecuteEventArgs(command.Name, arguments), this);
		}

		/// <summary>
		/// Cancela la serialización de la propiedad <see cref="System.Windows.Forms.ListView.HideSelection"/>.
		/// </summary>
		/// <returns>Siempre "false"</returns>
		protected bool ShouldSerializeHideSelection()
		{
			return false;
		}
		/// <summary>
		/// Cancela la serialización de la propiedad View
		/// </summary>
		/// <returns>Siempre "false"</returns>
		protected bool ShouldSerializeView()
		{
			return false;
		}
		#endregion

		#region Handlers
		/// <summary>
		/// Carga los elementos iniciales del control despues de haber sido creado el control.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			RefreshData();
		}
		#endregion

		/// <summary>
		/// Obtiene el estilo de vista predeterminado del control.
		/// </summary>
		protected virtual View DefaultViewStyle
		{
			get { return View.Tile; }
		}
		/// <summary>
		/// Formatea el contenido del elemento de lista.
		/// </summary>
		/// <param name="listItem"></param>
		/// <param name="item"></param>
		protected virtual void FormatListItem(ListViewItem listItem, T item)
		{
			// Index 0 is treated as "no default image", so image 0 can never be the default this
			// way.
			if (defaultItemImageIndex > 0)
			{
				listItem.ImageIndex = defaultItemImageIndex;
			}
		}
		/// <summary>
		/// Obtiene o establece el ordinal de la imagen por defecto para los elementos de la lista.
		/// </summary>
		protected int DefaultItemImageIndex
		{
			get { return defaultItemImageIndex; }
			set { defaultItemImageIndex = value; }
		}

		#region Selection and CommandBarItems
		/// <summary>
		/// Obtiene o establece los elementos seleccionados en el control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public IList<T> Selection
		{
			get
			{
				// The selection is cached only until the next SelectionComplete or setter call,
				// both of which reset it to null.
				if (selection == null)
				{
					selection = new List<T>(SelectedItems.Count);
					foreach (ListViewItem item in SelectedItems)
					{
						selection.Add((T)item.Tag);
					}
				}
				return selection;
			}
			set
			{
				// Clearing and then reselecting by Contains uses T's equality, so equal but
				// distinct records are selected as well.
				SelectedItems.Clear();
				if (value != null)
				{
					foreach (ListViewItem item in Items)
					{
						if (value.Contains((T)item.Tag))
						{
							item.Selected = true;
						}
					}
				}
				// The cache is dropped so the next read rebuilds it from the items that are
				// actually selected.
				selection = null;
				RaiseSelectionComplete();
			}
		}
		/// <summary>
		/// Informa al control que los elementos seleccionados han terminado de cargar los elementos de acuerdo a sus características.
		/// </summary>
		protected void RaiseSelectionComplete()
		{
			UpdateCommandBarItems();
			OnSelectionComplete();
		}
		/// <summary>
		/// Reinicia la propiedad <see cref="Selection"/> al terminar de procesar los cambios de los elementos seleccionados
		/// </summary>
		protected virtual void OnSelectionComplete()
		{
			selection = null;
			if (SelectionComplete != null)
			{
				SelectionComplete(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Se produce cuando los cambios en la selección se han completado.
		/// </summary>
		public event EventHandler SelectionComplete;
		/// <summary>
		/// Controla el evento <see cref="Control.MouseUp"/> del control <see cref="ListView&lt;T&gt;"/>.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Selection changes made with the mouse are only reported when the button is released,
			// not on each item change.
			RaiseSelectionComplete();
		}
		#endregion

		#region OnDoubleClick, OnAfterLabelEdit, ProcessCmdKey
		/// <summary>
        /// Invoca el comando de acuerdo a la propiedad en el evento de doble click
        /// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			if (DoubleClickCommand != null)
			{
				// The default double-click behaviour runs only when no command is set or the
				// command manager reports that it did not execute.
				if (CommandManager.ExecuteCommand(new ExecuteEventArgs(DoubleClickCommand, null), this) == false)
				{
					base.OnDoubleClick(e);
				}
				return;
			}
			base.OnDoubleClick(e);
		}
		/// <summary>
		/// Obtiene el nombre del comando que se ejecutará cuando se de doble click o se presione ENTER.
		/// </summary>
		protected virtual string DoubleClickCommand
		{
			get { return null; }
		}

		/// <summary>
		/// Eventos posteriores a la edicion de las etiquetas de los elementos.
		/// </summary>
		protected override void OnAfterLabelEdit(LabelEditEventArgs e)
		{
			base.OnAfterLabelEdit(e);
			// A null label means the edit was cancelled and an empty one gives nothing to rename;
			// in both cases the edit stands without a command.
			if (String.IsNullOrEmpty(e.Label) == false)
			{
				// The edit is rolled back when the rename command is not executed.
				e.CancelEdit = !CommandManager.ExecuteCommand(new ExecuteEventArgs(CommandStore.RenameComplete.Name, e.Label), this);
			}
		}
		/// <summary>
		/// Obtiene el estado de la opción de habilitar la opción de renombrar.
		/// </summary>
		/// <returns>True cuando la opción de renombrar se puede activar, false en caso contrario.</returns>
		protected virtual bool CanRenameSelection()
		{
			return true;
		}

		/// <summary>
		/// Permite que la lista procese las teclas adicionales
		/// </summary>
		/// <param name="msg">Mensaje de teclado a enviar</param>
		/// <param name="keyData">Teclas presionadas</param>
		/// <returns></returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// F5 refreshes directly here, before the command bindings see it.
			if (keyData == Keys.F5)
			{
				RefreshData();
				return true;
			}
			else if (keyData == Keys.F2)
			{
				return CommandManager.ExecuteCommand(new ExecuteEventArgs(CommandStore.Rename2, null), this);
			}
			else if (keyData == (Keys.Control | Keys.End))
			{
				AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
				return true;
			}
			else if (keyData == (Keys.Control | Keys.Home))
			{
				AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
		#endregion

		private class ListViewSorter : IComparer
		{
			private ListView<T> view;
			private Int32 pos;

			public ListViewSorter(ListView<T> view, Int32 pos)
			{
				this.view = view;
				this.pos = pos;
			}

			Int32 IComparer.Compare(Object x, Object y)
			{
				ListViewItem itemX = (x as ListViewItem);
				ListViewItem itemY = (y as ListViewItem);
				// Sorting compares the displayed cell text, so dates and numbers are parsed back
				// from their formatted strings. Rows where either value fails to parse fall back
				// to ordinal string comparison.
				String s1 = itemX.SubItems[pos].Text;
				String s2 = itemY.SubItems[pos].Text;
				Int32 result = 0;
				if (view.sortColumn.DataType == typeof(DateTime))
				{
					DateTime d1, d2;
					Boolean success1 = DateTime.TryParse(s1, out d1);
					Boolean success2 = DateTime.TryParse(s2, out d2);
					result = (success1 && success2) ? d1.CompareTo(d2) :
						s1.CompareTo(s2);
				}
				else if (view.sortColumn.DataType == typeof(Int32))
				{
					Int32 i1, i2;
					Boolean success1 = Int32.TryParse(s1, NumberStyles.Integer, CultureInfo.CurrentCulture, out i1);
					Boolean success2 = Int32.TryParse(s2, NumberStyles.Integer, CultureInfo.CurrentCulture, out i2);
					result = (success1 && success2) ? i1.CompareTo(i2) :
						s1.CompareTo(s2);
				}
				else
				{
					// treat as string
					result = s1.CompareTo(s2);
				}
				// Any order other than Ascending, including None, sorts descending.
				return result * (view.Sorting == SortOrder.Ascending ? 1 : -1);
			}
		}
	}
}
