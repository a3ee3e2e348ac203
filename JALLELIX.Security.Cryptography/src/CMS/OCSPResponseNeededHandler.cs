namespace JALLELIX.Security.Cryptography.CMS
{
    /// <param name="sender">The source of the event.</param>
    /// <param name="id">The OCSP ID.</param>
    /// <param name="certificate">The certificate to check.</param>
    /// <param name="response">The OCSP basic response.</param>
    public delegate void OCSPResponseNeededHandler(object sender, Org.BouncyCastle.Asn1.Esf.OcspResponsesID id, JALLELIX.Security.Cryptography.X509.X509Certificate certificate, ref Org.BouncyCastle.Asn1.Ocsp.BasicOcspResponse response);
}
