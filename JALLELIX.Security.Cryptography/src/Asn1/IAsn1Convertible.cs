/*
 * Lets an object produce its ASN.1 object form.
 */
namespace JALLELIX.Security.Cryptography.Asn1
{
    public interface IAsn1Convertible
    {
        Asn1Object ToAsn1Object();
    }
}
