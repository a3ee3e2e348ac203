/*
 * Pairs a Condition with the task list that goes with it, read from and written to XML as a
 * "Condition" element and a "Perform" element. The constructor creates both parts, so the
 * properties are never null and parsing fills existing objects rather than replacing them.
 * Compiling writes the condition first and the tasks second, with no enclosing element of its own,
 * so the caller must write the surrounding element. ConditionalTaskListCollection is a plain list
 * with no XML handling of its own.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting
{
    /// <summary>
    /// A condition/tasklist pair
    /// </summary>
    [Serializable]
    public class ConditionalTaskList : IXmlSerializable
    {

        private Condition condition;
        public Condition Condition
        {
            get { return condition; }
        }

        private TaskCollection tasks;
        public TaskCollection Tasks
        {
            get { return tasks; }
        }

        public ConditionalTaskList(Project project)
        {
            // The node names given here are the element names that XmlParse matches below, so the
            // two must change together.
            tasks = new TaskCollection("Perform", project);
            condition = new Condition("Condition", project);
        }
        

        #region IXmlSerializable Members

        public virtual void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            condition.XmlCompile(writer, options);
            tasks.XmlCompile(writer, options);
        }

        public virtual void XmlParse(XPathNavigator xmlNavigator)
        {
            if (xmlNavigator == null)
                throw new ArgumentNullException("xmlNavigator");

            // Only direct child elements are visited; a repeated "Condition" or "Perform" element
            // is parsed again into the same object.
            foreach (XPathNavigator node in xmlNavigator.SelectChildren(XPathNodeType.Element))
            {
                switch (node.LocalName)
                {
                    case "Condition":
                        condition.XmlParse(node);
                        break;
                    case "Perform":
                        tasks.XmlParse(node);
                        // Any other element name is skipped without error.
                        break;
                }
            }
        }

        #endregion
    }
}

namespace JALLELIX.Xml.Scripting
{
    [Serializable]
    public class ConditionalTaskListCollection : List<ConditionalTaskList>
    {

    }
}
