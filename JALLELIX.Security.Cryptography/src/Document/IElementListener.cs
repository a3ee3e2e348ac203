namespace JALLELIX.Security.Cryptography.Document {
	/**
	* An <CODE>ElementListener</CODE> is an interface that allows to 
	* listen to an <CODE>ElementProcessor</CODE> class.
	*/
	public interface IElementListener {
		// methods to handle the elements
	
		/**
		* Adds an <CODE>Element</CODE> to the <CODE>ElementListener</CODE>.
		*
		* @param	element		an <CODE>Element</CODE> to add
		* @return	true if the element was added successfully, false otherwise
		* @exception	DocumentException	when a document isn't open yet, or has been closed
		*/
		
		bool Add(IElement element);
	}
}
