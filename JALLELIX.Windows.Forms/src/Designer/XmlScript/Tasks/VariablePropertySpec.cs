/*
 * A property spec for a named variable, always typed as string.
 */
using JALLELIX.PropertyBag;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class VariablePropertySpec : PropertySpec
    {
        public VariablePropertySpec(string name)
            : base(name, typeof(string))
        {
        }
    }
}
