/*
 * Binds an object to one XML element through a list of registrations made by subclass
 * constructors. Loading walks the element's attributes and child elements, matches each to a
 * registration by name, and sets the property found by reflection, creating child objects through
 * CreateChild. GetXml walks the same registrations in order and writes the property values back
 * into the bound element, reusing existing child elements so that unknown content survives.
 * SetValue and ToXmlString convert values to and from text and handle only string, DateTime, int
 * and bool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Base of the XML object model. A subclass registers its attributes, child elements and child
    /// lists in the order they appear in the element; each registered name is bound to the
    /// property of the same name (case ignored). Loading reads the element into the properties,
    /// GetXml writes them back into the same element, so a loaded object updates its element in
    /// place and keeps what it does not know.
    /// </summary>
    public abstract class XmlBoundClass
    {
        /// <summary>
        /// One registration: a scalar or object property when List is null, otherwise a child list
        /// whose items are made by CreateChild and added through Add.
        /// </summary>
        private class ChildBinding
        {
            public string Name;
            public XmlNodeType NodeType;
            public string NamespaceUri;
            public bool Required;
            public IEnumerable List;
            public Type ItemType;
            /// <summary>
            /// A typed adder captured by RegisterList, so that loading can add to an IList&lt;T&gt;
            /// without knowing T.
            /// </summary>
            public Action<XmlBoundClass> Add;
        }

        private XmlDocument ownerDocument;
        private string localName;
        private string namespaceUri;
        /// <summary>
        /// Set by LoadXml or created lazily by OwnerElement; GetXml always writes into this
        /// element.
        /// </summary>
        private XmlElement ownerElement;
        /// <summary>
        /// Registration order sets the order in which attributes are read and children are written.
        /// For element lookup, the first matching registration wins.
        /// </summary>
        private List<ChildBinding> bindings = new List<ChildBinding>();

        protected XmlBoundClass(XmlDocument ownerDocument, string localName, string namespaceUri)
        {
            if (ownerDocument == null)
            {
                throw new ArgumentNullException("ownerDocument");
            }
            this.ownerDocument = ownerDocument;
            this.localName = localName;
            this.namespaceUri = namespaceUri;
        }

        /// <summary>
        /// For elements of any name: the name comes from the element passed to LoadXml.
        /// </summary>
        protected XmlBoundClass(XmlDocument ownerDocument)
            : this(ownerDocument, null, null)
        {
        }

        public XmlDocument OwnerDocument
        {
            get { return ownerDocument; }
        }

        public string LocalName
        {
            get { return localName; }
        }

        public string NamespaceUri
        {
            get { return namespaceUri; }
        }

        /// <summary>
        /// The element this object is bound to: the one loaded, or a new one in the owner document.
        /// </summary>
        public XmlElement OwnerElement
        {
            get
            {
                if (ownerElement == null)
                {
                    // A new object gets a detached element in the owner document. That element
                    // enters the tree only when a parent's UpdateChild appends it or a caller
                    // places it.
                    ownerElement = ownerDocument.CreateElement(localName, namespaceUri);
                }
                return ownerElement;
            }
        }

        public abstract bool IsEmpty();

        /// <summary>
        /// The overloads without a namespace use this element's own namespace, so a child in
        /// another namespace, such as a XAdES property under ds:Object, needs the namespace
        /// overload.
        /// </summary>
        protected void RegisterChild(string name, XmlNodeType nodeType)
        {
            RegisterChild(name, nodeType, false, namespaceUri);
        }

        protected void RegisterChild(string name, XmlNodeType nodeType, bool required)
        {
            RegisterChild(name, nodeType, required, namespaceUri);
        }

        protected void RegisterChild(string name, XmlNodeType nodeType, string childNamespaceUri)
        {
            RegisterChild(name, nodeType, false, childNamespaceUri);
        }

        private void RegisterChild(string name, XmlNodeType nodeType, bool required, string childNamespaceUri)
        {
            ChildBinding binding = new ChildBinding();
            binding.Name = name;
            binding.NodeType = nodeType;
            binding.Required = required;
            binding.NamespaceUri = childNamespaceUri;
            bindings.Add(binding);
        }

        /// <summary>
        /// Binds child elements of the given name ("*": any name) to a list; loaded elements are
        /// made by CreateChild.
        /// </summary>
        protected void RegisterList<T>(string name, IList<T> list) where T : XmlBoundClass
        {
            ChildBinding binding = new ChildBinding();
            binding.Name = name;
            binding.NodeType = XmlNodeType.Element;
            binding.NamespaceUri = namespaceUri;
            binding.List = list;
            binding.ItemType = typeof(T);
            // The cast assumes that CreateChild returns a T for this name; an item of another type
            // throws an InvalidCastException when it is added.
            binding.Add = delegate(XmlBoundClass item) { list.Add((T)item); };
            bindings.Add(binding);
        }

        /// <summary>
        /// Binds a child list object (an XmlBoundList) under its own element; a list not yet
        /// assigned is not bound.
        /// </summary>
        protected void RegisterList<T>(string name, XmlBoundList<T> list) where T : XmlBoundClass
        {
            // The null check happens at registration, so the list must already be assigned when
            // the constructor runs. A non-null list is then registered like an element property
            // named name.
            if (list != null)
            {
                RegisterChild(name, XmlNodeType.Element);
            }
        }

        public void LoadXml(XmlElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            // Rebinding replaces the previous element, and from then on the object writes into the
            // loaded element.
            ownerElement = element;
            // A name-less object takes its element's name and namespace on the first load and
            // keeps them on later loads.
            if (localName == null)
            {
                localName = element.LocalName;
                namespaceUri = element.NamespaceURI;
            }
            InternalLoadXml(element);
        }

        public XmlElement GetXml()
        {
            XmlElement element = OwnerElement;
            InternalUpdateElement(element);
            return element;
        }

        /// <summary>
        /// Reads the registered attributes and children of the element.
        /// </summary>
        protected virtual void InternalLoadXml(XmlElement element)
        {
            foreach (ChildBinding binding in bindings)
            {
                if (binding.NodeType == XmlNodeType.Attribute)
                {
                    // Attributes are looked up by name without a namespace. An absent attribute
                    // leaves the property at its current value.
                    XmlAttribute attribute = element.GetAttributeNode(binding.Name);
                    if (attribute != null)
                    {
                        SetValue(binding.Name, attribute.Value);
                    }
                }
            }
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                {
                    continue;
                }
                // Elements are matched by local name only, and their namespace is not compared.
                // Children with no registration are skipped and stay in the element.
                ChildBinding binding = FindElementBinding(child.LocalName);
                if (binding == null)
                {
                    continue;
                }
                if (binding.List != null)
                {
                    // A null item, from an abstract or unconstructible type, is skipped without
                    // error.
                    XmlBoundClass item = CreateChild(child);
                    if (item != null)
                    {
                        item.LoadXml(child);
                        binding.Add(item);
                    }
                    continue;
                }
                PropertyInfo property = FindProperty(binding.Name);
                if (property == null)
                {
                    continue;
                }
                // For an object property, CreateChild usually returns the current value, so that
                // value is loaded in place and the setter, if there is one, stores it again. A
                // property without a setter keeps only an object its getter already returned.
                if (typeof(XmlBoundClass).IsAssignableFrom(property.PropertyType))
                {
                    XmlBoundClass value = CreateChild(child);
                    if (value != null)
                    {
                        value.LoadXml(child);
                        if (property.GetSetMethod(true) != null)
                        {
                            property.SetValue(this, value, null);
                        }
                    }
                }
                else
                {
                    // A scalar child element is read from its text and converted by SetValue.
                    SetValue(binding.Name, child.InnerText);
                }
            }
        }

        /// <summary>
        /// Writes the registered attributes and children into the element. Empty children are
        /// left out; children already in the element are updated where they are.
        /// </summary>
        protected virtual void InternalUpdateElement(XmlElement element)
        {
            foreach (ChildBinding binding in bindings)
            {
                if (binding.List != null)
                {
                    // Items are written in list order, and items already in the element stay where
                    // they are.
                    foreach (XmlBoundClass item in binding.List)
                    {
                        UpdateChild(item);
                    }
                    continue;
                }
                PropertyInfo property = FindProperty(binding.Name);
                if (property == null || property.GetGetMethod(true) == null)
                {
                    continue;
                }
                object value = property.GetValue(this, null);
                if (binding.NodeType == XmlNodeType.Attribute)
                {
                    // A required attribute whose value is null is written as an empty attribute,
                    // while an optional null or empty one is not written. An attribute already on
                    // a loaded element is left as it was in that case.
                    string text = ToXmlString(value, binding.Required);
                    if (!string.IsNullOrEmpty(text) || binding.Required)
                    {
                        element.SetAttribute(binding.Name, text ?? string.Empty);
                    }
                }
                else if (value is XmlBoundClass)
                {
                    UpdateChild((XmlBoundClass)value);
                }
                else
                {
                    string text = ToXmlString(value, binding.Required);
                    // A null value leaves any existing child element untouched rather than
                    // removing it.
                    if (text != null)
                    {
                        XmlElement child = FindChildElement(element, binding.Name, binding.NamespaceUri);
                        if (child == null)
                        {
                            // New scalar children are appended at the end of the element, after
                            // anything already there.
                            child = ownerDocument.CreateElement(binding.Name, binding.NamespaceUri);
                            element.AppendChild(child);
                        }
                        child.InnerText = text;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the object for a loaded child element: the registered property's current value
        /// when it has one, else a new object of the property's or list's type.
        /// </summary>
        protected virtual XmlBoundClass CreateChild(XmlElement element)
        {
            ChildBinding binding = FindElementBinding(element.LocalName);
            if (binding == null)
            {
                return null;
            }
            // ItemType is set only for list registrations; for a property it is replaced by the
            // property type below.
            Type type = binding.ItemType;
            if (binding.List == null)
            {
                PropertyInfo property = FindProperty(binding.Name);
                if (property == null)
                {
                    return null;
                }
                if (property.GetGetMethod(true) != null)
                {
                    // Returning the existing instance lets lazily created properties, such as
                    // DataObject.QualifyingProperties, be loaded in place.
                    XmlBoundClass value = property.GetValue(this, null) as XmlBoundClass;
                    if (value != null)
                    {
                        return value;
                    }
                }
                type = property.PropertyType;
            }
            // Abstract types cannot be built here, so a subclass with abstract children, such as
            // TransformChain with its transforms, overrides CreateChild.
            if (type.IsAbstract)
            {
                return null;
            }
            // Only public constructors are found. A constructor taking just the owner document is
            // preferred; otherwise one taking the document and the element's local name is used.
            ConstructorInfo ctor = type.GetConstructor(new Type[] { typeof(XmlDocument) });
            if (ctor != null)
            {
                return (XmlBoundClass)ctor.Invoke(new object[] { ownerDocument });
            }
            ctor = type.GetConstructor(new Type[] { typeof(XmlDocument), typeof(string) });
            if (ctor != null)
            {
                return (XmlBoundClass)ctor.Invoke(new object[] { ownerDocument, element.LocalName });
            }
            return null;
        }

        /// <summary>
        /// Writes a child into this object's element, appending it when it is not there yet.
        /// </summary>
        protected void UpdateChild(XmlBoundClass child)
        {
            // Empty children are not written at all, and a child already in the element is not
            // removed when it becomes empty.
            if (child == null || child.IsEmpty())
            {
                return;
            }
            XmlElement element = OwnerElement;
            XmlElement childElement = child.GetXml();
            // The child's element is already in place, and GetXml has just updated it there.
            if (childElement.ParentNode == element)
            {
                return;
            }
            if (childElement.OwnerDocument != element.OwnerDocument)
            {
                // An element from another document is imported as a deep copy. The child object
                // stays bound to its original element, so later updates do not reach the copy.
                childElement = (XmlElement)element.OwnerDocument.ImportNode(childElement, true);
            }
            // An element in this document under another parent is moved here by AppendChild.
            element.AppendChild(childElement);
        }

        private ChildBinding FindElementBinding(string name)
        {
            foreach (ChildBinding binding in bindings)
            {
                // "*" matches any local name, so registrations placed before a wildcard take
                // precedence over it.
                if (binding.NodeType == XmlNodeType.Element && (binding.Name == name || binding.Name == "*"))
                {
                    return binding;
                }
            }
            return null;
        }

        private PropertyInfo FindProperty(string name)
        {
            // The search walks from the most derived type up, so a property redeclared in a
            // subclass is found before the base one. Names compare case-insensitively, so "Id"
            // binds to Id, and indexers are skipped.
            for (Type type = GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase) &&
                        property.GetIndexParameters().Length == 0)
                    {
                        return property;
                    }
                }
            }
            return null;
        }

        private static XmlElement FindChildElement(XmlElement element, string name, string childNamespaceUri)
        {
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element && node.LocalName == name &&
                    node.NamespaceURI == (childNamespaceUri ?? string.Empty))
                {
                    return (XmlElement)node;
                }
            }
            return null;
        }

        private void SetValue(string name, string text)
        {
            PropertyInfo property = FindProperty(name);
            if (property == null || property.GetSetMethod(true) == null)
            {
                return;
            }
            // A nullable property is converted as its underlying type, so a DateTime? uses the
            // DateTime branch.
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            object value;
            if (type == typeof(string))
            {
                value = text;
            }
            else if (type == typeof(DateTime))
            {
                // RoundtripKind keeps the kind given by the text: a trailing Z gives UTC, an
                // offset gives a local time, and no zone gives Unspecified. Malformed text throws
                // a FormatException from XmlConvert here and in the int and bool branches.
                value = XmlConvert.ToDateTime(text.Trim(), XmlDateTimeSerializationMode.RoundtripKind);
            }
            else if (type == typeof(int))
            {
                value = XmlConvert.ToInt32(text.Trim());
            }
            else if (type == typeof(bool))
            {
                value = XmlConvert.ToBoolean(text.Trim());
            }
            else
            {
                // Properties of other types are not loaded and keep their current value.
                return;
            }
            property.SetValue(this, value, null);
        }

        private static string ToXmlString(object value, bool required)
        {
            if (value == null)
            {
                return null;
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is DateTime)
            {
                DateTime time = (DateTime)value;
                if (time == DateTime.MinValue)
                {
                    // DateTime.MinValue is treated as unset, so such a date is not written.
                    return null;
                }
                return XmlConvert.ToString(time, XmlDateTimeSerializationMode.RoundtripKind);
            }
            if (value is int)
            {
                return XmlConvert.ToString((int)value);
            }
            if (value is bool)
            {
                // False counts as absent unless the binding is required, so an optional false flag
                // is omitted while a required one writes "false".
                if ((bool)value || required)
                {
                    return XmlConvert.ToString((bool)value);
                }
                return null;
            }
            // Other types give null, so they are never written.
            return null;
        }
    }
}
