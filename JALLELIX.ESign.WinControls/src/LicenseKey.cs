using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace JALLELIX.ESign.WinControls
{
	/// <summary>
	/// Quản lí chứng thực số để phân quyền sử dụng
	/// </summary>
	public class LicenseKey
	{
		/// <summary>
		/// Trả về danh sách số serial của tất cả chứng thực đang chứa trong store
		/// </summary>
		public static string[] GetAllAvailableKeys()
		{
			List<string> availableKeys = new List<string>();

			X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadOnly);

			foreach (X509Certificate2 sCert in store.Certificates)
			{
				availableKeys.Add(sCert.SerialNumber);
			}

			store.Close();

			return availableKeys.ToArray();
		}

		/// <summary>
		/// Kiểm tra số serial có lưu trong store không
		/// </summary>
		/// <param name="key">số serial cần kiểm tra</param>
		public static bool Check(string key)
		{
			bool found = false;

			X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadOnly);

			foreach (X509Certificate2 sCert in store.Certificates)
			{
				if (sCert.SerialNumber == key)
				{
					found = true;
					break;
				}
			}

			store.Close();

			return found;
		}
	}
}
