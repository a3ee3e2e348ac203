/*
 * Runs a script project against a local HTTP server and checks where each reply lands in the data
 * document. An HttpListener on a free loopback port is served from a background thread. The
 * project's three WebInvoke steps do a GET, a POST and a SOAP 1.1 call, with URLs built from the
 * $(base) variable. Each reply is written under the node named by the step's ResponseInto, and the
 * test then reads those nodes.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using JALLELIX.Xml.Scripting;
using Xunit;

namespace JALLELIX.Tests.Core
{
	public class WebInvokeTests
	{
		/// <summary>
		/// Binding to port 0 lets the system pick an unused port, which is read back and released
		/// for the HttpListener to take.
		/// </summary>
		internal static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		// Answers GET and POST with what it received, and the SOAP operation Add with the sum after a
		// SOAP header.
		static void Serve(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					// GetContext blocks until a request arrives; it throws once the listener is
					// closed, which ends this thread.
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				string answer;
				switch (context.Request.Url.AbsolutePath)
				{
					case "/get":
						// Echoing the query and the X-Test header shows whether the GET step sent
						// both.
						answer = "<r><q>" + context.Request.Url.Query + "</q><h>" + context.Request.Headers["X-Test"] + "</h></r>";
						break;
					case "/post":
						answer = "<r><body>" + body + "</body><type>" + context.Request.ContentType + "</type></r>";
						break;
					// Any path other than /get and /post is treated as the SOAP call: a 2 and b 3
					// give a Result of 5.
					default:
						XmlDocument call = new XmlDocument();
						call.LoadXml(body);
						int sum = int.Parse(call.SelectSingleNode("//Add/a").InnerText) + int.Parse(call.SelectSingleNode("//Add/b").InnerText);
						// The reply puts a header before the body, so the test can check that
						// Result is taken from the body's AddResponse.
						answer = "<soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Header><Trace>t1</Trace></soap:Header><soap:Body><AddResponse><Result>" + sum + "</Result></AddResponse></soap:Body></soap:Envelope>";
						break;
				}
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.ContentType = "text/xml";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		[Fact]
		public void GetPostAndSoapAnswersGoIntoTheData()
		{
			string baseUrl = "http://127.0.0.1:" + FreePort() + "/";
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(baseUrl);
			listener.Start();
			// As a background thread, the server cannot keep the test process alive if the loop
			// never returns.
			Thread server = new Thread(() => Serve(listener)) { IsBackground = true };
			server.Start();
			try
			{
				Project project = ScriptProjectTests.Load(@"<Project>
  <WebInvoke Url='$(base)get' InvokeType='Get' ResponseInto='/root/get' Timeout='10'><Headers><Header Key='X-Test'>a ""b/c""</Header></Headers><Request><Value>x=1</Value></Request></WebInvoke>
  <WebInvoke Url='$(base)post' InvokeType='Post' ResponseInto='/root/post' Timeout='10'><Request><Value>a=b</Value></Request></WebInvoke>
  <WebInvoke Url='$(base)soap' InvokeType='Soap11' ResponseInto='/root/soap' ResponseNode='Result' Timeout='10'><Request><Value>::/root/call/Add</Value></Request></WebInvoke>
</Project>");
				XmlDocument data = ScriptProjectTests.Data("<root><call><Add><a>2</a><b>3</b></Add></call><get/><post/><soap/></root>");
				Hashtable variables = new Hashtable();
				// The key holds the whole $(base) token, so the Url '$(base)get' becomes the base
				// URL followed by "get".
				variables["$(base)"] = baseUrl;

				project.Run(variables, data);

				Assert.Equal("?x=1", data.SelectSingleNode("/root/get/r/q").InnerText);
				// A header value containing quotes and a slash arrives unchanged.
				Assert.Equal("a \"b/c\"", data.SelectSingleNode("/root/get/r/h").InnerText);
				Assert.Equal("a=b", data.SelectSingleNode("/root/post/r/body").InnerText);
				Assert.Equal("application/x-www-form-urlencoded; charset=utf-8", data.SelectSingleNode("/root/post/r/type").InnerText);
				Assert.Equal("5", data.SelectSingleNode("/root/soap/Result").InnerText);
			}
			finally
			{
				// Closing the listener makes the pending GetContext throw, which stops the server
				// thread.
				listener.Close();
			}
		}
	}
}
