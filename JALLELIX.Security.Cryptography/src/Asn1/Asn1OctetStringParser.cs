/*
 * Lets a streamed ASN.1 octet string hand out its contents as a readable stream.
 */
using System.IO;

namespace JALLELIX.Security.Cryptography.Asn1
{
    public interface Asn1OctetStringParser : IAsn1Convertible
    {
        Stream GetOctetStream();
    }
}
