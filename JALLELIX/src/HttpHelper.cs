using System;
using System.Text;

namespace JALLELIX
{
	/// <summary>
	/// HTTP helpers.
	/// </summary>
	public static class HttpHelper
	{
		/// <summary>URL-encodes <paramref name="value"/> using the bytes of the given encoding.</summary>
		public static string UrlEncode(string value, Encoding encoding)
		{
			if (value == null)
			{
				return null;
			}

			if (encoding == null)
			{
				encoding = Encoding.UTF8;
			}

			StringBuilder builder = new StringBuilder();
			// Bytes are encoded, not chars: in UTF-8, "é" becomes "%c3%a9". Hex is lower case, and
			// a space becomes '+'.
			foreach (byte b in encoding.GetBytes(value))
			{
				// Bytes from 0x80 up fall outside the kept ranges, so they are always escaped.
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*' || c == '!' || c == '(' || c == ')')
				{
					builder.Append(c);
				}
				else if (c == ' ')
				{
					builder.Append('+');
				}
				else
				{
					builder.Append('%').Append(((int)b).ToString("x2"));
				}
			}

			return builder.ToString();
		}
	}
}
