namespace JALLELIX.Xml.Scripting
{
    /// <summary>Provides methods for script tasks.</summary>
    public interface ITask : IXmlSerializable
    {
        /// <summary>Runs the script task.</summary>
        /// <remarks>
        /// Use this method to define a scope which contains the current task.
        /// You use this scope to communicate with prevous and next tasks.
        /// </remarks>
        /// <param name="scope">Current scope</param>
        /// <returns>The result of the task.</returns>
        object Execute(Scope scope);
    }
}
