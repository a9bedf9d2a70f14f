using System;
using System.Collections;
using SHDocVw;

namespace ZenvaRa
{
	/// <summary>
	/// Wraps one Internet Explorer instance. The static clientList maps IE events back to their
	/// wrapper.
	/// </summary>
	public class IEClient
	{
		protected SHDocVw.InternetExplorer m_IExplorer;
		protected SHDocVw.IWebBrowserApp m_WebBrowser;

		/// <summary>Start an Internet Explorer; its DocumentComplete comes to OnDocumentComplete</summary>
		public IEClient()
		{
			m_IExplorer = new SHDocVw.InternetExplorer();
			m_WebBrowser = m_IExplorer;
			m_IExplorer.DocumentComplete += new DWebBrowserEvents2_DocumentCompleteEventHandler(S_DocumentComplete);
			lock(clientList)
			{
				clientList.Add(this);
			}
		}

		/// <summary>get the internet explorer wrapper</summary>
		public SHDocVw.InternetExplorer IE
		{
			get
			{
				return m_IExplorer;
			}
		}

		/// <summary>get the web browser</summary>
		public SHDocVw.IWebBrowserApp WebBrowser
		{
			get
			{
				return m_WebBrowser;
			}
		}

		/// <summary>Go to a blank page</summary>
		public void GoBlank()
		{
			Go("about:blank");
		}

		/// <summary>Go to URL</summary>
		/// <param name="url">URL</param>
		public void Go(string url)
		{
			// Null optional arguments: default flags, no target frame, no post data and no extra
			// headers.
			object Flags = null;
			object TargetFrameName = null;
			object PostData = null;
			object Headers = null;
			m_WebBrowser.Navigate(url, ref Flags, ref TargetFrameName, ref PostData, ref Headers);
		}

		/// <summary>Desruct, Delete this objects on ClientListt</summary>
		public virtual void free()
		{
			if (this != null)
			{
				lock(clientList)
				{
					// Once removed, this wrapper no longer receives DocumentComplete.
					clientList.Remove(this);
				}
			}
		}

		/// <summary>Release IE</summary>
		public void releaseIE()
		{
			if (this != null)
			{
				lock(clientList)
				{
					clientList.Remove(this);
				}
			}
		}

		/// <summary>Current client list</summary>
		private static ArrayList clientList = new ArrayList();

		/// <summary>on DocumentComplete</summary>
		public static void S_DocumentComplete(object sender, ref object s)
		{
			// get this object
			IEClient p = getThis(sender);
			// Events from windows with no listed wrapper are dropped.
			if (p != null)
			{
				p.OnDocumentComplete(sender, ref s);
			}
		}

		/// <summary>on FileDownLoad</summary>
		public static void S_FileDownLoad( ref bool b)
		{
		}


		/// <summary>Get this point from IE object.</summary>
		private static IEClient getThis(object sender)
		{
			IEClient p = null;

			lock(clientList)
			{
				for (int i=0; i<clientList.Count; i++)
				{
					object o = clientList[i];
					IEClient c = (IEClient)o;
					// sender must be an InternetExplorer, or the cast throws. Wrappers are matched
					// by window handle.
					SHDocVw.InternetExplorer ie = (SHDocVw.InternetExplorer)sender;
					if (ie != null)
					{
						if (ie.HWND == c.IE.HWND)
						{
							p = c;
							break;
						}
					}
				}
			}
			return p;
		}

		/// <summary>Called when the document of this client is complete.</summary>
		public virtual void OnDocumentComplete(object sender, ref object s)
		{
		}
	}
}
