namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	
	/// <summary>
	/// Represents an element with an unresolved type on the form design tree.
	/// </summary>
	internal class UnresolvedElement : Section
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnresolvedElement"/> class.
		/// </summary>
		/// <param name="treeView">Reference to design tree view.</param>
		/// <param name="formDataRoot">The data root associated with the tree view.</param>
		/// <param name="element">Wrapped element from schema.</param>
		public UnresolvedElement (ElementTree treeView, Root formDataRoot, XmlSchemaElement element)
			: base (treeView, formDataRoot, element)
		{
		}
		
		/// <summary>
		/// Used to override whether the user is allowed to make
		/// new fields in this design.
		/// </summary>
		/// <remarks>
		/// Override to prevent users from making new fields inside
		/// nodes where its not allowed.
		/// </remarks>
		protected override bool AllowNewField
		{
			// Elements whose type could not be resolved do not accept new fields, since their
			// structure is unknown.
			get { return false; }
		}
		
		/// <summary>
		/// Used to override whether the user is allowed to make
		/// new sections in this design.
		/// </summary>
		/// <remarks>
		/// Override to prevent users from making new section inside
		/// nodes where its not allowed.
		/// </remarks>
		protected override bool AllowNewSection
		{
			// New sections are blocked for the same reason, although the node still appears in the
			// tree as a section.
			get { return false; }
		}
		
		/// <summary>
		/// <inheritdoc />
		/// </summary>
		public override string IconName
		{
			get { return "Icon_FormSection"; }
		}
		
		/// <summary>
		/// <inheritdoc />
		/// </summary>
		public override Type TypeEditor
		{
			// A null editor type means selecting this node shows an empty editor panel.
			get { return null; }
		}
	}
}
