namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml.Schema;
	
	/// <summary>
	/// Represents the form data editor control.
	/// </summary>
	/// <remarks>
	/// Represents the form data editor control.
	/// </remarks>
	public partial class XmlSchemaEditor : PropertyUserControl, IPropertyContainer<XmlSchema>
	{
		#region Properties
		/// <summary>
		/// Gets the tree view control used by this form.
		/// </summary>
		/// <remarks>
		/// Gets the tree view control used by this form.
		/// </remarks>
		public ElementTree TreeView
		{
			get { return this.elementTree; }
		}
		#endregion
		
		#region Events
		private void elementTree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			// Leaving a node first validates and commits its editor; cancelling the event keeps
			// the current selection when validation fails.
			this.UpdateActiveProperty (e);
		}
		
		private void UpdateActiveProperty (CancelEventArgs e)
		{
			if (this.activeControl != null)
			{
				// Validation runs before the update, so invalid input is never written back to the
				// element.
				PropertyDialogBase.ValidateContainerProperty (this.activeControl, e);
				if (! e.Cancel)
				{
					PropertyDialogBase.UpdateContainerProperty (this.activeControl);
					// OnChange is raised only after a successful commit.
					this.OnChange (EventArgs.Empty);
				}
			}
		}
		
		private void elementTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (this.elementTree.HasSelection)
				this.LoadEditor (this.elementTree.Selection);
			else
				this.LoadEditor (null);
		}
		#endregion
		
		/// <summary>
		/// Raised when the filter node editor event is fired
		/// just before editor is initialized.
		/// </summary>
		/// <remarks>
		/// Raised when the filter node editor event is fired
		/// just before editor is initialized to determine
		/// the correct editor to use.
		/// </remarks>
		public event FilterNodeEditorHandler FilterNodeEditor;
		
		/// <summary>
		/// Raised when an editor has been initialized.
		/// </summary>
		/// <remarks>
		/// Raised when an editor has been initialized so that
		/// any additional initialization can be carried out.
		/// </remarks>
		public event InitializeEditorHandler InitializeEditor;
		
		/// <summary>
		/// Raised when type must be resolved.
		/// </summary>
		public event ResolveTypeHandler ResolveType
		{
			add { this.elementTree.ResolveType += value; }
			remove { this.elementTree.ResolveType -= value; }
		}
		
		private void LoadEditor (Element rootNode)
		{
			Control control = null;
			Type editorType = null;
			
			if (rootNode != null)
				editorType = rootNode.TypeEditor;
			
			// Subscribers may swap the editor type, or set it to null so that no editor is shown.
			if (this.FilterNodeEditor != null)
				this.FilterNodeEditor (rootNode, ref editorType);
			
			if (editorType != null)
			{
				// Editors are cached by type and reused, so one control instance serves every node
				// of that type.
				if (! this.editors.TryGetValue (editorType, out control))
				{
					// A type that is not a Control gives null here, and that null is cached as
					// well.
					control = Activator.CreateInstance(editorType) as System.Windows.Forms.Control;
					this.editors[editorType] = control;
				}
				
				// InitializeEditor runs on every load, including when a cached editor is reused.
				if (this.InitializeEditor != null)
					this.InitializeEditor (control);
			}
			
			// The panel is rebuilt only when the editor changes; moving between nodes of the same
			// type keeps the same control on screen.
			if (this.activeControl != control)
			{
				this.splitContainer1.Panel2.SuspendLayout();
				
				this.splitContainer1.Panel2.Controls.Clear();
				if (control != null)
				{
					control.Dock = DockStyle.Fill;
					this.splitContainer1.Panel2.Controls.Add (control);
				}
				
				this.splitContainer1.Panel2.ResumeLayout();
				
				this.activeControl = control;
			}
			
			// The node is loaded after the control is placed, so the editor shows the newly
			// selected node.
			if (control != null)
				PropertyDialogBase.SetContainerProperty (control, rootNode);
		}
		
		/// <summary>
		/// Gets the root object from the tree view.
		/// </summary>
		/// <returns>The root object.</returns>
		/// <remarks>
		/// The root object.
		/// </remarks>
		public Root GetRoot ()
		{
			return this.elementTree.Root;
		}
		
		/// <summary>
		/// Sets the root node in this element editor.
		/// </summary>
		/// <param name="rootNode">The root node to load.</param>
		public void SetRootNode (Element rootNode)
		{
			this.elementTree.RootNode = rootNode;
			this.LoadEditor (rootNode);
			// The tree pane is collapsed when there are no nodes to show.
			this.splitContainer1.Panel1Collapsed = (this.elementTree.Nodes.Count == 0);
		}
		
		/// <summary>
		/// Determines whether the state of the editing should be prepared.
		/// </summary>
		/// <param name="enabled">If set to <c>true</c> controls will enable editing.</param>
		public void SetEditing (bool enabled)
		{
			this.elementTree.Enabled = enabled;
			this.splitContainer1.Panel2.Enabled = enabled;
		}
		
		/// <summary>
		/// Sets the specified properties on the view.
		/// </summary>
		/// <param name="view">The view which should be loaded.</param>
		public void SetProperties (XmlSchema view)
		{
			// The view is only checked for null; the tree already holds the schema through its
			// root.
			if (view == null) throw new ArgumentNullException ("view");
			this.elementTree.ExpandAll ();
			this.ClearDirty (EventArgs.Empty);
		}
		
		/// <summary>
		/// Updates the changed properties.
		/// </summary>
		/// <returns>
		/// The object with the updated properties.
		/// </returns>
		/// <remarks>
		/// Updates the changed properties.
		/// </remarks>
		public XmlSchema UpdateProperties()
		{
			CancelEventArgs e = new CancelEventArgs();
			// Any pending edit in the active editor is committed before the schema is returned; a
			// failed validation here leaves that edit uncommitted.
			this.UpdateActiveProperty (e);
			this.ClearDirty (EventArgs.Empty);
			return this.elementTree.Root.Schema;
		}
		
		/// <summary>
		/// Validates the properties on the form.
		/// </summary>
		/// <param name="e">Cancel event arguments.</param>
		public void ValidateProperties (CancelEventArgs e)
		{
			if (this.activeControl != null)
			{
				PropertyDialogBase.ValidateContainerProperty (this.activeControl, e);
			}
		}
		
		#region Win Forms Designer Generated Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.elementTree = new JALLELIX.Windows.Forms.Xml.Schema.Editor.ElementTree();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.elementTree);
			this.splitContainer1.Size = new System.Drawing.Size(485, 377);
			this.splitContainer1.SplitterDistance = 161;
			this.splitContainer1.TabIndex = 3;
			// 
			// elementTree
			// 
			this.elementTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.elementTree.LabelEdit = true;
			this.elementTree.Location = new System.Drawing.Point(0, 0);
			this.elementTree.Name = "elementTree";
			this.elementTree.Size = new System.Drawing.Size(161, 377);
			this.elementTree.TabIndex = 7;
			this.elementTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.elementTree_AfterSelect);
			this.elementTree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.elementTree_BeforeSelect);
			// 
			// FormDataEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.splitContainer1);
			this.Name = "FormDataEditor";
			this.Size = new System.Drawing.Size(485, 377);
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
