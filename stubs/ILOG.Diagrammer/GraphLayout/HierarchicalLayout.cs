// Stands in for ILOG.Diagrammer.GraphLayout.HierarchicalLayout: only its flow direction is used,
// to place a container's children in a row (left to right, south-east) or a column; the tuning
// settings are kept as set.
namespace ILOG.Diagrammer.GraphLayout
{
	public enum LayoutFlowDirection { TopToBottom, Bottom, Vertical, LeftToRight, SouthEast }

	public enum HierarchicalLayoutLinkStyle { Straight, Polyline, Orthogonal, Curved }

	public enum HierarchicalLayoutLevelJustification { Top, Middle, Bottom }

	public class HierarchicalLayout
	{
		public LayoutFlowDirection FlowDirection { get; set; }
		public HierarchicalLayoutLinkStyle LinkStyle { get; set; }
		public HierarchicalLayoutLevelJustification LevelJustification { get; set; }
		public bool LongLinkCrossingReductionDuringIncremental { get; set; }
		public bool BacktrackCrossingReductionEnabled { get; set; }
		public bool CrossingReductionDuringIncremental { get; set; }
		public bool LinkStraighteningEnabled { get; set; }
		public bool LinkCrossingFineTuningEnabled { get; set; }
		public bool PolylineLinkOverlapReductionEnabled { get; set; }
		public bool IntergraphConnectivityMode { get; set; }

		internal bool IsHorizontal
		{
			get { return FlowDirection == LayoutFlowDirection.LeftToRight || FlowDirection == LayoutFlowDirection.SouthEast; }
		}
	}
}
