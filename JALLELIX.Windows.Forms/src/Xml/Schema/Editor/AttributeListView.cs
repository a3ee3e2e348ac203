namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	
	/// <summary>
	/// Represents the list of the attributes of an element: name, type and default value.
	/// </summary>
	public class AttributeListView : ListView<Attribute>
	{
		#region Fields
		private Element element;
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets or sets the element whose attributes are listed.
		/// </summary>
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public Element Element
		{
			get { return this.element; }
			set
			{
				this.element = value;
				this.RefreshData ();
			}
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Gets the columns shown: name, type and default value.
		/// </summary>
		protected override IEnumerable<ListColumn> GetDefaultListedColumns ()
		{
			return new ListColumn[] {
				new ListColumn ("Name", typeof (string)),
				new ListColumn ("Type", typeof (string)),
				new ListColumn ("DefaultValue", typeof (string))
			};
		}
		
		/// <summary>
		/// The list has no internal columns.
		/// </summary>
		protected override IEnumerable<ListColumn> GetInternalColumns ()
		{
			return new ListColumn[0];
		}
		
		/// <summary>
		/// Lists the attributes of the element again; no element empties the list.
		/// </summary>
		public override void RefreshData ()
		{
			this.BindData ((this.element != null) ? this.element.Attributes : null);
		}
		
		/// <summary>
		/// Gets the value of an attribute for a column.
		/// </summary>
		protected override object GetColumnData (Attribute item, ListColumn column)
		{
			switch (column.Format)
			{
				case "Name":
					return item.Name;
				case "Type":
					return item.TypeName;
				case "DefaultValue":
					return item.DefaultValue;
				default:
					return null;
			}
		}
		#endregion
	}
}
