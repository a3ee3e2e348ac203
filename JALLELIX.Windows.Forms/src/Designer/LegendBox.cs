/*
 * A dock panel drawn as a legend node with a title Rect and a description Canvas, both docked to
 * the top. Title, Description and both anchors stay null until Initialize is called with a
 * ColorTheme. Initialize sets the panel's edit flags and colours, builds the two children and adds
 * a left input anchor and a right output anchor. GraphicHelper.CreateLink links to the box through
 * these anchors via IAnchorProvider. The title and description are stored in PersistentChilds, so
 * DisposeAllChilds removes only children added after them.
 */
using System.Collections.Generic;

using ILOG.Diagrammer.Graphic;
using ILOG.Diagrammer;
using ILOG.Diagrammer.GraphLayout;

namespace JALLELIX.Windows.Forms.Designer
{
	public class LegendBox : DockPanel, IAnchorProvider
	{
		/// <summary>
		/// Backing list for PersistentChilds, created on first access.
		/// </summary>
		private List<GraphicObject> persistentChilds;

		private Rect title;
		private Canvas description;
		private Anchor inputAnchor;
		private Anchor outputAnchor;

		public LegendBox()
		{
			
		}

		/// <summary>
		/// Public entry point that forwards to the virtual OnInitialize, so a subclass can extend
		/// the setup.
		/// </summary>
		public void Initialize(ColorTheme colors)
		{
			this.OnInitialize(colors);
		}

		protected virtual void OnInitialize(ColorTheme colors)
		{
			CanConnect = false;
			CanCopy = false;
			CanEditText = false;
			CanMove = false;
			CanReparent = true;
			CanResize = false;
			CanRotate = false;
			CanSelect = true;
			AutoSize = true;
			UseDefaultAnchors = false;

			// The panel never shrinks below 240 by 20, even with AutoSize on.
			this.MinimumSize = new Size2D(240, 20);
			this.Background = colors.GetLegendFillPattern();
	
			#region Initialize the "Title"
			title = new Rect();
			title.CanSelect = false;
			title.AutoSize = true;
			// Initial bounds take the panel's width and a third of its current height before
			// docking places the title.
			title.Bounds = new Rectangle2D(0, 0, this.Width, Height/3);
			title.TextAppearance.VerticalAlignment = VerticalTextAlignment.Bottom;
			title.TextAppearance.Margins = new Margins(0, 0, 2, 2);
			title.Fill = colors.GetTitleFillPattern();

			this.Objects.Add(title);
			this.SetDock(title, DockStyle.Top);
			
			#endregion

			#region Initialize the "Description"
			description = new Canvas();
			description.CanSelect = false;
			description.CanConnect = false;
			description.CanCopy = false;
			description.CanEditText = false;
			description.CanMove = false;
			description.CanReparent = false;
			description.CanResize = false;
			description.CanRotate = false;

			description.AutoSize = true; 
			description.TextAppearance.Margins = new Margins(0, 0, 5, 5);
			description.TextAppearance.VerticalAlignment = VerticalTextAlignment.Bottom;
			description.Background = colors.GetDescriptionFillPattern();
			description.MinimumSize = new Size2D(20, 25);
			description.Bounds = new Rectangle2D(0, 0, Width, Height/3);

			this.Objects.Add(description);
			this.SetDock(description, DockStyle.Top);
			#endregion

			// The left anchor is the input and the right one the output; CreateLink ends an
			// incoming link at the left and returns the right anchor for the outgoing one.
			inputAnchor = new BoundsAnchor(AnchorPosition.Left);
			inputAnchor.ConnectionType = AnchorConnectionType.Input;
			this.Anchors.Add(inputAnchor);

			outputAnchor = new BoundsAnchor(AnchorPosition.Right);
			outputAnchor.ConnectionType = AnchorConnectionType.Output;
			this.Anchors.Add(outputAnchor);

			//Add childs to the persistent list so that DisposeAllChilds keeps them.
			this.PersistentChilds.Add(title);
			// Registering both children here keeps them alive through DisposeAllChilds.
			this.PersistentChilds.Add(description);
		}

		/// <summary>
		/// Disposes every child except those in PersistentChilds, which after Initialize are the
		/// title and description.
		/// </summary>
		protected void DisposeAllChilds()
		{
			GraphicHelper.DisposeAllChilds(this, PersistentChilds);
		}

		/// <summary>
		/// Never returns null; the list is created lazily on first read.
		/// </summary>
		protected List<GraphicObject> PersistentChilds
		{
			get
			{
				if (persistentChilds == null)
					persistentChilds = new List<GraphicObject>();

				return persistentChilds;
			}
		}

		/// <summary>
		/// Gets the Title Rect
		/// </summary>
		public Rect Title
		{
			get { return title; }
		}

		public Canvas Description
		{
			get { return description; }
		}

		public Anchor InputAnchor
		{
			get { return inputAnchor; }
		}

		public Anchor OutputAnchor
		{
			get { return outputAnchor; }
		}

		public static IResourceService Resources
		{
			get { return ServiceContainer.Get<IResourceService>(); }
		}

		/// <summary>
		/// Always false, so nothing can be dropped into the legend box, although the box itself may
		/// be reparented.
		/// </summary>
		public override bool CanDropChild(GraphicObject obj)
		{
			return false;
		}
	}
}
