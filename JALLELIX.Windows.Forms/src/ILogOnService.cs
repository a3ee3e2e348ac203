using System.ComponentModel.Design;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Provides the method necessary for building a security service atop of the 
	/// shell log on services such as the <see cref="IClientService"/>.
	/// </summary>
	public interface ILogOnService : IService
	{
		/// <summary>
		/// Gets whether the user is logged in.
		/// </summary>
		/// <value><c>true</c> if log on has be performed, otherwise <c>false</c>.</value>
		bool IsLoggedOn { get; }
		
		/// <summary>
		/// Perform a log in operation.
		/// </summary>
		/// <param name="parentWindow">The parent window.</param>
		void LogOn(System.Windows.Forms.IWin32Window parentWindow);
	}
}
