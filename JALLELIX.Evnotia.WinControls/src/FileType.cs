/*
 * Internal flags enumeration that tells signature files apart from timestamp files.
 */
using System;
namespace JALLELIX.Evnotia.WinControls
{
	[FlagsAttribute()]
	internal enum FileType
	{
		Signature = 0,
		Timestamp = 1,
	}
}
