/*
 * Wraps one open PKCS#11 session handle and drives the token's native functions through delegates
 * fetched from its module. It covers login and PIN management, digesting, RSA encrypt and decrypt,
 * PKCS#1 v1.5 signing and verification, and import or deletion of a certificate together with its
 * key pair. Certificates on the token are read once into a list and a dictionary keyed by the
 * Base64 certificate digest. Operations given an existing certificate look up its token handle
 * there, then find the matching key object through the certificate's CKA_ID. Native buffers come
 * from the Marshal heap and are freed by the method that allocated them, except attribute values
 * handed to CreateObject, which frees them itself, and the handle array from
 * FindObjectsFromAttribute, which the caller frees.
 */
using System;
using System.Collections.Generic;
using JALLELIX.Security.Cryptography.X509;
using System.Runtime.InteropServices;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using System.Diagnostics;
using System.Security.Cryptography;
using System.IO;

namespace JALLELIX.Security.Cryptography.Pkcs11
{
    /// <summary>
    /// Holds the session handle from the module together with login state and a lazily built
    /// certificate cache; after Dispose the handle and module reference are cleared and most
    /// operations throw ObjectDisposedException.
    /// </summary>
    internal class Pkcs11Session : IDisposable
    {
        #region CONSTANTS

        /// <summary>
        /// Mechanism codes from the PKCS#11 standard; encrypt, decrypt, sign and verify here all
        /// pass CKM_RSA_PKCS, the raw PKCS#1 v1.5 RSA mechanism.
        /// </summary>
        const int CKM_RSA_PKCS = 0x00000001;
        const int CKM_SHA1_RSA_PKCS = 0x00000006;

        /// <summary>
        /// Digest mechanism codes. CalculateHash passes the numeric value of its DigestType
        /// straight to the token as the mechanism, so DigestType members have to carry these same
        /// numbers.
        /// </summary>
        internal const int CKM_SHA_1 = 0x00000220;
        internal const int CKM_MD5 = 0x00000210;
        internal const int CKM_SHA256 = 0x00000250;

        const int CKM_SHA256_HMAC = 0x00000251;
        const int CKM_SHA256_HMAC_GENERAL = 0x00000252;

        const int CKM_SHA256_RSA_PKCS = 0x00000040;
        const int CKM_SHA256_RSA_PKCS_PSS = 0x00000043;

        internal const int CKM_SHA384 = 0x00000260;
        const int CKM_SHA384_HMAC = 0x00000261;
        const int CKM_SHA384_HMAC_GENERAL = 0x00000262;
        const int CKM_SHA384_RSA_PKCS = 0x00000041;
        const int CKM_SHA384_RSA_PKCS_PSS = 0x00000044;

        internal const int CKM_SHA512 = 0x00000270;
        const int CKM_SHA512_HMAC = 0x00000271;
        const int CKM_SHA512_HMAC_GENERAL = 0x00000272;
        const int CKM_SHA512_RSA_PKCS = 0x00000042;
        const int CKM_SHA512_RSA_PKCS_PSS = 0x00000045;

        /// <summary>
        /// Attribute type codes from the PKCS#11 standard, used to build search and creation
        /// templates and to query single boolean or byte-array attributes.
        /// </summary>
        const int CKA_TOKEN = 0x00000001;
        const int CKA_PRIVATE = 0x00000002;
        const int CKA_SENSITIVE = 0x00000103;
        const int CKA_KEY_TYPE = 0x00000100;
        const int CKA_MODULUS = 0x00000120;
        const int CKA_PUBLIC_EXPONENT = 0x00000122;
        const int CKA_PRIVATE_EXPONENT = 0x00000123;
        const int CKA_PRIME_1 = 0x00000124;
        const int CKA_PRIME_2 = 0x00000125;
        const int CKA_EXPONENT_1 = 0x00000126;
        const int CKA_EXPONENT_2 = 0x00000127;
        const int CKA_COEFFICIENT = 0x00000128;
        const int CKA_ID = 0x00000102;
        const int CKA_SUBJECT = 0x00000101;
        const int CKA_CLASS = 0x00000000;
        const int CKA_CERTIFICATE_TYPE = 0x00000080;
        const int CKA_VALUE = 0x00000011;
        const int CKA_SIGN = 0x00000108;
        const int CKA_VERIFY = 0x0000010a;
        const int CKA_ENCRYPT = 0x00000104;
        const int CKA_DECRYPT = 0x00000105;
        const int CKA_WRAP = 0x00000106;
        const int CKA_UNWRAP = 0x00000107;
        const int CKA_EXTRACTABLE = 0x00000162;

        /// <summary>
        /// Key type, object class and certificate type codes; the certificate search matches both
        /// CKO_CERTIFICATE and CKC_X_509.
        /// </summary>
        const int CKK_RSA = 0x00000000;
        const int CKO_CERTIFICATE = 0x00000001;
        const int CKO_PUBLIC_KEY = 0x00000002;
        const int CKO_PRIVATE_KEY = 0x00000003;
        const int CKC_X_509 = 0x00000000;

        /// <summary>
        /// Return codes that some methods treat specially; any other non-OK code is wrapped in a
        /// Pkcs11Exception.
        /// </summary>
        const int CKR_USER_ALREADY_LOGGED_IN = 0x00000100;
        const int CKR_PIN_INCORRECT = 0x000000A0;
        const int CKR_PIN_LOCKED = 0x000000A4;
        const int CKR_SIGNATURE_INVALID = 0x000000C0;
        const int CKR_OK = 0x00000000;

        /// <summary>
        /// User types for login: Login passes CKU_SO when isSO is true and CKU_USER otherwise.
        /// </summary>
        const int CKU_SO = 0x00000000;
        const int CKU_USER = 0x00000001;
        /// <summary>
        /// Digest output sizes in bytes used to size the DigestFinal buffer: 16 for MD5 and 20 for
        /// SHA-1.
        /// </summary>
        const int MD5_HASH_LENGTH = 16;
        const int SHA1_HASH_LENGTH = 20;

        /// <summary>
        /// SHA-256 output size; any other digest type gets a 100-byte buffer that is trimmed to the
        /// length the token reports.
        /// </summary>
        const int SHA256_HASH_LENGTH = 32;

        #endregion

        #region private fields

