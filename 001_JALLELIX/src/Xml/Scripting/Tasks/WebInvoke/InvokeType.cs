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
        Soap12
    }
}
