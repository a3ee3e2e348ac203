/*
 * Carries out the application-level file work behind the signing and timestamp user interface. It
 * checks file names, opens the create, verify, history and credit dialogs, and copies, saves,
 * opens, deletes and caches a signed file together with its raw file. The raw file is the signed
 * file's path minus its last extension. Hashing runs on a thread-pool worker that reports to an
 * IProgressCallback, and the owner-window overloads block behind a modal ProgressDialog until the
 * result arrives. The configuration section read in the constructor supplies the cache and
 * certificate folders, and LogError handles any unhandled UI-thread exception.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Configuration;

using JALLELIX;
using JALLELIX.Evnotia;
using JALLELIX.Windows;
using JALLELIX.Windows.Forms;
using JALLELIX.Evnotia.WinControls.Configuration;

namespace JALLELIX.Evnotia.WinControls
{
	/// <summary>
	/// Provides application level responds for asynchronous events.
	/// </summary>
	public class Service : IService
	{
		/// <summary>
		/// Size in bytes at or above which CacheFile asks the user to confirm before copying:
		/// 25,000,000 bytes, about 25 MB.
		/// </summary>
		private const long maxCacheFileSize = 25000000;
		/// <summary>
		/// Longest file name, in characters, that IsValidFilename accepts.
		/// </summary>
		private const int maxFilenameLength = 100;
		/// <summary>
		/// Number of bytes requested per read while hashing, so a 25,000-byte file is read as
		/// 10,000 + 10,000 + 5,000.
		/// </summary>
		private const int hashBufferSize = 10000;

		/// <summary>
		/// GetAlgorithm compares a digest identifier against these two strings to turn it into a
		/// display name.
		/// </summary>
		private static string SHA1 = "1.3.14.3.2.26";
		private static string SHA256 = "2.16.840.1.101.3.4.2.1";

		/// <summary>
		/// The "evnotia.wincontrols" section loaded once in the constructor; CacheFolder and
		/// CertsPath are read from it later.
		/// </summary>
		private Section options;

		/// <summary>
		/// Creates an instance of the <see cref="Service"/> object.
		/// </summary>
		public Service()
		{
			// Subscribed first, so an exception raised on the UI thread by the remaining setup or
			// any later handler reaches LogError.
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
			options = ConfigurationManager.GetSection("evnotia.wincontrols") as Section;
			// Creating the cache folder here lets HistoryBrowse and CacheFile assume it exists
			// from the start.
			if (!Directory.Exists(options.CacheFolder)) Directory.CreateDirectory(options.CacheFolder);

			// Resources is resolved from ServiceContainer, so an IResourceService must be
			// registered before a Service is constructed; only the constructing thread's UI
			// culture is changed.
			Thread.CurrentThread.CurrentUICulture = Resources.CurrentCulture;
		}

		private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			LogError(e.Exception);
		}

		/// <summary>
		/// Gets the <see cref="IResourceService"/> implemented object for current resources.
		/// </summary>
		public IResourceService Resources
		{
			get { return ServiceContainer.Get<IResourceService>(); }
		}

		#region IService Members

		/// <summary>
		/// Returns false after showing an error for the first failed check, in this order:
		/// characters outside the code page, length, then encoded URL length.
		/// </summary>
		private bool IsValidFilename(IWin32Window owner, string filename)
		{
			// Round-tripping through the windows-1254 code page turns any character it cannot
			// represent into a substitute, so the result differs from the input exactly when such
			// a character is present.
			Encoding encoding = Encoding.GetEncoding("windows-1254");
			Byte[] bytes = encoding.GetBytes(filename);
			String result = encoding.GetString(bytes);

			if (filename != result)
			{
				MessageWindow.ShowLocalized(owner, "Error_", "InvalidChars", "Timestamp_Caption", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			if (filename.Length > maxFilenameLength)
			{
				MessageWindow.ShowLocalized(owner, String.Empty, Resources.GetString("Error_", "FilenameTooLong", maxFilenameLength), "Error_Timestamp_Caption", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			if (!UrlHelper.IsLengthValid(filename))
			{
				MessageWindow.ShowLocalized(owner, "Error_", "EncodedUrlTooLong", "Timestamp_Caption", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			return true;
		}

		/// <summary>
		/// The dialog is placed near the bottom-right of the primary screen: on a 1920x1080 screen
		/// with a 300x150 dialog, Left = 1920 - 300 - 48 = 1572 and Top = 1080 - 150 - 54 = 876.
		/// </summary>
		private void PopupCreditState(IWin32Window owner, CreditState state)
		{
			int screenWidth = Screen.PrimaryScreen.Bounds.Width;
			int screenHeight = Screen.PrimaryScreen.Bounds.Height;
			using (CreditNotifierDialog dialog = new CreditNotifierDialog())
			{
				dialog.Left = screenWidth - dialog.Width - screenWidth / 40;
				dialog.Top = screenHeight - dialog.Height - screenHeight / 20;
				dialog.State = state;
				dialog.ShowDialog(owner);
			}
		}

		/// <summary>
		/// Shows operation dialog to sign and/or timestamp the file.
		/// </summary>
		/// <param name="filePath">Path of the file to sign/timestamp.</param>
		public void OperationCreate(IWin32Window owner, string filePath)
		{
			// The name is validated before the existence check, so a bad name is reported even for
			// a file that does not exist.
			if (!IsValidFilename(owner, Path.GetFileName(filePath))) return;

			// Stays null unless the operation dialog closes with OK, and only a non-null state
			// pops up the credit notifier.
			CreditState creditState = null;
			if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
			{
				MessageWindow.ShowLocalized(owner, "Error_", "FileNotFound", "FileNotFound_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			using (OperationDialog dialog = new OperationDialog())
			{
				dialog.FilePath = filePath;
				if (dialog.ShowDialog(owner) == DialogResult.OK)
				{
					creditState = dialog.CreditState;
				}
			}

			if (creditState != null)
			{
				PopupCreditState(owner, creditState);
			}
		}

		/// <summary>
		/// Shows history browser dialog.
		/// </summary>
		public void HistoryBrowse(IWin32Window owner)
		{
			using (HistoryDialog dialog = new HistoryDialog())
			{
				dialog.FileList.FolderPath = options.CacheFolder;
				dialog.ShowDialog(owner);
			}
		}

		/// <summary>
		/// Verifies a timestamp or signature file and displays user interface.
		/// </summary>
		/// <param name="owner">The owner window.</param>
		/// <param name="filePath">The file name of the file to be verified.</param>
		public void VerifyFile(IWin32Window owner, string filePath)
		{
			// Waits, with Retry or Cancel prompts, until the file can be opened for reading; on
			// Cancel nothing is verified.
			if (!IsFileFree(owner, filePath)) return;

			// The lowercased extension selects the viewer, so ".TMS" and ".tms" behave alike; any
			// other extension does nothing.
			string extension = Path.GetExtension(filePath).ToLowerInvariant();

			if (extension == ".tms")
			{
				using (TimestampDialog dialog = new TimestampDialog())
				{
					dialog.Viewer.Verify(filePath);
					// The dialog is shown only when the viewer reports it is ready after Verify.
					if (dialog.Viewer.IsReady)
						dialog.ShowDialog(owner);
				}
			}
			else if (extension == ".sig")
			{
				using (SignatureDialog dialog = new SignatureDialog())
				{
					dialog.Viewer.Verify(filePath);
					if (dialog.Viewer.IsReady)
						dialog.ShowDialog(owner);
				}
			}
		}


		/// <summary>
		/// Copies the specific file to specified location. Verifies free disk space before writing.
		/// </summary>
		/// <param name="sourceFile">The file to be copied.</param>
		/// <param name="destinationFile">The target location.</param>
		public bool CopyFile(IWin32Window owner, string sourceFile, string destinationFile)
		{
			// Returns false without a message when the source is missing, and false with a message
			// when space is short.
			bool result = false;

			if (File.Exists(sourceFile))
			{
				string root = Path.GetPathRoot(Path.GetFullPath(destinationFile));
				// The path root of the destination ("C:\" for "C:\docs\a.tms", "/" on Unix)
				// names the volume whose free space is asked for; a relative cache folder is taken
				// from the working directory.
				long freeBytes = GetDiskFreeSpace(root);

				FileInfo info = new FileInfo(sourceFile);
				// The comparison is strict, so a file exactly as large as the free space is
				// refused.
				if (info.Length < freeBytes)
				{
					// The existing destination is cleared of attributes and deleted first, so even
					// a read-only cached copy can be replaced.
					if (File.Exists(destinationFile))
					{
						// Erase read-only attribute
						File.SetAttributes(destinationFile, FileAttributes.Temporary);
						// Delete
						File.Delete(destinationFile);
					}

					File.Copy(sourceFile, destinationFile, true);
					result = true;
				}
				else
				{
					MessageWindow.ShowLocalized(owner, "Error_", "NotEnoughFreeSpace", "Timestamp_Caption", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			return result;
		}

		/// <summary>
		/// Saves the specific file to specified location. Verifies free disk space before writing.
		/// </summary>
		/// <param name="sourceFile">The file to be saved.</param>
		/// <param name="destinationFile">The target location.</param>
		public bool SaveFile(IWin32Window owner, string sourceFile, string destinationFile, bool saveEncryptedFile)
		{
			// The result reflects the last copy attempted: the raw copy when no signed copy
			// follows, otherwise the signed copy.
			bool success = false;

			if (File.Exists(sourceFile))
			{
				// For "C:\cache\a.pdf.tms" and destination "D:\out\b.pdf", the raw
				// "C:\cache\a.pdf" is copied to "D:\out\b.pdf", and the signed file then goes to
				// "D:\out\a.pdf.tms".
				string rawFile = Path.GetFileNameWithoutExtension(sourceFile);
				if (Path.GetExtension(sourceFile).ToLowerInvariant() == ".tms" ||
				    Path.GetExtension(sourceFile).ToLowerInvariant() == ".sig")
				{
					string rawFilePath = Path.Combine(Path.GetDirectoryName(sourceFile), rawFile);
					if (File.Exists(rawFilePath))
					{
						success = CopyFile(owner, rawFilePath, destinationFile);
						if (!success)
						{
							// No space for raw file.
							// No need to copy encrypted file.
							saveEncryptedFile = false;
						}
					}
				}

				if (File.Exists(destinationFile))
				{
					// Set read-only before copying
					File.SetAttributes(destinationFile, FileAttributes.ReadOnly);
				}

				// The signed file keeps its own name but lands in the destination's folder, next
				// to the raw copy.
				if (saveEncryptedFile)
				{
					string destinationRawFilePath = Path.Combine(Path.GetDirectoryName(destinationFile), Path.GetFileName(sourceFile));
					success = CopyFile(owner, sourceFile, destinationRawFilePath);
				}
			}

			return success;
		}


		/// <summary>
		/// Opens the specific file by executing default application with windows API.
		/// </summary>
		/// <param name="filePath">The file to be opened.</param>
		public void OpenFile(IWin32Window owner, string filePath)
		{
			// For "a.pdf.tms" the raw name is "a.pdf", so the temporary copy gets a random name
			// with ".pdf" and the shell picks the application for that extension.
			string rawFile = Path.GetFileNameWithoutExtension(filePath);
			string tempFilePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(Path.GetRandomFileName()));
			tempFilePath = Path.ChangeExtension(tempFilePath, Path.GetExtension(rawFile));
			// Passing false copies only the raw file, and the shell is started only if that copy
			// succeeded; owner must be non-null because its Handle parents the error dialog.
			if (SaveFile(owner, filePath, tempFilePath, false))
			{
				Process.Start(new ProcessStartInfo(tempFilePath) { UseShellExecute = true, ErrorDialog = true, ErrorDialogParentHandle = owner.Handle });
			}
		}


		/// <summary>
		/// Deletes the specific file.
		/// </summary>
		/// <param name="filePath">The file to be deleted.</param>
		public bool DeleteFile(IWin32Window owner, string filePath, bool deleteOriginalFile)
		{
			// Returns true only when the file existed and the user confirmed; a missing raw file
			// does not change the result.
			bool success = false;

			if (File.Exists(filePath))
			{
				if (MessageWindow.ConfirmDelete(owner, Path.GetFileName(filePath)) == DialogResult.Yes)
				{
					// Erase read-only attribute
					File.SetAttributes(filePath, FileAttributes.Temporary);
					// Delete file
					File.Delete(filePath);

					// Delete original file
					if (deleteOriginalFile)
					{
						// Stripping the last extension gives the raw file beside it, for example
						// "a.pdf.tms" gives "a.pdf".
						string rawFile = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath));

						if (File.Exists(rawFile))
						{
							// Erase read-only attribute
							File.SetAttributes(rawFile, FileAttributes.Temporary);
							// Delete
							File.Delete(rawFile);
						}
					}
					success = true;
				}
			}

			return success;
		}


		/// <summary>
		/// Shows save file dialog and saves the file to the specified location.
		/// </summary>
		/// <param name="filePath">The file to be saved</param>
		public void SaveasFile(IWin32Window owner, string filePath)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				// The suggested name drops the last extension, so the raw file name is offered.
				dialog.FileName = Path.GetFileNameWithoutExtension(filePath);
				if (dialog.ShowDialog(owner) == DialogResult.OK)
				{
					// Passing true saves the signed file next to the chosen raw file as well.
					SaveFile(owner, filePath, dialog.FileName, true);
				}
			}
		}

		/// <summary>
		/// Saves given file to predefined cache directory.
		/// </summary>
		/// <param name="filePath">The file to be cached.</param>
		public void CacheFile(IWin32Window owner, string filePath)
		{
			// Nothing is cached when the cache folder is missing or the file already lives there;
			// paths are compared case-insensitively.
			if (Directory.Exists(options.CacheFolder))
			{
				string destinationPath = Path.Combine(options.CacheFolder, Path.GetFileName(filePath));
				if (!filePath.Equals(destinationPath, StringComparison.InvariantCultureIgnoreCase))
				{
					FileInfo info = new FileInfo(filePath);
					// Files of 25,000,000 bytes or more are copied only if the user answers Yes.
					if (info.Length >= maxCacheFileSize)
					{
						if (MessageWindow.ShowLocalized(owner, String.Empty, "Confirm_CacheExceedFile", "Error_Timestamp_Caption", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
							return;
					}

					if (File.Exists(destinationPath))
					{
						File.SetAttributes(destinationPath, FileAttributes.Temporary);
						File.Delete(destinationPath);
					}
					// The cached copy is made read-only only when the copy succeeded; later
					// replacements clear that attribute first.
					if (CopyFile(owner, filePath, destinationPath))
						File.SetAttributes(destinationPath, FileAttributes.ReadOnly);
				}
			}
		}

		/// <summary>
		/// Returns false if either array is null or the lengths differ; two empty arrays compare as
		/// equal.
		/// </summary>
		public bool CompareBuffers(byte[] buffer1, byte[] buffer2)
		{
			if (buffer1 == null || buffer2 == null) return false;
			if (buffer1.Length != buffer2.Length) return false;

			bool result = true;
			for (int i = 0; i < buffer1.Length; i++)
			{
				if (buffer1[i] != buffer2[i])
				{
					result = false;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns at once; the work runs on a thread-pool thread, which receives manager as its
		/// state object and reports progress and completion through it.
		/// </summary>
		public void CalculateHash(string fileName, IProgressCallback manager, Action<byte[]> returnAction)
		{
			ThreadPool.QueueUserWorkItem((status) =>
			{
				bool aborted = false;
				IProgressCallback callback = status as IProgressCallback;
				byte[] hash = null;

				string text = Resources.GetString("Title_", "HashingFile", Path.GetFileName(fileName));

				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// The progress range is the file length in bytes, and StepTo reports the
					// stream position after each read.
					callback.Begin(0, fs.Length);
					callback.SetText(text);
					try
					{
						HashAlgorithm shaM = null;
						
						// The algorithm name is read afresh from the executable's configuration on
						// every call rather than from the options field; an unrecognised name
						// falls back to SHA256.
						System.Configuration.Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
						Section section = cfg.GetSection("evnotia.wincontrols") as Section;
						string algorithm = section.Algorithm;

						switch(algorithm)
						{
							case "SHA256": shaM = System.Security.Cryptography.SHA256.Create();
								break;
							case "SHA1": shaM = System.Security.Cryptography.SHA1.Create();
								break;
							case "SHA384": shaM = System.Security.Cryptography.SHA384.Create();
								break;
							case "SHA512": shaM = System.Security.Cryptography.SHA512.Create();
								break;
							default: shaM = System.Security.Cryptography.SHA256.Create();
								break;
						}
						int count = hashBufferSize;
						byte[] buffer = new byte[count];

						// Reads before the end go to TransformBlock; the read that brings Position
						// up to Length goes to TransformFinalBlock, which sets hash and ends the
						// loop. An empty file takes that branch at once with zero bytes.
						while (hash == null)
						{
							count = fs.Read(buffer, 0, count);
							if (fs.Position < fs.Length)
								shaM.TransformBlock(buffer, 0, count, buffer, 0);
							else
								hash = shaM.TransformFinalBlock(buffer, 0, count);

							if (!callback.IsAborting)
							{
								callback.StepTo(fs.Position);
							}
							else
							{
								// On abort hash is set back to null, so returnAction is not
								// called.
								aborted = true;
								break;
							}
						}

						if (!aborted)
						{
							hash = shaM.Hash;
						}
						else
						{
							hash = null;
						}
					}
					catch
					{
					}
					// returnAction runs before End, so a caller waiting on End already has the
					// hash stored.
					if (returnAction != null && hash != null)
						returnAction(hash);

					callback.End();
				}
			}, manager);
		}

		/// <summary>
		/// Same sequence as the overload above, except that the algorithm name is the Algorithm
		/// argument, with unknown names again hashed as SHA256.
		/// </summary>
		public void CalculateHash(string fileName, IProgressCallback manager, Action<byte[]> returnAction,string Algorithm)
		{
			ThreadPool.QueueUserWorkItem((status) =>
			{
				bool aborted = false;
				IProgressCallback callback = status as IProgressCallback;
				byte[] hash = null;

				string text = Resources.GetString("Title_", "HashingFile", Path.GetFileName(fileName));

				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					callback.Begin(0, fs.Length);
					callback.SetText(text);
					try
					{
						HashAlgorithm shaM = null;

						string algorithm = Algorithm;

						switch (algorithm)
						{
							case "SHA256": shaM = System.Security.Cryptography.SHA256.Create();
								break;
							case "SHA1": shaM = System.Security.Cryptography.SHA1.Create();
								break;
							case "SHA384": shaM = System.Security.Cryptography.SHA384.Create();
								break;
							case "SHA512": shaM = System.Security.Cryptography.SHA512.Create();
								break;
							default: shaM = System.Security.Cryptography.SHA256.Create();
								break;
						}
						int count = hashBufferSize;
						byte[] buffer = new byte[count];

						while (hash == null)
						{
							count = fs.Read(buffer, 0, count);
							if (fs.Position < fs.Length)
								shaM.TransformBlock(buffer, 0, count, buffer, 0);
							else
								hash = shaM.TransformFinalBlock(buffer, 0, count);

							if (!callback.IsAborting)
							{
								callback.StepTo(fs.Position);
							}
							else
							{
								aborted = true;
								break;
							}
						}

						if (!aborted)
						{
							hash = shaM.Hash;
						}
						else
						{
							hash = null;
						}
					}
					catch
					{
					}
					if (returnAction != null && hash != null)
						returnAction(hash);

					callback.End();
				}
			}, manager);
		}

		/// <summary>
		/// Same reading and progress sequence, but the algorithm is always SHA1 and is disposed
		/// after use.
		/// </summary>
		public void CalculateHashOld(string fileName, IProgressCallback manager, Action<byte[]> returnAction)
		{
			ThreadPool.QueueUserWorkItem((status) =>
			{
				bool aborted = false;
				IProgressCallback callback = status as IProgressCallback;
				byte[] hash = null;

				string text = Resources.GetString("Title_", "HashingFile", Path.GetFileName(fileName));

				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					callback.Begin(0, fs.Length);
					callback.SetText(text);
					try
					{
						using (HashAlgorithm shaM = System.Security.Cryptography.SHA1.Create())
						{
							int count = hashBufferSize;
							byte[] buffer = new byte[count];

							while (hash == null)
							{
								count = fs.Read(buffer, 0, count);
								if (fs.Position < fs.Length)
									shaM.TransformBlock(buffer, 0, count, buffer, 0);
								else
									hash = shaM.TransformFinalBlock(buffer, 0, count);

								if (!callback.IsAborting)
								{
									callback.StepTo(fs.Position);
								}
								else
								{
									aborted = true;
									break;
								}
							}

							if (!aborted)
							{
								hash = shaM.Hash;
							}
							else
							{
								hash = null;
							}
						}
					}
					catch
					{
					}
					if (returnAction != null && hash != null)
						returnAction(hash);

					callback.End();
				}
			}, manager);
		}

		/// <summary>
		/// The worker is started before the modal dialog opens; fileHash is assigned by
		/// returnAction on the worker thread and stays null if hashing was aborted or failed.
		/// </summary>
		public byte[] CalculateHash(IWin32Window owner, string fileName)
		{
			byte[] fileHash = null;

			Action<byte[]> returnAction = (hash) => { fileHash = hash; };
			using (ProgressDialog dialog = new ProgressDialog())
			{
				IProgressCallback callback = dialog.StartProgress();
				CalculateHash(fileName, callback, returnAction);
				dialog.ShowDialog(owner);
			}

			return fileHash;
		}

		/// <summary>
		/// Calls the SHA1-only hashing path whatever value Sha1 has.
		/// </summary>
		public byte[] CalculateHash(IWin32Window owner, string fileName,bool Sha1)
		{
			byte[] fileHash = null;

			Action<byte[]> returnAction = (hash) => { fileHash = hash; };
			using (ProgressDialog dialog = new ProgressDialog())
			{
				IProgressCallback callback = dialog.StartProgress();
				CalculateHashOld(fileName, callback, returnAction);
				dialog.ShowDialog(owner);
			}

			return fileHash;
		}

		/// <summary>
		/// Any other identifier is shown as "? (" followed by it and ")", for example "? (1.2.3)".
		/// </summary>
		public string GetAlgorithm(string digestAlgorithm)
		{
			if (digestAlgorithm == SHA1)
				return "SHA1";
			if (digestAlgorithm == SHA256)
				return "SHA256";
			return "? (" + digestAlgorithm + ")";
		}

		/// <summary>
		/// Any exception from the open counts as "in use"; the loop repeats until the open succeeds
		/// (true) or the user picks Cancel (false).
		/// </summary>
		public bool IsFileFree(IWin32Window owner, string filePath)
		{
			while (true)
			{
				try
				{
					// The stream is closed at once, so the check keeps no handle on the file.
					File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read).Close();
					return true;
				}
				catch
				{
					string message = Resources.GetString("Error_", "FileInUse", Path.GetFileName(filePath));
					string caption = "Error_FileInUse_Caption";
					if (MessageWindow.ShowLocalized(owner, String.Empty, message, caption, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
						return false;
				}
			}
		}

		/// <summary>
		/// drive is the path root computed in CopyFile.
		/// </summary>
		private long GetDiskFreeSpace(string drive)
		{
			// The framework asks the system (kernel32 GetDiskFreeSpaceEx on Windows, statvfs
			// elsewhere); the kernel32 P/Invoke this replaced does not exist under Mono.
			return new DriveInfo(drive).AvailableFreeSpace;
		}




		/// <summary>
		/// The resource is looked up by file name without extension, so "C:\x\app.ico" loads "app";
		/// the file is overwritten, and resources that are not Icons are skipped.
		/// </summary>
		public void IconsSetup(SetupType type, params string[] icoPaths)
		{
			foreach (string path in icoPaths)
			{
				Icon ico = Resources.GetObject(Path.GetFileNameWithoutExtension(path)) as Icon;
				if (ico != null)
				{
					using (Stream stream = File.Create(path))
					{
						ico.Save(stream);
					}
				}
			}
		}


		/// <summary>
		/// An empty setting becomes "Certs", and a relative path is resolved against the
		/// application base, for example "C:\App\Certs".
		/// </summary>
		public string GetCertificationPath()
		{
			var certsPath = options.CertsPath;
			
			if (string.IsNullOrEmpty(certsPath))
				certsPath = @"Certs";
			if (!Path.IsPathRooted(certsPath))
				certsPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, certsPath));

			return certsPath;
		}

		/// <summary>
		/// Install is called only when Check returns true, and the result reports whether that
		/// happened.
		/// </summary>
		public bool CheckNewVersion()
		{
			bool result = false;
			var checker = new VersionChecker();
			if (checker.Check())
			{
				result = true;
				checker.Install();
			}
			return result;
		}

		/// <summary>
		/// Static, so it can run for exceptions raised before or without a Service instance.
		/// </summary>
		public static void LogError(Exception e)
		{
			// Log to database
			try
			{
				// A failure while reporting to the database is swallowed, so the event log entry
				// in the finally block is still attempted.
				using (Connection connection = new Connection(null))
				{
					connection.ReportError(e);
				}
			}
			catch
			{ }
			finally
			{
				// Log to event log
				EventLog.WriteEntry("Evnotia", e.ToString(), EventLogEntryType.Error);
			}

			// Show to user
			if (ServiceContainer.IsExisting(typeof(IResourceService)))
			{
				MessageWindow.ShowLocalized((IWin32Window)null, "Error_", "Unknown", "Unknown_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				string message = "Unknown error occured. Please contact your customer services.";
				if (CultureInfo.InstalledUICulture.Name.Equals("tr-TR", StringComparison.InvariantCultureIgnoreCase))
					message = "Bilinmeyen bir hata oluştu. Lütfen müşteri hizmetleri ile görüşün.";
				MessageBox.Show(message, "Evnotia", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion
	}
}
