using ILOG.Diagrammer;
using JALLELIX.Windows.Forms.Designer;

namespace JALLELIX.Windows.Forms.Designer
{
	/// <summary>
	/// Associates a diagram object with the type of diagram it belongs to.
	/// </summary>
	/// <remarks>This interface should be implemented by <see cref="DiagramObject"/> instances to
	/// provide access for the <see cref="DiagramBase"/> owner.
	/// </remarks>
	/// <seealso cref="DiagramBase"/>    
    /// <seealso cref="DiagramObject"/>
	public interface IDiagramObject<DiagramType> where DiagramType : DiagramBase
	{
		/// <summary>
		/// Gets the parent diagram.
		/// </summary>		
		DiagramType Diagram{ get ;}		
	}
}
