namespace JALLELIX.Evnotia.WinControls
{
	/// <summary>
	/// The client's view of a mobile signature request, mapped by Connection.GetSignature from the
	/// server's JALLELIX.Evnotia.SignatureStatus.
	/// </summary>
	public enum SignatureStatus
	{
		/// <summary>
		/// The signature is ready (server Ok).
		/// </summary>
		Valid,

		/// <summary>
		/// Not signed yet: the request is still pending on the phone (server Waiting).
		/// </summary>
		Invalid,

		/// <summary>
		/// The request was refused and may be made again (server Retry).
		/// </summary>
		Denied,

		/// <summary>
		/// The request failed (server Error or any other status).
		/// </summary>
		Unknown,
	}
}
