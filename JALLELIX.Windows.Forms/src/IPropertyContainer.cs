using System;
using System.ComponentModel;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Defines the methods that must be implemented by property
	/// container control.
	/// </summary>
	public interface IPropertyContainer<T>
	{
		/// <summary>
		/// Sets the view to be edited.
		/// </summary>
		/// <param name="view">The view to edit.</param>
		void SetProperties(T view);

		/// <summary>
		/// Updates the values in the specified view.
		/// </summary>
		/// <returns>The updated view.</returns>
		T UpdateProperties();		

		/// <summary>
		/// Validates properties modification done by the user.
		/// </summary>
		/// <param name="e">If the call cancel the event then field values are reverted.</param>
		void ValidateProperties(CancelEventArgs e);

		/// <summary>
		/// Sets the enable mode of the editing controls.
		/// </summary>
		void SetEditing(bool enabled);

		/// <summary>
		/// Determines whether the editing control values
		/// differs from the specified edited ones.
		/// </summary>
		bool IsDirty { get; }

		/// <summary>
		/// Occurs when a value has changed by the user.
		/// </summary>
		event EventHandler<System.EventArgs> Change;
	}
}
