/*
 * Checks that picker controls keep Value in step with their text box and drop-down list, inside
 * forms run on the Ui helper's thread. TimePicker shows durations with localized format strings
 * and turns typed times into offsets from a reference time. The colour, font, dash and hatch
 * pickers are set from code, from typed text, or from their list.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Pickers;
using Xunit;

namespace JALLELIX.Tests.WinForms
{
	[Collection("WinForms")]
	public class PickerTests
	{
		[Fact]
		public void TimePickerShowsItsDurationInTheLocalizedFormat()
		{
			IResourceService resources = Ui.Services();
			Ui.Run(() =>
			{
				using (TimePicker picker = new TimePicker())
				{
					picker.Style = TimePicker.TimePickerStyle.Duration;
					picker.Value = TimeSpan.FromDays(2);
					// Two days use the Days format with 2, and 90 minutes use the Hours format
					// with 1.5, so the number is a double in the chosen unit.
					Assert.Equal(string.Format(resources.GetString("TimePickerFormat_Days"), 2d), picker.Text);
					picker.Value = TimeSpan.FromMinutes(90);
					Assert.Equal(string.Format(resources.GetString("TimePickerFormat_Hours"), 1.5d), picker.Text);
					Assert.Equal(TimeSpan.FromMinutes(90), picker.Value);

					// A typed time that is not in the list is kept as its distance from the
					// reference time, past midnight when it is earlier.
					picker.Style = TimePicker.TimePickerStyle.Hours;
					picker.ReferenceValue = TimeSpan.FromHours(9);
					picker.Text = "12:10";
					// 12:10 minus the 09:00 reference gives 3:10.
					Assert.Equal(new TimeSpan(3, 10, 0), picker.Value);
					picker.Text = "08:10";
					// 08:10 is before 09:00, so 08:10 + 24:00 − 09:00 gives 23:10.
					Assert.Equal(new TimeSpan(23, 10, 0), picker.Value);
				}
			});
		}

		[Fact]
		public void PickersHoldTheirValueFromCodeTextAndList()
		{
			Ui.Run(() =>
			{
				using (Form form = new Form())
				{
					ColorPicker color = new ColorPicker();
					FontPicker font = new FontPicker();
					DashStylePicker dash = new DashStylePicker();
					HatchStylePicker hatch = new HatchStylePicker();
					form.Controls.AddRange(new Control[] { color, font, dash, hatch });
					form.Show();

					font.Value = new Font(FontFamily.GenericSerif, 12f);
					hatch.Value = HatchStyle.DiagonalCross;
					Assert.Equal(12f, font.Value.Size);
					Assert.Equal(HatchStyle.DiagonalCross, hatch.Value);
					Assert.Equal("DiagonalCross", hatch.Controls.OfType<TextBox>().Single().Text);

					// A typed colour name is read back through the colour's converter.
					TextBox colorText = color.Controls.OfType<TextBox>().Single();
					colorText.Text = "Blue";
					// OnValidating is protected, so reflection invokes it to run the validation
					// that reads the typed text, without moving focus.
					typeof(Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic)
						.Invoke(colorText, new object[] { new System.ComponentModel.CancelEventArgs() });
					Assert.Equal(Color.Blue, color.Value);

					// The dash style, which cannot be typed, is chosen from the drop-down list.
					System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
					timer.Interval = 50;
					// PerformClick does not return while the drop-down is open, so the choice is
					// made from timer ticks; each tick reads PickerBase's private dropDown field
					// and waits until it exists.
					timer.Tick += delegate
					{
						ToolStripDropDown dropDown = (ToolStripDropDown)typeof(PickerBase)
							.GetField("dropDown", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dash);
						if (dropDown == null)
							return;
						timer.Stop();
						// The list box is hosted as the drop-down's first item.
						ListBox list = (ListBox)((ToolStripControlHost)dropDown.Items[0]).Control;
						list.SelectedItem = DashStyle.Dot;
						((IWindowsFormsEditorService)dash).CloseDropDown();
					};
					timer.Start();
					dash.Controls.OfType<Button>().Single().PerformClick();
					timer.Dispose();
					Assert.Equal(DashStyle.Dot, dash.Value);
				}
			});
		}
	}
}
