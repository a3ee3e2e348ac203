using System;

namespace JALLELIX.ESign.WinControls
{
	/// <summary>
	/// Trạng thái sự kiện đã được cấp phép
	/// </summary>
	[Flags()]
	public enum LicenseState
	{
		/// <summary>
		/// Đã cấp phép
		/// </summary>
		Approved,
		/// <summary>
		/// Chạy thử
		/// </summary>
		Waiting,
		/// <summary>
		/// Bị cấm
		/// </summary>
		Rejected
	}
}
