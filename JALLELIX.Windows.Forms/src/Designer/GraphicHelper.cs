/*
 * Extension and static helpers for the diagram library. They find or add bounds anchors on graphic
 * objects, build polyline links between anchors, put a configured hierarchical layout on a
 * container, refresh objects that support content updates, and dispose a container's children
 * apart from an excluded set. The CreateLink overload that takes a target object uses
 * GetOrCreateAnchor when the target supplies no anchors of its own. It also hands back the anchor
 * a caller can use as the start of the next link in a chain.
 */
using System;
using System.Collections.Generic;
using ILOG.Diagrammer.GraphLayout;
using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;

namespace JALLELIX.Windows.Forms.Designer
{
	public static class GraphicHelper
	{		
		/// <summary>
		/// Reuses an existing BoundsAnchor at the requested position, so repeated calls for the
		/// same object and position return one anchor instead of adding duplicates; anchors of
		/// other types never match.
		/// </summary>
		public static Anchor GetOrCreateAnchor(this GraphicObject obj, AnchorPosition position)
		{
			foreach (Anchor anchor in obj.Anchors)
			{
				if (anchor is BoundsAnchor)
				{
					if (((BoundsAnchor)anchor).Position == position)
						return anchor;
				}
			}
			Anchor result = new BoundsAnchor(position);
			obj.Anchors.Add(result);
			return result;
		}

		/// <summary>
		/// Same lookup fixed to the Center position; a null object throws ArgumentNullException
		/// before Anchors is read.
		/// </summary>
		public static Anchor GetOrCreateAnchor(this GraphicObject obj)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			foreach (Anchor anchor in obj.Anchors)
			{
				if (anchor is BoundsAnchor)
				{
					if (((BoundsAnchor)anchor).Position == AnchorPosition.Center)
						return anchor;
				}
			}
			Anchor result = new BoundsAnchor(AnchorPosition.Center);
			obj.Anchors.Add(result);
			return result;
		}

		public static Link CreateLink(Anchor start, Anchor end)
		{
			return new Link(start, end)
			{
				CanSelect = false,
				ShapeType = LinkShapeType.Polyline,
				CutAtText = true
			};
		}

		/// <summary>
		/// For an IAnchorProvider such as LegendBox, the link enters the provider's InputAnchor and
		/// end is set to its OutputAnchor, so a chain continues from the other side; otherwise the
		/// link and end share the object's Center anchor.
		/// </summary>
		public static Link CreateLink(Anchor start, GraphicObject endingGraphicObject, out Anchor end)
		{
			Link result;

			if (endingGraphicObject is IAnchorProvider)
			{
				IAnchorProvider provider = endingGraphicObject as IAnchorProvider;
				result = CreateLink(start, provider.InputAnchor);
				end = provider.OutputAnchor;
			}
			else
			{
				Anchor anchor = GetOrCreateAnchor(endingGraphicObject);
				result = CreateLink(start, anchor);
				end = anchor;
			}
			return result;
		}

		/// <summary>
		/// Replaces any layout already on the container with a new one using curved links, middle
		/// level justification and crossing reduction during incremental layout.
		/// </summary>
		public static void SetHierarchicalLayout(GraphicContainer graphic, LayoutFlowDirection flowDirection)
		{
			HierarchicalLayout layout = new HierarchicalLayout();
			layout.FlowDirection = flowDirection;
			layout.LinkStyle = HierarchicalLayoutLinkStyle.Curved;
			layout.LevelJustification = HierarchicalLayoutLevelJustification.Middle;
			layout.LongLinkCrossingReductionDuringIncremental = false;
			layout.BacktrackCrossingReductionEnabled = false;
			layout.CrossingReductionDuringIncremental = true;
			layout.LinkStraighteningEnabled = true;
			layout.LinkCrossingFineTuningEnabled = true;
			layout.PolylineLinkOverlapReductionEnabled = true;
			layout.IntergraphConnectivityMode = true;
			graphic.GraphLayout = layout;
		}

		public static void UpdateIfNeeded(GraphicObject glyph)
		{
			// Objects that do not implement IUpdateSupport are left untouched.
			IUpdateSupport updateSupport = glyph as IUpdateSupport;
			if (updateSupport != null)
				updateSupport.UpdateContent();
		}

		public static void DisposeAllChilds(ObjectsControl container, System.Collections.Generic.ICollection<GraphicObject> excludedChilds)
		{			
			try
			{
				// BeginUpdate runs inside the try, so EndUpdate in the finally block still runs if
				// a child's Dispose throws.
				container.BeginUpdate();

				// Children are copied to a separate list first, so the disposal loop does not
				// enumerate container.Objects while objects are being disposed.
				List<GraphicObject> childs = new List<GraphicObject>();
				foreach (var child in container.Objects)
				{
					// A null excludedChilds means every child is disposed.
					if ((excludedChilds == null) || (!excludedChilds.Contains(child)))
						childs.Add(child);
				}

				foreach (GraphicObject child in childs)
				{
					child.Dispose();
				}
			}
			finally
			{
				container.EndUpdate();
			}
		}

		/// <summary>
		/// Same snapshot-then-dispose steps for a Composite; excludedChilds is read without a null
		/// test here, so callers must pass a collection.
		/// </summary>
		public static void DisposeAllChilds(Composite container, System.Collections.Generic.ICollection<GraphicObject> excludedChilds)
		{
			try
			{
				container.BeginUpdate();

				List<GraphicObject> childs = new List<GraphicObject>();
				foreach (var child in container.Objects)
				{
					if (!excludedChilds.Contains(child))
						childs.Add(child);
				}

				foreach (GraphicObject child in childs)
				{
					child.Dispose();
				}
			}
			finally
			{
				container.EndUpdate();
			}
		}
	}
}
