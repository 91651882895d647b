// Stand-in for Internet Explorer's COM web browser control (AxSHDocVw.AxWebBrowser), which does
// not exist under Mono. It holds only the members the forms call: it fetches a page over HTTP with
// the system's proxy, shows its text read-only, keeps a history for GoBack and GoForward, and
// raises StatusTextChange and DocumentComplete through the UI thread's message loop once the page
// is in, so always after Navigate has returned. A load that fails completes with an error page.
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);
	public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);
	public delegate void DWebBrowserEvents2_NewWindow2EventHandler(object sender, DWebBrowserEvents2_NewWindow2Event e);

	public class DWebBrowserEvents2_StatusTextChangeEvent
	{
		public string text;

		public DWebBrowserEvents2_StatusTextChangeEvent(string text)
		{
			this.text = text;
		}
	}

	/// <summary>
	/// pDisp is the browser object of the frame that completed; pages here have no frames, so it
	/// is always the page's own, GetOcx().
	/// </summary>
	public class DWebBrowserEvents2_DocumentCompleteEvent
	{
		public object pDisp;

		public DWebBrowserEvents2_DocumentCompleteEvent(object pDisp)
		{
			this.pDisp = pDisp;
		}
	}

	/// <summary>
	/// Pages are not scripted here, so no page opens a new window and this event is never raised.
	/// </summary>
	public class DWebBrowserEvents2_NewWindow2Event
	{
	}

	public class AxWebBrowser : Control, ISupportInitialize
	{
		public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;
		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
#pragma warning disable 67
		public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;
#pragma warning restore 67

		private readonly System.Collections.ArrayList _history = new System.Collections.ArrayList();
		private int _historyIndex = -1;
		private readonly TextBox _view = new TextBox();
		private readonly System.Windows.Forms.Timer _poll = new System.Windows.Forms.Timer();
		private SHDocVw.PageLoader _loading;
		private bool _announced;
		private mshtml.HTMLDocumentClass _document;
		private string _locationURL = "";

		public AxWebBrowser()
		{
			_view.Multiline = true;
			_view.ReadOnly = true;
			_view.ScrollBars = ScrollBars.Both;
			_view.Dock = DockStyle.Fill;
			Controls.Add(_view);
			_poll.Interval = 20;
			_poll.Tick += new EventHandler(Poll_Tick);
		}

		public AxHost.State OcxState { get; set; }

		public ContainerControl ContainingControl { get; set; }

		public object Document
		{
			get { return _document; }
		}

		public string LocationURL
		{
			get { return _locationURL; }
		}

		public object GetOcx()
		{
			return this;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			if(_historyIndex + 1 < _history.Count)
			{
				_history.RemoveRange(_historyIndex + 1, _history.Count - _historyIndex - 1);
			}
			_history.Add(URL);
			_historyIndex = _history.Count - 1;
			Load(URL);
		}

		public void GoBack()
		{
			if(_historyIndex < 1)
			{
				throw new InvalidOperationException("There is no page to go back to.");
			}
			_historyIndex--;
			Load((string)_history[_historyIndex]);
		}

		public void GoForward()
		{
			if(_historyIndex + 1 >= _history.Count)
			{
				throw new InvalidOperationException("There is no page to go forward to.");
			}
			_historyIndex++;
			Load((string)_history[_historyIndex]);
		}

		public void Refresh2()
		{
			if(_historyIndex < 0)
			{
				throw new InvalidOperationException("There is no page to refresh.");
			}
			Load((string)_history[_historyIndex]);
		}

		public void Stop()
		{
			if(_loading != null)
			{
				_loading.Abort();
				_loading = null;
			}
			_poll.Stop();
		}

		/// <summary>
		/// A browser that is done with stops loading, as the real control does.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				Stop();
			}
			base.Dispose(disposing);
		}

		private void Load(string url)
		{
			Stop();
			_loading = new SHDocVw.PageLoader(url);
			_announced = false;
			Thread thread = new Thread(new ThreadStart(_loading.Fetch));
			thread.IsBackground = true;
			thread.Start();
			_poll.Start();
		}

		private void Poll_Tick(object sender, EventArgs e)
		{
			SHDocVw.PageLoader loading = _loading;
			if(loading == null)
			{
				_poll.Stop();
				return;
			}
			if(!_announced)
			{
				_announced = true;
				RaiseStatusText("Opening page " + loading.Url + "...");
			}
			if(!loading.Done)
			{
				return;
			}
			_poll.Stop();
			_loading = null;
			_locationURL = loading.Url;
			_document = new mshtml.HTMLDocumentClass(loading.Html);
			_view.Text = Regex.Replace(loading.Html, "<[^>]*>", "");
			RaiseStatusText("Done");
			if(DocumentComplete != null)
			{
				DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent(GetOcx()));
			}
		}

		private void RaiseStatusText(string text)
		{
			if(StatusTextChange != null)
			{
				StatusTextChange(this, new DWebBrowserEvents2_StatusTextChangeEvent(text));
			}
		}
	}
}
