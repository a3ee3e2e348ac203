/*
 * Edits a web-invoke task through a service picker and two XML path fields. Initialize copies the
 * task's URL, SOAPAction header, response target and single request value into the controls, and
 * it must run before the dialog is shown, since the click handlers use the stored context and
 * OnOkClick writes into the stored task. The "..." buttons pick node paths from the edited
 * document or a sample built from the schema. OnValidateOk requires both paths and the picker's
 * own checks, and OnOkClick writes the choices back, replacing the task's headers and request.
 */
using System.ComponentModel;
using System.Windows.Forms;
using JALLELIX.Windows.Forms.Xml;
using JALLELIX.Windows.Forms.Xml.Schema;
using JALLELIX.Xml;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks.WebInvoke;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks.WebInvoke
{
    /// <summary>
    /// Lets the user pick a web service and the request and response paths, then writes them back
    /// into the task on OK.
    /// </summary>
    public class WebInvokeDialog : DialogBase
    {
        /// <summary>
        /// The same key is used to find the header in Initialize and to write it in OnOkClick, so a
        /// saved SOAPAction is found again on the next edit.
        /// </summary>
        private const string SOAPACTION = "SOAPAction";
        private JALLELIX.Xml.Scripting.Tasks.WebInvoke.WebInvokeTask task;
        private DesignContext context;
        public WebInvokeDialog()
        {
            InitializeComponent();
        }

        public void Initialize(DesignContext context, WebInvokeTask task)
        {
            this.context = context;
            this.task = task;
            // The raw URL goes to the picker unchanged, while the WSDL form gets the suffix; a URL
            // u yields u?wsdl.
            string url = task.Url;
            // The WSDL address is the service URL plus "?wsdl". An empty or null URL is passed on
            // unchanged.
            string wsdl = task.Url;
            if (!string.IsNullOrEmpty(wsdl))
                wsdl += "?wsdl";
            string soapAction = null;
            foreach (Header header in task.Headers)
            {
                // Only the first header keyed exactly "SOAPAction" is used to preselect the
                // service.
                if (header.Key == SOAPACTION)
                {
                    soapAction = header.Value;
                    break;
                }
            }
            picker.SetSelectedProperties(wsdl, soapAction, url);
            // An empty or null ResponseInto leaves the output box with its designer text.
            if (!string.IsNullOrEmpty(task.ResponseInto))
            {
                txtOutput.Text = task.ResponseInto;
            }
            // Only a request holding exactly one entry is read back; with zero or several entries
            // the input path stays blank.
            if (this.task.Request.Count == 1)
            {
                JALLELIX.Xml.Scripting.Tasks.ValueTask vt = this.task.Request[0] as JALLELIX.Xml.Scripting.Tasks.ValueTask;
                if (vt != null && vt.Text.StartsWith(Scope.XPathModifier))
                {
                    txtInput.Text = vt.Text.Substring(2, vt.Text.Length - 4);
                }
            }
        }

        private void btnInput_Click(object sender, System.EventArgs e)
        {
            using (XmlNodeSelectionDialog dialog = new XmlNodeSelectionDialog())
            {
                // GetXmlDocument returns null when there is neither a document nor a schema, and
                // the selection dialog then gets no root nodes.
                dialog.RootNodes = GetXmlDocument(context);
                dialog.SelectionPath = txtInput.Text;
                // The current path is kept when the selection dialog is cancelled.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtInput.Text = dialog.SelectionPath;
                }
            }
        }

        private void btnOutput_Click(object sender, System.EventArgs e)
        {
            // Mirrors btnInput_Click for the response path, keeping the current text when the
            // dialog is cancelled.
            using (XmlNodeSelectionDialog dialog = new XmlNodeSelectionDialog())
            {
                dialog.RootNodes = GetXmlDocument(context);
                dialog.SelectionPath = txtOutput.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtOutput.Text = dialog.SelectionPath;
                }
            }
        }

        /// <summary>
        /// Both path fields are checked even after the first fails, so every missing path is marked
        /// at once.
        /// </summary>
        protected override void OnValidateOk(CancelEventArgs args)
        {
            // The picker reports its own errors into the same args first; the path checks below
            // only ever set Cancel to true, so an earlier failure is never undone.
            picker.Validate(args);
            if (string.IsNullOrEmpty(txtInput.Text))
            {
                SetControlError(lblInput, "Error_WebService_Wizard_EmptyInputPath");
                args.Cancel = true;
            }
            else
            {
                ClearControlError(lblInput);
            }
            if (string.IsNullOrEmpty(txtOutput.Text))
            {
                SetControlError(lblOutput, "Error_WebService_Wizard_EmptyOutputPath");
                args.Cancel = true;
            }
            else
            {
                ClearControlError(lblOutput);
            }
            // The base call comes after every check, so it sees the combined Cancel flag.
            base.OnValidateOk(args);
        }

        protected override void OnOkClick()
        {
            task.Url = picker.SelectedService.Location;
            task.TargetNamespace = picker.ServiceDescription.TargetNamespace;
            task.ResponseInto = txtOutput.Text;
            // Headers and request are rebuilt from scratch, so any header other than SOAPAction is
            // dropped on OK.
            task.Headers.Clear();
            task.Request.Clear();
            task.InvokeType = picker.SelectedService.InvokeType;            
            //each WebInvokeTask represents a specific service, and has only 1 operation : InvokeType. Apart from this, no naming of operation is relevant.
            //the requirement for SOAPAction differs per service, so it is inserted whenever the selected service defines one.
            if (!string.IsNullOrEmpty(picker.SelectedService.SoapAction))
            {
                JALLELIX.Xml.Scripting.Tasks.WebInvoke.Header header = new JALLELIX.Xml.Scripting.Tasks.WebInvoke.Header();
                header.Key = SOAPACTION;
                header.Value = picker.SelectedService.SoapAction;
                task.Headers.Add(header);
            }
            JALLELIX.Xml.Scripting.Tasks.ValueTask valueTask = new JALLELIX.Xml.Scripting.Tasks.ValueTask();
            valueTask.Text = Scope.XPathModifier + txtInput.Text + "/*";
            task.Request.Add(valueTask);
            base.OnOkClick();
        }


        private System.Xml.XmlNodeList GetXmlDocument(DesignContext context)
        {
            // Prefers the document being edited. Otherwise a sample document is generated from the
            // XML schema, and null is returned if neither exists.
            System.Xml.XmlDocument document = context.Document;
            if (document == null)
            {
                // When the service has no schema, document stays null and the method returns null.
                XmlSchemaService service = context.Services.Get<XmlSchemaService>();
                if (service.XmlSchema != null)
                {
                    string xml = XmlHelper.GenerateXml(service.XmlSchema);
                    document = new System.Xml.XmlDocument();
                    document.LoadXml(xml);
                }

            }
            if (document != null)
                return document.ChildNodes;
            else
                return null;
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.picker = new JALLELIX.Windows.Forms.WebServicePicker();
            this.lblInput = new System.Windows.Forms.Label();
            this.txtInput = new System.Windows.Forms.TextBox();
            this.btnInput = new System.Windows.Forms.Button();
            this.btnOutput = new System.Windows.Forms.Button();
            this.txtOutput = new System.Windows.Forms.TextBox();
            this.lblOutput = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.commands.SetCommand(this.ButtonOK, null);
            this.ButtonOK.Location = new System.Drawing.Point(396, 429);
            this.ButtonOK.Margin = new System.Windows.Forms.Padding(4);
            this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
            this.ButtonOK.Size = new System.Drawing.Size(100, 28);
            this.ButtonOK.TabIndex = 5;
            // 
            // ButtonCancel
            // 
            this.commands.SetCommand(this.ButtonCancel, null);
            this.ButtonCancel.Location = new System.Drawing.Point(504, 429);
            this.ButtonCancel.Margin = new System.Windows.Forms.Padding(4);
            this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
            this.ButtonCancel.Size = new System.Drawing.Size(100, 28);
            this.ButtonCancel.TabIndex = 6;
            // 
            // picker
            // 
            this.picker.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.picker.Location = new System.Drawing.Point(4, 12);
            this.picker.Name = "picker";
            this.picker.Size = new System.Drawing.Size(614, 324);
            this.picker.TabIndex = 0;
            // 
            // lblInput
            // 
            this.lblInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInput.AutoSize = true;
            this.lblInput.Location = new System.Drawing.Point(23, 346);
            this.lblInput.Name = "lblInput";
            this.localization.SetResourceKey(this.lblInput, "Label_WebService_Request");
            this.lblInput.Size = new System.Drawing.Size(94, 17);
            this.lblInput.TabIndex = 4;
            this.lblInput.Text = "Request Path";
            // 
            // txtInput
            // 
            this.txtInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtInput.Location = new System.Drawing.Point(134, 346);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(444, 22);
            this.txtInput.TabIndex = 1;
            // 
            // btnInput
            // 
            this.btnInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.commands.SetCommand(this.btnInput, null);
            this.btnInput.Location = new System.Drawing.Point(584, 346);
            this.btnInput.Name = "btnInput";
            this.localization.SetResourceKey(this.btnInput, null);
            this.btnInput.Size = new System.Drawing.Size(29, 22);
            this.btnInput.TabIndex = 2;
            this.btnInput.Text = "...";
            this.btnInput.UseVisualStyleBackColor = true;
            this.btnInput.Click += new System.EventHandler(this.btnInput_Click);
            // 
            // btnOutput
            // 
            this.btnOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.commands.SetCommand(this.btnOutput, null);
            this.btnOutput.Location = new System.Drawing.Point(584, 384);
            this.btnOutput.Name = "btnOutput";
            this.localization.SetResourceKey(this.btnOutput, null);
            this.btnOutput.Size = new System.Drawing.Size(29, 22);
            this.btnOutput.TabIndex = 4;
            this.btnOutput.Text = "...";
            this.btnOutput.UseVisualStyleBackColor = true;
            this.btnOutput.Click += new System.EventHandler(this.btnOutput_Click);
            // 
            // txtOutput
            // 
            this.txtOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOutput.Location = new System.Drawing.Point(134, 384);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.Size = new System.Drawing.Size(444, 22);
            this.txtOutput.TabIndex = 3;
            // 
            // lblOutput
            // 
            this.lblOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblOutput.AutoSize = true;
            this.lblOutput.Location = new System.Drawing.Point(23, 384);
            this.lblOutput.Name = "lblOutput";
            this.localization.SetResourceKey(this.lblOutput, "Label_WebService_Response");
            this.lblOutput.Size = new System.Drawing.Size(105, 17);
            this.lblOutput.TabIndex = 8;
            this.lblOutput.Text = "Response Path";
            // 
            // WebInvokeDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(620, 472);
            this.Controls.Add(this.btnOutput);
            this.Controls.Add(this.txtOutput);
            this.Controls.Add(this.lblOutput);
            this.Controls.Add(this.btnInput);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.lblInput);
            this.Controls.Add(this.picker);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "WebInvokeDialog";
            this.localization.SetResourceKey(this, "Title_WebInvokeTask");
            this.Text = "WebInvokeDialog";
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.picker, 0);
            this.Controls.SetChildIndex(this.lblInput, 0);
            this.Controls.SetChildIndex(this.txtInput, 0);
            this.Controls.SetChildIndex(this.btnInput, 0);
            this.Controls.SetChildIndex(this.lblOutput, 0);
            this.Controls.SetChildIndex(this.txtOutput, 0);
            this.Controls.SetChildIndex(this.btnOutput, 0);
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Supplies the selected service (location, invoke type, SOAPAction), the service
        /// description whose target namespace is saved, and its own validation.
        /// </summary>
        private WebServicePicker picker;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblInput;
        private System.Windows.Forms.TextBox txtInput;
        private System.Windows.Forms.Button btnInput;
        private System.Windows.Forms.Button btnOutput;
        private System.Windows.Forms.TextBox txtOutput;
        private System.Windows.Forms.Label lblOutput;
    }
}
