// Stands in for ILOG.Diagrammer.Graphic.Canvas: a container that keeps its children where they are.
namespace ILOG.Diagrammer.Graphic
{
	public class Canvas : ObjectsControl
	{
		public Canvas()
		{
			Padding = new Margins(0, 0, 0, 0);
		}

		protected override void PlaceChildren()
		{
		}
	}
}
