using JALLELIX.Security.Cryptography.X509.Store;
using JALLELIX.Security.Cryptography.Xml.Xades;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Math;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Selects the certificate a XAdES Cert element names, by its issuer and decimal serial
    /// number.
    /// </summary>
    internal class SignerSelector : X509CertStoreSelector
    {
        public SignerSelector(CertID certId)
        {
            Issuer = new X509Name(certId.IssuerSerial.X509IssuerName.Name);
            SerialNumber = new DerInteger(new BigInteger(certId.IssuerSerial.X509SerialNumber.SerialNumber));
        }
    }
}
