using System;
using System.Windows.Forms;
using System.Resources;
using System.ComponentModel.Design;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Defines the method that must be implemented by a service that manage
	/// band item controls.
	/// </summary>
	public interface IBandManagerService : IService
	{
		/// <summary>
		/// Gets a visual control from a text and its type.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="type">String representation of type of a <see cref="Control"/>.</param>
		Control LoadBandItem(string text, string type);
	}
}
