/*
 * Keeps a list of child elements of type T for an XML-bound element and exposes it for indexing,
 * counting, emptiness checks and enumeration. The list is created on first use. When a child local
 * name is given, the constructor registers it with the base class.
 */
using System.Collections.Generic;
using System.Collections;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml
{
	public abstract class XmlBoundList<T> : XmlBoundClass, IEnumerable
		where T : XmlBoundClass
	{
		private string childLocalName;
		private List<T> items;

		public XmlBoundList(XmlDocument ownerDocument, string localName, string namespaceUri, string childLocalName)
			: base(ownerDocument, localName, namespaceUri)
		{
			this.childLocalName = childLocalName;
			if (!string.IsNullOrEmpty(this.childLocalName))
			{
				// Reading Items here creates the list before it is passed to RegisterList.
				RegisterList(childLocalName, Items);
			}
		}

		protected string ChildLocalName
		{
			get { return childLocalName; }
		}

		protected List<T> Items
		{
			get
			{
				if (items == null)
				{
					items = new List<T>();
				}
				return items;
			}
		}

		public T this[int index]
		{
			get
			{
				return items[index];
			}
		}

		public int Count
		{
			get
			{
				// Reads the field rather than Items, so counting never creates the list, and
				// returns 0 while it is null.
				if (items != null)
				{
					return items.Count;
				}

				return 0;
			}
		}

		/// <summary>
		/// The list is empty when it has no items or every item reports empty; one non-empty child
		/// returns false.
		/// </summary>
		public override bool IsEmpty()
		{
			if (Count > 0)
			{
				foreach (T c in items)
				{
					if (!c.IsEmpty())
					{
						return false;
					}
				}
			}

			return true;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return (IEnumerator<T>)Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)Items).GetEnumerator();
		}
	}

}
