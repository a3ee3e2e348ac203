/*
 * Reads the elements of an ASN.1 sequence one at a time.
 */
namespace JALLELIX.Security.Cryptography.Asn1
{
    public interface Asn1SequenceParser : IAsn1Convertible
    {
        IAsn1Convertible ReadObject();
    }
}
