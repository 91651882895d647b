using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TrainzDownloaderPro.Tests
{
	/// <summary>
	/// Runs each test body on one UI thread with a message loop, as Workflow.Main runs the program,
	/// answers the dialogs the program opens, and gives each test fresh files beside the exe.
	/// </summary>
	static class Ui
	{
		public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
		public static readonly string GameFolder = Path.Combine(Root, "stubs", "game");
		public static readonly string Downloads = Path.Combine(Path.GetTempPath(), "tdp-tests-downloads");

		static Control _marshal;
		static readonly ArrayList _errors = new ArrayList();
		static readonly ArrayList _answers = new ArrayList();

		public static void Run(Action body)
		{
			if(_marshal == null)
				StartUiThread();
			Exception error = null;
			ManualResetEvent done = new ManualResetEvent(false);
			_marshal.BeginInvoke((MethodInvoker)delegate
			{
				try
				{
					_errors.Clear();
					_answers.Clear();
					body();
					if(_errors.Count > 0)
						error = (Exception)_errors[0];
				}
				catch(Exception e)
				{
					error = e;
				}
				finally
				{
					foreach(Form f in new ArrayList(Application.OpenForms))
						f.Close();
					done.Set();
				}
			});
			if(!done.WaitOne(TimeSpan.FromSeconds(90)))
				throw new TimeoutException("The test did not finish on the UI thread.");
			if(error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		static void StartUiThread()
		{
			ManualResetEvent ready = new ManualResetEvent(false);
			Thread thread = new Thread(delegate ()
			{
				Application.ThreadException += delegate (object s, ThreadExceptionEventArgs e) { _errors.Add(e.Exception); };
				_marshal = new Control();
				IntPtr handle = _marshal.Handle;
				System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer();
				answerer.Interval = 50;
				answerer.Tick += delegate { Answer(); };
				answerer.Start();
				ready.Set();
				// Application.Exit, as File > Exit calls it, also ends this loop; it starts again.
				while(true)
					Application.Run();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			ready.WaitOne();
		}

		/// <summary>Pumps messages until the condition holds.</summary>
		public static void WaitFor(Func<bool> condition, int seconds = 20)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while(!condition())
			{
				if(DateTime.Now > end)
					throw new TimeoutException("Waited in vain.");
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		/// <summary>Pumps messages for a while, for what must not happen.</summary>
		public static void Pump(int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while(DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		/// <summary>Acts on the next shown form whose type name is given, once.</summary>
		public static void WhenShown(string typeName, Action<Form> act)
		{
			_answers.Add(new object[] { typeName, act });
		}

		/// <summary>Answers the next message box with the button of that text and keeps its text.</summary>
		public static void AnswerMessage(string button, ArrayList texts)
		{
			WhenShown("MessageBoxForm", delegate (Form box)
			{
				texts.Add(Field<string>(box, "msgbox_text"));
				foreach(Button b in Field<Button[]>(box, "buttons"))
					if(b != null && b.Text == button)
						b.PerformClick();
			});
		}

		static void Answer()
		{
			if(_answers.Count == 0)
				return;
			object[] answer = (object[])_answers[0];
			foreach(Form f in new ArrayList(Application.OpenForms))
			{
				if(f.Visible && f.IsHandleCreated && f.GetType().Name == (string)answer[0])
				{
					_answers.RemoveAt(0);
					// Posted, so the timer is free to answer a dialog that this answer opens.
					f.BeginInvoke((MethodInvoker)delegate
					{
						try
						{
							// The program shows its windows from its UI thread only.
							if(_marshal.InvokeRequired)
								throw new InvalidOperationException(f.GetType().Name + " was shown off the UI thread.");
							((Action<Form>)answer[1])(f);
						}
						catch(Exception e)
						{
							// A failed check on a dialog closes it, so the test ends and reports it.
							_errors.Add(e);
							f.Close();
						}
					});
					return;
				}
			}
		}

		public static bool Answered
		{
			get { return _answers.Count == 0; }
		}

		public static T Field<T>(object owner, string name)
		{
			for(Type t = owner.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				if(f != null)
					return (T)f.GetValue(owner);
			}
			throw new MissingFieldException(owner.GetType().Name, name);
		}

		public static object Call(object owner, string method, params object[] args)
		{
			return owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
		}

		public static void ClickButton(Control owner, string field)
		{
			Field<Button>(owner, field).PerformClick();
		}

		/// <summary>
		/// Removes the program's saved files beside the exe and its loaded singletons, as before a
		/// first start, then saves settings that point at the game-folder stand-in and an empty
		/// downloads folder; with a login, the one the site stand-in shows.
		/// </summary>
		public static Settings Fresh(bool withLogin)
		{
			foreach(string name in new string[] { "settings.bin", "queue.bin", "assetcache.bin", "ihistory.bin", "internalcontent.txt", "installed_assets.txt" })
				File.Delete(Path.Combine(Application.StartupPath, name));
			foreach(Type t in new Type[] { typeof(Settings), typeof(AssetCache), typeof(DependencyAvailableAssets), typeof(Language) })
				t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			if(Directory.Exists(Downloads))
				Directory.Delete(Downloads, true);
			Directory.CreateDirectory(Downloads);
			Settings settings = Settings.getInstance();
			settings.TrainzFolder = GameFolder;
			settings.DownloadFolder = Downloads;
			if(withLogin)
			{
				settings.FTPServer = "127.0.0.1";
				settings.FTPUser = "dlsuser";
				settings.FTPPassword = "dlspass";
			}
			settings.Save();
			return settings;
		}

		/// <summary>The main window as Workflow.Main builds it, shown, with the home page listed.</summary>
		public static BrowserForm StartProgram()
		{
			Workflow workflow = new Workflow();
			BrowserForm form = new BrowserForm(workflow.QueueControl);
			workflow.BrowserForm = form;
			form.Show();
			ListBox list = Field<ListBox>(form, "_assetListBox");
			WaitFor(delegate { return list.Items.Count > 0 && Field<bool>(form, "_finishedInitalizing"); });
			return form;
		}

		/// <summary>Runs an action that loads a page in the main window and waits until the window has it.</summary>
		public static void Load(BrowserForm form, Action act)
		{
			int completed = 0;
			AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler counter = delegate { completed++; };
			form.BrowserInstance.DocumentComplete += counter;
			act();
			WaitFor(delegate { return completed > 0; });
			form.BrowserInstance.DocumentComplete -= counter;
		}

		public static void Toolbar(BrowserForm form, string toolbar, string button)
		{
			Call(form, toolbar + "_ButtonClick", Field<ToolBar>(form, toolbar), new ToolBarButtonClickEventArgs(Field<ToolBarButton>(form, button)));
		}

		public static ArrayList Names(ListBox list)
		{
			ArrayList names = new ArrayList();
			foreach(object o in list.Items)
				names.Add(o.ToString());
			return names;
		}

		/// <summary>Selects the one asset of that name in the main window's list, as a click does.</summary>
		public static Asset Select(BrowserForm form, string name)
		{
			ListBox list = Field<ListBox>(form, "_assetListBox");
			// A picture still being fetched is handed to whatever is selected when it arrives.
			WaitFor(delegate { return list.SelectedItem == null || ((Asset)list.SelectedItem).Image != null; });
			list.ClearSelected();
			list.SetSelected(Names(list).IndexOf(name), true);
			return (Asset)list.SelectedItem;
		}

		/// <summary>Selects an asset and adds it to the queue with the main window's button.</summary>
		public static void AddToQueue(BrowserForm form, string name)
		{
			Select(form, name);
			ClickButton(form, "AddToQueueButton");
		}

		public static ArrayList Queue(BrowserForm form)
		{
			return Field<ArrayList>(Field<QueueControl>(form, "_queueControl"), "_queue");
		}

		public static string Downloaded(string file)
		{
			return Path.Combine(Downloads, file);
		}

		public static string Package(string file)
		{
			return Path.Combine(Root, "stubs", "ftp", "trs2004", file);
		}
	}
}
