using System;
using System.IO;

using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.Security.Cryptography.Pkcs11
{
    /// <summary>
    /// The RSA key pair of a certificate on a token, used through an open session. The session
    /// belongs to the store that made this object, so disposing it leaves the session open.
    /// </summary>
    internal class Pkcs11AlgorithmWrapper : ICryptoAlgorithm
    {
        private Pkcs11Session session;
        private X509Certificate certificate;

        public Pkcs11AlgorithmWrapper(Pkcs11Session session, X509Certificate certificate)
        {
            this.session = session;
            this.certificate = certificate;
        }

        #region ICryptoAlgorithm members

        public Byte[] Encrypt(Byte[] data)
        {
            return session.Encrypt(certificate, data);
        }

        public Stream Encrypt(Stream data)
        {
            return new MemoryStream(Encrypt(BufferHelper.TransferToMemory(data).ToArray()));
        }

        public Byte[] Decrypt(Byte[] data)
        {
            return session.Decrypt(certificate, data);
        }

        public Stream Decrypt(Stream data)
        {
            return new MemoryStream(Decrypt(BufferHelper.TransferToMemory(data).ToArray()));
        }

        public Boolean VerifyData(Stream data, String hashAlgorithm, Byte[] signature)
        {
            return VerifyData(BufferHelper.TransferToMemory(data).ToArray(), hashAlgorithm, signature);
        }

        public Boolean VerifyData(Byte[] data, String hashAlgorithm, Byte[] signature)
        {
            return session.Verify(certificate, signature, data, hashAlgorithm);
        }

        /// <summary>
        /// The token verifies data only, so a given hash is verified with the certificate's public
        /// key.
        /// </summary>
        public Boolean Verify(Byte[] hash, String hashAlgorithm, Byte[] signature)
        {
            using (ICryptoAlgorithm publicKey = certificate.PublicKey.GetAlgorithm())
            {
                return publicKey.Verify(hash, hashAlgorithm, signature);
            }
        }

        /// <summary>
        /// The session hashes what it signs itself, so a ready hash cannot be signed.
        /// </summary>
        public Byte[] Sign(Byte[] hash, String hashAlgorithm)
        {
            throw new NotSupportedException();
        }

        public Byte[] SignData(Stream data, String hashAlgorithm)
        {
            return SignData(BufferHelper.TransferToMemory(data).ToArray(), hashAlgorithm);
        }

        public Byte[] SignData(Byte[] data, String hashAlgorithm)
        {
            return session.Sign(certificate, hashAlgorithm, data);
        }

        public String Oid
        {
            // Object identifier of rsaEncryption: the session signs with CKM_RSA_PKCS.
            get { return "1.2.840.113549.1.1.1"; }
        }

        public Boolean SupportsSign
        {
            get { return session.CanSign(certificate); }
        }

        /// <summary>
        /// A token key is used only after the user's login with the PIN.
        /// </summary>
        public Boolean Protected
        {
            get { return true; }
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
