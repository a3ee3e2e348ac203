using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;

namespace JALLELIX.Tests.WinForms005
{
	/// <summary>
	/// Runs Windows Forms test bodies on a thread of their own with a time limit, registers the
	/// services 005 looks up, and closes modal windows by code.
	/// </summary>
	internal static class Ui
	{
		static readonly object gate = new object();

		/// <summary>
		/// Registers a resource service unless one is there, and 005's own IconService (internal,
		/// private constructor), as the program's start does.
		/// </summary>
		public static IResourceService Services()
		{
			lock (gate)
			{
				if (!ServiceContainer.IsExisting(typeof(IResourceService)))
					ServiceContainer.Add(new TestResources());
				if (!ServiceContainer.IsExisting(typeof(IIconService)))
				{
					Type type = typeof(IIconService).Assembly.GetType("JALLELIX.Windows.Forms.IconService", true);
					ServiceContainer.Add((IService)Activator.CreateInstance(type, true));
				}
				return ServiceContainer.Get<IResourceService>();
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

		public static void Pump(int times)
		{
			for (int i = 0; i < times; i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// A resource service for the tests: known keys give short English texts, others the key.
		/// </summary>
		sealed class TestResources : IResourceService
		{
			static readonly Dictionary<string, string> texts = new Dictionary<string, string>
			{
				{ "Confirm_DeleteItem", "Delete {0}?" },
				{ "Title_Delete", "Delete" },
				{ "TimePickerFormat_Time", "{0:HH:mm}" },
				{ "TimePickerFormat_TimeAndDuration", "{0:HH:mm} ({1})" },
				{ "TimePickerFormat_MinuteDuration", "{0} minute" },
				{ "TimePickerFormat_MinutesDuration", "{0} minutes" },
				{ "TimePickerFormat_Hour", "{0} hour" },
				{ "TimePickerFormat_Hours", "{0} hours" },
				{ "TimePickerFormat_Day", "{0} day" },
				{ "TimePickerFormat_Days", "{0} days" },
				{ "TimePickerFormat_Week", "{0} week" },
				{ "TimePickerFormat_Weeks", "{0} weeks" },
			};

			public CultureInfo CurrentCulture { get { return CultureInfo.InvariantCulture; } }

			public string GetString(string resourceKey)
			{
				string text;
				if (resourceKey != null && texts.TryGetValue(resourceKey, out text))
					return text;
				return resourceKey;
			}

			public string GetString(string prefix, string resourceKey) { return GetString(prefix + resourceKey); }

			public string GetString(string prefix, string resourceKey, params object[] args)
			{
				return string.Format(CurrentCulture, GetString(prefix + resourceKey), args);
			}

			public Stream GetStream(string resourceKey) { return null; }

			public object GetObject(string resourceKey) { return null; }
		}
	}
}
