using System;
using System.Collections.Generic;
using System.Text;

namespace JALLELIX
{
	/// <summary>
	/// Provides helper methods for working with format strings.
	/// </summary>
	public static class FormatHelper
	{
		/// <summary>
		/// Converts the passed format string into a column format.
		/// </summary>
		/// <param name="value">The format value.</param>
		/// <param name="format">The format character to use to separate item indexes from the format information.</param>
		/// <param name="columns">Returns the array of columns for this format string.</param>
		/// <returns>A string in a column format.</returns>
		public static string ConvertToColumns(string value, char format, out string[] columns)
		{
			// Scans for "{", takes the text up to the separator or "}" as a column name, and
			// replaces it with its index. Example: "{Name:d} {Id} {Name}" with ':' gives "{0:d}
			// {1} {0}" and columns ["Name","Id"].
			char begin = '{';
			char end = '}';
			List<string> tempCols = new List<string>();
			StringBuilder returnString = new StringBuilder();
			char[] array = value.ToCharArray();

			for (int x = 0; x < array.Length;)
			{
				returnString.Append(array[x]);

				if (array[x] == begin)
				{
					int start = x;

					for (int y = x + 1; y < array.Length; y++)
					{
						if (array[y] == format || array[y] == end)
						{
							// we need to add this column.
							string tempCol = new string(array, x + 1, (y - x) - 1);
							// Repeated names reuse their first index, so each distinct column
							// appears once in the columns array.
							int idx = tempCols.IndexOf(tempCol);

							if (idx == -1)
							{
								tempCols.Add(tempCol);
								idx = tempCols.Count - 1;
							}

							returnString.Append(idx.ToString());

							// The caller's separator is always written back as ':', the standard
							// composite format separator.
							if (array[y] == format)
								returnString.Append(':');
							else
								returnString.Append(array[y]);

							x = y + 1;
							break;
						}
					}

					// No separator or closing brace followed, so the "{" is copied as-is and
					// scanning continues after it.
					if (x == start)
						x++;
				}
				else
					x++;
			}

			columns = tempCols.ToArray();

			return returnString.ToString();
		}
	}
}