        /// <summary>
        /// Native session handle, passed as an IntPtr to every token call and set to 0 by Dispose.
        /// </summary>
        private int hSession;
        private Pkcs11Module module;
        private bool isDisposed;
        /// <summary>
        /// Maps the Base64 form of each certificate's digest to its token object handle; null until
        /// LoadCertificates first runs, and replaced with a new dictionary on each load.
        /// </summary>
        private Dictionary<string, int> certificateHashIds;
        /// <summary>
        /// Parsed certificates in the order the token returned them; null means not yet loaded,
        /// which the Certificates getter uses as its trigger.
        /// </summary>
        private List<X509Certificate> certificates;
        /// <summary>
        /// Set by a Login that succeeds or finds the user already logged in, and cleared by Logout;
        /// while true, Login skips the native call.
        /// </summary>
        private bool isLogin;
        /// <summary>
        /// Set when Login gets CKR_PIN_LOCKED and cleared by a Login that succeeds or gets
        /// CKR_PIN_INCORRECT; UnlockPin requires it to be true.
        /// </summary>
        private bool isLocked;

        #endregion

        /// <summary>
        /// Takes a session handle already opened on the module; nothing is read from the token
        /// until a method needs it.
        /// </summary>
        internal Pkcs11Session(Pkcs11Module module, int phSession)
        {
            this.module = module;
            hSession = phSession;
        }


        #region public properties

        /// <summary>
        /// Pkcs11 oturum id
        /// </summary>
        public int Id
        {
            // Returns the raw handle, which reads 0 after Dispose.
            get { return hSession; }
        }

        /// <summary>
        /// İlgili pkcs11 modülü
        /// </summary>
        public Pkcs11Module Module
        {
            get { return module; }
        }

        /// <summary>
        /// Nesnenin serbest bırakılıp bırakılmadığını gösterir.
        /// </summary>
        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        /// <summary>
        /// Parolalamada kilitli olup olmama
        /// </summary>
        public bool IsLocked
        {
            get { return isLocked; }
        }

        #endregion

        #region private instance methods

        /// <summary>
        /// Builds the certificate cache by searching for X.509 certificate objects and reading each
        /// one's CKA_VALUE in two calls: the first, with a null buffer, returns only the length,
        /// and the second fills a buffer of that length. Each DER value is parsed and its digest
        /// keyed to the object handle. Two certificates with the same digest make Dictionary.Add
        /// throw, leaving the cache partly filled.
        /// </summary>
        private void LoadCertificates()
        {
            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100022, "Session id {0}", hSession);
            int objectCount = 0;

