/*
 * Writes the message and the exception's message to the event log under the source "eSign". If
 * that write throws, it shows the same text in a localized error dialog instead, but only when a
 * parent window is given.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
    static class Helper
    {
        public static void Log(string source, string message, Exception ex, EventLogEntryType eType, IWin32Window parentWindow)
        {
            try
            {
                EventLog.WriteEntry("eSign", string.Format("{0}\nException Details: {1}", message, ex.Message), eType);
            }
            catch
            {
                if (parentWindow != null)
                {
                    MessageWindow.ShowLocalized(parentWindow, "Error", "_EventLogError", string.Format("{0}\nException Details: {1}", message, ex.Message), "_ErrorTitle", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }
    }
}
