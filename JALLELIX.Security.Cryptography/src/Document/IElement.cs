using System;
using System.Collections;

namespace JALLELIX.Security.Cryptography.Document
{
	/// <summary>
	/// Classes, implementing the <CODE>Element</CODE> Interface, can be 
	/// added to a PDFDocument  with PdfWriter.Add(Element o).
	/// </summary>

	public interface IElement {

		/// <summary> 
		/// Processes the element by adding it (or the different parts) to 
		/// an <CODE>ElementListener</CODE>.
		/// </summary>
		/// <param name="listener">an <CODE>ElementListener</CODE></param>
		/// <returns><CODE>true</CODE> if the element was processed successfully</returns>
		bool Process(IElementListener listener);

		/// <summary> 
		/// Gets the type of the text element.
		/// </summary>
		/// <returns>a type</returns>
		int Type {
			// Read-only type code that identifies the kind of element.
			get;
		}

		/// <summary>
		/// Checks if this element is a content object.
		/// </summary>
		/// <returns>True if the element is content otherwise false</returns>
		bool IsContent();

		/// <summary>
		/// Checks if this element is nestable.
		/// </summary>
		/// <returns>true if the element can be nested otherwise false</returns>
		bool IsNestable();

		/// <summary>
		/// Gets all the chunks in this element.
		/// </summary>
		/// <returns>an <CODE>ArrayList</CODE></returns>
		ArrayList Chunks {
			// Untyped list of the element's chunks.
			get;
		}
	}
}
