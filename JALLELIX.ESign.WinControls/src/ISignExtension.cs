using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
    /// <summary>
    /// An extension named by esign@extensionType. It may also be an ICommandBindingsProvider whose
    /// bindings are added to the service.
    /// </summary>
    public interface ISignExtension : IDisposable
    {
        /// <summary>
        /// Called once the viewer has its commands.
        /// </summary>
        /// <param name="owner">The viewer.</param>
        void Initialize(IWin32Window owner);

        /// <summary>
        /// Called when a file is opened to be signed.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="content">The content of the file; for a .cms file the signed content.</param>
        /// <param name="certificates">The certificates in the .cms file; empty for other files.</param>
        /// <returns>True if the file may be signed.</returns>
        bool OpenToSign(string fileName, byte[] content, X509Certificate2[] certificates);

        /// <summary>
        /// Tells whether the file may be signed with the certificate.
        /// </summary>
        /// <param name="signer">The signing certificate, or null.</param>
        bool CanSign(X509Certificate2 signer);

        /// <summary>
        /// Called when the opened file is closed.
        /// </summary>
        void Close();
    }
}
