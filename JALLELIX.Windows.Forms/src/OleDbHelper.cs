using System.Text;
using System.IO;
using System.Diagnostics;


namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Helper methods of use when working with OleDB.
	/// </summary>
	public static class OleDbHelper
	{
		// Text to write to the UDL file.
		const string udlFileLine1 = @"[oledb]";
		const string udlFileLine2 = @"; Everything after this line is an OLE DB initstring";

		/// <summary>
		/// Opens a data link configuration window to enable the user
		/// to specify a connection string.
		/// </summary>
		/// <param name="connectionString"></param>
		/// <returns></returns>
		public static string ConfigureConnectionString(string connectionString)
		{
			// GetTempFileName creates a unique empty file. Renaming it to .udl lets the shell open
			// it with the data link editor through the file association.
			string tempFile = System.IO.Path.GetTempFileName();

			string udlFileName = Path.ChangeExtension(tempFile, "udl");
			File.Move(tempFile, udlFileName);

			// With no connection string the file stays empty and the editor starts blank.
			if (!string.IsNullOrEmpty(connectionString))
			{
				// Prime the UDL file with the provided connection string
				using (StreamWriter writer = new StreamWriter(udlFileName, false, UnicodeEncoding.Unicode))
				{
					writer.WriteLine(udlFileLine1);
					writer.WriteLine(udlFileLine2);
					writer.WriteLine(connectionString);
				}
			}

            // UseShellExecute is required to open a data file through its association rather than
            // run it.
            ProcessStartInfo info = new ProcessStartInfo(udlFileName);
            info.UseShellExecute = true;

			// Open the configuration window
			Process process = Process.Start(info);

			// Wait for it to complete..
			process.WaitForExit();

			// Read the file contents to find the configured connection string
			string[] lines = File.ReadAllLines(udlFileName);

			// Delete the file.
			File.Delete(udlFileName);

			// Provided it has been configured, third line is the connection string
			if (lines.Length >= 3)
			{
				return lines[2];
			}

			return connectionString;
		}
	}
}
