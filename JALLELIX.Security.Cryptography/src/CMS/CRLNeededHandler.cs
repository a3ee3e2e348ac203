namespace JALLELIX.Security.Cryptography.CMS
{
    /// <param name="sender">The source of the event.</param>
    /// <param name="id">The CRL ID.</param>
    /// <param name="certificate">The certificate whose revocation status is being checked.</param>
    /// <param name="crl">The CRL, if found.</param>
    public delegate void CRLNeededHandler(object sender, Org.BouncyCastle.Asn1.Esf.CrlValidatedID id, JALLELIX.Security.Cryptography.X509.X509Certificate certificate, ref JALLELIX.Security.Cryptography.X509.X509Crl crl);
}
