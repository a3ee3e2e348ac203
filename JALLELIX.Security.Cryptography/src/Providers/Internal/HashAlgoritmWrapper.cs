/*
 * Adapts a .NET HashAlgorithm to IDigestAlgorithm. Hashing can run incrementally through
 * TransformBlock calls ended by TransformFinal, or in one call through ComputeDigest. All of these
 * share the wrapped instance's running state.
 */
using System;
using System.Security.Cryptography;
using System.IO;

using JALLELIX.Security.Cryptography;

namespace JALLELIX.Security.Cryptography.Providers.Internal
{
    internal class HashAlgoritmWrapper : IDigestAlgorithm
    {
        private Byte[] hashBuffer;
        private HashAlgorithm algorithm;

        public HashAlgoritmWrapper(HashAlgorithm algorithm)
        {
            this.algorithm = algorithm;
        }

        #region IDigestAlgorithm

        public Int32 HashSize
        {
            get { return algorithm.HashSize; }
        }

        public void Reset()
        {
            // Necessary because of pkcs modul limitation
            hashBuffer = new Byte[algorithm.HashSize];
        }

        public void TransformBlock(Byte[] input, Int32 inputOffset, Int32 length)
        {
            // The input array and offset double as the output target, so the caller's bytes are
            // left as they are.
            algorithm.TransformBlock(input, inputOffset, length, input, inputOffset);
        }

        public Byte[] TransformFinal(Byte[] input, Int32 inputOffset, Int32 length)
        {        
            algorithm.TransformFinalBlock(input, inputOffset, length);
            // Hash holds the digest of every block fed since the last finalisation, including this
            // final one.
            return algorithm.Hash;
        }

        protected HashAlgorithm Algorithm
        {
            get { return algorithm; }
        }

        public Byte[] ComputeDigest(Stream inputStream)
        {
            return algorithm.ComputeHash(inputStream); 
        }

        public Byte[] ComputeDigest(Byte[] bytes)
        {
            return algorithm.ComputeHash(bytes);
        }
        #endregion
    }
}
