using System;

namespace JALLELIX.PropertyBag
{
	/// <summary>
	/// The properties of a <see cref="PropertyBag"/>.
	/// </summary>
	[Serializable]
	public class PropertySpecCollection : Collection<PropertySpec>
	{
		/// <summary>
		/// Gets the property with the given name, or null.
		/// </summary>
		public PropertySpec this[string name]
		{
			get
			{
				foreach (PropertySpec spec in this)
				{
					if (spec.Name == name)
					{
						return spec;
					}
				}

				return null;
			}
		}
	}
}
