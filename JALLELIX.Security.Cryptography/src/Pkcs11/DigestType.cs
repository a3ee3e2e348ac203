using System;

namespace JALLELIX.Security.Cryptography.Pkcs11
{
    /// <summary>
    /// Digest mechanisms of the token; each value is the CKM_ code of the mechanism.
    /// </summary>
    internal enum DigestType
    {
        MD5 = Pkcs11Session.CKM_MD5,
        SHA1 = Pkcs11Session.CKM_SHA_1,
        SHA256 = Pkcs11Session.CKM_SHA256,
    }
}
