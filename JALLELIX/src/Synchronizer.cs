/*
 * Reconciles a source collection against a target by raising events: Update for each matched pair,
 * Delete for each source item with no match, and New for each target item nothing matched. The
 * list overload matches with the Compare event, while the dictionary overload matches by key. The
 * missing side of a Delete or New is passed as default(T).
 */
using System;
using System.Collections.Generic;

namespace JALLELIX
{
	[Obsolete]
	public class Synchronizer<T>
	{
		#region Events

		public delegate void Handler(T sourceItem, T targetItem);

		public event Handler UpdateHandler;

		public event Handler DeleteHandler;

		public event Handler NewHandler;

		public event Comparison<T> Compare;

		#endregion

		#region Events trigger

		protected virtual void Update(T sourceItem, T targetItem)
		{
			if (UpdateHandler != null)
			{
				UpdateHandler(sourceItem, targetItem);
			}
		}

		protected virtual void Delete(T sourceItem, T targetItem)
		{
			if (DeleteHandler != null)
			{
				DeleteHandler(sourceItem, targetItem);
			}
		}

		protected virtual void New(T sourceItem, T targetItem)
		{
			if (NewHandler != null)
			{
				NewHandler(sourceItem, targetItem);
			}
		}

		#endregion

		#region Synchronize Method

		/// <summary>
		/// Throws before raising any event if source, target or Compare is null. Target is
		/// enumerated once per source item plus once more, so it must be re-enumerable.
		/// </summary>
		public void Synchronize(IEnumerable<T> source, IEnumerable<T> target)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			if (Compare == null)
			{
				throw new ArgumentException("Compare event not set.");
			}

			List<T> sourced = new List<T>();

			foreach (T itemSource in source)
			{
				bool founded = false;
				// There is no break after a match, so one source item can raise Update against
				// several target items.
				foreach (T itemTarget in target)
				{
					if (Compare(itemSource, itemTarget) == 0)
					{
						founded = true;
						Update(itemSource, itemTarget);
						sourced.Add(itemTarget);

					}
				}

				if (!founded)
				{
					Delete(itemSource, default(T));
				}
			}

			foreach (T itemTarget in target)
			{
				// Membership uses T's default equality, not Compare.
				if (!sourced.Contains(itemTarget))
				{
					New(default(T), itemTarget);
				}
			}
		}

		/// <summary>
		/// Unlike the list overload, this one checks no argument for null and does not use Compare.
		/// </summary>
		public void Synchronize<K>(IDictionary<K, T> source, IDictionary<K, T> target)
		{
			Dictionary<K, T> sourced = new Dictionary<K, T>();

			foreach (KeyValuePair<K, T> itemSource in source)
			{
				T itemTarget = default(T);
				if (target.TryGetValue(itemSource.Key, out itemTarget))
				{
					Update(itemSource.Value, itemTarget);
					// Only this entry's key is read later.
					sourced[itemSource.Key] = itemSource.Value;
				}
				else
				{
					Delete(itemSource.Value, default(T));
				}

			}

			foreach (KeyValuePair<K, T> itemTarget in target)
			{
				if (!sourced.ContainsKey(itemTarget.Key))
				{
					New(default(T), itemTarget.Value);
				}
			}
		}

		#endregion
	}
}
