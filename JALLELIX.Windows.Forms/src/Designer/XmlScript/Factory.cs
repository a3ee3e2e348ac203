/*
 * Maps script task types to the diagram box types that edit them, creates and initializes those
 * boxes, and supplies names, tooltips and descriptions for tasks. Known types resolve through a
 * lazily filled cache. Other types fall back to a DesignerAttribute on the type, or to a generic
 * box chosen by base class, and that result is cached too. Task boxes are instantiated by
 * reflection and initialized through an Initialize overload found by the task's runtime type. The
 * typed Create overloads for projects, lists, criteria, conditions, columns and parameters
 * construct their box directly, then initialize it and call UpdateContent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks;
using JALLELIX.Xml.Scripting.Tasks.Mail;
using JALLELIX.Xml.Scripting.Tasks.Sql;
using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    using Criteria = JALLELIX.Xml.Scripting.Criteria;
    using CriteriaCollection = JALLELIX.Xml.Scripting.CriteriaCollection;

    public static class Factory
    {
        /// <summary>
        /// Task type to designer type; null until the first GetDesigner call.
        /// </summary>
        private static Dictionary<Type, Type> designerCache;

        #region Designer
        /// <summary>
        /// Resolves a designer for a type not yet in the cache. The first DesignerAttribute found,
        /// inherited ones included, wins; its type name must load, because Type.GetType is asked to
        /// throw otherwise.
        /// </summary>
        private static Type GetDesignerCore(Type taskType)
        {
            var attributes = taskType.GetCustomAttributes(typeof(DesignerAttribute), true);
            for (int i = 0; i < attributes.Length; i++)
            {
                return Type.GetType(((DesignerAttribute)attributes[i]).DesignerTypeName, true);
            }

            // can we find designer automatically
            if (taskType.IsSubclassOf(typeof(ValueBasedTask)))
            {
                return typeof(Windows.Forms.Designer.XmlScript.Tasks.GenericValueBasedTaskBox);
            }
            else if (taskType.IsSubclassOf(typeof(TaskCollection)))
            {
                return typeof(Windows.Forms.Designer.XmlScript.Tasks.GenericTaskCollectionBox);
            }

            return typeof(Windows.Forms.Designer.XmlScript.Tasks.GenericTaskBox);
        }

        private static Type GetDesigner(Type taskType)
        {
            // The cache is seeded with 18 exact type mappings. A subclass of one of these types
            // does not match its entry and is resolved by GetDesignerCore instead.
            if (designerCache == null)
            {
                designerCache = new Dictionary<Type, Type>();
                designerCache[typeof(SetTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.SetTaskBox);
                designerCache[typeof(ValueTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.ValueTaskBox);
                designerCache[typeof(ForEachTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.ForEachTaskBox);
                designerCache[typeof(SetVariableTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.SetVariableTaskBox);
                designerCache[typeof(ThrowExceptionTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.ThrowExceptionBox);
                designerCache[typeof(IfTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.IfTaskBox);
                designerCache[typeof(MailTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.MailTaskBox);
                designerCache[typeof(TransformTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.TransformBox);
                designerCache[typeof(DeleteTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.DeleteTaskBox);
                designerCache[typeof(InsertTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.InsertTaskBox);
                designerCache[typeof(SelectTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.SelectTaskBox);
                designerCache[typeof(SqlDeleteTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.Sql.SqlDeleteBox);
                designerCache[typeof(SqlInsertTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.Sql.SqlInsertBox);
                designerCache[typeof(SqlUpdateTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.Sql.SqlUpdateBox);
                designerCache[typeof(SqlSelectTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.Sql.SqlSelectBox);
                designerCache[typeof(CallImportedProject)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.CallImportedProjectBox);
                designerCache[typeof(GroupTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.GroupTaskBox);
                designerCache[typeof(EvaluateTask)] = typeof(Windows.Forms.Designer.XmlScript.Tasks.EvaluateTaskBox);
            }

            Type designer = null;
            // Every resolved type is stored, so GetDesignerCore and its attribute lookup run at
            // most once per task type.
            if (!designerCache.TryGetValue(taskType, out designer))
            {
                designer = GetDesignerCore(taskType);
                designerCache[taskType] = designer;
            }

            return designer;
        }

        /// <summary>
        /// An inplace designer is used only if it can expand and is not itself a task canvas. For
        /// example, a designer implementing both ITaskCanvas and IExpandedContainer yields
        /// GenericTaskBox.
        /// </summary>
        private static Type GetInplaceDesigner(Type taskType)
        {
            Type designer = GetDesigner(taskType);

            if (designer != null)
            {
                // non task container and can expand? use it
                if (designer.GetInterface(typeof(ITaskCanvas).FullName) == null
                    && designer.GetInterface(typeof(IExpandedContainer).FullName) != null)
                {
                    return designer;
                }
            }

            return typeof(Windows.Forms.Designer.XmlScript.Tasks.GenericTaskBox);
        }

        /// <summary>
        /// Creates the box through its parameterless constructor; a type that is not a
        /// GraphicContainer gives null. Initialization prefers Initialize(Diagram, DesignContext,
        /// task type), then Initialize(DesignContext, task type), both looked up with the task's
        /// runtime type. If neither exists, the box is returned uninitialized.
        /// </summary>
        private static GraphicContainer CreateDesigner(Type designer, Diagram diagram, DesignContext designContext, ITask task)
        {
            GraphicContainer box = Activator.CreateInstance(designer) as GraphicContainer;

            if (box != null)
            {
                MethodInfo initializeMethod = designer.GetMethod("Initialize", new Type[] { typeof(Diagram), typeof(DesignContext), task.GetType() });
                if (initializeMethod != null)
                {
                    initializeMethod.Invoke(box, new object[] { diagram, designContext, task });
                }
                else
                {
                    initializeMethod = designer.GetMethod("Initialize", new Type[] { typeof(DesignContext), task.GetType() });
                    if (initializeMethod != null)
                    {
                        initializeMethod.Invoke(box, new object[] { designContext, task });
                    }
                }
            }

            return box;
        }
        #endregion Designer

        #region box classes
        /// <summary>
        /// This and the typed overloads below share one order: construct, Initialize, then
        /// UpdateContent, so the returned box already shows its content.
        /// </summary>
        public static ProjectBox Create(Diagram diagram, DesignContext designContext)
        {
            ProjectBox projectBox = new ProjectBox();
            projectBox.Initialize(diagram, designContext);
            projectBox.UpdateContent();
            return projectBox;
        }

        /// <summary>
        /// forceGeneric overrides everything else and always builds GenericTaskBox; otherwise
        /// inplace selects the restricted inplace lookup. The box then goes through
        /// GraphicHelper.UpdateIfNeeded before it is returned.
        /// </summary>
        public static GraphicContainer Create(Diagram diagram, DesignContext designContext, ITask task, bool inplace, bool forceGeneric)
        {
            Type designerType = null;
            GraphicContainer designer = null;

            if (forceGeneric)
            {
                designer = CreateDesigner(typeof(Tasks.GenericTaskBox), diagram, designContext, task);
            }
            else
            {
                // try to find specific designer
                if (inplace)
                {
                    designerType = GetInplaceDesigner(task.GetType());
                }
                else
                {
                    designerType = GetDesigner(task.GetType());
                }

                designer = CreateDesigner(designerType, diagram, designContext, task);
            }

            GraphicHelper.UpdateIfNeeded(designer);
            return designer;
        }

        public static TaskListBox Create(Diagram diagram, DesignContext designContext, TaskCollection tasks)
        {
            TaskListBox taskListBox = new TaskListBox();
            taskListBox.Initialize(diagram, designContext, tasks);
            taskListBox.UpdateContent();
            return taskListBox;
        }

        public static CriteriaBox Create(Diagram diagram, DesignContext designContext, Criteria criteria)
        {
            var criteriaBox = new CriteriaBox();
            criteriaBox.Initialize(diagram, designContext, criteria);
            criteriaBox.UpdateContent();
            return criteriaBox;
        }

        public static ConditionalTaskListBox Create(Diagram diagram, DesignContext designContext, ConditionalTaskList conditionalTaskList)
        {
            ConditionalTaskListBox conditionalTasklistBox = new ConditionalTaskListBox();
            conditionalTasklistBox.Initialize(diagram, designContext, conditionalTaskList);
            conditionalTasklistBox.UpdateContent();
            return conditionalTasklistBox;
        }

        /// <summary>
        /// Initialize rejects a null diagram or collection before UpdateContent builds the
        /// start-to-exit chain.
        /// </summary>
        public static CriteriaCollectionBox Create(Diagram diagram, DesignContext designContext, CriteriaCollection criteria)
        {
            var box = new CriteriaCollectionBox();
            box.Initialize(diagram, designContext, criteria);
            box.UpdateContent();
            return box;
        }
        public static ConditionBox Create(Diagram diagram, DesignContext designContext, Condition condition)
        {
            var conditionBox = new ConditionBox();
            conditionBox.Initialize(diagram, designContext, condition);
            conditionBox.UpdateContent();
            return conditionBox;
        }

        public static ColumnBox Create(Diagram diagram, DesignContext designContext, global::JALLELIX.Xml.Scripting.Column column)
        {
            var columnBox = new ColumnBox();
            columnBox.Initialize(diagram, designContext, column);
            columnBox.UpdateContent();
            return columnBox;
        }

        public static ParameterBox Create(Diagram diagram, DesignContext designContext, Parameter parameter)
        {
            var parameterBox = new ParameterBox();
            parameterBox.Initialize(diagram, designContext, parameter);
            parameterBox.UpdateContent();
            return parameterBox;
        }

        public static ColumnCollectionBox Create(Diagram diagram, DesignContext designContext, ColumnCollection<global::JALLELIX.Xml.Scripting.Column> columns)
        {
            var cols = new ColumnCollectionBox();
            cols.Initialize(diagram, designContext, columns);
            cols.UpdateContent();
            return cols;
        }

        public static ColumnMappingCollectionBox Create(Diagram diagram, DesignContext designContext, ColumnCollection<global::JALLELIX.Xml.Scripting.ColumnMapping> columns)
        {
            var cols = new ColumnMappingCollectionBox();
            cols.Initialize(diagram, designContext, columns);
            cols.UpdateContent();
            return cols;
        }

        /// <summary>
        /// A fixed 240 by 20 rounded rectangle that cannot be selected; CriteriaCollectionBox uses
        /// it to fill the flow when there are no criteria.
        /// </summary>
        public static GraphicObject CreatePlaceHolder(string title)
        {
            return new Basic2DShape
            {
                ShapeType = Basic2DShapeType.RoundedRectangle,
                Size = new Size2D(240, 20),
                Text = title,
                CanSelect = false,
            };
        }
        #endregion 
         
        /// <summary>
        /// Looked up from the service container on every access.
        /// </summary>
        private static IResourceService Resources
        {
            get { return ServiceContainer.Get<IResourceService>(); }
        }

        /// <summary>
        /// Removes every occurrence of "Task" from the runtime type name: SqlSelectTask gives
        /// SqlSelect, while CallImportedProject stays unchanged.
        /// </summary>
        public static string GetTaskName(ITask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            return task.GetType().Name.Replace("Task", "");
        }

        /// <summary>
        /// The resource key is the task name plus "_Description" in the Script_ group; for example,
        /// IfTask reads "If_Description".
        /// </summary>
        public static string GetTaskTooltip(ITask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            return Resources.GetString("Script_", GetTaskName(task) + "_Description");
        }

        /// <summary>
        /// Never returns null: a null task, a designer without a matching static GetDescription, or
        /// a null result all give an empty string.
        /// </summary>
        public static string GetTaskDescription(ITask task)
        {
            if (task != null)
            {
                Type designer = GetDesigner(task.GetType());
                if (designer != null)
                {
                    // FlattenHierarchy lets a public static GetDescription declared on a base box
                    // class be found from the derived designer type; its parameter must match the
                    // task's runtime type.
                    const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                    var method = designer.GetMethod("GetDescription", flags, null, new Type[] { task.GetType() }, null);
                    if (method != null)
                    {
                        object result = method.Invoke(null, new object[] { task });
                        return result != null ? result.ToString() : "";
                    }
                }
            }

            return "";
        }
    }
}
