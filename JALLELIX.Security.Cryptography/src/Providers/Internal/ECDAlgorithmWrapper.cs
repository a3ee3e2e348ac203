/*
 * Verifies ECDSA signatures with BouncyCastle against a public key given as DER
 * SubjectPublicKeyInfo bytes. Verify takes a finished hash. The two VerifyData forms hash the
 * message themselves with SHA-256 or SHA-384, which CreateDigest chooses from the algorithm OID.
 */
using System;
using System.IO;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Crypto.Signers;

namespace JALLELIX.Security.Cryptography.Providers.Internal
{
    public partial class ECDAlgorithmWrapper : ICryptoAlgorithm
    {
        AsymmetricKeyParameter pubKey;

        public ECDAlgorithmWrapper(byte[] parameters)
        {
            try
            {
                // The bytes are base64-encoded between PUBLIC KEY armour lines so that PemReader
                // can parse them as a public key. If reading fails, the exception is dropped and
                // pubKey keeps its default null.
                PemReader r = new PemReader(new StringReader(string.Format(@"-----BEGIN PUBLIC KEY-----
                {0}
                -----END PUBLIC KEY-----", Convert.ToBase64String(parameters))));
                pubKey =(AsymmetricKeyParameter)r.ReadObject();
            }
            catch { }
        }      

        #region ICryptoAlgorithm Members

        /// <summary>
        /// The hash is verified as given: NullDigest passes it to ECDsaSigner unchanged.
        /// </summary>
        public bool Verify(byte[] hash, string hashAlgorithm, byte[] signature)
        {
            // DsaDigestSigner takes the signature as a DER SEQUENCE of the two integers r and s.
            DsaDigestSigner signer=new DsaDigestSigner(new ECDsaSigner(),new NullDigest());
            signer.Init(false, pubKey);
            signer.BlockUpdate(hash, 0, hash.Length);            
            return signer.VerifySignature(signature);
         }                                                                     

        public bool VerifyData(Stream data, string hashAlgorithm, byte[] signature)
        {
            // Reads from the current position to the end of the stream, repeating Read until
            // the buffer is full or the stream ends; the stream must be seekable.
            byte[] message = new byte[data.Length - data.Position];
            int offset = 0, read;
            while (offset < message.Length && (read = data.Read(message, offset, message.Length - offset)) > 0)
                offset += read;

            DsaDigestSigner signer = new DsaDigestSigner(new ECDsaSigner(), CreateDigest(hashAlgorithm));
            signer.Init(false, pubKey);
            // Only the offset bytes actually read are fed in, so a stream that ends early is
            // verified on what it gave.
            signer.BlockUpdate(message, 0, offset);
            return signer.VerifySignature(signature);

        }

        public bool VerifyData(byte[] data, string hashAlgorithm, byte[] signature)
        {
            DsaDigestSigner signer = new DsaDigestSigner(new ECDsaSigner(), CreateDigest(hashAlgorithm));
            signer.Init(false, pubKey);
            signer.BlockUpdate(data, 0, data.Length);
            return signer.VerifySignature(signature);
        }

        #endregion
        private IDigest CreateDigest(string id)
        {
            IDigest dgst;
            // Only these two OID strings are accepted; for example, 2.16.840.1.101.3.4.2.2 gives
            // SHA-384. A name such as SHA256, or any other value, raises NotSupportedException
            // with the localized message.
            switch (id)
            {
                case "2.16.840.1.101.3.4.2.1":
                    dgst = new Org.BouncyCastle.Crypto.Digests.Sha256Digest();
                    break;
                case "2.16.840.1.101.3.4.2.2":
                    dgst = new Org.BouncyCastle.Crypto.Digests.Sha384Digest();
                    break;
                default:
                    throw new NotSupportedException(string.Format(
                            LocalizedStrings.UnknownHashAlgorithm, id));
            }
            return dgst;
        }
    }
}
