// Stand-in for the WinForms WebBrowser control (Internet Explorer hosted in a form), with only
// the members the program's forms use. It loads and parses pages and renders nothing: it shows a page's text.
using System;
using System.Windows.Forms;

namespace SHDocVw
{
	/// <summary>
	/// A browser control. Navigated and DocumentCompleted come on the thread that created it,
	/// after Busy went false; ActiveXInstance is the control itself seen as IWebBrowserApp.
	/// </summary>
	public class WebBrowser : Control, IWebBrowserApp
	{
		private readonly Navigator navigator;
		/// <summary>Carries finished loads to the creating thread, even while the form is hidden.</summary>
		private readonly Control invoker = new Control();

		public WebBrowser()
		{
			IntPtr handle = invoker.Handle;
			navigator = new Navigator(a => invoker.BeginInvoke(a), OnCompleted);
		}

		public event WebBrowserDocumentCompletedEventHandler DocumentCompleted;
		public event WebBrowserNavigatedEventHandler Navigated;
		/// <summary>There is no status text, so this never fires.</summary>
		public event EventHandler StatusTextChanged { add { } remove { } }

		/// <summary>The current page's address; null before the first page.</summary>
		public Uri Url
		{
			get { return navigator.Document == null ? null : new Uri(navigator.Document.Url); }
		}

		/// <summary>Null before the first page.</summary>
		public HtmlDocument Document
		{
			get { return navigator.Document == null ? null : new HtmlDocument(navigator, this); }
		}

		/// <summary>The current page's source; setting it shows the text as a new page.</summary>
		public string DocumentText
		{
			get { return navigator.Document == null ? "" : navigator.Document.Source; }
			set { navigator.Load(value); }
		}

		public object ActiveXInstance { get { return this; } }
		public bool AllowNavigation { get { return navigator.AllowNavigation; } set { navigator.AllowNavigation = value; } }
		public bool AllowWebBrowserDrop { get; set; }
		public bool ScriptErrorsSuppressed { get; set; }
		public string StatusText { get { return ""; } }
		/// <summary>Download-control flags (DLCTL_*). Nothing but pages is ever downloaded.</summary>
		public int DlControl { get; set; }

		public void Navigate(string urlString)
		{
			navigator.Navigate(urlString);
		}

		public bool GoBack()
		{
			return navigator.GoBack();
		}

		public void Stop()
		{
			navigator.Stop();
		}

		/// <summary>Reads the current page again from its source.</summary>
		public override void Refresh()
		{
			navigator.Reload();
		}

		object IWebBrowser.Document { get { return navigator.Document; } }
		bool IWebBrowser.Busy { get { return navigator.Busy; } }
		string IWebBrowser.LocationURL { get { return navigator.Document == null ? "" : navigator.Document.Url; } }

		void IWebBrowser.Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			navigator.Navigate(URL);
		}

		/// <summary>Shows the page's text, since nothing renders the page.</summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (navigator.Document != null)
				TextRenderer.DrawText(e.Graphics, navigator.Document.body.innerText.Trim(), Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
		}

		private void OnCompleted()
		{
			Invalidate();
			Uri url = Url;
			Navigated?.Invoke(this, new WebBrowserNavigatedEventArgs(url));
			DocumentCompleted?.Invoke(this, new WebBrowserDocumentCompletedEventArgs(url));
		}
	}

	/// <summary>Stands in for WinForms' HtmlDocument: document.open/write and the DOM behind it.</summary>
	public class HtmlDocument
	{
		private readonly Navigator navigator;
		private readonly Control view;

		internal HtmlDocument(Navigator navigator, Control view)
		{
			this.navigator = navigator;
			this.view = view;
		}

		public object DomDocument { get { return navigator.Document; } }

		/// <summary>Empties the current page.</summary>
		public HtmlDocument OpenNew(bool replaceInHistory)
		{
			navigator.Replace("");
			return this;
		}

		/// <summary>Adds text to the current page and parses it again.</summary>
		public void Write(string text)
		{
			navigator.Replace(navigator.Document.Source + text);
			view.Invalidate();
		}
	}
}
