using ILOG.Diagrammer;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Designer
{
	/// <summary>
	/// Base of the designer diagrams: the margins its boxes use, the dirty flag, and the command
	/// bindings of the selected object and its parents for the <see cref="CommandManager"/>.
	/// </summary>
	public abstract class DiagramBase : DiagramView, IHierarchyProvider
	{
		private const float DefaultMargin = 10;

		/// <summary>
		/// Gets the colours of the legend boxes: the diagram's own theme.
		/// </summary>
		public abstract ColorTheme ColorTheme { get; }

		/// <summary>
		/// Gets the margins between a box's border and its items.
		/// </summary>
		public Margins GetDefaultMargins()
		{
			return GetDefaultMargins(1.0f);
		}

		/// <summary>
		/// Gets the default margins scaled by the given factor.
		/// </summary>
		public Margins GetDefaultMargins(float factor)
		{
			float m = DefaultMargin * factor;
			return new Margins(m, m, m, m);
		}

		/// <summary>
		/// Gets the wider margins of the editing boxes.
		/// </summary>
		public Margins GetEditorMargins()
		{
			return GetDefaultMargins(2.0f);
		}

		/// <summary>
		/// Marks the diagram changed and raises <see cref="DiagramView.Change"/>.
		/// </summary>
		public void SetDirty()
		{
			this.IsDirty = true;
		}

		#region IHierarchyProvider Members

		/// <summary>
		/// Collects the bindings of the primary selection (or the content) and of each parent.
		/// </summary>
		public void CollectBindings(AddBindingHandler addBinding)
		{
			GraphicObject current = this.Selection.PrimarySelection ?? this.Content;
			while (current != null)
			{
				ICommandBindingsProvider provider = current as ICommandBindingsProvider;
				if (provider != null)
				{
					foreach (CommandBinding binding in provider.CommandBindings)
						addBinding(binding, true);
				}
				current = current.Parent;
			}
		}

		#endregion
	}
}
