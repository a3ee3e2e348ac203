using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace JALLELIX.Windows.Forms.Pickers
{
	/// <summary>
	/// Base of the pickers: a box that shows a value of one type as a painted sample and its
	/// text, with a button that opens the type's <see cref="UITypeEditor"/>. An editor that opens
	/// nothing lets the value be chosen from the type's standard values instead.
	/// </summary>
	public class PickerBase : Control, IWindowsFormsEditorService, IServiceProvider
	{
		#region Constructor

		public PickerBase(Type valueType)
		{
			if (valueType == null)
				throw new ArgumentNullException("valueType");

			this.converter = TypeDescriptor.GetConverter(valueType);
			this.editor = (UITypeEditor)TypeDescriptor.GetEditor(valueType, typeof(UITypeEditor));

			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			this.BackColor = SystemColors.Window;

			this.textBox = new TextBox();
			this.textBox.BorderStyle = BorderStyle.None;
			this.textBox.Validating += new CancelEventHandler(this.TextBox_Validating);

			this.dropDownButton = new Button();
			this.dropDownButton.Dock = DockStyle.Right;
			this.dropDownButton.Width = SystemInformation.VerticalScrollBarWidth;
			this.dropDownButton.TabStop = false;
			this.dropDownButton.Paint += new PaintEventHandler(this.DropDownButton_Paint);
			this.dropDownButton.Click += new EventHandler(this.DropDownButton_Click);

			this.Controls.Add(this.textBox);
			this.Controls.Add(this.dropDownButton);
			this.Size = new Size(150, this.textBox.PreferredHeight + 4);
		}

		#endregion

		#region Public Member Variables

		/// <summary>
		/// Gets or sets the value; its text is shown in the box.
		/// </summary>
		[Browsable(false)]
		public object Value
		{
			get { return this.value; }
			set
			{
				this.value = value;
				this.textBox.Text = (value == null) ? string.Empty : this.converter.ConvertToString(value);
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the editor that paints the value and opens when the button is pressed.
		/// </summary>
		[Browsable(false)]
		public UITypeEditor Editor
		{
			get { return this.editor; }
			set
			{
				this.editor = value;
				LayoutText();
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets whether the value can be typed.
		/// </summary>
		[DefaultValue(true)]
		public bool TextEditable
		{
			get { return !this.textBox.ReadOnly; }
			set
			{
				this.textBox.ReadOnly = !value;
				this.textBox.BackColor = this.BackColor;
			}
		}

		/// <summary>
		/// Gets or sets whether a frame is drawn around the painted value.
		/// </summary>
		[DefaultValue(true)]
		public bool PaintValueFrame
		{
			get { return this.paintValueFrame; }
			set
			{
				this.paintValueFrame = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the width of the painted value.
		/// </summary>
		[DefaultValue(20)]
		public int PaintValueWidth
		{
			get { return this.paintValueWidth; }
			set
			{
				this.paintValueWidth = value;
				LayoutText();
				Invalidate();
			}
		}

		#endregion

		#region Painting and Layout

		private bool PaintsValue
		{
			get { return this.editor != null && this.editor.GetPaintValueSupported(); }
		}

		private Rectangle PaintValueBounds
		{
			get { return new Rectangle(3, 3, this.paintValueWidth, this.ClientSize.Height - 7); }
		}

		private void LayoutText()
		{
			int left = this.PaintsValue ? this.paintValueWidth + 6 : 3;
			int width = this.ClientSize.Width - left - this.dropDownButton.Width - 2;
			this.textBox.SetBounds(left, (this.ClientSize.Height - this.textBox.Height) / 2, Math.Max(width, 0), this.textBox.Height);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			LayoutText();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (this.PaintsValue && this.value != null)
			{
				Rectangle bounds = this.PaintValueBounds;
				this.editor.PaintValue(this.value, e.Graphics, bounds);
				if (this.paintValueFrame)
					e.Graphics.DrawRectangle(SystemPens.WindowText, bounds);
			}
			ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, Border3DStyle.Sunken);
		}

		private void DropDownButton_Paint(object sender, PaintEventArgs e)
		{
			// The arrow opens a drop-down; the ellipsis a dialog.
			Rectangle bounds = this.dropDownButton.ClientRectangle;
			int x = bounds.Width / 2;
			int y = bounds.Height / 2;
			if (this.editor != null && this.editor.GetEditStyle() == UITypeEditorEditStyle.Modal)
			{
				for (int i = -4; i <= 4; i += 4)
					e.Graphics.FillRectangle(SystemBrushes.ControlText, x + i - 1, y + 2, 2, 2);
			}
			else
			{
				e.Graphics.FillPolygon(SystemBrushes.ControlText, new Point[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) });
			}
		}

		#endregion

		#region Editing

		private void TextBox_Validating(object sender, CancelEventArgs e)
		{
			if (this.textBox.ReadOnly)
				return;
			// Text the converter cannot read gives the last value back.
			try
			{
				this.Value = this.converter.ConvertFromString(this.textBox.Text);
			}
			catch (Exception)
			{
				this.Value = this.value;
			}
		}

		private void DropDownButton_Click(object sender, EventArgs e)
		{
			if (this.editor != null && this.editor.GetEditStyle() != UITypeEditorEditStyle.None)
			{
				this.Value = this.editor.EditValue(this, this.value);
			}
			else if (this.converter.GetStandardValuesSupported())
			{
				ListBox list = new ListBox();
				list.BorderStyle = BorderStyle.None;
				list.DrawMode = DrawMode.OwnerDrawFixed;
				list.IntegralHeight = false;
				list.DrawItem += new DrawItemEventHandler(this.List_DrawItem);
				list.Click += delegate { ((IWindowsFormsEditorService)this).CloseDropDown(); };
				ICollection values = this.converter.GetStandardValues();
				foreach (object item in values)
					list.Items.Add(item);
				list.SelectedItem = this.value;
				list.Size = new Size(this.Width, Math.Min(values.Count, 12) * list.ItemHeight + 2);
				((IWindowsFormsEditorService)this).DropDownControl(list);
				if (list.SelectedItem != null)
					this.Value = list.SelectedItem;
				list.Dispose();
			}
		}

		private void List_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0)
				return;
			ListBox list = (ListBox)sender;
			object item = list.Items[e.Index];
			e.DrawBackground();
			int left = e.Bounds.Left + 2;
			if (this.PaintsValue)
			{
				Rectangle bounds = new Rectangle(left, e.Bounds.Top + 1, this.paintValueWidth, e.Bounds.Height - 3);
				this.editor.PaintValue(item, e.Graphics, bounds);
				if (this.paintValueFrame)
					e.Graphics.DrawRectangle(SystemPens.WindowText, bounds);
				left += this.paintValueWidth + 4;
			}
			TextRenderer.DrawText(e.Graphics, this.converter.ConvertToString(item), e.Font, new Point(left, e.Bounds.Top), e.ForeColor);
		}

		#endregion

		#region IWindowsFormsEditorService and IServiceProvider Members

		void IWindowsFormsEditorService.CloseDropDown()
		{
			if (this.dropDown != null)
				this.dropDown.Close();
		}

		/// <summary>
		/// Shows the control under the picker and returns when the drop-down closes.
		/// </summary>
		void IWindowsFormsEditorService.DropDownControl(Control control)
		{
			ToolStripControlHost host = new ToolStripControlHost(control);
			host.Margin = Padding.Empty;
			host.Padding = Padding.Empty;
			host.AutoSize = false;
			host.Size = control.Size;
			this.dropDown = new ToolStripDropDown();
			this.dropDown.Padding = Padding.Empty;
			this.dropDown.Items.Add(host);
			this.dropDown.Show(this, new Point(0, this.Height));
			control.Focus();
			while (this.dropDown.Visible)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			// The editor's control is kept for its next use; only the drop-down goes.
			this.dropDown.Items.Clear();
			this.dropDown.Dispose();
			this.dropDown = null;
		}

		DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
		{
			return dialog.ShowDialog(this);
		}

		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == typeof(IWindowsFormsEditorService))
				return this;
			return GetService(serviceType);
		}

		#endregion

		#region Private Member Variables

		private TypeConverter converter;
		private UITypeEditor editor;
		private object value;
		private bool paintValueFrame = true;
		private int paintValueWidth = 20;
		private TextBox textBox;
		private Button dropDownButton;
		private ToolStripDropDown dropDown;

		#endregion
	}
}