            // New collections replace any earlier ones, so a reload such as the retry in
            // DeleteCertificate drops stale handles.
            this.certificateHashIds = new Dictionary<string, int>();
            this.certificates = new List<X509Certificate>();
            try
            {
                CK_ATTRIBUTE attribute1 = new CK_ATTRIBUTE(CKA_CLASS, Pkcs11Module.AllocateInteger(CKO_CERTIFICATE), Pkcs11Module.ULongSize);
                CK_ATTRIBUTE attribute2 = new CK_ATTRIBUTE(CKA_CERTIFICATE_TYPE, Pkcs11Module.AllocateInteger(CKC_X_509), Pkcs11Module.ULongSize);
                // When nothing matches, the returned pointer is IntPtr.Zero with objectCount 0, so
                // the loop is skipped and the later FreeHGlobal of a zero pointer does nothing.
                IntPtr hObjects = FindObjectsFromAttribute(new CK_ATTRIBUTE[] { attribute1, attribute2 }, ref objectCount);

                // The template values are freed as soon as the search returns; only the handle
                // array is used after this point.
                Marshal.FreeHGlobal(attribute1.pValue);
                Marshal.FreeHGlobal(attribute2.pValue);

                for (int i = 0; i < objectCount; i++)
                {
                    // Handles are CK_ULONG entries, read at index i using the module's ULONG size.
                    int hObject = Pkcs11Module.ReadULong(hObjects, i);
                    // A null pointer with zero length asks the token only for the size of the
                    // value.
                    CK_ATTRIBUTE attribute = new CK_ATTRIBUTE(CKA_VALUE, IntPtr.Zero, 0);
                    int result = GetAttributeValueOfObject(hObject, ref attribute);
                    if (result != CKR_OK)
                    {
                        Marshal.FreeHGlobal(hObjects);
                        throw new Pkcs11Exception(result);
                    }
                    // The second call writes the certificate bytes into this buffer;
                    // GetAttributeValueOfObject copies back only the length.
                    attribute.pValue = Marshal.AllocHGlobal(attribute.ulValueLen);
                    result = GetAttributeValueOfObject(hObject, ref attribute);
                    if (result != CKR_OK)
                    {
                        Marshal.FreeHGlobal(hObjects);
                        Marshal.FreeHGlobal(attribute.pValue);
                        throw new Pkcs11Exception(result);
                    }
                    byte[] rawCertificate = new byte[attribute.ulValueLen];
                    Marshal.Copy(attribute.pValue, rawCertificate, 0, rawCertificate.Length);
                    Marshal.FreeHGlobal(attribute.pValue);
                    X509Certificate certificate = new X509Certificate(rawCertificate);
                    // This Base64 digest is the lookup key used by every later operation that is
                    // given a certificate.
                    string hash = Convert.ToBase64String(certificate.GetDigest());
                    certificateHashIds.Add(hash, hObject);
                    certificates.Add(certificate);
                }
                Marshal.FreeHGlobal(hObjects);
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100022, "Certificate count {0}", objectCount);
            }
        }

        /// <summary>
        /// Kartta bulunan sertifikası döndürür.
        /// </summary>
        public IEnumerable<X509Certificate> Certificates
        {
            // Loads from the token on first access; later reads return the cached list, including
            // the changes ImportCertificate and DeleteCertificate make to it.
            get
            {
                if (certificates == null) LoadCertificates();
                return certificates;
            }
        }

        #endregion

        #region public instance methods




        /// <summary>
        /// parola ile oturum açan metod (user parolası ile oturum açmada oturumlara gerek duyulmadığından sadece bir oturum boyunca oturum açılır.)
        /// </summary>
        public bool Login(string pin, bool isSO)
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");

            // Once a login is recorded, further calls return true without contacting the token,
            // whichever user type is requested.
            if (!isLogin)
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100010, "Session id {0}", hSession);
                try
                {
                    int result = module.GetDelegate<Login>().Invoke((IntPtr)hSession, (IntPtr)(isSO ? CKU_SO : CKU_USER), pin, (IntPtr)pin.Length);
                    // CKR_USER_ALREADY_LOGGED_IN counts as success; a wrong PIN returns false
                    // without throwing, a locked PIN returns false and sets IsLocked, and any
                    // other code throws.
                    switch (result)
                    {
                        case CKR_OK:
                        case CKR_USER_ALREADY_LOGGED_IN:
                            this.isLogin = true;
                            this.isLocked = false;
                            break;
                        case CKR_PIN_LOCKED:
                            this.isLogin = false;
                            this.isLocked = true;
                            break;
                        case CKR_PIN_INCORRECT:
                            this.isLogin = false;
                            this.isLocked = false;
                            break;
                        default:
                            throw new Pkcs11Exception(result);
                    }
                }
                finally
                {
                    Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100010);
                }
            }
            return this.isLogin;
        }

        /// <summary>
        /// parola ile oturumu kapatan metod.
        /// </summary>
        public void Logout()
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");

            // The token is only called when this object has recorded a login, so a second Logout
            // does nothing.
            if (isLogin)
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100011, "Session id {0}", hSession);

                try
                {
                    module.GetDelegate<Logout>().Invoke((IntPtr)hSession);

                    // isLogin is cleared after the native call returns; its result code is not
                    // inspected.
                    this.isLogin = false;

                }
                finally
                {
                    Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100011);
                }
            }
        }

        /// <summary>
        /// User pin'ini değiştirir.
        /// </summary>
        public bool ChangePin(string oldPin, string newPin)
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");


            // Requires a login recorded by Login; the token itself checks oldPin.
            if (!isLogin)
                throw new Exception("Login required");

            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100012, "Session id {0}", hSession);
            try
            {
                int result = module.GetDelegate<SetPIN>().Invoke((IntPtr)hSession, oldPin, (IntPtr)oldPin.Length, newPin, (IntPtr)newPin.Length);

                // A wrong old PIN returns false; any other non-OK code throws.
                if (result == CKR_OK)
                    return true;
                else if (result == CKR_PIN_INCORRECT)
                    return false;
                else throw new Pkcs11Exception(result);
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100012);
            }
        }

        /// <summary>
        /// User pin'inin kilidinin kaldırılır.
        /// </summary>
        public bool UnlockPin(string soPin, string newUserPin)
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");

            // Only valid after a Login reported CKR_PIN_LOCKED; this method does not reset
            // IsLocked, which a later successful user Login clears.
            if (!isLocked)
                throw new Exception("Pin must lock");

            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100012, "Session id {0}", hSession);

            try
            {
                // Logs in as security officer; if this object already records a login, Login
                // returns true without a new native login.
                if (Login(soPin, true))
                {
                    try
                    {
                        // InitPIN sets a new user PIN. The inner finally logs out whether it
                        // succeeds, fails or throws, and a non-OK code falls through to return
                        // false.
                        int result = module.GetDelegate<InitPIN>().Invoke((IntPtr)hSession, newUserPin, (IntPtr)newUserPin.Length);
                        if (result == CKR_OK) return true;
                    }
                    finally
                    {
                        Logout();
                    }
                }
                return false;
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100012);
            }
        }

        /// <summary>
        /// Oturum açıldığı belirtir.
        /// </summary>
        public bool IsLogin
        {
            get { return isLogin; }
        }

        /// <summary>
        /// hash değeri hesaplayan metod
        /// </summary>
        /// <param name="type">Hash algoritma türü</param>
        /// <returns>Var olan hash</returns>
        public byte[] CalculateHash(DigestType type, byte[] data)
        {
            // Wraps the array in a stream and reuses the stream overload, so both forms go through
            // the same token digest calls.
            byte[] result = null;
            using (MemoryStream ms = new MemoryStream(data))
            {
                result = CalculateHash(type, ms);
                ms.Close();
            }
            return result;
        }

        /// <summary>
        /// hash değeri hesaplayan metod
        /// </summary>
        /// <param name="type">Hash algoritma türü</param>
        /// <returns>Hesaplanan hash</returns>
        public byte[] CalculateHash(DigestType type, Stream dataStream)
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");


            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100013, "Session id {0}, hash type {1}", hSession, type);
            try
            {
                CK_MECHANISM mechanism = new CK_MECHANISM();
                // The DigestType's numeric value becomes the mechanism code, so DigestType.SHA256
                // is sent as whatever number that member holds.
                mechanism.mechanism = Convert.ToInt32(type);

                IntPtr pMechanism = Pkcs11Module.AllocateStructure(mechanism);
                int result = module.GetDelegate<DigestInit>().Invoke((IntPtr)hSession, pMechanism);
                // The mechanism structure is freed right after DigestInit and before its result is
                // checked, so it is released on both paths.
                Marshal.FreeHGlobal(pMechanism);
                if (result != CKR_OK) throw new Pkcs11Exception(result);

                DigestUpdate digestUpdate = module.GetDelegate<DigestUpdate>();
                // Data goes to DigestUpdate in chunks of at most 1024 bytes until Read returns 0;
                // an empty stream sends no update and goes straight to DigestFinal.
                int bufferLenth = 1024;
                byte[] buffer = new byte[bufferLenth];
                bufferLenth = dataStream.Read(buffer, 0, bufferLenth);
                while (bufferLenth > 0)
                {
                    result = digestUpdate((IntPtr)hSession, buffer, (IntPtr)bufferLenth);
                    if (result != CKR_OK)
                        throw new Pkcs11Exception(result);
                    bufferLenth = dataStream.Read(buffer, 0, bufferLenth);
                }

                DigestFinal digestFinal = module.GetDelegate<DigestFinal>();
                // Sizes the result buffer: 20 bytes for SHA1, 16 for MD5, 32 for SHA256 and 100
                // for anything else. For example, a 64-byte digest reported for another type
                // leaves a 100-byte array that is trimmed to 64.
                if (type == DigestType.SHA1)
                    bufferLenth = SHA1_HASH_LENGTH;
                else if (type == DigestType.MD5)
                    bufferLenth = MD5_HASH_LENGTH;
                else if (type == DigestType.SHA256)
                    bufferLenth = SHA256_HASH_LENGTH;
                else
                    bufferLenth = 100;

                byte[] digest = new byte[bufferLenth];
                IntPtr digestLength = (IntPtr)bufferLenth;
                // digestLength goes in as the buffer size and comes back as the number of digest
                // bytes written.
                result = digestFinal((IntPtr)hSession, digest, ref digestLength);
                bufferLenth = (int)digestLength;
                // Trimming happens before the result check; on failure the exception is thrown and
                // the array is discarded.
                if (digest.Length > bufferLenth)
                    Array.Resize(ref digest, bufferLenth);

                if (result != CKR_OK)
                    throw new Pkcs11Exception(result);
                return digest;
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100013);
            }
        }


        /// <summary>
        /// Kartta bulunan sertfikanın özel anahtarı ile şifrelenmiş veriyi açık veriye çevirir.
        /// </summary>
        /// <param name="certificate">İmzalayan sertifika</param>
        /// <param name="encryptedData">Şifrelenmiş veri</param>
        /// <returns>Açık veri</returns>
        public byte[] Decrypt(X509Certificate certificate, byte[] encryptedData)
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");


            if (certificate == null)
                throw new ArgumentNullException("certificate");

            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100028, "Session id {0}, certificate id {1}", hSession, certificate.SerialNumber.Value.ToString(16));
            try
            {
                // Handle 0 means not found: TryGetValue leaves 0 on a miss, and PKCS#11 uses 0 as
                // the invalid handle. Reading Certificates first loads the cache if needed.
                int hObject = 0;
                string hash = Convert.ToBase64String(certificate.GetDigest());
                if (Certificates != null)
                    certificateHashIds.TryGetValue(hash, out hObject);
                if (hObject == 0)
                    throw new ArgumentException("Certificate not found");


                //Private key bul
                int keyId = GetKeyFromX509Cert(hObject, CKO_PRIVATE_KEY);
                // The private key used is the one sharing the certificate's CKA_ID, and its
                // CKA_DECRYPT attribute must read true.
                if (keyId == 0)
                    throw new NotSupportedException("Private key not found");
                if (!CanSupport(keyId, CKA_DECRYPT))
                    throw new NotSupportedException("Decrypt not supported");

                // CKM_RSA_PKCS with no parameter, so the token removes PKCS#1 v1.5 padding from
                // the decrypted block.
                CK_MECHANISM mechanism = new CK_MECHANISM(CKM_RSA_PKCS, IntPtr.Zero, 0);

                IntPtr pMechanism = Pkcs11Module.AllocateStructure(mechanism);
                int result = module.GetDelegate<DecryptInit>().Invoke((IntPtr)hSession, pMechanism, (IntPtr)keyId);
                Marshal.FreeHGlobal(pMechanism);
                if (result != CKR_OK) throw new Pkcs11Exception(result);

                // Two-call pattern: with a null output buffer the token only reports the plaintext
                // length, then the second call fills an array of exactly that size.
                IntPtr decryptedDataLength = IntPtr.Zero;
                Decrypt decrypt = module.GetDelegate<Decrypt>();
                result = decrypt((IntPtr)hSession, encryptedData, (IntPtr)encryptedData.Length, null, ref decryptedDataLength);
                if (result != CKR_OK) throw new Pkcs11Exception(result);

                byte[] decryptedData = new byte[(int)decryptedDataLength];
                result = decrypt((IntPtr)hSession, encryptedData, (IntPtr)encryptedData.Length, decryptedData, ref decryptedDataLength);
                if (result != CKR_OK) throw new Pkcs11Exception(result);

                return decryptedData;
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100028);
            }
        }
        /// <summary>
        /// Kartta bulunan sertfikanın açık anahtarı ile verinin şifreler.
        /// </summary>
        /// <param name="certificate">İmzalayan sertifika</param>
        /// <param name="data">Şifrelenecek veri</param>
        /// <returns>Şifrelenmiş veri</returns>
        public byte[] Encrypt(X509Certificate certificate, byte[] data)
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");


            if (certificate == null)
                throw new ArgumentNullException("certificate");

            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100027, "Session id {0}, certificate id {1}", hSession, certificate.SerialNumber.Value.ToString(16));
            try
            {

                int hObject = 0;
                string hash = Convert.ToBase64String(certificate.GetDigest());
                if (Certificates != null)
                    certificateHashIds.TryGetValue(hash, out hObject);
                if (hObject == 0)
                    throw new ArgumentException("Certificate not found");

                //Public key bul
                int keyId = GetKeyFromX509Cert(hObject, CKO_PUBLIC_KEY);
                // Encryption uses the public key object sharing the certificate's CKA_ID, and its
                // CKA_ENCRYPT attribute must read true.
                if (keyId == 0)
                    throw new NotSupportedException("Public key not found");
                if (!CanSupport(keyId, CKA_ENCRYPT))
                    throw new NotSupportedException("Encrypt not supported");

                CK_MECHANISM mechanism = new CK_MECHANISM(CKM_RSA_PKCS, IntPtr.Zero, 0);

                IntPtr pMechanism = Pkcs11Module.AllocateStructure(mechanism);
                int result = module.GetDelegate<EncryptInit>().Invoke((IntPtr)hSession, pMechanism, (IntPtr)keyId);
                Marshal.FreeHGlobal(pMechanism);
                if (result != CKR_OK) throw new Pkcs11Exception(result);

                // Same length-then-fill pattern as Decrypt; for PKCS#1 v1.5 RSA the reported
                // ciphertext length equals the modulus size.
                IntPtr encryptedDataLength = IntPtr.Zero;
                Encrypt encrypt = module.GetDelegate<Encrypt>();
                result = encrypt((IntPtr)hSession, data, (IntPtr)data.Length, null, ref encryptedDataLength);
                if (result != CKR_OK) throw new Pkcs11Exception(result);

                byte[] encryptedData = new byte[(int)encryptedDataLength];
                result = encrypt((IntPtr)hSession, data, (IntPtr)data.Length, encryptedData, ref encryptedDataLength);
                if (result != CKR_OK) throw new Pkcs11Exception(result);

                return encryptedData;
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100027);
            }
        }

        /// <summary>
        /// Kartta bulunan sertfikanın özel anahtarı ile verinin imzalayalabilinir mi kontrol eder.
        /// </summary>
        /// <param name="certificate">İmzalayan sertifika</param>
        /// <returns>İmzalanabiliyor ise true, aksi halde false döndürür.</returns>
        public bool CanSign(X509Certificate certificate)
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");


            if (certificate == null)
                throw new ArgumentNullException("certificate");

            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100014, "Session id {0}, certificate id {1}", hSession, certificate.SerialNumber.Value.ToString(16));
            try
            {
                int hObject = 0;
                string hash = Convert.ToBase64String(certificate.GetDigest());
                if (Certificates != null)
                    certificateHashIds.TryGetValue(hash, out hObject);
                if (hObject == 0)
                    throw new ArgumentException("Certificate not found");

                int keyId = GetKeyFromX509Cert(hObject, CKO_PRIVATE_KEY);
                // A missing private key throws ArgumentException here, while Decrypt throws
                // NotSupportedException in the same case.
                if (keyId == 0) throw new ArgumentException("Private key not found");
                // Passing the certificate lets CanSupport return true for certificates from one
                // fixed issuer name even when the key's CKA_SIGN reads false.
                return CanSupport(keyId, CKA_SIGN, certificate);
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100014);
            }
        }

        /// <summary>
        /// Verilen veriyi, DigestInfo'ya göre hashler.
        /// </summary>
        /// <param name="data">datasınnın hash'i alınacak veri</param>
        /// <param name="digestAlgorithm">Hash algoritmasının turu</param>
        /// <returns>DigestInfo verisi</returns>
        private byte[] GetDigestInfoFromData(byte[] data, string digestAlgorithm)
        {
            // digestAlgorithm is an OID string: DigestFactory picks the hash by it, and the same
            // string becomes the DigestInfo algorithm identifier.
            IDigestAlgorithm algorithm = DigestFactory.CreateDigest(digestAlgorithm);
            return GetDigestInfo(algorithm.ComputeDigest(data), digestAlgorithm);
        }

        /// <summary>
        /// Verilen hash'i DigestInfo'ya çevirir.
        /// </summary>
        /// <param name="digest">datasınnın hash'i alınacak veri</param>
        /// <param name="digestAlgorithm">Hash algoritmasının turu</param>
        /// <returns>DigestInfo verisi</returns>
        private byte[] GetDigestInfo(byte[] digest, string digestAlgorithm)
        {
            // DER-encodes DigestInfo, an AlgorithmIdentifier with the OID and a NULL parameter
            // followed by the digest as an OCTET STRING, the structure a PKCS#1 v1.5 signature
            // wraps.
            DigestInfo digestInfo = new DigestInfo(new AlgorithmIdentifier(new DerObjectIdentifier(digestAlgorithm), DerNull.Instance), digest);
            return digestInfo.GetEncoded();
        }

        /// <summary>
        /// Kartta bulunan sertfikanın özel anahtarı ile verinin imzalayan metod.
        /// </summary>
        /// <param name="certificate">İmzalayan sertifika</param>
        /// <param name="data">İmzalanacak veri</param>
        public byte[] Sign(X509Certificate certificate, string digestAlgorithm, byte[] data)
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");

            if (certificate == null)
                throw new ArgumentNullException("certificate");

            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100015, "Session id {0}, certificate id {1}", hSession, certificate.SerialNumber.Value.ToString(16));

            // The data is hashed in managed code and replaced by its DigestInfo before the token
            // sees it, so the token only pads and signs.
            data = GetDigestInfoFromData(data, digestAlgorithm);

            try
            {
                int hObject = 0;
                string hash = Convert.ToBase64String(certificate.GetDigest());
                if (Certificates != null)
                    certificateHashIds.TryGetValue(hash, out hObject);

                if (hObject == 0)
                    throw new ArgumentException("Certificate not found");

                int keyId = GetKeyFromX509Cert(hObject, CKO_PRIVATE_KEY);
                if (keyId == 0) throw new ArgumentException("Private key not found");

                // Signing needs CKA_SIGN true on the private key, subject to the same issuer
                // exception as CanSign.
                if (!CanSupport(keyId, CKA_SIGN, certificate)) throw new NotSupportedException("Sign not supported");


                // Raw CKM_RSA_PKCS over the DigestInfo gives an RSASSA-PKCS1-v1_5 signature for
                // the chosen hash.
                CK_MECHANISM mechanism = new CK_MECHANISM(CKM_RSA_PKCS, IntPtr.Zero, 0);

                IntPtr pMechanism = Pkcs11Module.AllocateStructure(mechanism);
                int result = module.GetDelegate<SignInit>().Invoke((IntPtr)hSession, pMechanism, (IntPtr)keyId);
                Marshal.FreeHGlobal(pMechanism);
                if (result != CKR_OK)
                    throw new Pkcs11Exception(result);


                // Length query then fill, as in Decrypt; the array is sized by what the token
                // reports on the first call.
                IntPtr signatureLength = IntPtr.Zero;
                Sign sign = module.GetDelegate<Sign>();
                result = sign((IntPtr)hSession, data, (IntPtr)data.Length, null, ref signatureLength);
                if (result != CKR_OK) throw new Pkcs11Exception(result);

                byte[] signature = new byte[(int)signatureLength];
                result = sign((IntPtr)hSession, data, (IntPtr)data.Length, signature, ref signatureLength);
                if (result != CKR_OK) throw new Pkcs11Exception(result);
                return signature;

            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100015);
            }
        }



        /// <summary>
        /// Kartta bulunan sertfikanın açık anahtarı ile veriyi doğrulanabilir mi kontrol eder.
        /// </summary>
        /// <param name="certificate">Doğrulama sertifikası</param>
        /// <returns>Doğrulanabiliyor ise true, aksi halde false döndürür.</returns>
        public bool CanVerify(X509Certificate certificate)
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");


            if (certificate == null)
                throw new ArgumentNullException("certificate");

            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100016, "Session id {0}, certificate id {1}", hSession, certificate.SerialNumber.Value.ToString(16));

            try
            {
                int hObject = 0;
                string hash = Convert.ToBase64String(certificate.GetDigest());
                if (Certificates != null)
                    certificateHashIds.TryGetValue(hash, out hObject);
                if (hObject == 0)
                    throw new ArgumentException("Certificate not found");

                int keyId = GetKeyFromX509Cert(hObject, CKO_PUBLIC_KEY);
                // Verification capability comes from CKA_VERIFY on the public key; no issuer
                // exception applies because CanSupport gets no certificate.
                if (keyId == 0) throw new NotSupportedException("Public key not found");
                return CanSupport(keyId, CKA_VERIFY);
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100016);
            }
        }

        /// <summary>
        /// Kartta bulunan sertfikanın açık anahtarı ile imzanın dğurulanmasını sağlar.
        /// </summary>
        /// <param name="certificate">Doğrulama sertifikası</param>
        /// <param name="signature">Doğrulanan imza</param>
        /// <param name="data">Doğrulanacak veri</param>
        /// <returns>Veri doğruyor ise true, aksi halde false döndürür.</returns>
        public bool Verify(X509Certificate certificate, byte[] signature, byte[] data, string digestAlgorithm)
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");


            if (certificate == null)
                throw new ArgumentNullException("certificate");

            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100017, "Session id {0}, certificate id {1}", hSession, certificate.SerialNumber.Value.ToString(16));

            // The data is turned into the same DigestInfo that Sign produces, so a signature made
            // by Sign with the same OID verifies here.
            data = GetDigestInfoFromData(data, digestAlgorithm);

            try
            {
                int hObject = 0;
                string hash = Convert.ToBase64String(certificate.GetDigest());
                if (Certificates != null)
                    certificateHashIds.TryGetValue(hash, out hObject);
                if (hObject == 0)
                    throw new ArgumentException("Certificate not found");

                int keyId = GetKeyFromX509Cert(hObject, CKO_PUBLIC_KEY);
                if (keyId == 0) throw new NotSupportedException("Public key not found"); ;
                if (!CanSupport(keyId, CKA_VERIFY)) throw new NotSupportedException("Verify not supported");

                CK_MECHANISM mechanism = new CK_MECHANISM(CKM_RSA_PKCS, IntPtr.Zero, 0);

                IntPtr pMechanism = Pkcs11Module.AllocateStructure(mechanism);
                int result = module.GetDelegate<VerifyInit>().Invoke((IntPtr)hSession, pMechanism, (IntPtr)keyId);
                Marshal.FreeHGlobal(pMechanism);
                if (result != CKR_OK) throw new Pkcs11Exception(result);

                result = module.GetDelegate<Verify>().Invoke((IntPtr)hSession, data, (IntPtr)data.Length, signature, (IntPtr)signature.Length);
                // CKR_SIGNATURE_INVALID becomes false, while any other non-OK code throws.
                if (result == CKR_OK) return true;
                if (result == CKR_SIGNATURE_INVALID) return false;

                throw new Pkcs11Exception(result);
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100017);
            }
        }

        /// <summary>
        /// Kartta bulunan sertfikalara bir sertfika daha içeri alır.
        /// </summary>
        /// <param name="certificate">İçeri alınacak sertifika</param>
        /// <param name="parameters">Sertifikanın RSA anahtar parametreleri</param>
        public void ImportCertificate(X509Certificate certificate, RSAParameters parameters)
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");


            if (certificate == null)
                throw new ArgumentNullException("certificate");

            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100018, "Session id {0}, certificate id {1}", hSession, certificate.SerialNumber.Value.ToString(16));
            try
            {

                int hObjectCertificate = 0;
                int hObject = 0;
                // The serial number bytes become CKA_ID on all three created objects;
                // GetKeyFromX509Cert later finds the keys by matching this ID.
                byte[] id = certificate.SerialNumber.Value.ToByteArray();
                byte[] subject = certificate.SubjectDN.GetDerEncoded();
                byte[] value = certificate.GetEncoded();

                // Certificate template: a token object of class certificate and type X.509
                // carrying the DER subject, the ID and the full encoding.
                CK_ATTRIBUTE[] certificateAttributes =
                {
                    //Type
                    new CK_ATTRIBUTE(CKA_CLASS, Pkcs11Module.AllocateInteger(CKO_CERTIFICATE), Pkcs11Module.ULongSize),

                    //Format
                    new CK_ATTRIBUTE(CKA_CERTIFICATE_TYPE, Pkcs11Module.AllocateInteger(CKC_X_509), Pkcs11Module.ULongSize), 

                    //Store type
                    new CK_ATTRIBUTE(CKA_TOKEN, Pkcs11Module.AllocateBoolean(true), 1), 

                    //Name
                    new CK_ATTRIBUTE(CKA_SUBJECT, Pkcs11Module.AllocateArray(subject), subject.Length),

                    //UniqueID
                    new CK_ATTRIBUTE(CKA_ID, Pkcs11Module.AllocateArray(id), id.Length),

                    new CK_ATTRIBUTE(CKA_VALUE, Pkcs11Module.AllocateArray(value), value.Length),
                };

                // CreateObject frees the attribute values it is given, so these arrays are not
                // used again. If a later create fails, the objects created before it stay on the
                // token.
                CreateObject(certificateAttributes, ref hObjectCertificate);

                // Public key template: RSA modulus and public exponent from parameters, marked not
                // private and given the same ID.
                CK_ATTRIBUTE[] publicKeyAttributes =
                {
                    //Type
                    new CK_ATTRIBUTE(CKA_CLASS, Pkcs11Module.AllocateInteger(CKO_PUBLIC_KEY), Pkcs11Module.ULongSize),

                    //AlgorithmID
                    new CK_ATTRIBUTE(CKA_KEY_TYPE, Pkcs11Module.AllocateInteger(CKK_RSA), Pkcs11Module.ULongSize), 
                 
                    //Store type
                    new CK_ATTRIBUTE(CKM_RSA_PKCS, Pkcs11Module.AllocateBoolean(true), 1), 

                    new CK_ATTRIBUTE(CKA_PRIVATE, Pkcs11Module.AllocateBoolean(false), 1), 

                    new CK_ATTRIBUTE(CKA_WRAP, Pkcs11Module.AllocateBoolean(true), 1), 

                    new CK_ATTRIBUTE(CKA_ID, Pkcs11Module.AllocateArray(id), id.Length),
                    new CK_ATTRIBUTE(CKA_MODULUS, Pkcs11Module.AllocateArray(parameters.Modulus), parameters.Modulus.Length),
                    new CK_ATTRIBUTE(CKA_PUBLIC_EXPONENT, Pkcs11Module.AllocateArray(parameters.Exponent), parameters.Exponent.Length)
                };

                // hObject receives the public key handle and is then overwritten by the private
                // key create; neither key handle is kept afterwards.
                CreateObject(publicKeyAttributes, ref hObject);

                // Private key template carries every CRT component of parameters; each
                // RSAParameters field read here must be non-null, since .Length is taken on each
                // one.
                CK_ATTRIBUTE[] privateKeyAttributes =
                {
                    //Type
                    new CK_ATTRIBUTE(CKA_CLASS, Pkcs11Module.AllocateInteger(CKO_PRIVATE_KEY), Pkcs11Module.ULongSize),

                    //Algorithm ID
                    new CK_ATTRIBUTE(CKA_KEY_TYPE, Pkcs11Module.AllocateInteger(CKK_RSA), Pkcs11Module.ULongSize), 

                    //Store type
                    new CK_ATTRIBUTE(CKM_RSA_PKCS, Pkcs11Module.AllocateBoolean(true), 1), 

                    new CK_ATTRIBUTE(CKA_PRIVATE, Pkcs11Module.AllocateBoolean(true), 1), 


                    new CK_ATTRIBUTE(CKA_UNWRAP, Pkcs11Module.AllocateBoolean(true), 1), 

                    new CK_ATTRIBUTE(CKA_SENSITIVE, Pkcs11Module.AllocateBoolean(true), 1), 

                    new CK_ATTRIBUTE(CKA_SIGN, Pkcs11Module.AllocateBoolean(true), 1), 

                    new CK_ATTRIBUTE(CKA_EXTRACTABLE, Pkcs11Module.AllocateBoolean(false), 1), 

                    new CK_ATTRIBUTE(CKA_ID, Pkcs11Module.AllocateArray(id), id.Length),
                    new CK_ATTRIBUTE(CKA_MODULUS, Pkcs11Module.AllocateArray(parameters.Modulus), parameters.Modulus.Length),
                    new CK_ATTRIBUTE(CKA_PUBLIC_EXPONENT, Pkcs11Module.AllocateArray(parameters.Exponent), parameters.Exponent.Length),
                    new CK_ATTRIBUTE(CKA_PRIVATE_EXPONENT, Pkcs11Module.AllocateArray(parameters.D), parameters.D.Length),
                    new CK_ATTRIBUTE(CKA_PRIME_1, Pkcs11Module.AllocateArray(parameters.P), parameters.P.Length),
                    new CK_ATTRIBUTE(CKA_PRIME_2, Pkcs11Module.AllocateArray(parameters.Q), parameters.Q.Length),
                    new CK_ATTRIBUTE(CKA_EXPONENT_1, Pkcs11Module.AllocateArray(parameters.DP), parameters.DP.Length),
                    new CK_ATTRIBUTE(CKA_EXPONENT_2, Pkcs11Module.AllocateArray(parameters.DQ), parameters.DQ.Length),
                    new CK_ATTRIBUTE(CKA_COEFFICIENT, Pkcs11Module.AllocateArray(parameters.InverseQ), parameters.InverseQ.Length)
                };

                CreateObject(privateKeyAttributes, ref hObject);

                // The cache is only updated if it is already loaded; otherwise the next read of
                // Certificates picks up the new certificate from the token. A digest already in
                // the cache makes Add throw after all three objects were created.
                if (certificates != null)
                {
                    string hash = Convert.ToBase64String(certificate.GetDigest());
                    certificateHashIds.Add(hash, hObjectCertificate);
                    certificates.Add((X509Certificate)certificate.Clone(null));
                }
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100018);
            }

        }

        /// <summary>
        /// Sertifikayı kartın içinden siler.
        /// </summary>
        /// <param name="certificate"></param>
        public void DeleteCertificate(X509Certificate certificate)
        {
            if (isDisposed)
                throw new ObjectDisposedException("Pkcs11Session");


            if (certificate == null)
                throw new ArgumentNullException("certificate");


            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100019, "Session id {0}, certificate id {1}", hSession, certificate.SerialNumber.Value.ToString(16));
            try
            {
                int hObject = 0;
                string id = Convert.ToBase64String(certificate.GetDigest());
                if (Certificates != null)
                    certificateHashIds.TryGetValue(id, out hObject);
                if (hObject == 0)
                    throw new ArgumentException("Certificate not found");

                int result = 0;
                DestroyObject destroyObject = module.GetDelegate<DestroyObject>();

                // Keys are found and destroyed before the certificate because the lookup reads the
                // certificate's CKA_ID, which needs the certificate object to still exist; a key
                // that is not found is skipped.
                int header = GetKeyFromX509Cert(hObject, CKO_PUBLIC_KEY);
                if (header != 0)
                {
                    result = destroyObject((IntPtr)hSession, (IntPtr)header);
                    if (result != CKR_OK)
                        throw new Pkcs11Exception(result);
                }

                header = GetKeyFromX509Cert(hObject, CKO_PRIVATE_KEY);
                if (header != 0)
                {
                    result = destroyObject((IntPtr)hSession, (IntPtr)header);
                    if (result != CKR_OK)
                        throw new Pkcs11Exception(result);
                }

                result = destroyObject((IntPtr)hSession, (IntPtr)hObject);
                // On OBJECT_HANDLE_INVALID the certificate list is reloaded and the destroy retried
                // once with the handle found in the fresh list.
                if (result == (int)Pkcs11Exception.CKR_EX.OBJECT_HANDLE_INVALID)
                {
                    LoadCertificates();
                    // If the reloaded cache lacks the digest, result keeps the invalid-handle code
                    // and is thrown below.
                    if (certificateHashIds.TryGetValue(id, out hObject))
                        result = destroyObject((IntPtr)hSession, (IntPtr)hObject);
                }

                if (result != CKR_OK)
                    throw new Pkcs11Exception(result);

                // Removes the entry so later lookups report not found instead of using the
                // destroyed handle.
                if (certificates != null)
                {
                    certificateHashIds.Remove(id);
                    certificates.Remove(certificate);
                }
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100019);
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Reads a boolean attribute without a certificate, so the issuer exception never applies.
        /// </summary>
        private bool CanSupport(int hObject, int attributeType)
        {
            return CanSupport(hObject, attributeType, null);
        }

        /// <summary>
        /// Returns the object's boolean attribute, except that for CKA_SIGN with a certificate
        /// given, any issuer DN value containing a fixed issuer name returns true whatever the
        /// attribute holds.
        /// </summary>
        private bool CanSupport(int hObject, int attributeType, X509Certificate certificate)
        {
            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100021, "Object id {0}, attribute type {1}", hObject, attributeType);
            try
            {
                //Native pointer alınmakta
                CK_ATTRIBUTE attribute = new CK_ATTRIBUTE(attributeType, Pkcs11Module.AllocateBoolean(false), 1);

                int result = GetAttributeValueOfObject(hObject, ref attribute);
                if (result != CKR_OK)
                {
                    Marshal.FreeHGlobal(attribute.pValue);
                    throw new Pkcs11Exception(result);
                }

                // Only the first byte is read; any nonzero value means true.
                bool canSupport = Convert.ToBoolean(Marshal.ReadByte(attribute.pValue));
                Marshal.FreeHGlobal(attribute.pValue);

                if (certificate != null && attributeType == CKA_SIGN)
                {
                    foreach (string subjectDNEntries in certificate.IssuerDN.GetValueList())
                    {
                        if (subjectDNEntries.Contains("TÜRKTRUST Nitelikli Elektronik Sertifika Hizmetleri")) return true;
                    }
                }
                return canSupport;
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100021);
            }
        }

        /// <summary>
        /// Marshals the template to native memory, calls C_CreateObject and returns the new handle
        /// through phObject. It takes ownership of every attribute's pValue and frees them, along
        /// with the template, before checking the result, so callers must not free them again.
        /// </summary>
        private void CreateObject(CK_ATTRIBUTE[] attributes, ref int phObject)
        {
            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100023);
            try
            {
                CreateObject createObject = module.GetDelegate<CreateObject>();

                //Pointer al
                IntPtr pTemplate = Pkcs11Module.AllocateStructure(attributes);

                //Parametre
                IntPtr hObject = (IntPtr)phObject;
                int result = createObject((IntPtr)hSession, pTemplate, (IntPtr)attributes.Length, ref hObject);
                phObject = (int)hObject;

                //ptr serbest bırak
                Marshal.FreeHGlobal(pTemplate);

                foreach (CK_ATTRIBUTE attribute in attributes)
                    Marshal.FreeHGlobal(attribute.pValue);

                if (result != CKR_OK)
                    throw new Pkcs11Exception(result);
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100023, "Object id {0}", phObject);
            }
        }

        /// <summary>
        /// Returns the handle of the first object of class keyType whose CKA_ID equals that of
        /// certificate hCert, or 0 when none matches.
        /// </summary>
        private int GetKeyFromX509Cert(int hCert, int keyType)
        {
            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100024, "Cert id {0}, key type {1}", hCert, keyType);
            try
            {
                // A null pointer asks only for the ID's length; the initial 0x100 is replaced by
                // the length the token reports.
                CK_ATTRIBUTE p1 = new CK_ATTRIBUTE(CKA_ID, IntPtr.Zero, 0x100);

                int result = GetAttributeValueOfObject(hCert, ref p1);
                if (result != CKR_OK)
                    throw new Pkcs11Exception(result);

                p1.pValue = Marshal.AllocHGlobal(p1.ulValueLen);
                result = GetAttributeValueOfObject(hCert, ref p1);
                if (result != CKR_OK)
                {
                    Marshal.FreeHGlobal(p1.pValue);
                    throw new Pkcs11Exception(result);
                }

                // The template matches class and ID; p1 is a struct copy sharing the same pValue,
                // so freeing attributes[1].pValue releases the ID buffer.
                CK_ATTRIBUTE[] attributes =
                {
                    new CK_ATTRIBUTE(CKA_CLASS, Pkcs11Module.AllocateInteger(keyType), Pkcs11Module.ULongSize), 
                    p1
                };

                int objCount = 10;
                IntPtr objs = FindObjectsFromAttribute(attributes, ref objCount);

                Marshal.FreeHGlobal(attributes[0].pValue);
                Marshal.FreeHGlobal(attributes[1].pValue);
                int hkey = 0;
                if (objs != IntPtr.Zero)
                {
                    // Only the first match is used if several objects share the ID.
                    hkey = Pkcs11Module.ReadULong(objs, 0);
                    Marshal.FreeHGlobal(objs);
                }

                return hkey;
            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100024);
            }
        }

        /// <summary>
        /// Copies the attribute into a one-element native template, calls C_GetAttributeValue and
        /// on success copies back only ulValueLen. Values land directly in the buffer pValue points
        /// to, since the native copy holds the same pointer. On failure the attribute is left as
        /// passed and the code is returned, not thrown.
        /// </summary>
        private int GetAttributeValueOfObject(int hObject, ref CK_ATTRIBUTE attribute)
        {
            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100025, "Object id {0}, attribute type {1}", hObject, attribute.type);
            try
            {
                GetAttributeValue getAttributeValue = module.GetDelegate<GetAttributeValue>();
                IntPtr pResult = Pkcs11Module.AllocateStructure(new CK_ATTRIBUTE[] { attribute });
                int result = getAttributeValue((IntPtr)hSession, (IntPtr)hObject, pResult, (IntPtr)1);
                if (result == CKR_OK)
                {
                    CK_ATTRIBUTE objResult = Pkcs11Module.ReadAttribute(pResult, 0);
                    attribute.ulValueLen = objResult .ulValueLen;
                }
                Marshal.FreeHGlobal(pResult);
                return result;
            }
            finally
            {
                // The Stop trace logs the buffer pointer, not the attribute value.
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100025, "Result {0}", attribute.pValue);
            }
        }

        /// <summary>
        /// Runs one FindObjectsInit, FindObjects, FindObjectsFinal cycle and returns a native array
        /// of found handles that the caller must free, or IntPtr.Zero when the init fails, the
        /// search fails or nothing matches. If FindObjectsInit fails, objectCount keeps the
        /// caller's value.
        /// </summary>
        private IntPtr FindObjectsFromAttribute(CK_ATTRIBUTE[] attributes, ref int objectCount)
        {
            Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100026);
            try
            {

                IntPtr result = IntPtr.Zero;

                //Parametre
                IntPtr pTemplate = Pkcs11Module.AllocateStructure(attributes);

                if (module.GetDelegate<FindObjectsInit>().Invoke((IntPtr)hSession, pTemplate, (IntPtr)attributes.Length) == CKR_OK)
                {
                    FindObjects findObjects = module.GetDelegate<FindObjects>();
                    // The result buffer holds 256 handles of one CK_ULONG each; the incoming
                    // objectCount is overwritten and does not limit the search.
                    objectCount = 256;
                    result = Marshal.AllocHGlobal(objectCount * Pkcs11Module.ULongSize);
                    IntPtr foundCount = IntPtr.Zero;
                    // Only one FindObjects call is made, so at most 256 handles are returned and
                    // further matches are not read.
                    int found = findObjects((IntPtr)hSession, result, (IntPtr)objectCount, ref foundCount);
                    objectCount = (int)foundCount;
                    if (found != CKR_OK || objectCount == 0)
                    {
                        Marshal.FreeHGlobal(result);
                        result = IntPtr.Zero;
                    }
                    // FindObjectsFinal runs whenever the init succeeded, ending the search so the
                    // session can start another one.
                    module.GetDelegate<FindObjectsFinal>().Invoke((IntPtr)hSession);
                }

                //ptr serbest bırak
                Marshal.FreeHGlobal(pTemplate);


                return result;

            }
            finally
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100026, "Found object count {0}", objectCount);
            }
        }
        #endregion
        //------------------------------------------------------------------Dispose region------------------------------------------------------------------
        #region Dispose

        public void Dispose()
        {
            // Calling it again finds isDisposed set and does nothing.
            Dispose(true);
        }

        internal void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                Pkcs11Module.General.TraceEvent(TraceEventType.Start, 100020, "Session id {0}", hSession);
                try
                {
                    // Logout runs while the handle is still valid, then the module closes the
                    // session; isDisposed is set only after both return, so if either throws the
                    // object is not marked disposed.
                    Logout();
                    module.Close(this);
                    hSession = 0;
                    module = null;
                    isDisposed = true;
                }
                finally
                {
                    Pkcs11Module.General.TraceEvent(TraceEventType.Stop, 100020);
                }
            }
        }
        #endregion

    }
}
