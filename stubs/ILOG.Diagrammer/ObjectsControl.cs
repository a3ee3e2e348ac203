// Stands in for ILOG.Diagrammer.ObjectsControl and Composite: the container kinds the designer's
// panels and the docking panel derive from.
namespace ILOG.Diagrammer
{
	public class ObjectsControl : GraphicContainer
	{
	}

	public class Composite : GraphicContainer
	{
	}
}
