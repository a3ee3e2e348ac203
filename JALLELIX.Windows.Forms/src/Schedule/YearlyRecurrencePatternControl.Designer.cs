namespace JALLELIX.Windows.Forms.Schedule
{
    partial class YearlyRecurrencePatternControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.recurrenceType_Fixed = new System.Windows.Forms.RadioButton();
            this.recurrenceType_Complex = new System.Windows.Forms.RadioButton();
            this.recurEveryMonth = new System.Windows.Forms.ComboBox();
            this.recurEveryDayNumber = new System.Windows.Forms.NumericUpDown();
            this.recurEveryDateSequence = new System.Windows.Forms.ComboBox();
            this.recurEveryDayType = new System.Windows.Forms.ComboBox();
            this.recurEveryMonth2 = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.recurEveryDayNumber)).BeginInit();
            this.SuspendLayout();
            // 
            // recurrenceType_Fixed
            // 
            this.recurrenceType_Fixed.AutoSize = true;
            this.recurrenceType_Fixed.Checked = true;
            this.commands.SetCommand(this.recurrenceType_Fixed, null);
            this.recurrenceType_Fixed.Location = new System.Drawing.Point(13, 13);
            this.recurrenceType_Fixed.Name = "recurrenceType_Fixed";
            this.localization.SetResourceKey(this.recurrenceType_Fixed, "Label_YearlyRecurEvery");
            this.recurrenceType_Fixed.Size = new System.Drawing.Size(52, 17);
            this.recurrenceType_Fixed.TabIndex = 14;
            this.recurrenceType_Fixed.TabStop = true;
            this.recurrenceType_Fixed.Text = "Every";
            this.recurrenceType_Fixed.UseVisualStyleBackColor = true;
            // 
            // recurrenceType_Complex
            // 
            this.recurrenceType_Complex.AutoSize = true;
            this.commands.SetCommand(this.recurrenceType_Complex, null);
            this.recurrenceType_Complex.Location = new System.Drawing.Point(13, 40);
            this.recurrenceType_Complex.Name = "recurrenceType_Complex";
            this.localization.SetResourceKey(this.recurrenceType_Complex, "Label_YearlyRecurEveryComplex");
            this.recurrenceType_Complex.Size = new System.Drawing.Size(44, 17);
            this.recurrenceType_Complex.TabIndex = 15;
            this.recurrenceType_Complex.Text = "The";
            this.recurrenceType_Complex.UseVisualStyleBackColor = true;
            // 
            // recurEveryMonth
            // 
            this.recurEveryMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.recurEveryMonth.FormattingEnabled = true;
            this.recurEveryMonth.Location = new System.Drawing.Point(85, 12);
            this.recurEveryMonth.Name = "recurEveryMonth";
            this.recurEveryMonth.Size = new System.Drawing.Size(99, 21);
            this.recurEveryMonth.TabIndex = 16;
            this.recurEveryMonth.SelectedIndexChanged += new System.EventHandler(this.recurEveryMonth_SelectedIndexChanged);
            // 
            // recurEveryDayNumber
            // 
            this.recurEveryDayNumber.Location = new System.Drawing.Point(190, 13);
            this.recurEveryDayNumber.Maximum = new decimal(new int[] { 31, 0, 0, 0 });
            this.recurEveryDayNumber.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.recurEveryDayNumber.Name = "recurEveryDayNumber";
            this.recurEveryDayNumber.Size = new System.Drawing.Size(51, 20);
            this.recurEveryDayNumber.TabIndex = 17;
            this.recurEveryDayNumber.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.recurEveryDayNumber.ValueChanged += new System.EventHandler(this.recurEveryDayNumber_ValueChanged);
            // 
            // recurEveryDateSequence
            // 
            this.recurEveryDateSequence.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.recurEveryDateSequence.FormattingEnabled = true;
            this.recurEveryDateSequence.Location = new System.Drawing.Point(85, 39);
            this.recurEveryDateSequence.Name = "recurEveryDateSequence";
            this.recurEveryDateSequence.Size = new System.Drawing.Size(99, 21);
            this.recurEveryDateSequence.TabIndex = 18;
            this.recurEveryDateSequence.SelectedIndexChanged += new System.EventHandler(this.recurEveryDateSequence_SelectedIndexChanged);
            // 
            // recurEveryDayType
            // 
            this.recurEveryDayType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.recurEveryDayType.FormattingEnabled = true;
            this.recurEveryDayType.Location = new System.Drawing.Point(190, 39);
            this.recurEveryDayType.Name = "recurEveryDayType";
            this.recurEveryDayType.Size = new System.Drawing.Size(91, 21);
            this.recurEveryDayType.TabIndex = 19;
            this.recurEveryDayType.SelectedIndexChanged += new System.EventHandler(this.recurEveryDayType_SelectedIndexChanged);
            // 
            // recurEveryMonth2
            // 
            this.recurEveryMonth2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.recurEveryMonth2.FormattingEnabled = true;
            this.recurEveryMonth2.Location = new System.Drawing.Point(321, 38);
            this.recurEveryMonth2.Name = "recurEveryMonth2";
            this.recurEveryMonth2.Size = new System.Drawing.Size(99, 21);
            this.recurEveryMonth2.TabIndex = 20;
            this.recurEveryMonth2.SelectedIndexChanged += new System.EventHandler(this.recurEveryMonth2_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(287, 38);
            this.label1.Name = "label1";
            this.localization.SetResourceKey(this.label1, "Label_YearlyRecurEveryComplexOf");
            this.label1.Size = new System.Drawing.Size(28, 21);
            this.label1.TabIndex = 21;
            this.label1.Text = "of";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // YearlyRecurrencePatternControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.recurEveryMonth2);
            this.Controls.Add(this.recurEveryDayType);
            this.Controls.Add(this.recurEveryDateSequence);
            this.Controls.Add(this.recurEveryDayNumber);
            this.Controls.Add(this.recurEveryMonth);
            this.Controls.Add(this.recurrenceType_Fixed);
            this.Controls.Add(this.recurrenceType_Complex);
            this.Name = "YearlyRecurrencePatternControl";
            this.Size = new System.Drawing.Size(429, 71);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.recurEveryDayNumber)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton recurrenceType_Fixed;
        private System.Windows.Forms.RadioButton recurrenceType_Complex;
        private System.Windows.Forms.ComboBox recurEveryMonth;
        private System.Windows.Forms.NumericUpDown recurEveryDayNumber;
        private System.Windows.Forms.ComboBox recurEveryDateSequence;
        private System.Windows.Forms.ComboBox recurEveryDayType;
        private System.Windows.Forms.ComboBox recurEveryMonth2;
        private System.Windows.Forms.Label label1;
    }
}
