namespace JALLELIX.Windows.Forms.Wizard
{
	/// <summary>
	/// Represents the method that will handle a page event.
	/// </summary>
	/// <param name="sender">Object that generates the message.</param>
	/// <param name="e">A <see cref="PageEventArgs"/>.</param>
	/// <seealso cref="PageEventArgs"/>
	/// <seealso cref="IWizardController.Change"/>
	public delegate void PageEventHandler(object sender,PageEventArgs e);
}
