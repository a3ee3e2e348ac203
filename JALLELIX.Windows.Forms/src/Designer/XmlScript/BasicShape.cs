/*
 * Base shape for script diagram nodes. Initialize ties the shape to its diagram and locks it so it
 * can only be selected and reparented. It gives the shape a fixed 80 by 80 size and the diagram's
 * default text margins. It replaces the default anchors with two bounds anchors: an in-only anchor
 * on the left and an out-only anchor on the right. Subclasses must call Initialize before reading
 * Diagram, InputAnchor or OutputAnchor, because these stay null until then.
 */
using JALLELIX.Windows.Forms.Commands;
using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public abstract class BasicShape : Basic2DShape, IAnchorProvider, ICommandBindingsProvider
	{
		private Diagram diagram;
		private Anchor inputAnchor;
		private Anchor outputAnchor;
		private CommandBindingCollection commandBindings;

		public static IResourceService Resources
		{
			get
			{
				return ServiceContainer.Get<IResourceService>();
			}
		}


		public Diagram Diagram
		{
			get { return diagram; }
		}

		public Anchor InputAnchor
		{
			get { return inputAnchor; }
		}

		public Anchor OutputAnchor
		{
			get { return outputAnchor; }
		}


		protected void Initialize(Diagram diagram)
		{
			this.diagram = diagram;

			CanConnect = false;
			CanCopy = false;
			CanEditText = false;
			CanMove = false;
			CanReparent = true;
			CanResize = false;
			CanRotate = false;
			CanSelect = true;
			CanEditControlValue = false;

			TextAppearance.Margins = diagram.GetDefaultMargins();

			Size = new Size2D(80, 80);

			// Default anchors are turned off before the two anchors are added, so links can attach
			// only at these two points.
			UseDefaultAnchors = false;

			inputAnchor = new BoundsAnchor(AnchorPosition.Left);
			inputAnchor.ConnectionType = AnchorConnectionType.InOnly;
			Anchors.Add(inputAnchor);

			outputAnchor = new BoundsAnchor(AnchorPosition.Right);
			outputAnchor.ConnectionType = AnchorConnectionType.OutOnly;
			Anchors.Add(outputAnchor);
		}
		#region ICommandBindingsProvider Members

		public CommandBindingCollection CommandBindings
		{
			get
			{
				// The collection is created on first access, and every later read returns that
				// same instance.
				if (commandBindings == null)
					commandBindings = new CommandBindingCollection();

				return commandBindings;
			}
		}

		#endregion
	}
}
