namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	using JALLELIX.Windows.Forms.Commands;
	
	/// <summary>
	/// Represents a field node on the form design tree.
	/// </summary>
	public class Field : Property
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/> class.
		/// </summary>
		/// <param name="treeView">Reference to design tree view.</param>
		/// <param name="element">Wrapped element from schema.</param>
		public Field(ElementTree treeView, XmlSchemaElement element)
			: base(treeView, element)
		{
		}
		
		/// <summary>
		/// Used for initializing commands.
		/// </summary>
		/// <remarks>
		/// Used for initializing commands.
		/// </remarks>
		protected override void InitializeCommands()
		{
			base.InitializeCommands ();
			
			// Delete is offered only when the selected node has a parent, so the top node of the
			// tree cannot be removed this way.
			CommandBinding deleteCommand = new CommandBinding (CommandStore.Delete);
			deleteCommand.QueryState += delegate (QueryStateEventArgs e)
			{
				e.CanExecute = (TreeView.SelectedNode.Parent != null);
			};
			deleteCommand.Execute += delegate (ExecuteEventArgs e)
			{
				// Marking the event handled keeps the delete from being passed on to other
				// bindings for the same command.
				TreeView.Delete (this);
				e.Handled = true;
			};
			CommandBindings.Add (deleteCommand);
		}
		
		/// <summary>
		/// Gets the name of icon used against this element.
		/// </summary>
		public override string IconName
		{
			get
			{
				// Types with no matching case get an empty icon name, so a field whose type is not
				// a built-in simple type shows no icon.
				switch (Type)
				{
					case XmlTypeCode.Text:
						return "Icon_FormFieldText";
					case XmlTypeCode.String:
						return "Icon_FormFieldString";
					case XmlTypeCode.DateTime:
						return "Icon_FormFieldDate";
					case XmlTypeCode.Decimal:
					case XmlTypeCode.NegativeInteger:
					case XmlTypeCode.Long:
					case XmlTypeCode.PositiveInteger:
						return "Icon_FormFieldNumber";
					case XmlTypeCode.Boolean:
						return "Icon_FormFieldCheck";
					case XmlTypeCode.Base64Binary:
						return "Icon_FormFieldImage";
					default:
						return string.Empty;
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating the type of the node editor.
		/// </summary>
		public override Type TypeEditor
		{
			// Each Field is edited with a FieldEditor, and the schema editor keeps one editor
			// instance per editor type.
			get { return typeof (FieldEditor) ; }
		}
	}
}
