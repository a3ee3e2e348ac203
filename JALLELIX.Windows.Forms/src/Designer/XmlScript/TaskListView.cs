using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Resources;





using JALLELIX.Xml.Scripting;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    public class TaskListView : ListView<string>
    {
        #region Private types

        private class TaskListColumn : ListColumn
        {
            public TaskListColumn(string columnName, Type dataType) : base(columnName, dataType)
            {
            }

            /// <summary>
            /// Each access builds a new column object.
            /// </summary>
            public static TaskListColumn Name { get { return new TaskListColumn("Name", typeof(string)); } }

            public static TaskListColumn Description { get { return new TaskListColumn("Description", typeof(string)); } }

            public override ListColumn[] GetAllColumns()
            {
                return new ListColumn[] {
                            Name, Description
                        };
            }
        }

        #endregion

        #region Private member variables

        private Project project;
        #endregion

        #region Public constructors

        public TaskListView()
        {
            Sorting = SortOrder.Ascending;
        }

        #endregion

        #region Overriden methods

        protected override object GetColumnData(string item, ListColumn column)
        {
            if (column == TaskListColumn.Name)
            {
                return item;
            }
            else if (column == TaskListColumn.Description)
            {
                // The resource is looked up under the "Script_" prefix with the key built from the
                // task name, so a task "Copy" uses "Copy_Description".
                return Resources.GetString("Script_", item + "_Description");
            }
            else
                return null;
        }

        protected override IEnumerable<ListColumn> GetDefaultListedColumns()
        {
            // Name serves only as an instance to reach GetAllColumns, which lists both Name and
            // Description.
            return TaskListColumn.Name.GetAllColumns();
     
        }

        protected override IEnumerable<ListColumn> GetInternalColumns()
        {
            return new ListColumn[] {
                TaskListColumn.Name
            };
        }

        #endregion

        #region Public properties

        [DefaultValue(null)]
        public JALLELIX.Xml.Scripting.Project Project { get { return project; } set { project = value; RefreshData(); } }
        #endregion

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (Width > 2)
            {
                // The tile keeps a 20-pixel margin and 4 extra pixels of height, so a width of 300
                // with 32-pixel icons gives 280 by 36.
                TileSize = new Size(Width - 20, LargeImageList.ImageSize.Height + 4);
            }
        }


        public override void RefreshData()
        {
            // Nothing is bound until both Resources and Project are set; setting Project calls
            // this again.
            if (Resources == null || project == null)
                return;
                                                           
            DefaultItemImageIndex = Icons.GetImageIndex("Icon_Script");
            IDictionary<string, string> tasks = project.GetRegisteredTasks();
            List<string> taskTypes = new List<string>();
            foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in tasks)
            {
                Type t = TypeHelper.GetType(kvp.Value, false);
                // Keys whose type name cannot be resolved are skipped too, and an
                // ObsoleteAttribute inherited from a base class also hides the task.
                if (t != null && t.GetCustomAttributes(typeof(ObsoleteAttribute), true).Length == 0)  
                    taskTypes.Add(kvp.Key);
            }

            BindData(taskTypes);
        }
    }
}
