namespace JALLELIX.Security.Cryptography.Asn1
{
	/// <summary>
	/// DER string encoded object - basically an Asn1OctetString.
	/// </summary>
	public interface IAsn1String
	{
		/// <summary>
		/// Returns the text form of the string value.
		/// </summary>
		string GetString();
	}
}
