/*
 * Declares the delegate type for handlers that receive authentication events.
 */
using System.Windows.Forms;

namespace JALLELIX.Evnotia.WinControls
{
	public delegate void AuthenticateHandler(object sender, AuthenticateEventArgs args);
}
