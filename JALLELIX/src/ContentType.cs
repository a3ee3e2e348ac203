using System;
using System.Text;

namespace JALLELIX
{
	/// <summary>
	/// Builds HTTP Content-Type header values.
	/// </summary>
	public static class ContentType
	{
		/// <summary>Returns "<paramref name="mediaType"/>; charset=name" for the encoding, or the media type alone when it is null.</summary>
		public static string Compose(string mediaType, Encoding encoding)
		{
			if (encoding == null)
			{
				return mediaType;
			}

			return mediaType + "; charset=" + encoding.WebName;
		}
	}
}
