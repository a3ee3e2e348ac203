using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;

namespace JALLELIX.Xml {
	/// <summary>
	/// Defines a base class for serializing and deserializing dictionary objects that 
	/// implement <i>Generic.Dictionary&lt;K, V&gt;</i> and presents an interface for manually controlling the 
	/// XML serialization.
	/// </summary>
	/// <typeparam name="K">Type of dictionary key.</typeparam> 
	/// <typeparam name="V">Type of dictionay value.</typeparam>
	/// <remarks>
	/// <para>
	/// By default, .NET Framework does not provides an interface to customize XML serialization or deserialization 
	/// except implemented by you. An obvious approach is to implement a little self-serializer and use it to wrap 
	/// the default one. The other approach is to constructing classes with all fields XmlIgnoreAttribute 
	/// decorated and providing custom serialization and deserialization functionalities. 
	/// </para>
	/// <para>
	/// The <see cref="Xml.XmlDictionary&lt;K, V&gt;"/> class provides a best way for change the XML 
	/// serialization and deserialization manually. It derives the <see cref="Dictionary&lt;K, V&gt;"/> class and 
	/// inherits its all members. It defines several virtual method such as <see cref="XmlParseCore" />, 
	/// <see cref="XmlCompileCore" /> and <see cref="XmlDictionary&lt;K, V&gt;.WriteEntry"/> etc. You have to ovrride 
	/// these methods to provide XML serialization and deserialization functionalities.
	/// </para>
	/// <para>
	/// Unlike <see cref="XmlSerializableHashtable"/>, <see cref="XmlSerializableBasicDictionary"/> and 
	/// <see cref="XmlSerializableDictionary"/> who can be serialized and deserialized by .NET Framework self-implemented 
	/// XML serializers, you must manually serialize and deserialize the <see cref="XmlDictionary&lt;K, V&gt;"/>. Now let you
	/// notice the following special things about the class:
	/// </para>
	/// <list type="Bullet">
	/// <item>
	/// <term>
	/// The <see cref="Xml.XmlDictionary&lt;K, V&gt;"/> class has a property <see cref="XmlNodeName"/> to default the name of 
	/// root node. When you serialize this dictionary class, the <i><see cref="XmlNodeName"/></i> will be used as the name 
	/// of root node by default. If you deserialize this dictionary class, the XML node doesn't need to has the same name 
	/// of root node. 
	///	</term>
	/// </item>
	/// <item>
	/// <term>
	/// The <i>XML</i> data that the <see cref="XmlDictionary&lt;K, V&gt;"/> object serialized or deserialized should have the 
	/// following xml schema:
	/// </term>
	/// <list type="Bullet">
	/// <item>
	/// <definition>
	/// <b>Schema (xml)</b>
	///		<![CDATA[
	///			<?xml version="1.0" encoding="utf-8" ?>
	///				<xs:schema id="XmlDict" targetNamespace="http://schemas.example/2006/06/02/JALLELIX/Xml/XmlDictionary.xsd" 
	///					elementFormDefault="qualified" xmlns="http://schemas.example/2006/06/02/JALLELIX/Xml/XmlDictionary.xsd" 
	///					xmlns:mstns="http://schemas.example/2006/06/02/JALLELIX/Xml/XmlDictionary.xsd" xmlns:xs="http://www.w3.org/2001/XMLSchema">
	///					<xs:element name="dict">
	///						<xs:complexType>
	///							<xs:choice maxOccurs="unbounded">
	///								<xs:element name="item">
	///									<xs:complexType>
	///										<xs:complexContent mixed="true">
	///											<xs:restriction base="xs:anyType">
	///												<xs:sequence>
	///													<xs:element name="key" type="xs:string"/>
	///													<xs:element name="value" type="xs:anyType"/>
	///												</xs:sequence>
	///											</xs:restriction>
	///										</xs:complexContent>
	///									</xs:complexType>
	///								</xs:element>
	///							</xs:choice>
	///						</xs:complexType>
	///					</xs:element>
	///				</xs:schema>
	///		]]>
	///		</definition>
	///	</item>
	///	<item>
	///		<definition>
	///		<b>Schema (C# XmlSchemaAttribute)</b>
	///		<![CDATA[
	///			[XmlSchemaProvider("GetSchema")]
	///				public class SampleXmlDict : 
	///					XmlDictionary<string, List<string>> 
	///			{
	///				public class XmlDictItem 
	///				{
	///					public static XmlSchemaComplexType GetSchema(XmlSchemaSet xss) 
	///					{
	///						XmlSchemaComplexType type;
	///						type = new XmlSchemaComplexType();
	///						type.IsMixed = true;
	///						XmlSchemaSequence sequence = new XmlSchemaSequence();
	///						XmlSchemaElement keyElement = new XmlSchemaElement();
	///						keyElement.Name = "key";
	///						keyElement.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
	///						sequence.Items.Add(keyElement);
	///						XmlSchemaElement valueElement = new XmlSchemaElement();
	///						valueElement.Name = "value";
	///						valueElement.SchemaTypeName = new XmlQualifiedName("List<string>", "");
	///						sequence.Items.Add(valueElement);
	///						type.Particle = sequence;
	///						return (type);
	///					}
	///				}
	///			}
	///		}
	///		]]>
	///		</definition>
	///	</item>
	///	</list>
	///	</list>
	/// <para>
	/// As shown above, that the <see cref="XmlDictionary&lt;K, V&gt;"/> object serializes or deserializes data that contains
	/// a <i>&lt;dict&gt;</i> root node and several <i>&lt;item&gt;</i> element nodes. The <i>dict</i> name is given by the 
	/// <see cref="XmlNodeName"/> property. Each of <i>item</i> element nodes contains a <i>key</i> element and a 
	/// <i>value</i> element that store the dictionary entries. 
	/// </para>
	/// </remarks>
	[Serializable()]
	public abstract class XmlDictionary<K, V> : Dictionary<K, V>, IXmlSerializable {


