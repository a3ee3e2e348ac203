using System;
namespace JALLELIX.Evnotia
{
	/// <summary>
	/// Values are single bits, so buying types can be combined as flags.
	/// </summary>
	public enum BuyingType
	{
		None = 0x0,

		CreditCard = 0x1,

		MoneyOrder = 0x2,

		ScratchCard = 0x4,
		
		MikroKredi = 0x8,
	}
	
	/// <summary>
	/// Values are single bits so they can be combined with | for CalculateCredits.
	/// </summary>
	public enum OperationType
	{
		None = 0x0,

		Signature = 0x1,
		
		Timestamp = 0x2,
		
		Download = 0x4,
		
		CancelBuying = 0x8,
	}
	
	// LogType and ErrorCodes stay out: the copies in Enumerations.cs are built, the ones Log.cs
	// ("LogType values start at 1") and WebServiceResults.cs (ErrorCode "OK") describe.
#if DUPLICATE_ENUMS
	public enum LogType
	{
		None = 0x0,

		Information = 0x1,
		
		Warning = 0x2,
		
		/// <summary>
		/// Error is 3, the bit union of Information and Warning, so these values are not
		/// independent flags.
		/// </summary>
		Error = 0x3,
	}
	
	public enum ErrorCodes
	{
		None = 0x0,

		AccessDenied = 0x4650,
		
		AuthenticationFailed = 0x4844,
		
		InsufficientCredit = 0x493D,
		
		MemberAlreadyExists = 0x493E,
		
		MemberNotFound = 0x493F,
		
		CompanyAlreadyExists = 0x4940,
		
		CompanyNotFound = 0x4941,
		
		ScratchCardAlreadyUsed = 0x4942,
		
		ScratchCardExpired = 0x4943,
		
		InvalidSerialNumber = 0x4944,
		
		CreditsExpired = 0x4945,
		
		RequestSignMessageNotFound = 0x4946,
		
		SignatureRequestExpired = 0x4947,
		
		MobileNumberAccessDenied = 0x4948,
		
		Unknown = 0x4E20,
	}
	
#endif
	/// <summary>
	/// These values are not distinct bits; Error has every low bit set, so flag tests would match
	/// the other statuses too.
	/// </summary>
	[Flags]
	public enum SignatureStatus
	{
		None = 0x0,

		Ok = 0x01f4,

		Waiting = 0x01f8,
		
		Retry = 0x01f9,
		
		Error = 0xffff,
	}

}
