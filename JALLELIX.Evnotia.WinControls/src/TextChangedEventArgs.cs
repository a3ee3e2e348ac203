namespace JALLELIX.Evnotia.WinControls
{
	using System;

	/// <summary>
	/// Carries the text a progress callback shows.
	/// </summary>
	public class TextChangedEventArgs : EventArgs
	{
		private string text;

		public TextChangedEventArgs(string text)
		{
			this.text = text;
		}

		public string Text
		{
			get { return this.text; }
		}
	}
}
