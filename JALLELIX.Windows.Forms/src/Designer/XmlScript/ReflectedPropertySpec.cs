/*
 * Exposes one CLR property of a live object as an entry in a property bag. The spec reads and
 * writes that object through reflection whenever the bag raises a value event for this entry.
 */
using System;
using System.Reflection;
using JALLELIX.PropertyBag;
using System.Collections.Generic;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    public class ReflectedPropertySpec : PropertySpec
    {
        private object attachedObject;
        private PropertyInfo attachedProperty;
        private JALLELIX.PropertyBag.PropertyBag bag;

        public ReflectedPropertySpec(PropertyInfo property, object obj, JALLELIX.PropertyBag.PropertyBag bag)
            : base(property.Name, property.PropertyType)
        {
            this.bag = bag;

            attachedObject = obj;
            attachedProperty = property;

            List<Attribute> myAttributes = new List<Attribute>();
            // Passing true also collects attributes inherited from base declarations of the
            // property, and all of them are copied into this spec's Attributes array.
            foreach (Attribute attr in property.GetCustomAttributes(true))
            {
                myAttributes.Add(attr);
            }

            Attributes = myAttributes.ToArray();

            // The bag raises one event for all its specs, so each handler acts only for its own
            // spec. These handlers are never removed, so the bag keeps this spec and the attached
            // object reachable for as long as the bag itself lives.
            this.bag.GetValue += delegate(object sender, PropertySpecEventArgs e)
            {
                if (e.Property == this)
                {
                    e.Value = attachedProperty.GetValue(attachedObject, null);
                }
            };

            this.bag.SetValue += delegate(object sender, PropertySpecEventArgs e)
            {
                if (e.Property == this)
                {
                    attachedProperty.SetValue(attachedObject, e.Value, null);
                }
            };
        }

        public static ReflectedPropertySpec Create(object instance, string propertyName, JALLELIX.PropertyBag.PropertyBag bag)
        {
            // Type.GetProperty returns null for an unknown name, and the constructor then throws
            // when it reads property.Name; a name matched by several properties makes GetProperty
            // throw.
            return new ReflectedPropertySpec(instance.GetType().GetProperty(propertyName), instance, bag);
        }

        public object AttachedObject
        {
            get { return attachedObject; }
        }

        public PropertyInfo AttachedProperty
        {
            get { return attachedProperty; }
        }

        public JALLELIX.PropertyBag.PropertyBag Bag
        {
            get { return bag; }
        }
    }
}
