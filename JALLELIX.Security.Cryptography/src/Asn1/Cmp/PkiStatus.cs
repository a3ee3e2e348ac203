/*
 * Lists PKI status codes as fixed integer values from 0 to 5.
 */
namespace JALLELIX.Security.Cryptography.Asn1.Cmp
{
	public enum PkiStatus
	{
		Granted = 0,
		GrantedWithMods = 1,
		Rejection = 2,
		Waiting = 3,
		RevocationWarning = 4,
		RevocationNotification = 5
	}
}
