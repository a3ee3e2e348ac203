/*
 * Gives the typed shapes through which managed code calls a PKCS#11 driver's exported functions.
 * As the PKCS#11 standard requires, Initialize comes before any other call and Finalize comes
 * last. Within one session, each operation starts with its Init call: a search runs
 * FindObjectsInit, then FindObjects, then FindObjectsFinal, and signing runs SignInit, then Sign.
 */
using System;
using System.Runtime.InteropServices;

namespace JALLELIX.Security.Cryptography.Pkcs11
{
    // The PKCS#11 functions Pkcs11Module binds by name ("C_" + the delegate name). Every CK_ULONG
    // (handles, slot ids, lengths, flags) is passed as IntPtr, which has the size of the platform's
    // C unsigned long where it matters for a by-value argument; a CK_ULONG written back by the
    // driver is read from the low bytes of the IntPtr. Structures and CK_ULONG arrays go through
    // pointers laid out by Pkcs11Module. The result is the CK_RV code.

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int GetFunctionList(out IntPtr ppFunctionList);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int Initialize(IntPtr pInitArgs);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int Finalize(IntPtr pReserved);

    /// <summary>
    /// CK_BBOOL is one unsigned byte, hence U1. Under the standard, a call with a null pSlotList
    /// only writes the slot count to pulCount, so a caller can size the buffer before a second
    /// call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int GetSlotList([MarshalAs(UnmanagedType.U1)] bool tokenPresent, IntPtr pSlotList, ref IntPtr pulCount);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int GetSlotInfo(IntPtr slotID, IntPtr pInfo);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int OpenSession(IntPtr slotID, IntPtr flags, IntPtr pApplication, IntPtr notify, out IntPtr phSession);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int CloseSession(IntPtr hSession);

    /// <summary>
    /// The PIN string is marshalled as ANSI, the delegate default, so ulPinLen should be its length
    /// in bytes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int Login(IntPtr hSession, IntPtr userType, string pPin, IntPtr ulPinLen);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int Logout(IntPtr hSession);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int InitPIN(IntPtr hSession, string pPin, IntPtr ulPinLen);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int SetPIN(IntPtr hSession, string pOldPin, IntPtr ulOldLen, string pNewPin, IntPtr ulNewLen);

    /// <summary>
    /// The handle of the new object is written back through phObject.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int CreateObject(IntPtr hSession, IntPtr pTemplate, IntPtr ulCount, ref IntPtr phObject);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int DestroyObject(IntPtr hSession, IntPtr hObject);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int GetAttributeValue(IntPtr hSession, IntPtr hObject, IntPtr pTemplate, IntPtr ulCount);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int FindObjectsInit(IntPtr hSession, IntPtr pTemplate, IntPtr ulCount);

    /// <summary>
    /// Writes at most ulMaxObjectCount handles to phObject and stores the number written in
    /// pulObjectCount; zero means the search found nothing more.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int FindObjects(IntPtr hSession, IntPtr phObject, IntPtr ulMaxObjectCount, ref IntPtr pulObjectCount);

    /// <summary>
    /// Ends the active search; the standard allows no new FindObjectsInit on the session until this
    /// is called.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int FindObjectsFinal(IntPtr hSession);

    /// <summary>
    /// Each template pointer comes with its own attribute count, and both new key handles are
    /// written back through the ref arguments.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int GenerateKeyPair(IntPtr hSession, IntPtr pMechanism, IntPtr pPublicKeyTemplate, IntPtr ulPublicKeyAttributeCount, IntPtr pPrivateKeyTemplate, IntPtr ulPrivateKeyAttributeCount, ref IntPtr phPublicKey, ref IntPtr phPrivateKey);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int DigestInit(IntPtr hSession, IntPtr pMechanism);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int DigestUpdate(IntPtr hSession, byte[] pPart, IntPtr ulPartLen);

    /// <summary>
    /// On entry pulDigestLen holds the buffer size; on return it holds the digest length, which can
    /// be smaller than the array.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int DigestFinal(IntPtr hSession, [In, Out] byte[] pDigest, ref IntPtr pulDigestLen);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int SignInit(IntPtr hSession, IntPtr pMechanism, IntPtr hKey);

    /// <summary>
    /// Uses the key and mechanism set by SignInit. pulSignatureLen is read as the buffer size and
    /// written as the signature length.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int Sign(IntPtr hSession, byte[] pData, IntPtr ulDataLen, [In, Out] byte[] pSignature, ref IntPtr pulSignatureLen);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int VerifyInit(IntPtr hSession, IntPtr pMechanism, IntPtr hKey);

    /// <summary>
    /// The standard returns CKR_OK only for a matching signature; a mismatch comes back as a
    /// nonzero CK_RV rather than an exception.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int Verify(IntPtr hSession, byte[] pData, IntPtr ulDataLen, byte[] pSignature, IntPtr ulSignatureLen);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int EncryptInit(IntPtr hSession, IntPtr pMechanism, IntPtr hKey);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int Encrypt(IntPtr hSession, byte[] pData, IntPtr ulDataLen, [In, Out] byte[] pEncryptedData, ref IntPtr pulEncryptedDataLen);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int DecryptInit(IntPtr hSession, IntPtr pMechanism, IntPtr hKey);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int Decrypt(IntPtr hSession, byte[] pEncryptedData, IntPtr ulEncryptedDataLen, [In, Out] byte[] pData, ref IntPtr pulDataLen);
}
