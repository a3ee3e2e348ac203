using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;

namespace JALLELIX.Tests.WinForms
{
	/// <summary>
	/// Runs Windows Forms test bodies on a thread of their own with a time limit, registers the
	/// services JALLELIX.Windows.Forms looks up, and closes modal windows by code.
	/// </summary>
	internal static class Ui
	{
		static readonly object gate = new object();

		static bool stringsAdded;

		/// <summary>
		/// Registers JALLELIX's ResourceService (from the test App.config's resources section) with
		/// this folder's Strings.resx added, and JALLELIX.Windows.Forms' IconService, as the program's start does:
		/// both are internal with private constructors.
		/// </summary>
		public static IResourceService Services()
		{
			lock (gate)
			{
				Type resourceType = typeof(IResourceService).Assembly.GetType("JALLELIX.ResourceService", true);
				if (!ServiceContainer.IsExisting(resourceType))
					ServiceContainer.Add((IService)Activator.CreateInstance(resourceType, true));
				IResourceService resources = ServiceContainer.Get<IResourceService>();
				if (!stringsAdded && resourceType.IsInstanceOfType(resources))
				{
					resourceType.GetMethod("AddResourceAssembly").Invoke(resources, new object[] { typeof(Ui).Assembly, "JALLELIX.Tests.WinForms.Strings" });
					stringsAdded = true;
				}
				if (!ServiceContainer.IsExisting(typeof(IIconService)))
				{
					Type iconType = typeof(IIconService).Assembly.GetType("JALLELIX.Windows.Forms.IconService", true);
					ServiceContainer.Add((IService)Activator.CreateInstance(iconType, true));
				}
				return resources;
			}
		}

		public static void Run(Action body)
		{
			Services();
			Exception error = null;
			Thread thread = new Thread(() =>
			{
				try { body(); }
				catch (Exception e) { error = e; }
			});
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			if (!thread.Join(TimeSpan.FromSeconds(60)))
				throw new TimeoutException("The window test did not end within 60 s.");
			if (error != null)
				throw new Exception("Failed on the UI thread: " + error.Message, error);
		}

		/// <summary>
		/// Runs the form in a message loop and calls one step a tick; between steps the loop
		/// goes idle, as in the program. The form closes after the last step or a failing one.
		/// </summary>
		public static void Steps(Form form, params Action[] steps)
		{
			int next = 0;
			Exception error = null;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				try
				{
					if (next < steps.Length)
					{
						steps[next++]();
						return;
					}
				}
				catch (Exception e)
				{
					error = e;
				}
				timer.Stop();
				form.Close();
			};
			timer.Start();
			Application.Run(form);
			timer.Dispose();
			if (error != null)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
		}

		/// <summary>
		/// Once a visible open form matches, acts on it once (on the UI thread).
		/// </summary>
		public static void WhenShown(Func<Form, bool> match, Action<Form> act)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
				if (form != null)
				{
					timer.Stop();
					timer.Dispose();
					act(form);
				}
			};
			timer.Start();
		}

		public static void WhenShown<T>(Action<T> act) where T : Form
		{
			WhenShown(f => f is T, f => act((T)f));
		}

		/// <summary>
		/// Closes the next message box, giving back the result.
		/// </summary>
		public static void AnswerMessageBox(DialogResult result, Action<Form> seen)
		{
			WhenShown(f => f.GetType().Name == "MessageBoxForm", f =>
			{
				if (seen != null)
					seen(f);
				f.DialogResult = result;
			});
		}

		/// <summary>
		/// The message of a message box: Mono's MessageBoxForm paints it from a private field.
		/// </summary>
		public static string MessageText(Form box)
		{
			return string.Join("|", box.GetType()
				.GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
				.Where(f => f.FieldType == typeof(string))
				.Select(f => (string)f.GetValue(box)));
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}
	}
}
