/*
 * Fills a ComboBox from a sequence, selects the item the predicate accepts, and returns whether
 * any entry ended up selected.
 */
namespace JALLELIX.Windows.Forms {
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	public static class ComboBoxHelper {
		public static bool PopulateCombo<T>(IEnumerable<T> items, ComboBox comboBox, Predicate<T> isSelected) {
			return PopulateCombo(items, true, true, comboBox, isSelected);
		}

		public static bool PopulateCombo<T>(IEnumerable<T> items, bool fixedList, bool emptySelection, ComboBox comboBox, Predicate<T> isSelected) {
			comboBox.Items.Clear();

			if (fixedList) {
				comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			}

			if (emptySelection) {
				// The blank entry takes index 0, so the real items start at 1.
				comboBox.Items.Add(String.Empty);
			}

			int selection = -1;
			foreach (var item in items) {
				int index = comboBox.Items.Add(item);
				if (isSelected != null && isSelected(item)) {
					// There is no break, so the last item accepted by isSelected wins.
					selection = index;
				}
			}

			// A fixed list is never left unselected when it has entries. With emptySelection on,
			// this fallback selects the blank entry.
			if (fixedList && selection < 0 && comboBox.Items.Count > 0) {
				selection = 0;
			}

			if (selection > -1) {
				comboBox.SelectedIndex = selection;
				return true;
			}

			return false;
		}
	}
}
