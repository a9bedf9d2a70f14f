using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Xunit;
using ZenvaRa;

namespace RakutenWatcher.Tests
{
	public class BrowserTests
	{
		private static readonly Encoding EucJp = Encoding.GetEncoding("EUC-JP");

		/// <summary>Serves an EUC-JP page with a form at / and echoes a POST body and cookie at /post.</summary>
		private static HttpListener Serve(string prefix)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext c;
					try { c = listener.GetContext(); } catch (Exception) { return; }
					string page = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=EUC-JP\"><title> 注文 </title></head><body>"
						+ "<form method=\"post\" action=\"/post\"><input name=\"u\"><input type=\"radio\" name=\"r\" value=\"a\" checked><input type=\"radio\" name=\"r\" value=\"b\">"
						+ "<select name=\"s\"><option value=\"1\">1</option><option value=\"2\">2</option></select><input type=\"submit\" name=\"go\" value=\"次へ\"></form></body></html>";
					if (c.Request.HttpMethod == "POST")
						page = "<title>posted</title><body>" + new StreamReader(c.Request.InputStream).ReadToEnd() + "|" + c.Request.Headers["Cookie"] + "</body>";
					else
						c.Response.AppendHeader("Set-Cookie", "sid=1; path=/");
					byte[] data = EucJp.GetBytes(page);
					c.Response.ContentType = "text/html";
					c.Response.OutputStream.Write(data, 0, data.Length);
					c.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return listener;
		}

		private static object WaitForPage(SHDocVw.WebBrowser browser, Action start)
		{
			bool completed = false;
			WebBrowserDocumentCompletedEventHandler done = (s, e) => completed = !((SHDocVw.IWebBrowserApp)browser.ActiveXInstance).Busy;
			browser.DocumentCompleted += done;
			start();
			for (int i = 0; i < 1000 && !completed; i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			browser.DocumentCompleted -= done;
			Assert.True(completed);
			return ((SHDocVw.IWebBrowserApp)browser.ActiveXInstance).Document;
		}

		[Fact]
		public void LoadsAPageAndPostsItsFormInThePagesCharset()
		{
			string prefix = "http://127.0.0.1:" + new Random().Next(20000, 30000) + "/";
			HttpListener listener = Serve(prefix);
			try
			{
				SHDocVw.WebBrowser browser = new SHDocVw.WebBrowser();
				object document = WaitForPage(browser, () => browser.Navigate(prefix));
				Assert.Equal(" 注文 ", THTML.getProperty(document, "title"));
				THTML.setProperty(THTML.getItem(THTML.getElementsByName(document, "u"), 0), "value", "太郎");
				THTML.setProperty(THTML.getItem(THTML.getElementsByName(document, "r"), 1), "checked", true);
				object form = THTML.getItem(THTML.getElementsByTagName(THTML.getProperty(document, "body"), "form"), 0);
				THTML.setProperty(THTML.getItem(THTML.getElementsByTagName(form, "select"), 0), "selectedIndex", 1);
				object button = THTML.getItem(THTML.getElementsByName(document, "go"), 0);

				document = WaitForPage(browser, () => THTML.callFunction(button, "click"));
				Assert.Equal(prefix + "post", browser.Url.ToString());
				Assert.Equal("u=" + HttpUtility.UrlEncode("太郎", EucJp) + "&r=b&s=2&go=" + HttpUtility.UrlEncode("次へ", EucJp) + "|sid=1",
					THTML.getProperty(THTML.getProperty(document, "body"), "innerText"));
			}
			finally
			{
				listener.Close();
			}
		}
	}
}
