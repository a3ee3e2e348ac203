using System;

namespace JALLELIX.Security.Cryptography.Pkcs11
{
    /// <summary>
    /// The field layout must match the native attribute record read by the token library; pValue
    /// points to ulValueLen bytes. The record is written to native memory by
    /// Pkcs11Module.AllocateStructure, with type and ulValueLen as the platform's CK_ULONG.
    /// </summary>
    internal struct CK_ATTRIBUTE
    {
        public Int32 type;
        public IntPtr pValue;
        public Int32 ulValueLen;

        public CK_ATTRIBUTE(Int32 type, IntPtr pValue, Int32 ulValueLen)
        {
            this.type = type;
            this.pValue = pValue;
            this.ulValueLen = ulValueLen;
        }
    }

    /// <summary>
    /// The field layout must match the native mechanism record; pParameter and its length may be
    /// zero or zero-length when the mechanism takes no parameter. Like CK_ATTRIBUTE it is written to
    /// native memory by Pkcs11Module.AllocateStructure.
    /// </summary>
    internal struct CK_MECHANISM
    {
        public Int32 mechanism;
        public IntPtr pParameter;
        public Int32 ulParameterLen;

        public CK_MECHANISM(Int32 mechanism, IntPtr pParameter, Int32 ulParameterLen)
        {
            this.mechanism = mechanism;
            this.pParameter = pParameter;
            this.ulParameterLen = ulParameterLen;
        }
    }

    /// <summary>
    /// The slot information the driver gives for a slot: its description (blank padded) and flags.
    /// </summary>
    internal struct CK_SLOT_INFO
    {
        public const int CKF_TOKEN_PRESENT = 0x01;

        public string slotDescription;
        public int flags;
    }
}
