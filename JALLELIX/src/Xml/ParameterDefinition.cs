/*
 * Describes one parameter as an XML Schema element, built from either a CLR type or schema XML.
 * Simple CLR types map to built-in XSD names, while arrays and unmapped types are flagged as
 * having sub-parameters, which GetSubParameters expands into child definitions that keep their
 * parent, and ToElement turns each definition into an element whose occurrence rules depend on
 * that parent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace JALLELIX.Xml
{
	public class ParameterDefinition
	{
		private readonly Type type;
		private readonly XmlSchemaComplexType subParameterType;
		private const string SimpleTypeNamespace = "http://www.w3.org/2001/XMLSchema";
		private readonly string name;
		private readonly string typeName;
		private readonly ParameterDefinition parent;
		private readonly bool isReturnParameter;
		private readonly bool hasSubParameters;

		internal ParameterDefinition(string name, Type type, bool isReturnParameter)
		{
			this.name = name;
			this.type = type;
			this.isReturnParameter = isReturnParameter;

			try
			{
				// The CLR names Int16, Int32 and Int64 are not XmlTypeCode names, so names
				// starting with int are mapped by hand; other names are parsed as XmlTypeCode
				// ignoring case, and a failed parse lands in the catch.
				XmlTypeCode code = XmlTypeCode.None;

				// Byte arrays map to base64Binary; other arrays become a complex type named
				// ArrayOf plus the element type name, so string[] gives ArrayOfString.
				if (type.IsArray)
				{
					Type elementType = type.GetElementType();
					// if array of type "byte", then convert to base64binary
					if (elementType.Name.Equals("byte", StringComparison.InvariantCultureIgnoreCase))
						code = XmlTypeCode.Base64Binary;
					else
					{
						this.hasSubParameters = true;
						this.typeName = "ArrayOf" + elementType.Name;
					}
				}
				else if (type.Name.StartsWith("int", StringComparison.InvariantCultureIgnoreCase))
					code = type == typeof(long) ? XmlTypeCode.Long : (type == typeof(short) ? XmlTypeCode.Short : XmlTypeCode.Int);
				else
					code = (XmlTypeCode)Enum.Parse(typeof(XmlTypeCode), this.type.Name, true);

				// An array type name was already set, so only simple types take the camel-cased
				// code name, such as "int" or "string".
				if (string.IsNullOrEmpty(this.typeName))
				{
					string codeName = code.ToString();
					// Lowers only the first letter, so DateTime gives dateTime and Base64Binary
					// gives base64Binary.
					this.typeName = char.ToLowerInvariant(codeName[0]) + codeName.Substring(1);
				}
			}
			catch
			{
				// Types with no matching XmlTypeCode, such as user classes, are treated as complex
				// types named after the CLR type.
				this.hasSubParameters = true;
				this.typeName = this.type.Name;
			}
		}

		internal ParameterDefinition(string name, Type type) : this(name, type, false) { }

		internal ParameterDefinition(string name, string definitionXml, bool isReturnParameter)
		{
			this.name = name;
			this.type = typeof(XmlSchemaElement);
			this.typeName = XmlTypeCode.None.ToString();
			this.isReturnParameter = isReturnParameter;

			XmlSchemaElement tempElement = null;
			if (!string.IsNullOrEmpty(definitionXml))
			{
				// The XML must be a schema whose first item is an element; that element's inline
				// complex type is reused as this parameter's content.
				XmlSchema set = XmlSchema.Read(new StringReader(definitionXml), null);

				if (set.Items.Count == 0)
					throw new System.MissingFieldException("Element not found in definitionXml");

				tempElement = set.Items[0] as XmlSchemaElement;

				if (tempElement == null)
					throw new InvalidDataException("Schema item type is invalid");
				
				subParameterType = tempElement.SchemaType as XmlSchemaComplexType;
			}
			
			// fall down to null check here; if null, create custom element
			if (subParameterType == null)
			{
				// create custom element
				XmlSchemaElement xmlHeader = new XmlSchemaElement();
				// With no XML or no inline complex type, the content becomes a reference to
				// xs:schema followed by an any element.
				xmlHeader.RefName = new XmlQualifiedName("schema", SimpleTypeNamespace);
				XmlSchemaSequence seq = new XmlSchemaSequence();

				seq.Items.Add(xmlHeader);
				seq.Items.Add(new XmlSchemaAny());

				this.subParameterType = new XmlSchemaComplexType();
				this.subParameterType.Particle = seq;
			}
		}

		internal ParameterDefinition(string name, string definitionXml) : this(name, definitionXml, false) { }

		private ParameterDefinition(ParameterDefinition parent, string name, Type type) : this(name, type, false)
		{
			this.parent = parent;
		}

		public string Name
		{
			get { return this.name; }
		}

		public string TypeName
		{
			get { return this.typeName; }
		}

		public ParameterDefinition Parent
		{
			get { return this.parent; }
		}

		public bool IsReturnParameter
		{
			get { return this.isReturnParameter; }
		}

		public bool HasSubParameters
		{
			get { return this.hasSubParameters; }
		}

		public ParameterDefinition[] GetSubParameters()
		{
			List<ParameterDefinition> newParams = new List<ParameterDefinition>();

			if (this.hasSubParameters)
			{
				if (type.IsArray)
				{
					Type elementType = type.GetElementType();
					newParams.Add(new ParameterDefinition(this, elementType.Name, elementType));
				}
				else
				{
					foreach (PropertyInfo pi in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.SetProperty))
						newParams.Add(new ParameterDefinition(this, pi.Name, pi.PropertyType));
				}
			}

			return newParams.ToArray();
		}

		internal XmlSchemaElement ToElement(string targetNamespace)
		{
			XmlSchemaElement newElement = new XmlSchemaElement();

			// Array items are named by their type name, so an int[] parameter yields child
			// elements named int.
			newElement.Name = (this.parent != null && this.parent.type.IsArray) ? this.typeName : this.name;
			newElement.SchemaType = this.subParameterType;
			
			// Only parameters without inline content get a type reference: complex types in the
			// target namespace, simple ones in the XSD namespace.
			if (this.subParameterType == null)
			{
				// complex types live in the target namespace; all others are system types
				if (this.hasSubParameters)
					newElement.SchemaTypeName = new XmlQualifiedName(this.typeName, targetNamespace);
				else
					newElement.SchemaTypeName = new XmlQualifiedName(this.typeName, SimpleTypeNamespace);
			}

			// Array items are optional and repeatable, and nillable when the item type is a
			// reference type; other elements appear at most once and are required only for value
			// types.
			if (this.parent != null && this.parent.type.IsArray)
			{
				newElement.MinOccurs = 0;
				newElement.MaxOccursString = "unbounded";
				if (!this.type.IsValueType)
                    newElement.IsNillable = true;
			}
			else
			{
				newElement.MinOccurs = this.type.IsValueType ? 1 : 0;
			    newElement.MaxOccurs = 1;
			}

			return newElement;
		}
	}
}
