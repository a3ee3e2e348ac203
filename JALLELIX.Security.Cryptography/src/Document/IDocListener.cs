namespace JALLELIX.Security.Cryptography.Document
{
	/// <summary>
	/// An IDocListener doesn't do anything when the method add() is called upon,
	/// until it is implemented by a PdfWriter.
	/// </summary>
	/// <seealso cref="IElementListener"/>

	public interface IDocListener : IElementListener {

		// methods concerning the status of the Document

		/// <summary>
		/// Signals that the Document has been opened and that Elements can be added.
		/// </summary>
		void Open();

		/// <summary>
		/// Signals that the Document was closed and that no other
		/// Elements will be added.
		/// </summary>
		/// <remarks>
		/// The output stream of every writer implementing IDocListener
		/// will be closed when you call this method.
		/// All Elements that were added after Close() was called
		/// will not be written to the output stream.
		/// </remarks>
		void Close();

		/// <summary>
		/// signals that a new page was
		///	reached.
		/// </summary>
		bool NewPage();

		// methods to change the Header/Footer that will be used for every new page.

		/// <summary>
		/// Sets the pagesize.
		/// </summary>
		/// <param name="pageSize">the new pageSize</param>
		/// <returns>a boolean</returns>
		bool SetPageSize(Rectangle pageSize);

		/// <summary>
		/// Sets the margins.
		/// </summary>
		/// <param name="marginLeft">the margin on the left</param>
		/// <param name="marginRight">the margin on the right</param>
		/// <param name="marginTop">the margin on the top</param>
		/// <param name="marginBottom">the margin on the bottom</param>
		/// <returns>a boolean</returns>
		bool SetMargins(float marginLeft, float marginRight,
						float marginTop, float marginBottom);

		/// <summary>
		/// Sets the margin mirroring.
		/// </summary>
		/// <param name="marginMirroring">mirror margins</param>
		/// <returns>a boolean</returns>
		bool SetMarginMirroring(bool marginMirroring);

		/// <summary>
		/// Sets the page number.
		/// </summary>
		/// <value>the new page number</value>
		int PageCount {
			// Write-only; setting it assigns the page number that comes next.
			set;
		}
		/// <summary>
		/// Resets page count.
		/// </summary>
		void ResetPageCount();

		/// <summary>
		/// Parameter can be null to allow no header.
		/// If not null and no text set height to 0.
		/// </summary>
		HeaderFooter Header {
			// Null turns the header off.
			set;
		}
		/// <summary>
		/// Resets header.
		/// </summary>
		void ResetHeader();

		/// <summary>
		/// Parameter can be null to allow no footer.
		/// If not null and no text or page number set height to 0.
		/// </summary>
		HeaderFooter Footer {
			// Null turns the footer off.
			set;
		}
		/// <summary>
		/// Resets footer.
		/// </summary>
		void ResetFooter();
	}
}
