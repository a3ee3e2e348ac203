/*
 * Gives a tagged ASN.1 element's tag number and a parser for its contents, read explicitly or
 * implicitly.
 */
namespace JALLELIX.Security.Cryptography.Asn1
{
    public interface Asn1TaggedObjectParser : IAsn1Convertible
    {
        int TagNo { get; }
        IAsn1Convertible GetObjectParser(
            int  tag,
            bool isExplicit);
    }
}
