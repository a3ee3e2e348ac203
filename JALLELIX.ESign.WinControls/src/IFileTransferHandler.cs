using System;
using System.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
    /// <summary>
    /// A handler named in the esign/fileTransfers section that sends a signed file.
    /// </summary>
    public interface IFileTransferHandler
    {
        /// <summary>
        /// Tells whether the file can be sent by this handler.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        bool CanSend(string fileName);

        /// <summary>
        /// Sends the file.
        /// </summary>
        /// <param name="owner">The window that owns the dialogs the handler shows.</param>
        /// <param name="trackNumber">The track number of the signature, or Guid.Empty.</param>
        /// <param name="fileName">The name of the file.</param>
        void Send(IWin32Window owner, Guid trackNumber, string fileName);
    }
}
