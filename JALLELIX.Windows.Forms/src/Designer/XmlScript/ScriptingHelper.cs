/*
 * Helpers that work over the parent chain of diagram objects and over a script definition's
 * properties. They find the enclosing task graphic, build a scope path from scope providers up to
 * the nearest task canvas, and turn a definition's editable properties into a property bag for
 * editing.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using JALLELIX.PropertyBag;
using JALLELIX.Xml.Scripting;
using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    public static class ScriptingHelper
    {
        /// <summary>
        /// Finds the parent task of the given Object, or null if its not part of a task.
        /// </summary>
        public static ITaskGraphic FindParentTask(this GraphicObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            //travel up the tree until you find a parent task or you reach the root
            GraphicObject currentObj = obj;
            // The object itself is tested first, so a task graphic returns itself; reaching the
            // root without a match returns null.
            ITaskGraphic task = currentObj as ITaskGraphic;
            while (task == null)
            {
                if (currentObj == null) break;
                currentObj = currentObj.Parent;
                task = currentObj as ITaskGraphic;
            }

            return task;
        }

        public static string EvaluateScopePath(IScriptGraphic taskGraph)
        {
            // The argument must also be a GraphicObject, because otherwise the cast yields null
            // and the overload below reads its Parent.
            return EvaluateScopePath(taskGraph as GraphicObject);
        }

        public static string EvaluateScopePath(GraphicObject taskGraph)
        {
            // The walk starts at the parent, so the object's own scope is not included. Providers'
            // paths are prepended with no separator. The first task canvas adds its
            // ParentScopePath with a "/" and ends the walk. For example, one provider returning
            // "item" under a canvas whose ParentScopePath is "root" gives "root/item". Without a
            // canvas, the result is just the providers' paths joined together.
            GraphicObject current = taskGraph.Parent;

            string path = string.Empty;

            while (current != null)
            {
                ITaskCanvas taskCanvas = current as ITaskCanvas;
                if (taskCanvas != null)
                {
                    if (string.IsNullOrEmpty(path))
                    {
                        path = taskCanvas.ParentScopePath;
                    }
                    else
                    {
                        path = taskCanvas.ParentScopePath + "/" + path;
                    }
                    break;
                }
                else
                {
                    IScriptingScopeProvider scopeProvider = current as IScriptingScopeProvider;
                    if (scopeProvider != null)
                    {
                        path = scopeProvider.GetScopePath() + path;
                    }
                }
                current = current.Parent;
            }
            return path;
        }

        public static PropertyBag.PropertyBag ReflectProperties(IScriptGraphic scriptGraphic)
        {
            if (scriptGraphic == null)
            {
                throw new ArgumentNullException("scriptGraphic");
            }

            // Stays empty when the definition is null.
            PropertyBag.PropertyBag props = new PropertyBag.PropertyBag();

            if (scriptGraphic.Definition != null)
            {
                foreach (PropertyInfo pi in scriptGraphic.Definition.GetType().GetProperties())
                {
                    var attributes = pi.GetCustomAttributes(typeof(EditorAttribute), true);

                    // only reflect simple types (enum, bool, int, string)
                    if (pi.CanWrite && pi.Name != "XmlNodeName"
                        && (pi.PropertyType.IsEnum || pi.PropertyType.IsPrimitive || pi.PropertyType == typeof(String))
                        || (attributes != null && attributes.Length > 0))
                    {
                        // XPath properties get a spec built on the script graphic; all others get
                        // one built directly on the definition.
                        if (pi.GetCustomAttributes(typeof(XPathSpecAttribute), true).Length > 0)
                        {
                            // use XPath aware editor control
                            XPathPropertySpec spec = new XPathPropertySpec(pi, scriptGraphic, props);
                            props.Properties.Add(spec);
                        }
                        else
                        {
                            ReflectedPropertySpec spec = new ReflectedPropertySpec(pi, scriptGraphic.Definition, props);
                            props.Properties.Add(spec);
                        }
                    }
                }
            }

            return props;
        }
    }
}
