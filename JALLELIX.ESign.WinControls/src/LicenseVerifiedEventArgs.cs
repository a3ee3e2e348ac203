using System;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

namespace JALLELIX.ESign.WinControls
{
	/// <summary>
	/// Chi tiết về sự kiện đã được cấp phép
	/// </summary>
	public class LicenseVerifiedEventArgs : EventArgs
	{
		/// <summary>
		/// State can be changed only inside the assembly, so handlers can read it but not reset it.
		/// </summary>
		private LicenseState state;

		/// <summary>
		/// Khởi tạo chi tiết về sự kiện đã được cấp phép
		/// </summary>
		internal LicenseVerifiedEventArgs(LicenseState state)
		{
			this.state = state;
		}

		/// <summary>
		/// Trạng thái sự kiện đã được cấp phép
		/// </summary>
		public LicenseState State
		{
			get
			{
				return state;
			}
			internal set
			{
				state = value;
			}
		}
	}
}
