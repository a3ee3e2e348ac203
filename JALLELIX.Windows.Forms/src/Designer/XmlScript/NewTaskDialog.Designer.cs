namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	
    using JALLELIX.Windows.Forms;
    using JALLELIX.Xml.Scripting;
	/// <summary>
	/// Dialog for selecting script tasks.
	/// </summary>
	public class NewTaskDialog : DialogBase
	{
		private TaskListView taskListView1;
		private System.Windows.Forms.Label label1;

		private System.ComponentModel.IContainer components = null;
		public NewTaskDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
        
        
        [DefaultValue(null)]
        public Project Project 
        {
            get { return taskListView1.Project; }
            set { taskListView1.Project = value; }
        }
        [DefaultValue(true)]
        public bool MultiSelect 
        {
            get { return taskListView1.MultiSelect; }
            set { taskListView1.MultiSelect = value; }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated (e);
            taskListView1.Focus(); 
        }

        public IList<string> GetSelectedTasks()
        {
            return taskListView1.Selection;
        }
        
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.taskListView1 = new TaskListView();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.commands.SetCommand(this.ButtonOK, null);
            this.ButtonOK.Location = new System.Drawing.Point(276, 333);
            this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
            // 
            // ButtonCancel
            // 
            this.commands.SetCommand(this.ButtonCancel, null);
            this.ButtonCancel.Location = new System.Drawing.Point(357, 333);
            this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
            // 
            // taskListView1
            // 
            this.taskListView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.taskListView1.Location = new System.Drawing.Point(12, 39);
            this.taskListView1.Name = "taskListView1";
            this.taskListView1.Size = new System.Drawing.Size(420, 288);
            this.taskListView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.taskListView1.TabIndex = 2;
            this.taskListView1.UseCompatibleStateImageBehavior = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.localization.SetResourceKey(this.label1, "Label_PleaseSelectAScriptTask");
            this.label1.Size = new System.Drawing.Size(420, 27);
            this.label1.TabIndex = 3;
            this.label1.Text = "Please select a task from below";
            // 
            // NewTaskDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(444, 368);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.taskListView1);
            this.IconResourceKey = "Icon_Task";
            this.Name = "NewTaskDialog";
            this.localization.SetResourceKey(this, "Title_NewScriptTask");
            this.Text = "New Task";
            this.Controls.SetChildIndex(this.taskListView1, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

	}
}
