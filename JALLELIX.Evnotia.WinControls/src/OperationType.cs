namespace JALLELIX.Evnotia.WinControls
{
	/// <summary>
	/// What the operation dialog makes of a file. The names form resource keys, such as
	/// "Confirm_TimestampAlreadyExists".
	/// </summary>
	public enum OperationType
	{
		Timestamp,
		MobileSignature,
	}
}
