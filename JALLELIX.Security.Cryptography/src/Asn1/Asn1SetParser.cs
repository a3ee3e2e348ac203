/*
 * Reads the elements of an ASN.1 set one at a time.
 */
namespace JALLELIX.Security.Cryptography.Asn1
{
    public interface Asn1SetParser : IAsn1Convertible
    {
        IAsn1Convertible ReadObject();
    }
}
