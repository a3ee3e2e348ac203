/*
 * Extends DiagramBase for the XML-script designer: it marks selected graphics in red, supplies a
 * color theme created on first use, and chooses the object a property grid shows for a selected
 * graphic. That choice prefers an IEditingPropertyProvider's EditingProperties, then an
 * ITaskGraphic's Task, and otherwise gives null. Template path and root XPath are plain settings
 * hidden from designer serialization.
 */
namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    using System.Drawing;
    using System.Windows.Forms;
	using System.ComponentModel;
	using System.ComponentModel.Design;

	using JALLELIX.Xml.Scripting;
    using JALLELIX.Windows.Forms.Commands;
	using ILOG.Diagrammer;
    using ILOG.Diagrammer.Graphic;
	
    /// <summary>
    /// Summary description for Diagram.
    /// </summary>
    public class Diagram : DiagramBase
    {
        private ColorTheme         colors;
        private string             templateFilePath;
        private string             rootXPath = "/*";
        public Diagram()
        {
            SelectionStyle.ForeColor = Color.Red;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ColorTheme Colors
        {
            get
            {
                // Created on first read so that Colors and the ColorTheme override always return
                // the same instance; there is no setter to replace it.
                if( colors == null )
                {
                    colors = new ColorTheme();
                }

                return colors;
            }
        }

        public override Designer.ColorTheme ColorTheme
        {
            get { return Colors; }
        }

        protected override object GetSelectionObjectForPropertyGrid(GraphicObject obj)
        {
            object  returnValue = base.GetSelectionObjectForPropertyGrid (obj);
            
            IEditingPropertyProvider pp = returnValue as IEditingPropertyProvider;

            if( pp != null )
            {
                return pp.EditingProperties;
            }

            ITaskGraphic  g = returnValue as ITaskGraphic;

            if( g != null )
            {
                return g.Task;
            }

            // Any other selection, including a null result from the base call, shows nothing
            // rather than the raw graphic.
            return null;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TemplateFilePath
        {
            get
            {
                return templateFilePath;
            }
            set
            {
                templateFilePath = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RootXPath
        {
            get
            {
                return rootXPath;
            }
            set
            {
                rootXPath = value;
            }
        }
    }
}
