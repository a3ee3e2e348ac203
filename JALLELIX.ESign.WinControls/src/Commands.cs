/*
 * Defines the application's UI commands, each pairing an ESign-prefixed name with a short
 * lowercase second string. Every property read creates a new UICommand, so callers get separate
 * instances with equal values.
 */
#region Using Directives

using JALLELIX.Windows.Forms.Commands;

#endregion

namespace JALLELIX.ESign.WinControls
{
	internal static class Commands
	{
		public static UICommand Load
		{
			get { return new UICommand("ESign.Load", "load"); }
		}

		public static UICommand Sign
		{
			get { return new UICommand("ESign.Sign", "sign"); }
		}

		public static UICommand Extract
		{
			get { return new UICommand("ESign.Extract", "extract"); }
		}

		public static UICommand Send
		{
			get { return new UICommand("ESign.Send", "send"); }
		}

		public static UICommand Settings
		{
			get { return new UICommand("ESign.Settings", "settings"); }
		}

		public static UICommand Help
		{
			get { return new UICommand("ESign.Help", "help"); }
		}

		public static UICommand About
		{
			get { return new UICommand("ESign.About", "about"); }
		}

		public static UICommand Contents
		{
			get { return new UICommand("ESign.Contents", "contents"); }
		}

		public static UICommand CheckUpdates
		{
			get { return new UICommand("ESign.CheckUpdates", "checkupdates"); }
		}

		public static UICommand View
		{
			get { return new UICommand("ESign.View", "view"); }
		}

		public static UICommand LoadDefault
		{
			// Here the second string is "default", unlike the other commands, where it repeats the
			// lowercased suffix of the name.
			get { return new UICommand("ESign.LoadDefault", "default"); }
		}
	}
}
