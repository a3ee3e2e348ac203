/*
 * Adds the members of the ICryptoAlgorithm interface that need encryption or a private key to the
 * EC key wrapper. All seven Encrypt, Decrypt, Sign and SignData members throw
 * NotSupportedException, and SupportsSign and Protected report false.
 */
using System;
using System.IO;

namespace JALLELIX.Security.Cryptography.Providers.Internal
{
    /// <summary>
    /// The members of the verify-only EC key that need a private key or encryption: they are not
    /// supported.
    /// </summary>
    public partial class ECDAlgorithmWrapper
    {
        #region ICryptoAlgorithm Members

        /// <summary>
        /// Both Encrypt and both Decrypt overloads throw before they touch the data, so a null
        /// argument gets the same NotSupportedException.
        /// </summary>
        public byte[] Encrypt(byte[] data)
        {
            throw new NotSupportedException();
        }

        public Stream Encrypt(Stream data)
        {
            throw new NotSupportedException();
        }

        public byte[] Decrypt(byte[] data)
        {
            throw new NotSupportedException();
        }

        public Stream Decrypt(Stream data)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Fails for any hash algorithm name, even a null or unknown one.
        /// </summary>
        public byte[] Sign(byte[] hash, string hashAlgorithm)
        {
            throw new NotSupportedException();
        }

        public byte[] SignData(Stream data, string hashAlgorithm)
        {
            throw new NotSupportedException();
        }

        public byte[] SignData(byte[] data, string hashAlgorithm)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Object identifier of id-ecPublicKey.
        /// </summary>
        public string Oid
        {
            get { return "1.2.840.10045.2.1"; }
        }

        /// <summary>
        /// False matches the Sign members above, which all throw.
        /// </summary>
        public bool SupportsSign
        {
            get { return false; }
        }

        public bool Protected
        {
            get { return false; }
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
