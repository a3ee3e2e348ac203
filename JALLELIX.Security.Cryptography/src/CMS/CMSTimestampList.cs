using System;
using System.Collections;
using System.Collections.Generic;

namespace JALLELIX.Security.Cryptography.CMS
{
	/// <summary>
	/// Represents a collection of timestamp objects with the same type.
	/// </summary>
	public class CMSTimestampList : IEnumerable<CMSTimestamp>
	{
		/// <summary>
		/// Keeps insertion order. Any number of timestamps of the same type can be stored; Add runs
		/// no duplicate check.
		/// </summary>
		private List<CMSTimestamp> timestamps = new List<CMSTimestamp>();
		
		internal void Add(CMSTimestamp timestamp)
		{
			timestamps.Add(timestamp);
		}

		/// <summary>
		/// Gets the <see cref="JALLELIX.Security.Cryptography.CMS.CMSTimestamp"/> with the specified index.
		/// </summary>
		public CMSTimestamp this[int index]
		{
			get
			{
				return timestamps[index];
			}
		}

		/// <summary>
		/// Gets the timestamps of the specified type.
		/// </summary>
		/// <param name="type">The type.</param>
		public IEnumerable<CMSTimestamp> Get(TimestampType type)
		{
			// Evaluated lazily, so it reflects timestamps added after the call up until
			// enumeration begins.
			foreach (CMSTimestamp timestamp in timestamps)
				if (timestamp.Type == type)
					yield return timestamp;
		}

		/// <summary>
		/// Determines whether at least timestamp with the specified type exists in this list.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>
		///     <c>true</c> if [contains] [the specified type]; otherwise, <c>false</c>.
		/// </returns>
		public bool Exists(TimestampType type)
		{
			foreach (CMSTimestamp timestamp in timestamps)
				if (timestamp.Type == type)
					return true;

			return false;
		}
		
		/// <summary>
		/// Gets the number of timestamps in this list.
		/// </summary>
		/// <value>The number of timestamps in this list.</value>
		public int Count
		{
			get
			{
				return timestamps.Count;
			}
		}

		#region IEnumerable<CMSTimestamp> Members

		/// <summary>
		/// Returns an enumerator that iterates through the timestamps of this list.
		/// </summary>
		public IEnumerator<CMSTimestamp> GetEnumerator()
		{
			return timestamps.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return timestamps.GetEnumerator();
		}

		#endregion
	}
}
