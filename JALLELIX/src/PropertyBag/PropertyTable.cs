using System;

using System.Collections;

namespace JALLELIX.PropertyBag
{
    /// <summary>
    /// Allows properties to be set and retrieved dynamically.
    /// </summary>
    [Serializable]
    public class PropertyTable : PropertyBag
    {
        // Fields.
        private Hashtable propValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="JALLELIX.PropertyBag.PropertyTable"/> class.
        /// </summary>
        public PropertyTable()
        {
            // Create our property value hash.
            propValues = new Hashtable();
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Object"/> with the specified property name.
        /// </summary>
        public object this[string key]
        {
            // Hashtable returns null for a missing key, so an unset name reads as null and is
            // indistinguishable from a stored null.
            get { return propValues[key]; }
            set { propValues[key] = value; }
        }

        /// <summary>
        /// Raises the <see cref="JALLELIX.PropertyBag.PropertyBag.GetValue"/> event.
        /// </summary>
        /// <param name="e">The <see cref="JALLELIX.PropertyBag.PropertySpecEventArgs"/> instance containing the event data.</param>
        protected override void OnGetValue(PropertySpecEventArgs e)
        {
            // The value is filled in before the base call, so handlers of the GetValue event see
            // the stored value and can replace it.
            e.Value = propValues[e.Property.Name];
            base.OnGetValue (e);
        }

        /// <summary>
        /// Raises the <see cref="JALLELIX.PropertyBag.PropertyBag.SetValue"/> event.
        /// </summary>
        /// <param name="e">The <see cref="JALLELIX.PropertyBag.PropertySpecEventArgs"/> instance containing the event data.</param>
        protected override void OnSetValue(PropertySpecEventArgs e)
        {
            // The value is stored before the base call, so SetValue handlers run after the table
            // already holds it.
            propValues[e.Property.Name] = e.Value;
            base.OnSetValue (e);
        }
    }
}
