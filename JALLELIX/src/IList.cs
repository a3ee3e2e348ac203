using System;
using System.Collections.Generic;

namespace JALLELIX
{
    /// <summary>Represents a strongly-typed list of objects that can be accessed by index.</summary>
    public interface IList<T> : System.Collections.Generic.IList<T>
    {
        /// <summary>Adds objects in a collection at the end of the <see cref="T:JALLELIX.IList`1" />.</summary>
        /// <param name="collection">Objects to add.</param>
        void AddRange(IEnumerable<T> collection);

        /// <summary>Inserts objects in a collection into the <see cref="T:JALLELIX.IList`1" /> at the specified index.</summary>
        /// <param name="index">Index where objects should be added.</param>
        /// <param name="collection">Objects to add.</param>
        void InsertRange(int index, IEnumerable<T> collection);

        /// <summary>Removes objects in a specified range.</summary>
        /// <param name="index">Start index</param>
        /// <param name="count">Count</param>
        void RemoveRange(int index, int count);

        /// <summary>Copies the entire <see cref="T:JALLELIX.IList`1" /> to a new array.</summary>
        /// <returns>An array containing copies of the elements of the <see cref="T:JALLELIX.IList`1" />.</returns>
        T[] ToArray();
    }
}
