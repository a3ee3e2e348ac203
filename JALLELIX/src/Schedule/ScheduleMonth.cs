using System.Xml.XPath;

namespace JALLELIX.Schedule
{
}
