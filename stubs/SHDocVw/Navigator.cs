// Stand-in for Internet Explorer's page loading (WinINet, history): fetches pages over HTTP,
// keeps one cookie jar for every browser in the process, and hands finished pages to the owner.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SHDocVw
{
	/// <summary>
	/// Loads one page at a time for a WebBrowser or InternetExplorer. A load runs on a pool
	/// thread; Busy is set at once and cleared on the owner's thread when the page is in place,
	/// just before the owner's completion callback. A newer load (or Stop) drops an older one.
	/// </summary>
	internal class Navigator
	{
		/// <summary>Shared by all browsers, as IE shares its cookies.</summary>
		internal static readonly CookieContainer Cookies = new CookieContainer();

		private readonly Action<Action> post;
		private readonly Action completed;
		private readonly List<HTMLDocument> history = new List<HTMLDocument>();
		private int index = -1;
		private int generation;
		private volatile bool busy;

		/// <param name="post">runs an action on the owner's thread</param>
		/// <param name="completed">called on the owner's thread after a page is in place</param>
		internal Navigator(Action<Action> post, Action completed)
		{
			this.post = post;
			this.completed = completed;
			AllowNavigation = true;
		}

		internal bool Busy { get { return busy; } }
		internal bool AllowNavigation { get; set; }
		internal HTMLDocument Document { get { lock (history) return index < 0 ? null : history[index]; } }

		/// <summary>A page already shown may not be left while AllowNavigation is false.</summary>
		private bool Blocked { get { return !AllowNavigation && Document != null; } }

		/// <summary>An address that isn't absolute completes with an empty error page, as IE's does.</summary>
		internal void Navigate(string url)
		{
			if (!Blocked)
				Start(() => Uri.TryCreate(url, UriKind.Absolute, out _) ? Fetch(url, null) : new HTMLDocument(this, "about:blank", "", Encoding.ASCII), 1);
		}

		internal void Post(string url, byte[] body)
		{
			if (!Blocked)
				Start(() => Fetch(url, body), 1);
		}

		internal bool GoBack()
		{
			HTMLDocument previous;
			lock (history)
			{
				if (index <= 0 || Blocked)
					return false;
				previous = history[index - 1];
			}
			Start(() => new HTMLDocument(this, previous.Url, previous.Source, previous.Charset), -1);
			return true;
		}

		/// <summary>Shows the given HTML as a new about:blank page (WebBrowser.DocumentText).</summary>
		internal void Load(string html)
		{
			Start(() => new HTMLDocument(this, "about:blank", html, Charset(null, html)), 1);
		}

		/// <summary>Reads the current page again from its source.</summary>
		internal void Reload()
		{
			HTMLDocument current = Document;
			if (current != null)
				Start(() => new HTMLDocument(this, current.Url, current.Source, current.Charset), 0);
		}

		/// <summary>Replaces the current page at once (document.open and document.write).</summary>
		internal void Replace(string html)
		{
			lock (history)
			{
				HTMLDocument current = history[index];
				history[index] = new HTMLDocument(this, current.Url, html, current.Charset);
			}
		}

		internal void Stop()
		{
			Interlocked.Increment(ref generation);
			busy = false;
		}

		/// <param name="move">1: a new history entry, 0: replace the current one, -1: go back one</param>
		private void Start(Func<HTMLDocument> load, int move)
		{
			int started = Interlocked.Increment(ref generation);
			busy = true;
			ThreadPool.QueueUserWorkItem(state =>
			{
				HTMLDocument page = load();
				post(() =>
				{
					if (started != Volatile.Read(ref generation))
						return;
					lock (history)
					{
						if (move == 1 || index < 0)
						{
							history.RemoveRange(index + 1, history.Count - index - 1);
							history.Add(page);
							index++;
						}
						else
						{
							index += move;
							history[index] = page;
						}
					}
					busy = false;
					completed();
				});
			});
		}

		/// <summary>
		/// GET (body null) or POST the url, following redirects. When a proxy is set an https
		/// address is requested as http (the stand-in servers speak plain HTTP); the page keeps
		/// the address as written. A server that cannot be reached gives an empty page.
		/// </summary>
		private HTMLDocument Fetch(string url, byte[] body)
		{
			string contentType = null;
			byte[] data = new byte[0];
			try
			{
				for (int redirects = 0; redirects < 10; redirects++)
				{
					HttpWebRequest request = (HttpWebRequest)WebRequest.Create(WireUrl(url));
					request.AllowAutoRedirect = false;
					request.CookieContainer = Cookies;
					if (body != null)
					{
						request.Method = "POST";
						request.ContentType = "application/x-www-form-urlencoded";
						using (Stream stream = request.GetRequestStream())
							stream.Write(body, 0, body.Length);
					}
					HttpWebResponse response;
					try
					{
						response = (HttpWebResponse)request.GetResponse();
					}
					catch (WebException e) when (e.Response != null)
					{
						response = (HttpWebResponse)e.Response;	// error pages are shown like any page
					}
					using (response)
					{
						int status = (int)response.StatusCode;
						string location = response.Headers["Location"];
						if (status >= 300 && status < 400 && location != null)
						{
							url = new Uri(new Uri(url), location).ToString();
							body = null;
							continue;
						}
						contentType = response.ContentType;
						MemoryStream buffer = new MemoryStream();
						response.GetResponseStream().CopyTo(buffer);
						data = buffer.ToArray();
						break;
					}
				}
			}
			catch (Exception)
			{
				data = new byte[0];
			}
			Encoding charset = Charset(contentType, Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 4096)));
			return new HTMLDocument(this, url, charset.GetString(data), charset);
		}

		private static string WireUrl(string url)
		{
			Uri uri = new Uri(url);
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			if (uri.Scheme == Uri.UriSchemeHttps && proxy != null && proxy.GetProxy(uri) != uri)
				return "http" + url.Substring("https".Length);
			return url;
		}

		/// <summary>The charset of the Content-Type header, else of a meta tag, else UTF-8.</summary>
		private static Encoding Charset(string contentType, string head)
		{
			Regex charset = new Regex("charset\\s*=\\s*[\"']?([-\\w]+)", RegexOptions.IgnoreCase);
			Match match = charset.Match(contentType ?? "");
			if (!match.Success)
				match = charset.Match(head);
			try
			{
				if (match.Success)
					return Encoding.GetEncoding(match.Groups[1].Value);
			}
			catch (ArgumentException)
			{
			}
			return Encoding.UTF8;
		}
	}
}
