namespace JALLELIX.Security.Cryptography.X509.Store
{
	/// <summary>
	/// Represents the method that answers a store's request for the PIN of a protected private key.
	/// </summary>
	/// <param name="args">The request; the handler gives the PIN with <see cref="RequestPINEventArgs.Set"/>.</param>
	public delegate void RequestPINHandler(RequestPINEventArgs args);
}
