using ILOG.Diagrammer;
namespace JALLELIX.Windows.Forms.Designer
{
	/// <summary>
	/// Provides the input and output <see cref="Anchor"/> of a <see cref="DiagramObject"/>.
	/// </summary>
	/// <remarks>
	/// The <see cref="IAnchorProvider"/> interface offers to provide anchors for input and output link
	/// of a diagram object. As a result, it may be used in conjunction with a <see cref="SchemaMatchLinkTool"/>
	/// to create link between diagram objects as for object definition.
	/// </remarks>
	internal interface IAnchorProvider{
        /// <summary>
        /// The anchor where incoming links attach. Together with OutputAnchor it lets a link tool
        /// connect objects without knowing their shape.
        /// </summary>
        Anchor InputAnchor { get; }
        Anchor OutputAnchor { get; }
	}
}
