using System;
using System.Collections.Generic;

namespace JALLELIX.Security.Cryptography.X509.Store
{
	/// <summary>
	/// A store of X.509 objects.
	/// </summary>
	public interface IX509Store<T>
	{
		/// <summary>
		/// Returns the objects that meet the selector; a null selector returns all.
		/// </summary>
		IList<T> GetMatches(Predicate<T> selector);
	}
}
