namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	using System.Collections.Generic;
	
	/// <summary>
	/// Represents the root form data object.
	/// </summary>
	/// <remarks>
	/// Represents the root form data object.
	/// </remarks>
	public class Root : ITypeResolver
	{
		#region Fields
		private ElementTree treeView;
		private XmlSchema schema;
		private Section rootNode;
		private ElementCollection elements;
		#endregion
		
		#region Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="Root"/> class.
		/// </summary>
		/// <remarks>
		/// Used for initializing a new instance of the <see cref="Root"/> class.
		/// </remarks>
		public Root (ElementTree treeView, XmlSchema schema)
		{
			if (schema == null)
				throw new ArgumentNullException ("schema");
			
			this.schema = schema;
			// The schema's top-level items are wrapped as elements, and the first one must be a
			// Section to become the root node.
			elements = new ElementCollection (treeView, schema.Items, this);
			// An empty schema or a non-Section first item leaves RootNode null.
			this.rootNode = this.elements.Count > 0 ? this.elements[0] as Section : null;
			// treeView is assigned after the collection is built, so it is still null while the
			// collection constructor runs.
			this.treeView = treeView;
		}
		
		/// <summary>
		/// Used for creating the root object.
		/// </summary>
		/// <returns>A form data root node.</returns>
		/// <remarks>
		/// Used for creating the root object.
		/// </remarks>
		public static Root Create (ElementTree treeView, XmlSchema schema)
		{
			// The schema is written out and read back to make a copy, so edits never touch the
			// caller's instance.
			using (MemoryStream ms = new MemoryStream ())
			{
				schema.Write (ms);
				ms.Position = 0;
				XmlSchema copiedSchema = XmlSchema.Read (ms, null);
				return new Root (treeView, copiedSchema);
			}
		}
		
		/// <summary>
		/// Used for finding an element in this form.
		/// </summary>
		/// <remarks>
		/// Used for finding an element in this form. A path starting
		/// with "/*/" is resolved below the first top level element.
		/// </remarks>
		/// <param name="path">The path to find the element.</param>
		/// <returns>The element if found; otherwise <b>null</b>.</returns>
		public Element FindElement (string path)
		{
			if (path == null)
				throw new ArgumentNullException ("path");

			IList<Element> collection = this.Elements;
			if (path.StartsWith ("/*/"))
			{
				foreach (Element element in collection)
				{
					collection = element.GetChilds ();
					break;
				}
				path = path.Substring (2);
			}
			
			if (collection != null)
			{
				// Empty segments are dropped, so "a//b" and "/a/b/" resolve the same way as "a/b".
				string[] paths = path.Split (new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				Element found = null;
				bool done = false;
				
				for (int i = 0; i < paths.Length; i++)
				{
					done = false;
					foreach (Element element in collection)
					{
						// "*" matches the first element at that level.
						if (paths[i] == "*" || element.Name == paths[i])
						{
							done = true;
							found = element;
							collection = element.GetChilds ();
							break;
						}
					}

					// The search stops at the first segment that matches nothing, and null is
					// returned.
					if (! done)
						break;
				}
				
				// A path with no segments leaves done false, so it returns null.
				if (done)
					return found;
			}
			
			return null;
		}
		
		/// <summary>
		/// Used for finding an element by type
		/// in this form.
		/// </summary>
		/// <remarks>
		/// Used for finding an element and return all results
		/// from that query.
		/// </remarks>
		/// <param name="type">The type to find.</param>
		/// <returns>A collection of element paths.</returns>
		public IList<ElementPath> FindElementByType(string type)
		{
			List<ElementPath> collection = new List<ElementPath>();
			this.FindElementByType(type, this.Elements, "", collection);
			return collection;
		}

		private void FindElementByType(string type, IList<Element> collection, string path, IList<ElementPath> targetCollection)
		{
			foreach (Element element in collection)
			{
				// Paths are built from the root as "/name/child", for example "/Order/Total".
				string elementPath = path + "/" + element.Name;
				// Matching uses only the local type name, ignoring case and namespace.
				if (element.SchemaElement.SchemaTypeName != null && element.SchemaElement.SchemaTypeName.Name.Equals(type, StringComparison.OrdinalIgnoreCase))
				{
					ElementPath newPath = new ElementPath(elementPath, element);
					targetCollection.Add(newPath);
				}

				IList<Element> childNodes = element.GetChilds();
				if (childNodes != null)
					this.FindElementByType(type, childNodes, elementPath, targetCollection);
			}
		}

		/// <summary>
		/// Used for creating a new element according to given
		/// name and a schema type.
		/// </summary>
		/// <param name="name">The name of element to create.</param>
		/// <param name="typeName">The name of type to create.</param>
		/// <returns>The element created.</returns>
		public Element CreateElement (string name, string typeName)
		{
			XmlQualifiedName schemaTypeName = new XmlQualifiedName (typeName);
			XmlSchemaElement schemaElement = new XmlSchemaElement ();
			schemaElement.Name = name;
			// An empty type name creates an element with an inline complex type holding a
			// sequence, which ResolveType turns into a Section.
			if (schemaTypeName.IsEmpty)
			{
				XmlSchemaComplexType complexType = new XmlSchemaComplexType();
				complexType.Particle = new XmlSchemaSequence();
				schemaElement.SchemaType = complexType;
			}
			else
			{
				schemaElement.SchemaTypeName = schemaTypeName;
			}
			
			return ((ITypeResolver) this).ResolveType (this.treeView, schemaElement);
		}
		
		/// <summary>
		/// Used for creating a new element according to given
		/// name and an XML schema type.
		/// </summary>
		/// <param name="name">The name of element to create.</param>
		/// <param name="type">The XML schema type to create.</param>
		/// <returns>The element created.</returns>
		public Element CreateElement (string name, XmlTypeCode type)
		{
			XmlSchemaSimpleType builtInType = XmlSchemaType.GetBuiltInSimpleType (type);
			XmlSchemaElement schemaElement = new XmlSchemaElement ();
			schemaElement.Name = name;
			// A code with no built-in simple type leaves the element untyped: ResolveType makes
			// it a Field.
			if (builtInType != null)
				schemaElement.SchemaTypeName = builtInType.QualifiedName;
			
			return ((ITypeResolver) this).ResolveType (this.treeView, schemaElement);
		}
		
		Element ITypeResolver.ResolveType (ElementTree treeView, XmlSchemaElement element)
		{
			if (element == null)
				throw new ArgumentNullException ("element");
			
			// Elements with no named type are told apart by their inline type: only a complex type
			// with a sequence becomes a Section.
			if (element.SchemaTypeName.IsEmpty)
			{
				Element result = null;
				XmlSchemaComplexType complexType = (element.SchemaType as XmlSchemaComplexType);
				
				if (complexType == null)
					result = new Field (treeView, element);
				else if (complexType.Particle as XmlSchemaSequence == null)
					result = new Field (treeView, element);
				else
					result = new Section (treeView, this, element);
				
				return result;
			}
			
			// Type names are compared in lower case, so "DateTime" and "dateTime" match the same
			// case.
			switch(element.SchemaTypeName.Name.ToLower ())
			{
				case "string":
				case "decimal":
				case "datetime":
				case "date":
				case "time":
				case "integer":
				case "boolean":
				case "base64binary":
					return new Field (treeView, element);
				case "script":
				case "xmlscript":
					return new XmlScript (treeView, element);
				case "text":
					return new Text (treeView, element);
				default:
					Element tempElement;
					// Types not listed here go to the tree's own resolver; when that returns
					// nothing, an UnresolvedElement is used.
					treeView.InternalResolveType (element, out tempElement);

					if (tempElement == null)
						return new UnresolvedElement (treeView, this, element);
					else
						return tempElement;
			}
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets the parent tree view for this element.
		/// </summary>
		public ElementTree TreeView
		{
			get { return this.treeView; }
		}
		
		/// <summary>
		/// Gets the schema containing all schema data.
		/// </summary>
		public XmlSchema Schema
		{
			get { return this.schema; }
		}
		
		/// <summary>
		/// Gets or sets the root node from the structure tree model.
		/// </summary>
		/// <remarks>
		/// Gets or sets the root node from the structure tree model.
		/// </remarks>
		public Section RootNode
		{
			get { return this.rootNode; }
			set { this.rootNode = value; }
		}
		
		/// <summary>
		/// Gets a collection of elements inside this element.
		/// </summary>
		public ElementCollection Elements
		{
			get { return this.elements; }
		}
		#endregion
		
		#region XML
		/// <summary>
		/// Returns an XML representation of schema.
		/// </summary>
		/// <returns>An XML representation of schema as a string.</returns>
		/// <remarks>
		/// Returns an XML representation of schema as a string.
		/// </remarks>
		public string ToXmlSchema ()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder ();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			// The declaration is left out so the schema text can be stored or embedded as a
			// fragment.
			XmlWriter xw = XmlWriter.Create (sb, settings);
			this.schema.Write (xw);
			// Closing the writer flushes it, so the builder holds the whole text before it is
			// read.
			xw.Close ();
			return sb.ToString ();
		}
		#endregion
	}
}
