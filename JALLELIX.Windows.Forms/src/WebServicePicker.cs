using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Web.Services.Description;
using System.Windows.Forms;
using System.Xml;
using JALLELIX.Xml.Scripting.Tasks;
using WebInvoke = JALLELIX.Xml.Scripting.Tasks.WebInvoke;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// User control to allow the user to pick a Web Service URL from a WSDL file.
	/// </summary>
	public class WebServicePicker : UserControlBase
	{
		private string selectedSoapAction;
		private string selectedLocation;
		private IButtonControl formAcceptButton;
		private ServiceDescription serviceDescription;
		private IContainer components = null;

		public WebServicePicker()
		{
			InitializeComponent();

			// The image lists are attached only when Icons is available. The columns below are
			// added either way.
			if (Icons != null)
			{
				Methods.SmallImageList = Icons.SmallImages;
				Methods.LargeImageList = Icons.LargeImages;
			}

			// Column order must match the subitem order added in WebServiceItem: type, then
			// location, then action.
			Methods.Columns.Add("Operation", 200);
			Methods.Columns.Add("Type", 70);
			Methods.Columns.Add("Location", 200);
			Methods.Columns.Add("Action", 100);
		}

        private void btnGo_Click(object sender, EventArgs e)
        {
			// Trimmed, so a URL made only of spaces is rejected as empty.
			string wsdlUrl = txtUrl.Text.Trim();

            if (string.IsNullOrEmpty(wsdlUrl))
            {
				SetControlError(lblUrl, "Error_WebService_EmptyURL");
				return;
            }

			// LoadService handles URI, socket and protocol errors itself, so after such a failure
			// execution still reaches the line that clears the URL error marker.
			LoadService(wsdlUrl);

			ClearControlError(lblUrl);

			Methods.Focus();
        }

		/// <summary>
		/// Sets the stored URL and other details of the selected Web Service.
		/// </summary>
		/// <param name="wsdlUrl"></param>
		/// <param name="soapAction"></param>
		/// <param name="location"></param>
		public void SetSelectedProperties(string wsdlUrl, string soapAction, string location)
		{
			txtUrl.Text = wsdlUrl;
			// Remembered so LoadService can preselect the listed operation whose SOAP action and
			// location both match.
			this.selectedSoapAction = soapAction;
			this.selectedLocation = location;
		}

		/// <summary>
		/// Loads a Web Service Description file and then parses it to get
		/// the available methods.
		/// </summary>
		/// <param name="wsdlUrl"></param>
		public void LoadService(string wsdlUrl)
		{
			txtUrl.Text = wsdlUrl;

			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(wsdlUrl);
				request.Accept = "text/xml, application/xhtml+xml,application/xml";

				WebResponse response = request.GetResponse();
				XmlReaderSettings readerSettings = new XmlReaderSettings();
				// With DTDs prohibited and no resolver, the reader never fetches external DTDs or
				// entities while parsing the description.
				readerSettings.DtdProcessing = DtdProcessing.Prohibit;
				readerSettings.XmlResolver = null;
				using (XmlReader reader = XmlReader.Create(response.GetResponseStream(), readerSettings))
				{
					serviceDescription = ServiceDescription.Read(reader);
				}

				lblInfo.Text = serviceDescription.Documentation;

				Methods.BeginUpdate();
				// Each load replaces the list rather than appending to it.
				Methods.Items.Clear();
				int iconIndex = Icons.GetImageIndex("Icon_Action");
				foreach (System.Web.Services.Description.Binding binding in serviceDescription.Bindings)
				{
					WebInvoke.InvokeType invokeType = WebInvoke.InvokeType.SoapUnknown;
					// SOAP 1.2 is tried first. Soap12Binding derives from SoapBinding, so either
					// result fits this variable.
					SoapBinding soapBinding = (SoapBinding)binding.Extensions.Find(typeof(Soap12Binding));
					if (soapBinding == null)
					{
						soapBinding = (SoapBinding)binding.Extensions.Find(typeof(SoapBinding));

						// Soap11 is set even when no 1.1 binding exists; in that case soapBinding
						// stays null and the binding is skipped.
						invokeType = WebInvoke.InvokeType.Soap11;
					}
					else
					{
						invokeType = WebInvoke.InvokeType.Soap12;
					}

					if (soapBinding != null)
					{
						// A binding with no port address of the same SOAP version contributes no
						// operations.
						SoapAddressBinding soapAddressBinding = FindAddressBinding(serviceDescription, binding.Name, invokeType);
						if (soapAddressBinding != null)
						{
							foreach (OperationBinding operationBinding in binding.Operations)
							{
								// The operation extension looked up must be the same SOAP version
								// as its binding, otherwise the operation is skipped.
								SoapOperationBinding soapOperationBinding =
									(SoapOperationBinding)operationBinding.Extensions.Find(invokeType == WebInvoke.InvokeType.Soap11 ? typeof(SoapOperationBinding) : typeof(Soap12OperationBinding));

								if (soapOperationBinding != null)
								{
									Operation operation = FindOperation(serviceDescription, binding.Type.Name, operationBinding.Name, invokeType);
                                    if (operation != null)
                                    {
                                        // Items are keyed by operation name, so operations with
                                        // the same name from several bindings collapse into one
                                        // row. The first row found is kept, except that a 1.2 row
                                        // replaces a 1.1 row whichever is found first.
                                        WebServiceItem item = Methods.Items[operation.Name] as WebServiceItem;

                                        // Soap 12 operations can also be described as Soap 11 operations (for backwards compatibility)
                                        // We are only interested in SOAP12 operations
                                        if (item != null && item.InvokeType == WebInvoke.InvokeType.Soap11 && invokeType == WebInvoke.InvokeType.Soap12)
                                        {
                                            Methods.Items.Remove(item);
                                            item = null;
                                        }

                                        if (item == null)
                                        {
                                            item = new WebServiceItem(operation, soapAddressBinding.Location, invokeType, soapOperationBinding.SoapAction);

                                            // Preselects the operation previously stored through
                                            // SetSelectedProperties.
                                            if (item.SoapAction == selectedSoapAction && item.Location == selectedLocation)
                                            {
                                                item.Selected = true;
                                            }

                                            Methods.Items.Add(item);
                                        }
                                    }
								}
							}
						}
					}
				}
				Methods.EndUpdate();
			}
			catch (UriFormatException ex)
			{
				// Only these exception types are handled here; any other exception reaches the
				// caller.
				MessageWindow.ShowLocalized(this, "Error_", "WebService_UriFormatException", "Error_WebService", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			catch (InvalidCastException ex)
			{
				// The address is not an http one, so WebRequest.Create made no HttpWebRequest.
				MessageWindow.ShowLocalized(this, "Error_", "WebService_UriFormatException", "Error_WebService", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			catch (WebException ex)
			{
				// The host could not be resolved or reached, or answered with an HTTP error.
				MessageWindow.ShowLocalized(this, "Error_", "WebService_SocketException", "Error_WebService", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			catch (System.Net.Sockets.SocketException ex)
			{
				MessageWindow.ShowLocalized(this, "Error_", "WebService_SocketException", "Error_WebService", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			catch (ProtocolViolationException ex)
			{
				MessageWindow.ShowLocalized(this, "Error_", "WebService_ProtocolViolationException", "Error_WebService", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			catch (InvalidOperationException ex)
			{
				// The answer is no service description, for example an HTML page; the reader's
				// XmlException comes wrapped in this exception.
				MessageWindow.ShowLocalized(this, "Error_", "WebService_ProtocolViolationException", "Error_WebService", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Handles the SelectedIndexChanged event of the Methods list view.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Methods_SelectedIndexChanged(object sender, EventArgs e)
		{
			// SelectedIndexChanged also fires when the selection is cleared, so the guard skips
			// the empty case.
			if (Methods.SelectedItems.Count > 0)
			{
				SetControlError(Methods, null);
				// The tooltip holds the operation's documentation, which is set in WebServiceItem.
				lblInfo.Text = Methods.SelectedItems[0].ToolTipText;
			}
		}

		/// <summary>
		/// Gets the selected Web Service action.
		/// </summary>
		public WebServiceItem SelectedService
		{
			get
			{
				if (Methods.SelectedItems.Count > 0)
				{
					// The as cast yields null for a row that is not a WebServiceItem.
					return Methods.SelectedItems[0] as WebServiceItem;
				}

				return null;
			}
		}

		/// <summary>
		/// Finds a SOAP address binding from a Web Service Description file.
		/// </summary>
		/// <param name="serviceDescription"></param>
		/// <param name="bindingName"></param>
		/// <param name="invokeType"></param>
		/// <returns></returns>
		private static SoapAddressBinding FindAddressBinding(ServiceDescription serviceDescription, string bindingName, WebInvoke.InvokeType invokeType)
		{
			// The first port that names this binding and has an address of the right SOAP version
			// wins. The result is null when there is none.
			SoapAddressBinding soapAddressBinding = null;

			foreach (Service webService in serviceDescription.Services)
			{
				foreach (Port port in webService.Ports)
				{
					if (port.Binding.Name == bindingName)
					{
						soapAddressBinding =
							(SoapAddressBinding)port.Extensions.Find(invokeType == WebInvoke.InvokeType.Soap11 ? typeof(SoapAddressBinding) : typeof(Soap12AddressBinding));

						if (soapAddressBinding != null)
						{
							return soapAddressBinding;
						}
					}
				}
			}

			return soapAddressBinding;
		}

		/// <summary>
		/// Finds a operation by searching a Web Service Description file.
		/// </summary>
		/// <param name="serviceDescription"></param>
		/// <param name="portTypeName"></param>
		/// <param name="operationName"></param>
		/// <param name="invokeType"></param>
		/// <returns></returns>
		private static Operation FindOperation(ServiceDescription serviceDescription, string portTypeName, string operationName, WebInvoke.InvokeType invokeType)
		{
			// The indexer returns null for an unknown port type name. With duplicate operation
			// names, the first one found is returned.
			PortType portType = serviceDescription.PortTypes[portTypeName];
			if (portType != null)
			{
				foreach (Operation operation in portType.Operations)
				{
					if (operation.Name == operationName)
					{
						return operation;
					}
				}
			}

			return null;
		}

		public ServiceDescription ServiceDescription
		{
			get { return serviceDescription; }
		}

        public void Validate(System.ComponentModel.CancelEventArgs args)
        {
			// Both checks always run, so both error markers can show at once. Either failure
			// cancels.
			if (ServiceDescription == null)
			{
				SetControlError(lblUrl, "Error_WebService_EmptyURL");
				args.Cancel = true;
			}
			else
			{
				ClearControlError(lblUrl);
			}

			if (SelectedService == null)
			{
				SetControlError(Methods, "Error_", "WebService_OperationNotSelected", ErrorIconAlignment.TopLeft);
				args.Cancel = true;
			}
            else
            {
				ClearControlError(Methods);
            }
        }

		/// <summary>
		/// When the Web Service URL text box receives the focus we change the form's accept
		/// button to the Go button.  Need to remember the forms Accept button so we can
		/// reset it when the text box loses the focus!
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void txtUrl_Enter(object sender, EventArgs e)
        {
			Form form = this.FindForm();
			// The form's current accept button is saved before being replaced, so pressing Enter
			// in the URL box triggers Go instead of accepting the form. Leave puts it back.
			formAcceptButton = form.AcceptButton;
			form.AcceptButton = btnGo;
        }

		/// <summary>
		/// Resets the form's accept button (see the event handler above).
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void txtUrl_Leave(object sender, EventArgs e)
        {
			// This restores the button saved on Enter. The handlers assume Enter and Leave come in
			// pairs.
			this.FindForm().AcceptButton = formAcceptButton;
        }

		/// <summary>
		/// Cleans up the resources used by this user control.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebServicePicker));
			this.lblUrl = new System.Windows.Forms.Label();
			this.btnGo = new System.Windows.Forms.Button();
			this.txtUrl = new System.Windows.Forms.TextBox();
			this.Methods = new System.Windows.Forms.ListView();
			this.lblInfo = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			this.SuspendLayout();
			// 
			// lblUrl
			// 
			this.lblUrl.AutoSize = true;
			this.lblUrl.Location = new System.Drawing.Point(22, 11);
			this.lblUrl.Margin = new System.Windows.Forms.Padding(0);
			this.lblUrl.Name = "lblUrl";
			this.localization.SetResourceKey(this.lblUrl, null);
			this.lblUrl.Size = new System.Drawing.Size(40, 17);
			this.lblUrl.TabIndex = 5;
			this.lblUrl.Text = "URL:";
			this.lblUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnGo
			// 
			this.btnGo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.commands.SetCommand(this.btnGo, null);
			this.btnGo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnGo.Image = ((System.Drawing.Image)(resources.GetObject("btnGo.Image")));
			this.btnGo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnGo.Location = new System.Drawing.Point(539, 7);
			this.btnGo.Name = "btnGo";
			this.localization.SetResourceKey(this.btnGo, "Label_WebService_Go");
			this.btnGo.Size = new System.Drawing.Size(54, 23);
			this.btnGo.TabIndex = 1;
			this.btnGo.Text = "Go";
			this.btnGo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnGo.UseVisualStyleBackColor = true;
			this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
			// 
			// txtUrl
			// 
			this.txtUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtUrl.Location = new System.Drawing.Point(65, 8);
			this.txtUrl.Name = "txtUrl";
			this.txtUrl.Size = new System.Drawing.Size(467, 22);
			this.txtUrl.TabIndex = 0;
			this.txtUrl.Leave += new System.EventHandler(this.txtUrl_Leave);
			this.txtUrl.Enter += new System.EventHandler(this.txtUrl_Enter);
			// 
			// Methods
			// 
			this.Methods.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.Methods.FullRowSelect = true;
			this.Methods.GridLines = true;
			this.Methods.HideSelection = false;
			this.Methods.Location = new System.Drawing.Point(22, 36);
			this.Methods.Name = "Methods";
			this.Methods.Size = new System.Drawing.Size(571, 262);
			this.Methods.TabIndex = 2;
			this.Methods.UseCompatibleStateImageBehavior = false;
			this.Methods.View = System.Windows.Forms.View.Details;
			this.Methods.SelectedIndexChanged += new System.EventHandler(this.Methods_SelectedIndexChanged);
			// 
			// lblInfo
			// 
			this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblInfo.Location = new System.Drawing.Point(22, 301);
			this.lblInfo.Name = "lblInfo";
			this.localization.SetResourceKey(this.lblInfo, null);
			this.lblInfo.Size = new System.Drawing.Size(571, 55);
			this.lblInfo.TabIndex = 11;
			// 
			// WebServicePicker
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.Methods);
			this.Controls.Add(this.txtUrl);
			this.Controls.Add(this.btnGo);
			this.Controls.Add(this.lblUrl);
			this.Name = "WebServicePicker";
			this.Size = new System.Drawing.Size(599, 365);
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

        private System.Windows.Forms.Label lblUrl;
        private System.Windows.Forms.Button btnGo;
        private System.Windows.Forms.TextBox txtUrl;
		private ListView Methods;
		private Label lblInfo;

	}

	/// <summary>
	/// Class which represents a Web Service Action which this assembly can invoke.
	/// </summary>
	public class WebServiceItem : ListViewItem
	{
		private string location;
		private WebInvoke.InvokeType invokeType;
		private string soapAction;
		private Operation operation;

		/// <summary>
		/// Name is set to the operation name so LoadService can find an existing row through
		/// Items[name].
		/// </summary>
		internal WebServiceItem(Operation operation, string location, WebInvoke.InvokeType invokeType, string soapAction) : base(operation.Name, 0)
		{
			this.Name = operation.Name;
			this.location = location;
			this.invokeType = invokeType;
			this.soapAction = soapAction;
			this.operation = operation;

			// Subitems follow the column order set in the picker's constructor.
			SubItems.Add(invokeType == WebInvoke.InvokeType.Soap11 ? "SOAP" : "SOAP12");
			SubItems.Add(location);
			SubItems.Add(soapAction);

			ToolTipText = operation.Documentation;
		}

		/// <summary>
		/// Gets the Web Service Operation.
		/// </summary>
		public Operation Operation
		{
			get { return operation; }
		}

		/// <summary>
		/// Gets the Web Service URL.
		/// </summary>
		public string Location
		{
			get { return location; }
		}

		/// <summary>
		/// Gets the SOAP Action.
		/// </summary>
		public string SoapAction
		{
			get { return soapAction; }
		}

		/// <summary>
		/// Gets the Type of calling the action.
		/// </summary>
		public WebInvoke.InvokeType InvokeType
		{
			get { return invokeType; }
		}
	}
}
