namespace JALLELIX.ESign.WinControls
{
    /// <summary>
    /// A control named in the esign/contentHandlers section that shows the content of a file.
    /// </summary>
    public interface IFileContentHandler
    {
        /// <summary>
        /// Shows the content of the file.
        /// </summary>
        /// <param name="filename">The name of the file, its extension tells the type of the content.</param>
        /// <param name="fileBuffer">The content of the file.</param>
        void LoadFile(string filename, byte[] fileBuffer);

        /// <summary>
        /// Closes the file shown.
        /// </summary>
        void CloseFile();
    }
}
