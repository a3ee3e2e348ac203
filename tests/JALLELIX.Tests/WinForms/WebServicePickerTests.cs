using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;
using Xunit;
using WebInvoke = JALLELIX.Xml.Scripting.Tasks.WebInvoke;

namespace JALLELIX.Tests.WinForms
{
	[Collection("WinForms")]
	public class WebServicePickerTests
	{
		const string Wsdl = @"<?xml version='1.0' encoding='utf-8'?>
<wsdl:definitions xmlns:wsdl='http://schemas.xmlsoap.org/wsdl/' xmlns:soap='http://schemas.xmlsoap.org/wsdl/soap/'
    xmlns:soap12='http://schemas.xmlsoap.org/wsdl/soap12/' xmlns:tns='urn:quotes' targetNamespace='urn:quotes'>
  <wsdl:message name='In'/>
  <wsdl:message name='Out'/>
  <wsdl:portType name='QuotesPort'>
    <wsdl:operation name='GetQuote'><wsdl:documentation>Today's quote</wsdl:documentation><wsdl:input message='tns:In'/><wsdl:output message='tns:Out'/></wsdl:operation>
    <wsdl:operation name='Ping'><wsdl:input message='tns:In'/><wsdl:output message='tns:Out'/></wsdl:operation>
  </wsdl:portType>
  <wsdl:binding name='Quotes11' type='tns:QuotesPort'>
    <soap:binding transport='http://schemas.xmlsoap.org/soap/http'/>
    <wsdl:operation name='GetQuote'><soap:operation soapAction='urn:quotes/GetQuote'/></wsdl:operation>
    <wsdl:operation name='Ping'><soap:operation soapAction='urn:quotes/Ping'/></wsdl:operation>
  </wsdl:binding>
  <wsdl:binding name='Quotes12' type='tns:QuotesPort'>
    <soap12:binding transport='http://schemas.xmlsoap.org/soap/http'/>
    <wsdl:operation name='GetQuote'><soap12:operation soapAction='urn:quotes/GetQuote'/></wsdl:operation>
  </wsdl:binding>
  <wsdl:service name='Quotes'>
    <wsdl:port name='Quotes11' binding='tns:Quotes11'><soap:address location='http://127.0.0.1/quotes11'/></wsdl:port>
    <wsdl:port name='Quotes12' binding='tns:Quotes12'><soap12:address location='http://127.0.0.1/quotes12'/></wsdl:port>
  </wsdl:service>
</wsdl:definitions>";

		[Fact]
		public void WebServicePickerListsTheSoapOperationsOfAServedWsdl()
		{
			int port = Core.WebInvokeTests.FreePort();
			string url = "http://127.0.0.1:" + port + "/quotes/";
			using (HttpListener listener = new HttpListener())
			{
				listener.Prefixes.Add(url);
				listener.Start();
				AnswerOnce(listener, "text/xml", Wsdl);

				string[][] rows = null;
				Ui.Run(() =>
				{
					using (Form form = new Form())
					{
						WebServicePicker picker = new WebServicePicker();
						form.Controls.Add(picker);
						form.Show();
						picker.SetSelectedProperties(null, "urn:quotes/Ping", "http://127.0.0.1/quotes11");
						picker.LoadService(url + "?wsdl");
						rows = Ui.Find<ListView>(picker, "Methods").Items.Cast<ListViewItem>()
							.Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray())
							.OrderBy(r => r[0]).ToArray();
						Assert.Equal("Ping", picker.SelectedService.Operation.Name);
						Assert.Equal(WebInvoke.InvokeType.Soap11, picker.SelectedService.InvokeType);
					}
				});

				Assert.Equal(2, rows.Length);
				Assert.Equal(new[] { "GetQuote", "SOAP12", "http://127.0.0.1/quotes12", "urn:quotes/GetQuote" }, rows[0]);
				Assert.Equal(new[] { "Ping", "SOAP", "http://127.0.0.1/quotes11", "urn:quotes/Ping" }, rows[1]);
			}
		}

		[Fact]
		public void WebServicePickerReportsAnUnreachableNonHttpOrNonWsdlAddress()
		{
			int port = Core.WebInvokeTests.FreePort();
			string unreachable = null, notHttp = null, notWsdl = null;
			using (HttpListener listener = new HttpListener())
			{
				Ui.Run(() =>
				{
					using (Form form = new Form())
					{
						WebServicePicker picker = new WebServicePicker();
						form.Controls.Add(picker);
						form.Show();
						Ui.AnswerMessageBox(DialogResult.OK, box => unreachable = Ui.MessageText(box));
						picker.LoadService("http://127.0.0.1:" + port + "/quotes/?wsdl");
						Ui.AnswerMessageBox(DialogResult.OK, box => notHttp = Ui.MessageText(box));
						picker.LoadService("file:///nowhere/quotes.wsdl");

						listener.Prefixes.Add("http://127.0.0.1:" + port + "/quotes/");
						listener.Start();
						AnswerOnce(listener, "text/html", "<html><body>Quotes</body></html>");
						Ui.AnswerMessageBox(DialogResult.OK, box => notWsdl = Ui.MessageText(box));
						picker.LoadService("http://127.0.0.1:" + port + "/quotes/?wsdl");
					}
				});
			}
			Assert.Contains("WebService_SocketException", unreachable);
			Assert.Contains("WebService_UriFormatException", notHttp);
			Assert.Contains("WebService_ProtocolViolationException", notWsdl);
		}

		/// <summary>Answers the listener's next request with the text.</summary>
		private static void AnswerOnce(HttpListener listener, string contentType, string text)
		{
			Task.Run(() =>
			{
				HttpListenerContext context = listener.GetContext();
				byte[] body = Encoding.UTF8.GetBytes(text);
				context.Response.ContentType = contentType;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			});
		}
	}
}
