using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Helps with getting and setting enums in Windows Forms ComboBox controls.
	/// </summary>
	public static class EnumHelper
	{
		private static IResourceService Resources
		{
			get
			{
				return ServiceContainer.Get<IResourceService>();
			}
		}

		/// <summary>
		/// Populates the combo box with the enumeration names.
		/// </summary>
		/// <param name="comboBox">The combo box to populate.</param>
		/// <param name="enumType">Type of the enum.</param>
		/// <param name="selectedValue">The selected enumeration value.</param>
		public static void PopulateComboBox(this ComboBox comboBox, Type enumType, object selectedValue)
		{
			if (comboBox == null)
				throw new ArgumentNullException("comboBox");
			if (enumType == null)
				throw new ArgumentNullException("enumType");

			comboBox.Items.Clear();

			// -1 means no item matched. When selectedValue is null or is not one of the enum's
			// values, no item is selected after the clear.
			int selectedIndex = -1;

			foreach (object enumValue in Enum.GetValues(enumType))
			{
				// Each value is looked up with the prefix "<EnumName>_" and the value's name. For
				// example, value Red of an enum named Color passes "Color_" and "Red".
				string resourceName = enumType.Name + "_";
				string resourceString = Resources.GetString(resourceName, enumValue.ToString());
				EnumPair pair = new EnumPair(enumValue, resourceString);
				int index = comboBox.Items.Add(pair);
				// A boxed enum equals only a value of the same enum type, so passing the
				// underlying integer (for example 1) selects nothing.
				if (enumValue.Equals(selectedValue))
				{
					selectedIndex = index;
				}
			}

			if (selectedIndex != -1)
			{
				comboBox.SelectedIndex = selectedIndex;
			}
		}

		/// <summary>
		/// Gets the combo box value.
		/// </summary>
		/// <param name="comboBox">The combo box.</param>
		public static object GetComboBoxValue(this ComboBox comboBox)
		{
			if (comboBox == null)
				throw new ArgumentNullException("comboBox");

			// Returns null when nothing is selected or when the selected item was not added as an
			// EnumPair.
			if (comboBox.SelectedIndex != -1)
			{
				EnumPair pair = comboBox.SelectedItem as EnumPair;
				if (pair != null)
				{
					return pair.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Describes an item that will be displayed in the combo box
		/// </summary>
		public class EnumPair
		{
			private string text;
			private object _value;

			/// <summary>
			/// Initializes a new instance of the <see cref="EnumPair"/> class.
			/// </summary>
			/// <param name="value">The enum value.</param>
			/// <param name="text">The text to display for the enum.</param>
			public EnumPair(object value, string text)
			{
				_value = value;
				this.text = text;
			}

			/// <summary>
			/// Gets the text to display for this enum.
			/// </summary>
			/// <value>A <see cref="System.String"/> that contains the text.</value>
			public string Text
			{
				get
				{
					return text;
				}
			}

			/// <summary>
			/// Gets the enum value of this enum.
			/// </summary>
			/// <value>A <see cref="System.Object"/> that contains the value.</value>
			public object Value
			{
				get { return _value; }
			}

			/// <summary>
			/// Returns a <see cref="System.String"/> that represents this instance.
			/// </summary>
			/// <returns>
			/// A <see cref="System.String"/> that represents this instance.
			/// </returns>
			public override string ToString()
			{
				// The combo box displays ToString(), so the localised text shows instead of the
				// enum name.
				return text;
			}
		}
	}
}
