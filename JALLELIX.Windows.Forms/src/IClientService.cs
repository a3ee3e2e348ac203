using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Provides the necessary support for the JALLELIX shell.
	/// </summary>
	public interface IClientService : IService
	{
		/// <summary>
		/// Gets a value indicating whether it requires user to authenticate itself.
		/// </summary>
		/// <value><c>true</c> if requires authentication, otherwise <c>false</c>.</value>
		bool RequiresLogOn { get; }

		/// <summary>
		/// Gets the collection of <see cref="CommandBarItem"/> supported by the application.
		/// </summary>
        /// <value>The collection of <see cref="CommandBarItem"/>.</value>
		IEnumerable<CommandBarItem> BandItems { get; }

        /// <summary>
        /// Gets the collection of <see cref="CommandBarItem"/> supported by the application.
        /// </summary>
        /// <value>The collection of <see cref="CommandBarItem"/>.</value>
        IEnumerable<CommandBarItem> HomePageItems { get; }

		/// <summary>
		/// Gets the <see cref="CommandBindingCollection"/> instance that stores
		/// the bindings of the application.
		/// </summary>
		CommandBindingCollection CommandBindings { get; }

        /// <summary>
        /// Gets or sets whether the client is in advanced user interface.
        /// </summary>
        /// <value><c>true</c> if the client is in advanced mode, otherwise <c>false</c>.</value>
        bool Advanced { get; set; }
	}
}
