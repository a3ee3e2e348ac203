/*
 * Wraps a .NET DSA provider as an ICryptoAlgorithm that signs and verifies but does not encrypt.
 * The provider comes from an existing instance, from the same key container reopened with a PIN,
 * from an XML key description, or from DER SubjectPublicKeyInfo bytes that give a public-only key.
 * The data forms first hash with the DigestFactory digest for the algorithm string and then pass
 * that same string to the provider, so the string must suit both.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Security;

using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;

namespace JALLELIX.Security.Cryptography.Providers.Internal
{
    internal class DSAAlgorithmWrapper : ICryptoAlgorithm
    {
        private DSACryptoServiceProvider dsa;

        public DSAAlgorithmWrapper(DSACryptoServiceProvider dsa)
        {
            this.dsa = dsa;
        }

        /// <summary>
        /// Opens a new provider on the container and provider named by the given one. The PIN is
        /// supplied as KeyPassword, and NoPrompt stops a PIN dialog from showing. Any
        /// CryptographicException raised while opening it is reported as WrongPINException.
        /// </summary>
        public DSAAlgorithmWrapper(DSACryptoServiceProvider dsa, SecureString pin)
        {
            CspParameters par = new CspParameters();
            par.KeyContainerName = dsa.CspKeyContainerInfo.KeyContainerName;
            par.ProviderName = dsa.CspKeyContainerInfo.ProviderName;
            par.Flags = CspProviderFlags.NoPrompt;
            par.KeyPassword = pin;

            try
            {
                this.dsa = new DSACryptoServiceProvider(par);
            }
            catch (CryptographicException ex)
            {
                throw new WrongPINException();
            }
        }

        /// <summary>
        /// The XML must be in the form FromXmlString reads. If it holds only the public part,
        /// SupportsSign is false.
        /// </summary>
        public DSAAlgorithmWrapper(String configuration)
        {
            dsa = new DSACryptoServiceProvider();
            dsa.FromXmlString(configuration);
        }

        /// <summary>
        /// The bytes are a DER SubjectPublicKeyInfo. The domain parameters P, Q and G are read from
        /// its algorithm identifier, and Y is read from the key bit string.
        /// </summary>
        public DSAAlgorithmWrapper(Byte[] parameters)
        {
            SubjectPublicKeyInfo certificate = SubjectPublicKeyInfo.GetInstance(Asn1Object.FromByteArray(parameters));
            ImportPublicKey(certificate);
        }

        private void ImportPublicKey(SubjectPublicKeyInfo keyInfo)
        {
            DerInteger pubKey = (DerInteger)Asn1Object.FromByteArray(keyInfo.PublicKeyData.GetBytes());
            Asn1Encodable algParams = keyInfo.AlgorithmID.Parameters;
            DsaParameter para = DsaParameter.GetInstance(algParams == null ? null : algParams.ToAsn1Object());

            DSAParameters p11Params = new DSAParameters();
            // The unsigned form is used, as for RSA, so no leading zero byte is added; Y and G
            // are padded to the length of P, as the import requires.
            p11Params.P = para.P.ToByteArrayUnsigned();
            // For example, with a 128-byte P, a Y whose value fits in 127 bytes gets one leading
            // zero byte to make 128 bytes.
            p11Params.Y = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(p11Params.P.Length, pubKey.Value);
            p11Params.Q = para.Q.ToByteArrayUnsigned();
            p11Params.G = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(p11Params.P.Length, para.G);
            // The new provider's own key is replaced by the imported public values. PublicOnly is
            // then true, so SupportsSign reports false.
            dsa = new DSACryptoServiceProvider();
            dsa.ImportParameters(p11Params);
        }

        #region ICryptoAlgorithm members

        /// <summary>
        /// Every encryption member throws NotSupportedException, as DSA only signs.
        /// </summary>
        public Stream Encrypt(Stream data)
        {
            throw new NotSupportedException();
        }

        public Byte[] Encrypt(Byte[] data)
        {
            throw new NotSupportedException();
        }

        public Stream Decrypt(Stream data)
        {
            throw new NotSupportedException();
        }

        public Byte[] Decrypt(Byte[] data)
        {
            throw new NotSupportedException();
        }

        public Boolean VerifyData(Stream data, String hashAlgorithm, Byte[] signature)
        {
            Byte[] hash = DigestFactory.CreateDigest(hashAlgorithm).ComputeDigest(data);
            return dsa.VerifyHash(hash, hashAlgorithm, signature);
        }

        public Boolean VerifyData(Byte[] data, String hashAlgorithm, Byte[] signature)
        {
            Byte[] hash = DigestFactory.CreateDigest(hashAlgorithm).ComputeDigest(data);
            return dsa.VerifyHash(hash, hashAlgorithm, signature);
        }

        public Boolean Verify(Byte[] hash, String hashAlgorithm, Byte[] signature)
        {
            return dsa.VerifyHash(hash, hashAlgorithm, signature);
        }

        /// <summary>
        /// Signing needs the private key, and SupportsSign tells callers whether the provider holds
        /// one.
        /// </summary>
        public Byte[] Sign(Byte[] hash, String hashAlgorithm)
        {
            return dsa.SignHash(hash, hashAlgorithm);
        }

        public Byte[] SignData(Stream data, String hashAlgorithm)
        {
            Byte[] hash = DigestFactory.CreateDigest(hashAlgorithm).ComputeDigest(data);
            return dsa.SignHash(hash, hashAlgorithm);
        }

        public Byte[] SignData(Byte[] data, String hashAlgorithm)
        {
            Byte[] hash = DigestFactory.CreateDigest(hashAlgorithm).ComputeDigest(data);
            return dsa.SignHash(hash, hashAlgorithm);
        }

        public Boolean SupportsSign
        {
            get { return !dsa.PublicOnly; }
        }

        public Boolean Protected
        {
            get { return dsa.CspKeyContainerInfo.Protected; }
        }

        /// <summary>
        /// The object identifier of the DSA public key algorithm.
        /// </summary>
        public String Oid
        {
            get { return "1.2.840.10040.4.1"; }
        }

        public void Dispose()
        {
            dsa.Clear();
        }

        #endregion
    }
}
