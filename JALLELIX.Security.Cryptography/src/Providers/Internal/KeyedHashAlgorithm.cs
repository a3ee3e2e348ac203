/*
 * Adds access to the key of a wrapped keyed hash such as HMAC, and inherits all hashing from
 * HashAlgoritmWrapper.
 */
using System;
using System.Security.Cryptography;

using JALLELIX.Security.Cryptography;

namespace JALLELIX.Security.Cryptography.Providers.Internal
{
    internal class KeyedHashAlgorithm: HashAlgoritmWrapper, IMacAlgorithm
    {
        public KeyedHashAlgorithm(System.Security.Cryptography.KeyedHashAlgorithm algorithm)
            :base(algorithm)
        {
        }

        public Byte[] Key
        {
            // The cast holds because the constructor accepts only a KeyedHashAlgorithm.
            get { return ((System.Security.Cryptography.KeyedHashAlgorithm)Algorithm).Key; }
            set { ((System.Security.Cryptography.KeyedHashAlgorithm)Algorithm).Key = value; }
        }
    }
}
