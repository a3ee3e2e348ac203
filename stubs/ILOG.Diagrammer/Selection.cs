// Stands in for the selection of ILOG.Diagrammer's view: the selected objects in order, the first
// being the primary selection.
using System.Collections.Generic;

namespace ILOG.Diagrammer
{
	public class Selection
	{
		private readonly DiagramView view;
		private readonly List<GraphicObject> selected = new List<GraphicObject>();

		internal Selection(DiagramView view)
		{
			this.view = view;
		}

		public int SelectedCount
		{
			get { return selected.Count; }
		}

		public GraphicObject PrimarySelection
		{
			get { return selected.Count > 0 ? selected[0] : null; }
		}

		public GraphicObject[] GetSelectedObjects()
		{
			return selected.ToArray();
		}

		/// <summary>Objects that cannot be selected are left out.</summary>
		public void AddSelectedObject(GraphicObject obj)
		{
			if (obj == null || !obj.CanSelect || selected.Contains(obj))
				return;
			selected.Add(obj);
			view.OnSelectionChanged();
		}

		public void ClearSelection()
		{
			if (selected.Count == 0)
				return;
			selected.Clear();
			view.OnSelectionChanged();
		}
	}
}