		#region fields
		/// <summary>
		/// The parameterless constructor leaves this default, so XmlCompile writes a root element
		/// named "dictionary" unless a derived class passes another name.
		/// </summary>
		private String xmlNodeName = "dictionary";
		#endregion

		#region .ctor
		/// <summary>
		/// Create a empty <see cref="XmlDictionary&lt;K, V&gt;"/> object.
		/// </summary>
		protected XmlDictionary() { }

		/// <summary>
		/// Create a empty <see cref="XmlDictionary&lt;K, V&gt;"/> object with specified name of XML node.
		/// </summary>
		/// <param name="xmlNodeName">Name of XML node.</param>
		protected XmlDictionary(String xmlNodeName) {
			this.xmlNodeName = xmlNodeName;
		}
		#endregion

		#region ISerializable support
		/// <summary>
		/// Create a <see cref="XmlDictionary&lt;K, V&gt;"/> object with serialized data.
		/// </summary>
		/// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the 
		/// serialized object data about the exception being thrown.</param>
		/// <param name="context">System.Runtime.Serialization.StreamingContext that contains 
		///	contextual information about the source or destination.</param>
		[System.Security.Permissions.SecurityPermission(
					System.Security.Permissions.SecurityAction.LinkDemand, 
					Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		protected XmlDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context) 
		{
			// The key must match the one written in GetObjectData. The base constructor restores
			// the entries themselves.
			this.xmlNodeName = info.GetString("xmlNodeName");
		}

		/// <summary>
		/// Populates a System.Runtime.Serialization.SerializationInfo with the data needed to serialize
		/// the target object.
		/// </summary>
		/// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
		/// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext)
		///	for this serialization.</param>
		[System.Security.Permissions.SecurityPermission(
					System.Security.Permissions.SecurityAction.Demand, 
					Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			// The key name must match the one read back in the deserialization constructor.
			info.AddValue("xmlNodeName", this.xmlNodeName);
			// The base class adds the entries and its comparer after the root name, so both travel
			// in the same SerializationInfo.
			base.GetObjectData(info, context);
		}
		#endregion

		#region XmlSerializable members
		/// <summary>
		/// Create a entry from specified XPath navigator.
		/// </summary>
		/// <param name="xmlNavigator">An <see cref="System.Xml.XPath.XPathNavigator"/> Object to vist current node.</param>
		/// <param name="key">Key of entry.</param>
		/// <param name="value">Value of entry.</param>
		protected abstract void ReadEntry(XPathNavigator xmlNavigator, out K key, out V value);

		/// <summary>
		/// Write current entry to XML data.
		/// </summary>
		/// <param name="key">Key of entry.</param>
		/// <param name="value">Value of entry.</param>
		/// <param name="writer">An <see cref="System.Xml.XmlWriter"/> object used to construct XML data.</param>
		/// <param name="options">Specifies the custom <see cref="XmlSerializationOptions"/> which modifies the 
		/// default behaviour.</param>
		protected abstract void WriteEntry(K key, V value, XmlWriter writer, XmlSerializationOptions options);

		/// <summary>
		/// Create a <see cref="XmlDictionary&lt;K, V&gt;"/> object from specified XML data. 
		/// </summary>
		/// <param name="xmlNavigator">An <see cref="System.Xml.XPath.XPathNavigator"/> Object to vist current node.</param>
		protected virtual void XmlParseCore(XPathNavigator xmlNavigator) {
			// Every child element counts as an entry, whatever its name. Text, comments and other
			// non-element nodes are skipped, and the root element's own name is never checked.
			foreach (XPathNavigator navigator in xmlNavigator.SelectChildren(XPathNodeType.Element)) {
				K key;
				V value;
				// ReadEntry gets a navigator positioned on the child element, so a derived class
				// reads key and value relative to that element.
				this.ReadEntry(navigator, out key, out value);
				// Add throws ArgumentException on a duplicate key, so XML that repeats a key fails
				// the whole parse. For a reference-type K, a null key read by ReadEntry throws
				// ArgumentNullException.
				base.Add(key, value);
			}
		}

		/// <summary>
		/// Write a <see cref="XmlDictionary&lt;K, V&gt;"/> object to specified <i>XML</i> data. 
		/// </summary>
		/// <param name="writer">An <see cref="System.Xml.XmlWriter"/> object used to construct XML data.</param>
		/// <param name="options">Specifies the custom <see cref="XmlSerializationOptions"/> which modifies the 
		/// default behaviour.</param>
		protected virtual void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options) {
			// Entries are written in the dictionary's enumeration order, which is not sorted by
			// key. Changing the dictionary inside WriteEntry makes the enumerator throw
			// InvalidOperationException.
			foreach (KeyValuePair<K, V> entry in this) {
				this.WriteEntry(entry.Key, entry.Value, writer, options);
			}
		}
		#endregion

		#region public methods

		/// <summary>
		/// Retrieve a string value representing the name of root node used by XML serialization
		/// and deserialization.
		/// </summary>
		/// <value>Name of root XML node.</value>
		public String XmlNodeName {
			get { return this.xmlNodeName; }
		}

		/// <summary>
		/// Create a <see cref="XmlDictionary&lt;K, V&gt;"/> object from specified <i>XML</i> data. 
		/// </summary>
		/// <param name="xmlNavigator">An <see cref="System.Xml.XPath.XPathNavigator"/> Object to vist current node.</param>
		/// <exception cref="System.ArgumentNullException">When the <i>xmlNavigator</i> argument is null.</exception>
		public void XmlParse(XPathNavigator xmlNavigator) {
			// The check runs before Clear, so a null navigator leaves the existing entries
			// untouched.
			if (xmlNavigator == null) {
				throw new ArgumentNullException("xmlNavigator");
			} 
			// The lock only orders XmlParse and XmlCompile calls on this instance. Dictionary's
			// own members take no lock, so Add or Remove from another thread can still run during
			// a parse or compile.
			lock (this) {
				// Clearing first makes a parse replace the contents rather than merge into them.
				// If ReadEntry or Add throws partway through, the entries read before the failure
				// stay in the dictionary and the earlier contents are already gone.
				this.Clear();
				this.XmlParseCore(xmlNavigator);
			}
		}

		/// <summary>
		/// Compile a <see cref="XmlDictionary&lt;K, V&gt;"/> object to <i>XML</i> data. 
		/// </summary>
		/// <param name="writer">An <see cref="System.Xml.XmlWriter"/> object used to construct XML data.</param>
		/// <param name="options">Specifies the custom <see cref="XmlSerializationOptions"/> which modifies the 
		/// default behaviour.</param>
		/// <exception cref="System.ArgumentNullException">When the <i>writer</i> argument is null.</exception>
		public void XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
			if (writer == null) {
				throw new ArgumentNullException("writer");
			}
			lock (this) {
				// The root element is named from XmlNodeName, but XmlParse never checks it, so
				// output written under one name still parses into a dictionary with another name.
				writer.WriteStartElement(this.xmlNodeName);
				this.XmlCompileCore(writer, options);
				// This must match the WriteStartElement above. Overrides of XmlCompileCore and
				// WriteEntry must leave the writer at the depth they found it, or this closes the
				// wrong element.
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Determines whether the speditifed <see cref="XmlDictionary&lt;K, V&gt;"/> object are same as this 
		/// instance.
		/// </summary>
		/// <param name="other">A <see cref="XmlDictionary&lt;K, V&gt;"/> object to compare to this instance.</param>
		/// <returns>True if value of the <i>other</i> parameter equals to this instance value; otherwise, false.</returns>
		/// <remarks>Current implementation, this method just compares each items of both XML dictionaries.</remarks>
		public bool Equals(XmlDictionary<K, V> other) {
			if (object.ReferenceEquals(this, other)) {
				return true;
			}
			if (object.ReferenceEquals(other, null)) {
				return false;
			}
			// Equal counts let the loop check one direction only. With the same key count, finding
			// every key of this in other means both hold the same keys. For example, {a:1, b:2}
			// against {a:1, c:2} passes this check but fails on b.
			if (this.Keys.Count != other.Keys.Count) {
				return false;
			}
			foreach (KeyValuePair<K, V> entry in this) {
				// The lookup uses other's key comparer, so two dictionaries with different
				// comparers can give different results depending on which side is called.
				if (!other.ContainsKey(entry.Key)) {
					return false;
				}
				// object.Equals treats two null values as equal and otherwise calls V's Equals.
				// Values without an Equals override compare by reference. XmlNodeName is not part
				// of equality.
				if (!object.Equals(entry.Value, other[entry.Key])) {
					return false;
				}
			}
			return true;
		}
		#endregion
	}
}
