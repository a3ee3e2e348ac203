namespace JALLELIX.Windows.Forms.Schedule
{
    partial class WeeklyRecurrencePatternControl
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
            this.recurEveryValue = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chkMonday = new System.Windows.Forms.CheckBox();
            this.chkTuesday = new System.Windows.Forms.CheckBox();
            this.chkWednesday = new System.Windows.Forms.CheckBox();
            this.chkThursday = new System.Windows.Forms.CheckBox();
            this.chkSaturday = new System.Windows.Forms.CheckBox();
            this.chkFriday = new System.Windows.Forms.CheckBox();
            this.chkSunday = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.recurEveryValue)).BeginInit();
            this.SuspendLayout();
            // 
            // recurEveryValue
            // 
            this.recurEveryValue.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.recurEveryValue.Location = new System.Drawing.Point(99, 13);
            this.recurEveryValue.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.recurEveryValue.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.recurEveryValue.Name = "recurEveryValue";
            this.recurEveryValue.Size = new System.Drawing.Size(63, 21);
            this.recurEveryValue.TabIndex = 12;
            this.recurEveryValue.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.label7.Location = new System.Drawing.Point(168, 13);
            this.label7.Name = "label7";
            this.localization.SetResourceKey(this.label7, "Label_WeeklyRecurEveryDaysOn");
            this.label7.Size = new System.Drawing.Size(227, 21);
            this.label7.TabIndex = 13;
            this.label7.Text = "week(s) on:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.label1.Location = new System.Drawing.Point(3, 13);
            this.label1.Name = "label1";
            this.localization.SetResourceKey(this.label1, "Label_WeeklyRecurEvery");
            this.label1.Size = new System.Drawing.Size(90, 21);
            this.label1.TabIndex = 15;
            this.label1.Text = "Recur every";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkMonday
            // 
            this.chkMonday.AutoSize = true;
            this.commands.SetCommand(this.chkMonday, null);
            this.chkMonday.Location = new System.Drawing.Point(6, 47);
            this.chkMonday.Name = "chkMonday";
            this.localization.SetResourceKey(this.chkMonday, "DayType_Monday");
            this.chkMonday.Size = new System.Drawing.Size(64, 17);
            this.chkMonday.TabIndex = 16;
            this.chkMonday.Text = "Monday";
            this.chkMonday.UseVisualStyleBackColor = true;
            // 
            // chkTuesday
            // 
            this.chkTuesday.AutoSize = true;
            this.commands.SetCommand(this.chkTuesday, null);
            this.chkTuesday.Location = new System.Drawing.Point(110, 47);
            this.chkTuesday.Name = "chkTuesday";
            this.localization.SetResourceKey(this.chkTuesday, "DayType_Tuesday");
            this.chkTuesday.Size = new System.Drawing.Size(67, 17);
            this.chkTuesday.TabIndex = 17;
            this.chkTuesday.Text = "Tuesday";
            this.chkTuesday.UseVisualStyleBackColor = true;
            // 
            // chkWednesday
            // 
            this.chkWednesday.AutoSize = true;
            this.commands.SetCommand(this.chkWednesday, null);
            this.chkWednesday.Location = new System.Drawing.Point(214, 47);
            this.chkWednesday.Name = "chkWednesday";
            this.localization.SetResourceKey(this.chkWednesday, "DayType_Wednesday");
            this.chkWednesday.Size = new System.Drawing.Size(83, 17);
            this.chkWednesday.TabIndex = 18;
            this.chkWednesday.Text = "Wednesday";
            this.chkWednesday.UseVisualStyleBackColor = true;
            // 
            // chkThursday
            // 
            this.chkThursday.AutoSize = true;
            this.commands.SetCommand(this.chkThursday, null);
            this.chkThursday.Location = new System.Drawing.Point(318, 47);
            this.chkThursday.Name = "chkThursday";
            this.localization.SetResourceKey(this.chkThursday, "DayType_Thursday");
            this.chkThursday.Size = new System.Drawing.Size(70, 17);
            this.chkThursday.TabIndex = 19;
            this.chkThursday.Text = "Thursday";
            this.chkThursday.UseVisualStyleBackColor = true;
            // 
            // chkSaturday
            // 
            this.chkSaturday.AutoSize = true;
            this.commands.SetCommand(this.chkSaturday, null);
            this.chkSaturday.Location = new System.Drawing.Point(110, 70);
            this.chkSaturday.Name = "chkSaturday";
            this.localization.SetResourceKey(this.chkSaturday, "DayType_Saturday");
            this.chkSaturday.Size = new System.Drawing.Size(68, 17);
            this.chkSaturday.TabIndex = 21;
            this.chkSaturday.Text = "Saturday";
            this.chkSaturday.UseVisualStyleBackColor = true;
            // 
            // chkFriday
            // 
            this.chkFriday.AutoSize = true;
            this.commands.SetCommand(this.chkFriday, null);
            this.chkFriday.Location = new System.Drawing.Point(6, 70);
            this.chkFriday.Name = "chkFriday";
            this.localization.SetResourceKey(this.chkFriday, "DayType_Friday");
            this.chkFriday.Size = new System.Drawing.Size(54, 17);
            this.chkFriday.TabIndex = 20;
            this.chkFriday.Text = "Friday";
            this.chkFriday.UseVisualStyleBackColor = true;
            // 
            // chkSunday
            // 
            this.chkSunday.AutoSize = true;
            this.commands.SetCommand(this.chkSunday, null);
            this.chkSunday.Location = new System.Drawing.Point(214, 70);
            this.chkSunday.Name = "chkSunday";
            this.localization.SetResourceKey(this.chkSunday, "DayType_Sunday");
            this.chkSunday.Size = new System.Drawing.Size(62, 17);
            this.chkSunday.TabIndex = 22;
            this.chkSunday.Text = "Sunday";
            this.chkSunday.UseVisualStyleBackColor = true;
            // 
            // WeeklyRecurrencePatternControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.chkSunday);
            this.Controls.Add(this.chkSaturday);
            this.Controls.Add(this.chkFriday);
            this.Controls.Add(this.chkThursday);
            this.Controls.Add(this.chkWednesday);
            this.Controls.Add(this.chkTuesday);
            this.Controls.Add(this.chkMonday);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.recurEveryValue);
            this.Controls.Add(this.label7);
            this.Name = "WeeklyRecurrencePatternControl";
            this.Size = new System.Drawing.Size(398, 103);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.recurEveryValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.NumericUpDown recurEveryValue;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkMonday;
        private System.Windows.Forms.CheckBox chkTuesday;
        private System.Windows.Forms.CheckBox chkWednesday;
        private System.Windows.Forms.CheckBox chkThursday;
        private System.Windows.Forms.CheckBox chkSaturday;
        private System.Windows.Forms.CheckBox chkFriday;
        private System.Windows.Forms.CheckBox chkSunday;
    }
}
