using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;

namespace JALLELIX.ESign.WinControls
{
	/// <summary>
	/// Chi tiết giấy phép
	/// </summary>
	public class License : System.ComponentModel.License
	{
		private string key;

		/// <summary>
		/// Khởi tạo
		/// </summary>
		/// <param name="provider">Kiểm tra tính hợp pháp của giấy phép</param>
		/// <param name="key">Số serial</param>
		internal License(LicenseProvider provider, string key)
		{
			this.provider = provider;
			this.key = key;
		}

		private LicenseProvider provider;

		/// <summary>
		/// Huỷ toàn bộ License
		/// </summary>
		public override void Dispose()
		{
		}

		/// <summary>
		/// Lấy LicenseKey
		/// </summary>
		public override string LicenseKey
		{
			get
			{
				return key;
			}
		}
	}
}
