using System.Security.Cryptography;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

namespace JALLELIX.ESign.WinControls
{
	/// <summary>
	/// Đấy sự kiện của cấp phép
	/// </summary>
	/// <param name="sender">Đối tượng gửi tín hiệu sự kiện cấp phép</param>
	/// <param name="e">Chi tiết sự kiện đã được cấp phép</param>
	public delegate void LicenseVerifiedEventHandler(object sender, LicenseVerifiedEventArgs e);
}
