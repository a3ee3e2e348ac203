/*
 * Wraps a .NET RSA provider as an ICryptoAlgorithm for encryption, decryption, signing and
 * verifying. The provider comes from an existing instance, from the same key container reopened
 * with a PIN, from an XML key description, or from DER SubjectPublicKeyInfo bytes that give a
 * public-only key. The stream forms of Encrypt and Decrypt read the whole input into memory and
 * return the result as a new MemoryStream.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Security;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;

namespace JALLELIX.Security.Cryptography.Providers.Internal
{
    internal class RSAAlgorithmWrapper : ICryptoAlgorithm
    {
        private RSACryptoServiceProvider rsa;

        public RSAAlgorithmWrapper(RSACryptoServiceProvider rsa)
        {
            this.rsa = rsa;
        }

        /// <summary>
        /// Reopens the container named by the given provider, with the PIN as KeyPassword and
        /// NoPrompt so no dialog appears. Any CryptographicException is reported as
        /// WrongPINException.
        /// </summary>
        public RSAAlgorithmWrapper(RSACryptoServiceProvider rsa, SecureString pin)
        {
            CspParameters par = new CspParameters();
            par.KeyContainerName = rsa.CspKeyContainerInfo.KeyContainerName;
            par.ProviderName = rsa.CspKeyContainerInfo.ProviderName;
            par.Flags = CspProviderFlags.NoPrompt;
            par.KeyPassword = pin;
            
            try
            {
                this.rsa = new RSACryptoServiceProvider(par);
            }
            catch (CryptographicException ex)
            {                
                    throw new WrongPINException();
            }
        }

        public RSAAlgorithmWrapper(String configuration)
        {
            rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(configuration);
        }

        public RSAAlgorithmWrapper(Byte[] parameters)
        {
            SubjectPublicKeyInfo certificate = SubjectPublicKeyInfo.GetInstance(Asn1Object.FromByteArray(parameters));
            ImportPublicKey(certificate);
        }
        

        private void ImportPublicKey(SubjectPublicKeyInfo keyInfo)
        { 
            // The key bit string holds the PKCS#1 RSAPublicKey, a sequence of the modulus and the
            // public exponent.
            RsaPublicKeyStructure pubKey = RsaPublicKeyStructure.GetInstance(Asn1Object.FromByteArray(keyInfo.PublicKeyData.GetBytes()));            
            
            RSAParameters p11Params = new RSAParameters();
            // Unsigned bytes drop the sign byte. A 2048-bit modulus with its top bit set encodes
            // as 257 bytes with a leading zero, but as 256 bytes here.
            p11Params.Modulus = pubKey.Modulus.ToByteArrayUnsigned();
            p11Params.Exponent = pubKey.PublicExponent.ToByteArrayUnsigned();
            // The imported values replace the new provider's own key and leave it public-only.
            // SupportsSign is then false, and Decrypt and signing cannot succeed.
            rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(p11Params);
        }

        #region ICryptoAlgorithm members

        public Stream Encrypt(Stream data)
        {
            MemoryStream m = BufferHelper.TransferToMemory(data);
            // Passing false selects PKCS#1 v1.5 padding instead of OAEP.
            return new MemoryStream(rsa.Encrypt(m.ToArray(), false));
        }

        public Byte[] Encrypt(Byte[] data)
        {            
                return rsa.Encrypt(data, false);
        }

        public Stream Decrypt(Stream data)
        {
            MemoryStream m = BufferHelper.TransferToMemory(data);
            return new MemoryStream(rsa.Decrypt(m.ToArray(), false));
        }

        public Byte[] Decrypt(Byte[] data)
        {
                return rsa.Decrypt(data, false);
        }

        public virtual Boolean VerifyData(Stream data, String hashAlgorithm, Byte[] signature)
        {
            // The algorithm string goes both to DigestFactory and to VerifyHash, so it must be
            // valid for both.
            Byte[] hash = DigestFactory.CreateDigest(hashAlgorithm).ComputeDigest(data);
            return rsa.VerifyHash(hash, hashAlgorithm, signature);
        }

        public virtual Boolean VerifyData(Byte[] data, String hashAlgorithm, Byte[] signature)
        {
            Byte[] hash = DigestFactory.CreateDigest(hashAlgorithm).ComputeDigest(data);
            return rsa.VerifyHash(hash, hashAlgorithm, signature);
        }

        public Boolean Verify(Byte[] hash, String hashAlgorithm, Byte[] signature)
        {
            return rsa.VerifyHash(hash, hashAlgorithm, signature);
        }


        public Boolean SupportsSign
        {
            get { return !rsa.PublicOnly; }
        }

        public Boolean Protected
        {
            get { return rsa.CspKeyContainerInfo.Protected; }
        }

        public Byte[] Sign(Byte[] hash, String hashAlgorithm)
        {
            return rsa.SignHash(hash, hashAlgorithm);
        }

        public Byte[] SignData(Stream data, String hashAlgorithm)
        {
            Byte[] hash = DigestFactory.CreateDigest(hashAlgorithm).ComputeDigest(data);
            return rsa.SignHash(hash, hashAlgorithm);
        }

        public Byte[] SignData(Byte[] data, String hashAlgorithm)
        {
            Byte[] hash = DigestFactory.CreateDigest(hashAlgorithm).ComputeDigest(data);
            return rsa.SignHash(hash, hashAlgorithm);
        }

        public String Oid
        {
            // The object identifier of rsaEncryption, the RSA public key algorithm.
            get { return "1.2.840.113549.1.1.1"; }
        }

        public void Dispose()
        {
            // Clear releases the provider's resources, so the wrapper should not be used
            // afterwards.
            rsa.Clear();
        }

        #endregion
    }
}
