/*
 * Lets a licensed instance supply the serial number that its license must match.
 */
namespace JALLELIX.ESign.WinControls
{
	public interface ILicensableObject
	{
		string SerialNumber
		{
			get;
		}
	}
}
