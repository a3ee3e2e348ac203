/*
 * Public flags enumeration that names the two setup actions, install and uninstall.
 */
using System;
namespace JALLELIX.Evnotia.WinControls
{
	[FlagsAttribute()]
	public enum SetupType
	{
		Install = 0,
		Uninstall = 1,
	}
}
