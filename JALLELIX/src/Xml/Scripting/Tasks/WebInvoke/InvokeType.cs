namespace JALLELIX.Xml.Scripting.Tasks.WebInvoke
{
    /// <summary>
    /// InvokeType enumeration.
    /// </summary>
    public enum InvokeType
    {
        /// <summary>Get method.</summary>
        Get,
        /// <summary>Post method.</summary>
        Post,
        /// <summary>Soap method.</summary>
        Soap,
        /// <summary>Soap 1.2 method.</summary>
        Soap12,
        /// <summary>Soap 1.1 method (same as <see cref="Soap"/>).</summary>
        Soap11 = Soap,
        /// <summary>Soap method whose version is not known yet.</summary>
        SoapUnknown = 4
    }
}
