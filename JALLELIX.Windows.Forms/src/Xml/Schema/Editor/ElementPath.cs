namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	/// <summary>
	/// Represents an element found in the form together with its path from the root.
	/// </summary>
	public class ElementPath
	{
		#region Fields
		private string path;
		private Element element;
		#endregion
		
		#region Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="ElementPath"/> class.
		/// </summary>
		/// <param name="path">The path of the element, for example "/Order/Total".</param>
		/// <param name="element">The element found.</param>
		public ElementPath (string path, Element element)
		{
			this.path = path;
			this.element = element;
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets the path of the element.
		/// </summary>
		public string Path
		{
			get { return this.path; }
		}
		
		/// <summary>
		/// Gets the element found.
		/// </summary>
		public Element Element
		{
			get { return this.element; }
		}
		#endregion
	}
}
