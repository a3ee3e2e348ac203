// Stands in for the Evnotia server's database: the members with their credits, the mobile
// numbers that may sign, and the newest client version, read from a small text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using HashingHelper = JALLELIX.HashingHelper;
using JALLELIX.Evnotia;

namespace EvnotiaService
{
	/// <summary>
	/// One record a line, words separated by spaces, # starts a comment:
	/// "member EMAIL PASSWORD CREDITS EXPIRES NAME [SURNAME]" (EXPIRES yyyy-MM-dd, or - for none),
	/// "mobile NUMBER NATIONALID NAME..." and "version VERSION FILE" (FILE relative to the data
	/// file). Passwords are kept as HashingHelper.SHA1AsString of the given text, as the client
	/// sends them.
	/// </summary>
	public class DataFile
	{
		public readonly List<Member> Members = new List<Member>();

		/// <summary>Mobile number to { national ID, name }.</summary>
		public readonly Dictionary<string, string[]> Mobiles = new Dictionary<string, string[]>();

		public Version LatestVersion;
		public string InstallerPath;

		public static DataFile Load(string path)
		{
			DataFile data = new DataFile();
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				switch (words[0])
				{
					case "member":
						Member member = new Member();
						member.ID = Guid.NewGuid();
						member.Email = words[1];
						member.Password = HashingHelper.SHA1AsString(words[2]);
						member.Credits = int.Parse(words[3], CultureInfo.InvariantCulture);
						if (words[4] != "-")
							member.CreditExpirationDate = DateTime.ParseExact(words[4], "yyyy-MM-dd", CultureInfo.InvariantCulture);
						member.CreditLastLoadingDate = member.RegisteredAt;
						member.Name = words[5];
						member.Surname = words.Length > 6 ? string.Join(" ", words, 6, words.Length - 6) : null;
						data.Members.Add(member);
						break;
					case "mobile":
						data.Mobiles[words[1]] = new string[] { words[2], string.Join(" ", words, 3, words.Length - 3) };
						break;
					case "version":
						data.LatestVersion = new Version(words[1]);
						data.InstallerPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), words[2]);
						break;
					default:
						throw new FormatException("Unknown record in " + path + ": " + line);
				}
			}
			return data;
		}
	}
}
