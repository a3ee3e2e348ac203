using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;

namespace JALLELIX.Security.Cryptography
{
    /// <summary>
    /// Represents the handler method that will handle certificate needed action, used when 
    /// a certificate is required for the automatic validation of the current signature.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="selector">A set of criteria to find the certificate.</param>
    /// <param name="certificate">The certificate that meet the specified criteria, if the certificate is not found the value must be set to <b>null</b>.</param>
    public delegate void CertificateNeededHandler(object sender, X509CertStoreSelector selector, ref X509Certificate certificate);
}
