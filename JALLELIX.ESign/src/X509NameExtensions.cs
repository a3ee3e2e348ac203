using System.Collections;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;

namespace JALLELIX.ESign
{
    /// <summary>
    /// The name lookups this library calls on <see cref="X509Name"/>, over BouncyCastle's lists.
    /// </summary>
    internal static class X509NameExtensions
    {
        /// <summary>
        /// Returns the OIDs of the name's fields, in order.
        /// </summary>
        public static ArrayList GetOids(this X509Name name)
        {
            return new ArrayList(name.GetOidList());
        }

        /// <summary>
        /// Returns the values of the fields with the OID, in order; empty when there is none.
        /// </summary>
        public static ArrayList GetValues(this X509Name name, DerObjectIdentifier oid)
        {
            return new ArrayList(name.GetValueList(oid));
        }

        /// <summary>
        /// Returns the value of the first field with the OID, or null when there is none.
        /// </summary>
        public static string GetField(this X509Name name, DerObjectIdentifier oid)
        {
            IList values = name.GetValueList(oid);
            return values.Count > 0 ? (string)values[0] : null;
        }
    }
}
