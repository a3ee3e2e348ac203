using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;
using Xunit;

namespace JALLELIX.Tests.WinForms
{
	[Collection("WinForms")]
	public class DialogTests
	{
		[Fact]
		public void ConfirmDeleteShowsTheLocalizedQuestionAndGivesTheAnswer()
		{
			IResourceService resources = Ui.Services();
			string expected = string.Format(resources.CurrentCulture, resources.GetString("Confirm_", "DeleteItem"), "report.txt");
			string shown = null;
			DialogResult result = DialogResult.None;
			Ui.Run(() =>
			{
				Ui.AnswerMessageBox(DialogResult.Yes, box => shown = Ui.MessageText(box));
				result = MessageWindow.ConfirmDelete(null, "report.txt");
			});
			Assert.Equal(DialogResult.Yes, result);
			Assert.Contains(expected, shown);
		}

		[Fact]
		public void ExceptionHandlerShowsTheErrorAndPostsTheReportAfterOk()
		{
			int port = Core.WebInvokeTests.FreePort();
			string url = "http://127.0.0.1:" + port + "/report/";
			using (HttpListener listener = new HttpListener())
			{
				listener.Prefixes.Add(url);
				listener.Start();
				Task<string> received = Task.Run(() =>
				{
					HttpListenerContext context = listener.GetContext();
					string body = new StreamReader(context.Request.InputStream).ReadToEnd();
					context.Response.Close();
					return body;
				});

				string details = null;
				Ui.Run(() =>
				{
					Ui.WhenShown<ExceptionDialog>(dialog =>
					{
						details = Ui.Find<TextBox>(dialog, "errorDetails").Text;
						dialog.AcceptButton.PerformClick();
					});
					ExceptionHandler.SetReportingUrl(url);
					try
					{
						ExceptionHandler.Handle(null, new InvalidOperationException("Disk on fire"));
					}
					finally
					{
						ExceptionHandler.SetReportingUrl(null);
					}
				});

				Assert.Contains("Disk on fire", details);
				Assert.True(received.Wait(TimeSpan.FromSeconds(20)), "no report was posted");
				Assert.Contains("summary=", received.Result);
				Assert.Contains("Disk+on+fire", received.Result);
			}
		}

		[Fact]
		public void InputDialogStaysOpenWhileValidateInputRejectsAnEmptyEntry()
		{
			DialogResult result = DialogResult.None;
			string entry = null;
			Ui.Run(() =>
			{
				using (InputDialog dialog = new InputDialog())
				{
					dialog.ValidateInput += delegate(object sender, JALLELIX.Windows.Forms.ErrorEventArgs e)
					{
						if (dialog.InputEntry.Length == 0)
						{
							e.Cancel = true;
							e.ErrorMessage = "Error_Empty";
						}
					};
					bool stayedOpen = false;
					Ui.WhenShown<InputDialog>(shown =>
					{
						shown.AcceptButton.PerformClick();
						stayedOpen = shown.Visible && shown.DialogResult == DialogResult.None;
						Ui.Find<TextBox>(shown, "inputEntry").Text = "token";
						shown.AcceptButton.PerformClick();
					});
					result = dialog.ShowDialog();
					Assert.True(stayedOpen, "an empty entry closed the dialog");
					entry = dialog.InputEntry;
				}
			});
			Assert.Equal(DialogResult.OK, result);
			Assert.Equal("token", entry);
		}

		public class Margins
		{
			public int Left;
		}

		public class PageSettings
		{
			public Margins Margins { get; set; }
		}

		/// <summary>A panel as PropertyDialogBase reaches it: by its method and property names.</summary>
		public class MarginsPanel
		{
			private Margins edited;

			public void SetProperties(Margins margins)
			{
				edited = new Margins { Left = margins.Left + 10 };
			}

			public object UpdateProperties()
			{
				return edited;
			}

			public void ValidateProperties(System.ComponentModel.CancelEventArgs e)
			{
			}

			public bool IsDirty
			{
				get { return true; }
			}
		}

		[Fact]
		public void PropertyDialogWritesAPanelsEditBackOnOk()
		{
			PageSettings settings = new PageSettings { Margins = new Margins { Left = 5 } };
			Ui.Run(() =>
			{
				using (PropertyDialogBase dialog = new PropertyDialogBase())
				{
					dialog.RegisterContainer(new MarginsPanel());
					dialog.SetProperties(settings);
					Ui.WhenShown<PropertyDialogBase>(shown => shown.AcceptButton.PerformClick());
					Assert.Equal(DialogResult.OK, dialog.ShowDialog());
				}
			});
			Assert.Equal(15, settings.Margins.Left);
		}
	}
}
