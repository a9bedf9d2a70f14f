/*
 * Loads an item page in an embedded browser and scrapes it into a PageData. A caller sets WaitUrl
 * and calls WaitStart, which opens a 30-second wait window. Scraping then happens in one of two
 * ways: OnDocumentComplete fires with that exact URL, or check() finds the browser no longer busy.
 * Both paths run getPage. getPage builds the item list from anchor links, then fills each item's
 * name, number, time-sale text and stock text by position, and clears the wait flag. Afterwards
 * the caller reads isSuccess, isAlert and Page.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SHDocVw;
using WebBrowser = SHDocVw.WebBrowser;
using Event = SHDocVw.DWebBrowserEvents2_Event;
using System.Text;
using ZenvaRa;
using System.Web;

namespace RakutenWatcher
{

	public class ItemGetClient : IEClient
	{
		/// <summary>
		/// Compared by exact string equality with the URL passed to OnDocumentComplete, so a
		/// redirected or re-encoded URL never triggers scraping there.
		/// </summary>
		private string m_WaitUrl="";
		private DateTime endTime;
		private bool m_TimeoutWait = false;
		private bool m_Success = false;
		private bool m_Alert = false;
		private PageData m_PageData;
		private WatchItem m_WatchTarget;
		
		public ItemGetClient() : base() 
		{
			// Silent suppresses the browser's own dialog boxes so page loads do not block on user
			// input.
			IE.Silent=true;
		}
		
		public String WaitUrl{
			get{
				return m_WaitUrl;
			}
			set{
				m_WaitUrl=value;
			}
		}
		
		/// <summary>
		/// ダウンロード待ちのタイムアウト
		/// </summary>
		public bool isTimeout
		{
			get{
				// endTime is only meaningful while waiting, so a stale deadline never reports a
				// timeout.
				if (!m_TimeoutWait) return false;
				DateTime now = DateTime.Now;
				if (now.CompareTo(endTime) > 0) return true;
				return false;
			}
		}
		
		public bool isWait
		{
			get{
				return m_TimeoutWait;
			}
		}
		
		public bool isSuccess
		{
			get
			{
				return m_Success;
			}
		}
		
		public bool isAlert
		{
			get
			{
				return m_Alert;
			}
		}
		
		public PageData Page
		{
			get
			{
				return m_PageData;
			}
		}
		
		public WatchItem WatchTarget
		{
			get
			{
				return m_WatchTarget;
			}
			set
			{
				m_WatchTarget = value;
			}
		}
		
		public void WaitStart()
		{
			m_TimeoutWait = true;
			// For example, WaitStart at time t makes isTimeout true only once now is later than t
			// plus 30 s and the wait has not been cleared.
			endTime = DateTime.Now.AddSeconds(30);
		}
		
		/// <summary>
		/// 終了処理をする。それもスレッドセーフに
		/// </summary>
		public override void free()
		{
			// The lock makes concurrent calls quit the browser once; a second caller sees null.
			// Quit failures are swallowed so the fields are still cleared and base.free still
			// runs.
			lock (this)
			{
				if (m_IExplorer!=null)
				{
					try
					{
						m_IExplorer.Quit();
					}
					catch(Exception){}
					m_IExplorer = null;
					m_WebBrowser = null;
				}
			}
			base.free();
		}
		
		private void getPage(IWebBrowserApp web, string url)
		{
			// The item count comes from the anchor scan. Every later array is applied only when
			// its length equals pd.Length, pairing entries by document order. With no items, only
			// Page and the wait flag change.
			PageData pd = getItemId(web, url);
			if (pd.Length>0)
			{
				string[] names = getSpans(web, "item_name");
				string[] hidden_names = getHiddens(web, "item_name");
				// Name sources are tried in order: span class item_name, then hidden input
				// item_name, then the page title for a single item. For example, 3 items, 2 spans
				// and 3 hiddens use the hidden values. When nothing fits, the result still counts
				// as success but raises the alert flag.
				if (names.Length==pd.Length)
				{
					m_Success=true;
					m_Alert = false;
					for(int j=0; j<pd.Length; j++)
					{
						pd[j].ItemName = names[j];
					}
				}
				else if (hidden_names.Length == pd.Length)
				{
					m_Success=true;
					m_Alert = false;
					for(int j=0; j<pd.Length; j++)
					{
						pd[j].ItemName = hidden_names[j];
					}
				}
				else if (pd.Length==1)
				{
					string name = getItemName(web);
					if (name!=null)
					{
						m_Success = true;
						m_Alert = false;
						pd[0].ItemName = name;
					}
				}
				else
				{
					m_Success=true;
					m_Alert = true;
				}
				
				// Numbers follow the same span-then-hidden order; a mismatch leaves them unset
				// without raising the alert.
				string[] id2s = getSpans (web, "item_number");
				string[] hiddens = getHiddens (web, "item_number");
				if (id2s.Length == pd.Length)
				{
					for(int j = 0; j < pd.Length; j++)
						pd [j].ItemNumber = id2s [j];
				}
				else if (hiddens.Length == pd.Length)
				{
					for (int j = 0; j < pd.Length; j++)
						pd [j].ItemNumber = hiddens [j];
				}
				
				string[] timeSales = getTimeSales (web);
				if( timeSales.Length == pd.Length )
					for(int j=0; j<pd.Length; j++ )
						pd[j].TimeSale = timeSales[j];
				
				// Stock text prefers rest spans over soldout_msg spans.
				string[] rest = getSpans (web, "rest");
				string[] soldout = getSpans (web, "soldout_msg");
				if (rest.Length == pd.Length)
				{
					for (int j = 0; j < pd.Length; j++)
						pd [j].Rest = rest [j];
				}
				else if (soldout.Length == pd.Length)
				{
					for (int j = 0; j < pd.Length; j++)
						pd [j].Rest = soldout [j];
				}
				
				// Runs only after all positional fields are filled, so analyzePage sees them.
				for(int j=0; j<pd.Length; j++ )
					pd[j].analyzePage(web);
			}
			// Clearing the flag stops check() from scraping the same page again.
			m_PageData = pd;
			m_TimeoutWait = false;
		}
		
		/// <summary>
		/// Polling path for when the completion event does not match WaitUrl. It scrapes using
		/// m_WaitUrl rather than the URL actually loaded.
		/// </summary>
		public void check()
		{
			if (IE != null)
			{
				if (m_TimeoutWait)
				{
					if (!IE.Busy)
					{
						//ダウンロードが終了したか
						getPage(this.WebBrowser, m_WaitUrl);
					}
				}
			}
		}
		
		public override void OnDocumentComplete(object sender, ref object s)
		{
			IWebBrowserApp web = (IWebBrowserApp) sender;
			string current_url = (string)s;
			if (m_WaitUrl!=null)
				if (m_WaitUrl.Equals(current_url))
				{
					getPage(web, current_url);
				}
			//ここに来てbusyなら変な現象、１ページ数回読む？
			if (IE.Busy == false)
			{
				m_TimeoutWait = false;
			}
			// Forwarded after this client's own handling, so the target sees the updated Page.
			if (WatchTarget != null)
			{
				WatchTarget.OnDocumentComplete(sender, ref s);
			}
		}
				
		private string getShopName(IWebBrowserApp web)
		{
			//ショップ名を取る
			
			object doc = web.Document;
			string title = (string) THTML.getProperty(doc, "title");
			// Shop name is the text after the last full-width colon. For example, "Widget：ShopA"
			// gives "ShopA". A colon at index 0 or none at all gives null.
			int pos0 = title.LastIndexOf("：");
			string name;
			if (pos0>0) name=title.Substring(pos0+1);
			else name=null;
			
			return name;
		}
		
		private string getItemName(IWebBrowserApp web)
		{
			//Nameを取る
			
			object doc = web.Document;
			string title = (string) THTML.getProperty(doc, "title");
			int pos0 = title.LastIndexOf("：");
			string name;
			// Keeps the text before the last colon, then drops a leading 【…】 tag. For example,
			// "【SALE】Widget：ShopA" gives "Widget".
			if (pos0>0) name=title.Substring(0, pos0);
			else return null;
			
			int pos1 = name.IndexOf("【");
			int pos2 = name.IndexOf("】");
			if (pos1==0 & pos2>0)
			{
				name = name.Substring(pos2+1);
			}
			return name;
		}
		
		/// <summary>
		/// ページを分析して商品情報を取得する
		/// </summary>
		private PageData getItemId(IWebBrowserApp web, string url)
		{
			PageData pd = new PageData();
			pd.URL = url;
			//店舗名
			pd.ShopName = getShopName(web);
					
			object doc = web.Document;
			object all = THTML.getProperty(doc, "body");
			object ARs = THTML.getElementsByTagName(all, "a");
			// Each anchor whose href starts with the fixed prefix has its query split on & and =.
			// Pairs without exactly one = are ignored, and a later repeat of a key wins. Values
			// are not URL-decoded.
			for (int i = 0; i < THTML.length(ARs); i++)
			{
				object o = THTML.getItem(ARs, i);
				string href = (string) THTML.getProperty(o, "href");
				if (href != null)
				{
					if (href.IndexOf("https://susumeru.rakuten.co.jp/?")==0)
					{
						string query = href.Substring("https://susumeru.rakuten.co.jp/?".Length);
						string[] parts = query.Split('&');
						string item_id = null;
						string shop_bid = null;
						string cid = null;
						for(int j=0; j<parts.Length; j++)
						{
							string[] p = parts[j].Split('=');
							if (p.Length == 2)
							{
								if ("item_id".Equals(p[0])) item_id = p[1];
								else if ("shop_bid".Equals(p[0])) shop_bid = p[1];
								else if ("cid".Equals(p[0])) cid = p[1];
							}
						}
						// An item is added only with both item_id and shop_bid present and cid
						// equal to "10". Duplicate links add duplicate items, which changes the
						// count getPage matches against.
						if (item_id!=null && shop_bid!=null && "10".Equals(cid))
						{
							PageItem pi = new PageItem(pd);
							pi.ItemId = item_id;
							pi.ShopBid = shop_bid;
							pd.add(pi);
						}
					}
				}
			}
			return pd;
		}
		
		private string[] getTimeSales(IWebBrowserApp web)
		{
			
			//タイムセール期間はアイテムで１個とは限らないので、弾いた結果を返す
			string[] datas = getSpans(web, "time_sale");
			// Drops null entries and any containing "販売期間", so the remaining count can match the
			// item count.
			ArrayList lst = new ArrayList();
			for(int i=0; i<datas.Length; i++ )
				if (datas[i]!=null)
					if (datas[i].IndexOf("販売期間")<0)
						lst.Add(datas[i]);
			
			string[] rets = new string[lst.Count];
			for(int i=0; i<rets.Length; i++ )
				rets[i] = (string)lst[i];
			
			return rets;
		}
		
		private string[] getSpans(IWebBrowserApp web, string key)
		{
			object doc = web.Document;
			object all = THTML.getProperty(doc, "body");
			object spans = THTML.getElementsByTagName(all, "span");
			ArrayList lst = new ArrayList();
			for (int i = 0; i < THTML.length(spans); i++)
			{
				object o = THTML.getItem(spans, i);
				// string.Equals(object) needs an exact string match. A span with several classes,
				// such as "rest x", is not picked up.
				if (key.Equals(THTML.getProperty(o, "className")))
				{
					lst.Add(THTML.getProperty(o, "innerText"));
				}
			}
			string[] rets = new string[lst.Count];
			for(int i=0; i<rets.Length; i++ )
				rets[i] = (string)lst[i];
			
			return rets;
		}
		
		private string[] getHiddens(IWebBrowserApp web, string key)
		{
			object doc = web.Document;
			object all = THTML.getProperty(doc, "body");
			object inputs = THTML.getElementsByTagName(all, "input");
			ArrayList lst = new ArrayList();
			for (int i = 0; i < THTML.length(inputs); i++)
			{
				object o = THTML.getItem(inputs, i);
				if (key.Equals(THTML.getProperty(o, "name")))
				{
					// Hidden values are URL-decoded as EUC-JP before use.
					string s=HttpUtility.UrlDecode((string)THTML.getProperty(o, "value"), Encoding.GetEncoding("EUC-JP"));
					lst.Add(s);
				}
			}
			string[] rets = new string[lst.Count];
			for(int i=0; i<rets.Length; i++ )
				rets[i] = (string)lst[i];
			
			return rets;
		}
	}
}
