using System;
using System.Collections.Generic;

namespace JALLELIX
{
    /// <summary>
    /// Generic collection.
    /// </summary>
    [Serializable]
    public class Collection<T> : System.Collections.ObjectModel.Collection<T>, IList<T>
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public Collection()
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public Collection(IEnumerable<T> items) 
        {
            if ( items == null ) 
                throw new ArgumentNullException("items");
            AddRange(items);
        }
        #endregion
        #region Method AddRange

        /// <summary>
        /// Adds the on each element of the collection to itself.
        /// </summary>
        /// <param name="collection">The collection.</param>
        public void AddRange ( IEnumerable<T> collection )
        {
            if ( collection == null )
                throw new ArgumentNullException("collection");

            // Each item goes through Add, so any InsertItem override in a subclass runs for every
            // item.
            foreach ( T item in collection ) {
                this.Add(item);
            }
        }

        #endregion

        #region Method RemoveRange

        /// <summary>
        /// Removes the given collection from this instance.
        /// </summary>
        /// <param name="items">The items.</param>
        public void RemoveRange ( IEnumerable<T> items )
        {
            if ( items == null )
                throw new ArgumentNullException("collection");

            foreach ( T item in items ) {
                // Remove takes out only the first matching occurrence of each item, and items not
                // present are ignored.
                this.Remove(item);
            }
        }

        /// <summary>
        /// Inserts the given collection at the given index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="collection">The items.</param>
        public void InsertRange (int index, IEnumerable<T> collection )
        {
            if ( collection == null )
                throw new ArgumentNullException("collection");

            foreach ( T item in collection ) {
                // Each item is inserted after the previous one, so the inserted range keeps its
                // order. For example, inserting [a, b] at 0 into [x] gives [a, b, x].
                this.Insert(index++, item);
            }
        }


        #endregion
        #region Method RemoveRange
        public void RemoveRange(int index, int count)
        {
            for(int index2 = 0; index2 < count; index2++)
            {
                // Removing at a fixed index moves later items down; the loop stops early once the
                // list is too short, so a count beyond the end does not throw.
                if (this.Count <= index) break;
                this.RemoveAt(index);
            }
        }
        #endregion
        #region Method ToArray
        /// <summary>
        /// Returns a strong typed array.
        /// </summary>
        /// <returns></returns>
        public T[] ToArray ( ) 
        {
            T[] array = new T[this.Count];
            CopyTo(array, 0);
            return array;
        }
        #endregion

        /// <summary>
        /// Test for equality.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Collection<T> other)
        {
            if ( ReferenceEquals (this, other) ) return true;
            if ( ReferenceEquals (other, null) ) return false;
            if ( this.Count != other.Count ) return false;
            for ( int i = 0; i < this.Count; i++ ) {
                // Items are compared in order with object.Equals, so null elements compare
                // without throwing.
                if ( !object.Equals(this[i], other[i]) ) return false;
            }
            return true;
        }

    }
}
