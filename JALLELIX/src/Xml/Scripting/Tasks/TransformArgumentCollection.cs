namespace JALLELIX.Xml.Scripting.Tasks
{
    /// <summary>
    /// Defines a generic collection for <seealso cref="TransformArgument"/>s
    /// </summary>
    public class TransformArgumentCollection : XmlCollection<TransformArgument>
    {
        internal const string Arguments = "Arguments";
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformArgumentCollection"/> class.
        /// </summary>
        public TransformArgumentCollection()
            : base(Arguments)
        { }
    }
}
