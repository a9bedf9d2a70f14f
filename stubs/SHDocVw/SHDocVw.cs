// Stand-in for Internet Explorer's automation interop (SHDocVw): the interfaces, the event
// delegate and the InternetExplorer object, with only the members the program calls.
using System.Threading;

namespace SHDocVw
{
	/// <summary>Stands in for IWebBrowser: what the program reads from any browser.</summary>
	public interface IWebBrowser
	{
		/// <summary>The page's DOM (an HTMLDocument), answering late-bound calls.</summary>
		object Document { get; }
		bool Busy { get; }
		string LocationURL { get; }
		void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
	}

	/// <summary>Stands in for IWebBrowserApp; the program calls nothing beyond IWebBrowser on it.</summary>
	public interface IWebBrowserApp : IWebBrowser
	{
	}

	public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object pDisp, ref object URL);

	public interface DWebBrowserEvents2_Event
	{
		event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
	}

	/// <summary>
	/// Stands in for an Internet Explorer window: loads pages like WebBrowser but has no window.
	/// DocumentComplete comes on the creating thread when it has a message loop, else on the
	/// loading thread; the sender is this object and URL a boxed string.
	/// </summary>
	public class InternetExplorer : IWebBrowserApp, DWebBrowserEvents2_Event
	{
		private static int lastHwnd;
		private readonly Navigator navigator;

		public InternetExplorer()
		{
			SynchronizationContext context = SynchronizationContext.Current;
			navigator = new Navigator(a => { if (context != null) context.Post(s => a(), null); else a(); }, OnCompleted);
			HWND = Interlocked.Increment(ref lastHwnd);
		}

		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

		public object Document { get { return navigator.Document; } }
		public bool Busy { get { return navigator.Busy; } }
		public string LocationURL { get { return navigator.Document == null ? "" : navigator.Document.Url; } }
		/// <summary>A number unique to this window.</summary>
		public int HWND { get; private set; }
		/// <summary>No dialogs are ever shown, so this changes nothing.</summary>
		public bool Silent { get; set; }

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			navigator.Navigate(URL);
		}

		public void Quit()
		{
			navigator.Stop();
		}

		private void OnCompleted()
		{
			object url = LocationURL;
			DocumentComplete?.Invoke(this, ref url);
		}
	}
}
