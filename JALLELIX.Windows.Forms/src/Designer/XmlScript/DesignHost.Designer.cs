namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    partial class DesignHost
    {
        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.designerSplit = new System.Windows.Forms.SplitContainer();
            this.diagram = new Diagram();
            this.commandBar = new JALLELIX.Windows.Forms.Commands.CommandBar();
            this.toolStrip = new System.Windows.Forms.SplitContainer();
            this.taskTree = new TaskTree();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.codeEditor = new XmlCodeEditor();
            this.debugCommands = new JALLELIX.Windows.Forms.Commands.CommandBar();
            this.debuggerSplit = new System.Windows.Forms.SplitContainer();
            this.debuggerControlsSplit = new System.Windows.Forms.SplitContainer();
            this.debuggerDataViewer = new System.Windows.Forms.RichTextBox();
            this.debugScopePropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.debuggerTaskResult = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            this.designerSplit.Panel1.SuspendLayout();
            this.designerSplit.Panel2.SuspendLayout();
            this.designerSplit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.diagram)).BeginInit();
            this.toolStrip.Panel1.SuspendLayout();
            this.toolStrip.Panel2.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.debuggerSplit.Panel1.SuspendLayout();
            this.debuggerSplit.Panel2.SuspendLayout();
            this.debuggerSplit.SuspendLayout();
            this.debuggerControlsSplit.Panel1.SuspendLayout();
            this.debuggerControlsSplit.Panel2.SuspendLayout();
            this.debuggerControlsSplit.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // designerSplit
            // 
            this.designerSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.designerSplit.Location = new System.Drawing.Point(3, 3);
            this.designerSplit.Name = "designerSplit";
            this.designerSplit.Panel1.Controls.Add(this.diagram);
            this.designerSplit.Panel1.Controls.Add(this.commandBar);
            this.designerSplit.Panel2.Controls.Add(this.toolStrip);
            this.designerSplit.Size = new System.Drawing.Size(703, 212);
            this.designerSplit.SplitterDistance = 479;
            this.designerSplit.TabIndex = 0;
            // 
            // diagram
            // 
            this.diagram.Dock = System.Windows.Forms.DockStyle.Fill;
            this.diagram.Location = new System.Drawing.Point(0, 25);
            this.diagram.Name = "diagram";
            this.diagram.PropertyGrid = this.propertyGrid;
            this.diagram.Size = new System.Drawing.Size(479, 187);
            this.diagram.TabIndex = 2;
            // 
            // commandBar
            // 
            this.commandBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.commandBar.LargeIcons = false;
            this.commandBar.Location = new System.Drawing.Point(0, 0);
            this.commandBar.Name = "commandBar";
            this.commandBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.commandBar.Size = new System.Drawing.Size(479, 25);
            this.commandBar.TabIndex = 1;
            this.commandBar.Text = "commandBar1";
            // 
            // toolStrip
            // 
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.toolStrip.Panel1.Controls.Add(this.taskTree);
            this.toolStrip.Panel2.Controls.Add(this.propertyGrid);
            this.toolStrip.Size = new System.Drawing.Size(220, 212);
            this.toolStrip.SplitterDistance = 97;
            this.toolStrip.TabIndex = 0;
            // 
            // taskTree
            // 
            this.taskTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.taskTree.Location = new System.Drawing.Point(0, 0);
            this.taskTree.Name = "taskTree";
            this.taskTree.Size = new System.Drawing.Size(220, 97);
            this.taskTree.TabIndex = 0;
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(220, 111);
            this.propertyGrid.TabIndex = 0;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage3);
            this.tabControl.Controls.Add(this.tabPage4);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(717, 244);
            this.tabControl.TabIndex = 1;
            this.tabControl.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl_Selecting);
            this.tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl_Selected);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.designerSplit);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.localization.SetResourceKey(this.tabPage3, "Label_Designer");
            this.tabPage3.Size = new System.Drawing.Size(709, 218);
            this.tabPage3.TabIndex = 0;
            this.tabPage3.Text = "Designer";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.codeEditor);
            this.tabPage4.Controls.Add(this.debugCommands);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.localization.SetResourceKey(this.tabPage4, "Label_CodeEditor");
            this.tabPage4.Size = new System.Drawing.Size(709, 218);
            this.tabPage4.TabIndex = 1;
            this.tabPage4.Text = "Code";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // codeEditor
            // 
            this.codeEditor.AcceptsTab = true;
            this.codeEditor.DetectUrls = false;
            this.codeEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.codeEditor.Location = new System.Drawing.Point(3, 28);
            this.codeEditor.Name = "codeEditor";
            this.codeEditor.Size = new System.Drawing.Size(703, 187);
            this.codeEditor.TabIndex = 0;
            this.codeEditor.Text = "";
            this.codeEditor.WordWrap = false;
            // 
            // debugCommands
            // 
            this.debugCommands.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.debugCommands.LargeIcons = false;
            this.debugCommands.Location = new System.Drawing.Point(3, 3);
            this.debugCommands.Name = "debugCommands";
            this.debugCommands.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.debugCommands.Size = new System.Drawing.Size(703, 25);
            this.debugCommands.TabIndex = 2;
            this.debugCommands.Text = "commandBar1";
            // 
            // debuggerSplit
            // 
            this.debuggerSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.debuggerSplit.Location = new System.Drawing.Point(0, 0);
            this.debuggerSplit.Name = "debuggerSplit";
            this.debuggerSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.debuggerSplit.Panel1.Controls.Add(this.tabControl);
            this.debuggerSplit.Panel2.Controls.Add(this.debuggerControlsSplit);
            this.debuggerSplit.Size = new System.Drawing.Size(717, 489);
            this.debuggerSplit.SplitterDistance = 244;
            this.debuggerSplit.TabIndex = 2;
            // 
            // debuggerControlsSplit
            // 
            this.debuggerControlsSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.debuggerControlsSplit.Location = new System.Drawing.Point(0, 0);
            this.debuggerControlsSplit.Name = "debuggerControlsSplit";
            this.debuggerControlsSplit.Panel1.Controls.Add(this.debuggerDataViewer);
            this.debuggerControlsSplit.Panel2.Controls.Add(this.debugScopePropertyGrid);
            this.debuggerControlsSplit.Panel2.Controls.Add(this.panel1);
            this.debuggerControlsSplit.Size = new System.Drawing.Size(717, 241);
            this.debuggerControlsSplit.SplitterDistance = 239;
            this.debuggerControlsSplit.TabIndex = 0;
            // 
            // debuggerDataViewer
            // 
            this.debuggerDataViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.debuggerDataViewer.Location = new System.Drawing.Point(0, 0);
            this.debuggerDataViewer.Name = "debuggerDataViewer";
            this.debuggerDataViewer.Size = new System.Drawing.Size(239, 241);
            this.debuggerDataViewer.TabIndex = 0;
            this.debuggerDataViewer.Text = "";
            // 
            // debugScopePropertyGrid
            // 
            this.debugScopePropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.debugScopePropertyGrid.Location = new System.Drawing.Point(0, 29);
            this.debugScopePropertyGrid.Name = "debugScopePropertyGrid";
            this.debugScopePropertyGrid.Size = new System.Drawing.Size(474, 212);
            this.debugScopePropertyGrid.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.debuggerTaskResult);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(474, 29);
            this.panel1.TabIndex = 2;
            // 
            // debuggerTaskResult
            // 
            this.debuggerTaskResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.debuggerTaskResult.Location = new System.Drawing.Point(69, 0);
            this.debuggerTaskResult.Multiline = true;
            this.debuggerTaskResult.Name = "debuggerTaskResult";
            this.debuggerTaskResult.ReadOnly = true;
            this.debuggerTaskResult.Size = new System.Drawing.Size(405, 29);
            this.debuggerTaskResult.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.localization.SetResourceKey(this.label1, "Label_CurrentTaskResult");
            this.label1.Size = new System.Drawing.Size(69, 29);
            this.label1.TabIndex = 3;
            this.label1.Text = "Task Result";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DesignHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.debuggerSplit);
            this.Name = "DesignHost";
            this.Size = new System.Drawing.Size(717, 489);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            this.designerSplit.Panel1.ResumeLayout(false);
            this.designerSplit.Panel1.PerformLayout();
            this.designerSplit.Panel2.ResumeLayout(false);
            this.designerSplit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.diagram)).EndInit();
            this.toolStrip.Panel1.ResumeLayout(false);
            this.toolStrip.Panel2.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.debuggerSplit.Panel1.ResumeLayout(false);
            this.debuggerSplit.Panel2.ResumeLayout(false);
            this.debuggerSplit.ResumeLayout(false);
            this.debuggerControlsSplit.Panel1.ResumeLayout(false);
            this.debuggerControlsSplit.Panel2.ResumeLayout(false);
            this.debuggerControlsSplit.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.SplitContainer designerSplit;
        private System.Windows.Forms.SplitContainer toolStrip;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private TaskTree taskTree;
        private Diagram diagram;
        private JALLELIX.Windows.Forms.Commands.CommandBar commandBar;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.SplitContainer debuggerSplit;
        private System.Windows.Forms.SplitContainer debuggerControlsSplit;
        private System.Windows.Forms.RichTextBox debuggerDataViewer;
        private System.Windows.Forms.PropertyGrid debugScopePropertyGrid;
        private JALLELIX.Windows.Forms.Commands.CommandBar debugCommands;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox debuggerTaskResult;
        private XmlCodeEditor codeEditor;
    }
}
