// Stands in for a deployment's transfer plug-in (an IFileTransferHandler named in esign/fileTransfers):
// instead of sending the signed file to another system, it copies the file into a folder.
using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using JALLELIX.ESign.WinControls;

namespace TransferHandler
{
	/// <summary>
	/// Copies the file into the folder named by the appSettings key "TransferHandler.Folder"
	/// (default: "Sent" beside the program), keeping its name.
	/// </summary>
	public class FolderTransferHandler : IFileTransferHandler
	{
		/// <summary>The folder files are copied into.</summary>
		public string Folder
		{
			get
			{
				string folder = ConfigurationManager.AppSettings["TransferHandler.Folder"];
				if (string.IsNullOrEmpty(folder))
					folder = "Sent";
				return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
			}
		}

		/// <summary>An existing file can be sent.</summary>
		public bool CanSend(string fileName)
		{
			return File.Exists(fileName);
		}

		/// <summary>Copies the file into <see cref="Folder"/>, replacing a file of the same name.</summary>
		public void Send(IWin32Window owner, Guid trackNumber, string fileName)
		{
			Directory.CreateDirectory(Folder);
			File.Copy(fileName, Path.Combine(Folder, Path.GetFileName(fileName)), true);
		}

		/// <summary>The name the transfer settings page lists.</summary>
		public override string ToString()
		{
			return "Copy to folder " + Folder;
		}
	}
}
