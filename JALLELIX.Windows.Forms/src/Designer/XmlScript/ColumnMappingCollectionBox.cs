/*
 * Supplies new ColumnMapping items to the shared column collection box, each bound to the design
 * context's project.
 */
using System.ComponentModel;

using JALLELIX.Xml;
using JALLELIX.Xml.Scripting;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public class ColumnMappingCollectionBox : BaseColumnCollectionBox<ColumnMapping>
	{
		protected override ColumnMapping CreateNewColumn()
		{
			return new ColumnMapping(DesignContext.Project);
		}
	}
}
