namespace JALLELIX.Xml.Scripting.Debugger
{
    /// <summary>
    /// Types of possible debug commands.
    /// </summary>
    public enum DebuggerCommandType
    {
        /// <summary>Go to next task.</summary>
        StepInto = 1,
        /// <summary>Run over next task.</summary>
        StepOver = 2,
        /// <summary>Continue running until next breakpoint or exception.</summary>
        Continue,
        /// <summary>Run until next breakpoint or exception (same as <see cref="Continue"/>).</summary>
        Run = Continue
    }
}
