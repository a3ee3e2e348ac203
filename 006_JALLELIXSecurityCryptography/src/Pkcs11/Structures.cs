using System;

namespace JALLELIX.Security.Cryptography.Pkcs11
{
    /// <summary>
    /// The field layout must match the native attribute record read by the token library; pValue
    /// points to ulValueLen bytes.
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
    /// zero or zero-length when the mechanism takes no parameter.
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
}
