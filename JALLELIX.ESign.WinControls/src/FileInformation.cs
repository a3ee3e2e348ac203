/*
 * Asks the Windows shell for a file's type name and for the icon tied to a file extension. Each
 * icon is copied into both the small and large image lists of the shared icon service. The
 * position it takes there is cached per extension, so the shell is asked once for each extension
 * that yields an icon. GetIcon goes through GetIconIndex and picks the list by size. Where shell32
 * cannot be loaded, the type name falls back to the extension and the icon lookup returns -1.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using JALLELIX.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
    public class FileInformation
    {
        /// <summary>
        /// These sizes set the fixed-width string buffers of SHFILEINFO and must match the native
        /// struct, or the fields after them would be read at wrong offsets.
        /// </summary>
        private const int MAX_PATH = 260;
        private const int MAX_TYPE = 80;
        private const int FILE_ATTRIBUTE_NORMAL = 0x00000080;

        /// <summary>
        /// Bits combined into uFlags; LargeIcon is zero, so asking for Icon without SmallIcon gives
        /// the large form.
        /// </summary>
        [Flags]
        enum SHGFI
        {
            Icon = 0x000000100,     // get icon
            DisplayName = 0x000000200,     // get display name
            TypeName = 0x000000400,     // get type name
            Attributes = 0x000000800,     // get attributes
            IconLocation = 0x000001000,     // get icon location
            ExeType = 0x000002000,     // return exe type
            SysIconIndex = 0x000004000,     // get system icon index
            LinkOverlay = 0x000008000,     // put a link overlay on icon
            Selected = 0x000010000,     // show icon in selected state
            Attr_Specified = 0x000020000,     // get only specified attributes
            LargeIcon = 0x000000000,     // get large icon
            SmallIcon = 0x000000001,     // get small icon
            OpenIcon = 0x000000002,     // get open icon
            ShellIconize = 0x000000004,     // get shell size icon
            PIDL = 0x000000008,     // pszPath is a pidl
            UseFileAttributes = 0x000000010,     // use passed dwFileAttribute
            AddOverlays = 0x000000020,     // apply the appropriate overlays
            OverlayIndex = 0x000000040,     // Get the index of the overlay
        }

        /// <summary>
        /// Field order and widths mirror the native SHFILEINFO; the strings are marshalled inline
        /// as ANSI because the import uses CharSet.Ansi.
        /// </summary>
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;

            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string szDisplayName;

            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = MAX_TYPE)]
            public string szTypeName;
        }
        /// <summary>
        /// The return value is ignored by the callers here; results are read only from the out
        /// struct.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Ansi)]
        private static extern int SHGetFileInfo(
            string pszPath,
            int dwFileAttributes,
            out SHFILEINFO psfi,
            uint cbfileInfo,
            SHGFI uFlags);

        /// <summary>
        /// Resolved from ServiceContainer on every access, so both image lists always come from
        /// whatever service is registered at that moment.
        /// </summary>
        private static IIconService Icons
        {
            get { return ServiceContainer.Get<IIconService>(); }
        }

        public static string GetFileType(string fileName)
        {
            string result = null;

            // A path that does not exist returns null without calling the shell.
            if (File.Exists(fileName))
            {
                SHFILEINFO shinfo = new SHFILEINFO();
                int flags = FILE_ATTRIBUTE_NORMAL;
                int cfInfo = Marshal.SizeOf(shinfo);
                // UseFileAttributes lets the shell answer from the name and the given normal-file
                // attribute instead of opening the file.
                SHGFI shfiFlags = SHGFI.UseFileAttributes | SHGFI.TypeName;
                try
                {
                    SHGetFileInfo(fileName, flags, out shinfo, (uint) cfInfo, shfiFlags);
                    result = shinfo.szTypeName;
                }
                catch (DllNotFoundException)
                {
                    // No shell32 (Mono): the extension names the type.
                    result = Path.GetExtension(fileName);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps an extension to its index in both image lists; shared by all callers, and keyed
        /// case-sensitively, so ".pdf" and ".PDF" are cached separately.
        /// </summary>
        private static Dictionary<string, int> indices = new Dictionary<string, int>();

        public static int GetIconIndex(string extension)
        {
            int index = -1;
            // For ".pdf" the shell is asked about the name "0.pdf", which it resolves by extension
            // alone.
            string fileName = "0" + extension; // without leading "0":  get the generic icon
            // Extensions that yielded no icon are never stored, so they hit the shell again on
            // every call.
            if (!indices.TryGetValue(extension, out index))
            {
                index = -1;
                SHFILEINFO shinfo = new SHFILEINFO();
                int flags = 256;
                int cfInfo = Marshal.SizeOf(shinfo);
                SHGFI shfiFlags = SHGFI.Icon | SHGFI.UseFileAttributes;
                try
                {
                    SHGetFileInfo(fileName, flags, out shinfo, (uint) cfInfo, shfiFlags);
                }
                catch (DllNotFoundException)
                {
                    // No shell32 (Mono): no icon.
                }

                // get the icons
                if (shinfo.hIcon != IntPtr.Zero)
                {
                    // The same icon is scaled into both lists so one index serves both; with 3
                    // images already in the small list, the new one gets index 3.
                    Icon tmp = Icon.FromHandle(shinfo.hIcon);
                    Icons.SmallImages.Images.Add(new Icon(tmp, Icons.SmallImages.ImageSize));
                    Icons.LargeImages.Images.Add(new Icon(tmp, Icons.LargeImages.ImageSize));
                    index = Icons.SmallImages.Images.Count - 1;
                    indices[extension] = index;
                }
            }

            return index;
        }

        /// <summary>
        /// Anything other than Small selects the large list in GetIcon.
        /// </summary>
        [Flags]
        public enum ImageSize
        {
            Small = 0,
            Large
        }

        public static Image GetIcon(string extension, ImageSize size)
        {
            Image result = null;
            int index = GetIconIndex(extension);

            // -1 means no icon could be loaded, and null is returned.
            if (index > -1)
            {
                result = size == ImageSize.Small ? Icons.SmallImages.Images[index] : Icons.LargeImages.Images[index];
            }

            return result;
        }
    }
}
