/*
 * Declares a service that looks up resources by key and returns them as strings, streams or
 * objects, and exposes the culture in use through CurrentCulture. The string overloads can also
 * take a prefix and, in one case, a params argument array.
 */
using System.Globalization;
using System.IO;

namespace JALLELIX
{
	/// <summary>IResourceService interface.</summary>
	public interface IResourceService : IService
	{
        /// <summary>Gets CurrentCulture property.</summary>
        CultureInfo CurrentCulture
        {
            get;
        }

        string GetString(string resourceKey);

        string GetString(string prefix, string resourceKey);
        string GetString(string prefix, string resourceKey, params object[] args);

        Stream GetStream(string resourceKey);

        object GetObject(string resourceKey);
	}
}
