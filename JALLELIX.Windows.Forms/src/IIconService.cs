using System.Windows.Forms;
using System.Resources;
using System.ComponentModel.Design;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Defines the method that must be implemented by a service that provide
	/// the icons for commands.
	/// </summary>
	/// <remarks>
	/// The <strong>IIconService</strong> service offers various lists of images.
	/// The service can provides a small and large list of icons. You can access the
	/// index of an image from its key.
	/// </remarks>
	public interface IIconService : IService
	{
		/// <summary>
		/// Gets the small image list.
		/// </summary>
		ImageList SmallImages{ get;}

		/// <summary>
		/// Gets the large image list.
		/// </summary>
		ImageList LargeImages{ get;}

		/// <summary>
		/// Gets the image index from its key.
		/// </summary>
		/// <param name="key">The key of the image.</param>
		int GetImageIndex(string key);		
	}
}
