/*
 * Edits a monthly recurrence pattern in one of two layouts, picked by two radio buttons: a fixed
 * day number of every N months, or a date sequence and day type of every N months. SetValue loads
 * a pattern into the controls and keeps it, and Value writes the controls back into that same
 * stored object. While the controls are being filled, the fillingForm flag stops the change
 * handlers from moving the radio selection. Otherwise, editing any input selects the layout it
 * belongs to.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JALLELIX.Schedule;

namespace JALLELIX.Windows.Forms.Schedule {
	/// <summary>Defines the form for creating and modifying monthly recurrence patterns.</summary>
	public class MonthlyRecurrencePatternControl : UserControlBase, IRecurrencePatternControl {
		/// <summary>The current recurrence pattern.</summary>
		private MonthlyRecurrencePattern value;
		/// <summary>Indicates whether the form is being filled.</summary>
		private bool fillingForm = false;

		private System.ComponentModel.IContainer components = null;

		/// <summary>Initializes a new instance of this class.</summary>
		public MonthlyRecurrencePatternControl() {
			this.InitializeComponent();
			// This runs after InitializeComponent because it fills combo boxes that
			// InitializeComponent creates.
			this.InitializeComboBoxes();
		}

		/// <summary>Gets a <see cref="RecurrencePattern" /> object from this form.</summary>	
		public RecurrencePattern Value {
			get {
				// The pattern is created lazily, so Value works without a prior SetValue. Later
				// reads update and return this same instance rather than a new one.
				if (this.value == null) this.value = new MonthlyRecurrencePattern();

				// Fixed values
				if (this.recurrenceType_Fixed.Checked) {
					this.value.RecurEveryDayNumber = (int) this.recurEveryDayNumber.Value;
					this.value.RecurEveryMonthNumber = (int) this.recurEveryMonthNumber.Value;
				}
				// Complex occurrences
				else {
					// A day number of zero marks the complex layout. SetValue reads any value
					// above zero as fixed, so the two methods round-trip.
					this.value.RecurEveryDayNumber = 0;
					this.value.RecurEveryMonthNumber = (int) this.recurEveryMonthNumber2.Value;
				}
				// Sequence details
				this.value.RecurEveryDayType = (DayType) EnumHelper.GetComboBoxValue(this.recurEveryDayType);
				this.value.RecurEveryDateSequence = (DateSequence) EnumHelper.GetComboBoxValue(this.recurEveryDateSequence);

				return this.value;
			}
		}

		/// <summary>Sets a <see cref="RecurrencePattern" /> object in this form.</summary>
		/// <param name="fromValue">The pattern to set.</param>
		public void SetValue(RecurrencePattern fromValue) {
			this.fillingForm = true;
			// A monthly pattern is kept by reference, so later reads of Value change the caller's
			// object. Any other pattern type is copied into a new monthly pattern instead.
			if (fromValue is MonthlyRecurrencePattern)
				this.value = (MonthlyRecurrencePattern) fromValue;
			else {
				MonthlyRecurrencePattern pattern = new MonthlyRecurrencePattern();
				fromValue.CopyTo(pattern);
				this.value = pattern;
			}

			// Determine fixed or complex pattern
			if (this.value.RecurEveryDayNumber > 0) {
				this.recurEveryDayNumber.Value = this.value.RecurEveryDayNumber;
				this.recurrenceType_Fixed.Checked = true;
			}
			else {
				// The fixed spinner still needs a value in its 1–31 range, so it shows today's
				// day. For example, on the 17th it shows 17. fillingForm stops its ValueChanged
				// handler from selecting the fixed option.
				this.recurEveryDayNumber.Value = DateTime.Now.Day;
				this.recurrenceType_Complex.Checked = true;
			}

			// Set monthly intervals
			this.recurEveryMonthNumber.Value = this.value.RecurEveryMonthNumber;
			// Both interval spinners get the same number, so switching layouts keeps the interval.
			// NumericUpDown rejects values outside 1–1000, so the pattern's interval must lie in
			// that range.
			this.recurEveryMonthNumber2.Value = this.value.RecurEveryMonthNumber;

			// Set dates in list
			EnumHelper.PopulateComboBox(this.recurEveryDateSequence, typeof(DateSequence), this.value.RecurEveryDateSequence);
			EnumHelper.PopulateComboBox(this.recurEveryDayType, typeof(DayType), this.value.RecurEveryDayType);
			
			this.fillingForm = false;
		}

		/// <summary>Determines whether the form is valid.</summary>
		/// <returns>True if the form is valid.</returns>
		public bool ValidateData() {
			// No checks are made here. The spinner ranges are the only limits on the numbers.
			return true;
		}

		/// <summary>Gets the type of recurrence pattern supported by this control.</summary>
		public Type SupportedRecurrenceType {
			get {
				return typeof(MonthlyRecurrencePattern);
			}
		}

		/// <summary>Gets a name suitable for identifying this control to the user e.g. in the UI.</summary>
		public string DisplayName {
			get {
				return "Monthly";
			}
		}

		#region Form Filling Methods

		/// <summary>Initializes the items in the form's various combo boxes.</summary>
		private void InitializeComboBoxes() {
			// When Resources is null the combo boxes stay empty until SetValue populates them.
			if (UserControlBase.Resources != null) {
				this.fillingForm = true;
				EnumHelper.PopulateComboBox(this.recurEveryDateSequence, typeof(DateSequence), DateSequence.First);
				EnumHelper.PopulateComboBox(this.recurEveryDayType, typeof(DayType), DayType.Day);
				this.fillingForm = false;
			}
		}

		/// <summary>Selects a radio button option if the form is not being filled.</summary>
		/// <param name="option">The option to select.</param>
		private void SelectOption(RadioButton option) {
			// Every change handler routes through here, so programmatic fills don't override the
			// radio state chosen by SetValue.
			if (!this.fillingForm) option.Checked = true;
		}

		#endregion

		#region Form Control Events

		#region Fixed Pattern

		/// <summary>
		/// Editing either fixed-layout spinner selects the fixed option.
		/// </summary>
		private void recurEveryDayNumber_ValueChanged(object sender, System.EventArgs e) {
			this.SelectOption(this.recurrenceType_Fixed);
		}

		private void recurEveryMonthNumber_ValueChanged(object sender, System.EventArgs e) {
			this.SelectOption(this.recurrenceType_Fixed);
		}

		#endregion

		#region Complex Pattern

		/// <summary>
		/// Changing either combo box or the second interval spinner selects the complex option.
		/// </summary>
		private void recurEveryDateSequence_SelectedIndexChanged(object sender, System.EventArgs e) {
			this.SelectOption(this.recurrenceType_Complex);
		}

		private void recurEveryDayType_SelectedIndexChanged(object sender, System.EventArgs e) {
			this.SelectOption(this.recurrenceType_Complex);
		}

		private void recurEveryMonthNumber2_ValueChanged(object sender, System.EventArgs e) {
			this.SelectOption(this.recurrenceType_Complex);
		}

		#endregion

		#endregion

		#region Component Designer generated code
		
		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.</summary>
		private void InitializeComponent() {
			this.recurrenceType_Fixed = new System.Windows.Forms.RadioButton();
			this.recurrenceType_Complex = new System.Windows.Forms.RadioButton();
			this.recurEveryDayNumber = new System.Windows.Forms.NumericUpDown();
			this.label7 = new System.Windows.Forms.Label();
			this.recurEveryMonthNumber = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.recurEveryDateSequence = new System.Windows.Forms.ComboBox();
			this.recurEveryDayType = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.recurEveryMonthNumber2 = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.recurEveryDayNumber)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.recurEveryMonthNumber)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.recurEveryMonthNumber2)).BeginInit();
			this.SuspendLayout();
			// 
			// recurrenceType_Fixed
			// 
			this.recurrenceType_Fixed.AutoSize = true;
			this.recurrenceType_Fixed.Checked = true;
			this.commands.SetCommand(this.recurrenceType_Fixed, null);
			this.recurrenceType_Fixed.Location = new System.Drawing.Point(13, 13);
			this.recurrenceType_Fixed.Name = "recurrenceType_Fixed";
			this.localization.SetResourceKey(this.recurrenceType_Fixed, "Label_MonthlyRecurEveryDay");
			this.recurrenceType_Fixed.Size = new System.Drawing.Size(44, 17);
			this.recurrenceType_Fixed.TabIndex = 14;
			this.recurrenceType_Fixed.TabStop = true;
			this.recurrenceType_Fixed.Text = "Day";
			this.recurrenceType_Fixed.UseVisualStyleBackColor = true;
			// 
			// recurrenceType_Complex
			// 
			this.recurrenceType_Complex.AutoSize = true;
			this.commands.SetCommand(this.recurrenceType_Complex, null);
			this.recurrenceType_Complex.Location = new System.Drawing.Point(13, 43);
			this.recurrenceType_Complex.Name = "recurrenceType_Complex";
			this.localization.SetResourceKey(this.recurrenceType_Complex, "Label_MonthlyRecurEveryComplex");
			this.recurrenceType_Complex.Size = new System.Drawing.Size(44, 17);
			this.recurrenceType_Complex.TabIndex = 15;
			this.recurrenceType_Complex.Text = "The";
			this.recurrenceType_Complex.UseVisualStyleBackColor = true;
			// 
			// recurEveryDayNumber
			// 
			this.recurEveryDayNumber.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(162)));
			this.recurEveryDayNumber.Location = new System.Drawing.Point(85, 13);
			this.recurEveryDayNumber.Maximum = new decimal(new int[] {
																		 31,
																		 0,
																		 0,
																		 0});
			this.recurEveryDayNumber.Minimum = new decimal(new int[] {
																		 1,
																		 0,
																		 0,
																		 0});
			this.recurEveryDayNumber.Name = "recurEveryDayNumber";
			this.recurEveryDayNumber.Size = new System.Drawing.Size(60, 21);
			this.recurEveryDayNumber.TabIndex = 12;
			this.recurEveryDayNumber.Value = new decimal(new int[] {
																	   1,
																	   0,
																	   0,
																	   0});
			this.recurEveryDayNumber.ValueChanged += new System.EventHandler(this.recurEveryDayNumber_ValueChanged);
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(162)));
			this.label7.Location = new System.Drawing.Point(151, 13);
			this.label7.Name = "label7";
			this.localization.SetResourceKey(this.label7, "Label_MonthlyRecurEveryDayOfEvery");
			this.label7.Size = new System.Drawing.Size(59, 21);
			this.label7.TabIndex = 13;
			this.label7.Text = "of every";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// recurEveryMonthNumber
			// 
			this.recurEveryMonthNumber.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(162)));
			this.recurEveryMonthNumber.Location = new System.Drawing.Point(218, 13);
			this.recurEveryMonthNumber.Maximum = new decimal(new int[] {
																		   1000,
																		   0,
																		   0,
																		   0});
			this.recurEveryMonthNumber.Minimum = new decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   0});
			this.recurEveryMonthNumber.Name = "recurEveryMonthNumber";
			this.recurEveryMonthNumber.Size = new System.Drawing.Size(60, 21);
			this.recurEveryMonthNumber.TabIndex = 16;
			this.recurEveryMonthNumber.Value = new decimal(new int[] {
																		 1,
																		 0,
																		 0,
																		 0});
			this.recurEveryMonthNumber.ValueChanged += new System.EventHandler(this.recurEveryMonthNumber_ValueChanged);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(162)));
			this.label1.Location = new System.Drawing.Point(284, 13);
			this.label1.Name = "label1";
			this.localization.SetResourceKey(this.label1, "Label_MonthlyRecurEveryDayOfEveryMonths");
			this.label1.Size = new System.Drawing.Size(62, 21);
			this.label1.TabIndex = 17;
			this.label1.Text = "month(s)";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// recurEveryDateSequence
			// 
			this.recurEveryDateSequence.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.recurEveryDateSequence.FormattingEnabled = true;
			this.recurEveryDateSequence.Location = new System.Drawing.Point(85, 41);
			this.recurEveryDateSequence.Name = "recurEveryDateSequence";
			this.recurEveryDateSequence.Size = new System.Drawing.Size(99, 21);
			this.recurEveryDateSequence.TabIndex = 18;
			this.recurEveryDateSequence.SelectedIndexChanged += new System.EventHandler(this.recurEveryDateSequence_SelectedIndexChanged);
			// 
			// recurEveryDayType
			// 
			this.recurEveryDayType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.recurEveryDayType.FormattingEnabled = true;
			this.recurEveryDayType.Location = new System.Drawing.Point(187, 41);
			this.recurEveryDayType.Name = "recurEveryDayType";
			this.recurEveryDayType.Size = new System.Drawing.Size(91, 21);
			this.recurEveryDayType.TabIndex = 19;
			this.recurEveryDayType.SelectedIndexChanged += new System.EventHandler(this.recurEveryDayType_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(162)));
			this.label2.Location = new System.Drawing.Point(421, 41);
			this.label2.Name = "label2";
			this.localization.SetResourceKey(this.label2, "Label_MonthlyRecurEveryComplexOfEveryMonths");
			this.label2.Size = new System.Drawing.Size(62, 21);
			this.label2.TabIndex = 22;
			this.label2.Text = "month(s)";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// recurEveryMonthNumber2
			// 
			this.recurEveryMonthNumber2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(162)));
			this.recurEveryMonthNumber2.Location = new System.Drawing.Point(352, 41);
			this.recurEveryMonthNumber2.Maximum = new decimal(new int[] {
																			1000,
																			0,
																			0,
																			0});
			this.recurEveryMonthNumber2.Minimum = new decimal(new int[] {
																			1,
																			0,
																			0,
																			0});
			this.recurEveryMonthNumber2.Name = "recurEveryMonthNumber2";
			this.recurEveryMonthNumber2.Size = new System.Drawing.Size(63, 21);
			this.recurEveryMonthNumber2.TabIndex = 21;
			this.recurEveryMonthNumber2.Value = new decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  0});
			this.recurEveryMonthNumber2.ValueChanged += new System.EventHandler(this.recurEveryMonthNumber2_ValueChanged);
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(162)));
			this.label3.Location = new System.Drawing.Point(284, 41);
			this.label3.Name = "label3";
			this.localization.SetResourceKey(this.label3, "Label_MonthlyRecurEveryComplexOfEvery");
			this.label3.Size = new System.Drawing.Size(62, 21);
			this.label3.TabIndex = 20;
			this.label3.Text = "of every";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// MonthlyRecurrencePatternControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.recurEveryMonthNumber2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.recurEveryDayType);
			this.Controls.Add(this.recurEveryDateSequence);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.recurEveryMonthNumber);
			this.Controls.Add(this.recurrenceType_Fixed);
			this.Controls.Add(this.recurrenceType_Complex);
			this.Controls.Add(this.recurEveryDayNumber);
			this.Controls.Add(this.label7);
			this.Name = "MonthlyRecurrencePatternControl";
			this.Size = new System.Drawing.Size(518, 79);
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.recurEveryDayNumber)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.recurEveryMonthNumber)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.recurEveryMonthNumber2)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#endregion

		/// <summary>
		/// This forwards to the WinForms container validation, which is separate from ValidateData.
		/// </summary>
		bool IRecurrencePatternControl.Validate() {
			return ((UserControl)this).Validate();
		}

		#region Other Declarations

		/// <summary>
		/// These controls are created and laid out in InitializeComponent.
		/// </summary>
		private System.Windows.Forms.RadioButton recurrenceType_Fixed;
		private System.Windows.Forms.RadioButton recurrenceType_Complex;
		private System.Windows.Forms.NumericUpDown recurEveryDayNumber;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.NumericUpDown recurEveryMonthNumber;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox recurEveryDateSequence;
		private System.Windows.Forms.ComboBox recurEveryDayType;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown recurEveryMonthNumber2;
		private System.Windows.Forms.Label label3;

		#endregion

	}
}
