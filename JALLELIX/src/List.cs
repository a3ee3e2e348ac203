using System;
using System.Collections.Generic;

namespace JALLELIX
{
	/// <summary>
	/// Generic list that also implements <see cref="JALLELIX.IList{T}"/>.
	/// </summary>
	[Serializable]
	public class List<T> : System.Collections.Generic.List<T>, IList<T>
	{
		/// <summary>Initializes an empty list.</summary>
		public List()
		{
		}

		/// <summary>Initializes an empty list with the given capacity.</summary>
		public List(int capacity) : base(capacity)
		{
		}

		/// <summary>Initializes a list holding the given items.</summary>
		public List(IEnumerable<T> collection) : base(collection)
		{
		}
	}
}
