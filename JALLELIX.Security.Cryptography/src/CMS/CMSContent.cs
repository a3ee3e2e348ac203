/*
 * Wraps the source of the signed content and caches its digests by algorithm OID. Source can be
 * set only while none is set; after that the setter throws. GetDigest requires a source and
 * computes a digest on the first request for each OID. With useCache true it returns the stored
 * bytes on later requests. With false it recomputes the digest and overwrites the cache entry. For
 * example, two SHA calls with the same OID and useCache true read the source once.
 */
using System.Collections.Generic;

namespace JALLELIX.Security.Cryptography.CMS
{
    public class CMSContent
    {
        private IStreamSource source;

        /// <summary>
        /// Only stored and returned; setting it does not affect digests or the source.
        /// </summary>
        private bool detached;

        private Dictionary<string, byte[]> digests;

        public CMSContent()
        {
        }

        public IStreamSource Source
        {
            get
            {
                return this.source;
            }
            internal set
            {
                if (HasData)
                    throw new CryptographyException("Already has data");
                this.source = value;
            }
        }

        public bool Detached
        {
            get
            {
                return this.detached;
            }
            set
            {
                this.detached = value;
            }
        }

        public bool HasData
        {
            get
            {
                return this.source != null;
            }
        }

        public byte[] GetDigest(string digestOid, bool useCache)
        {
            if (!HasData)
                throw new DataSourceNotSetException("Data source is required.");

            if (digests == null)
                digests = new Dictionary<string, byte[]>();

            // The cached value is returned only when useCache is true. Otherwise the digest falls
            // through and is recomputed even if an entry exists.
            byte[] result = null;
            if (digests.TryGetValue(digestOid, out result) && useCache)
            {
                // same content calculated before
                return result;
            }

            result = source.GetDigest(digestOid);
            digests[digestOid] = result;
            return result;
        }
    }
}
