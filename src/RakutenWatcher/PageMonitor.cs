using System;
using System.Collections;
using System.Web;
using SHDocVw;
using MailClient;

namespace RakutenWatcher
{
	/// <summary>
	/// ブラウザ操作ハンドリングクラス
	/// </summary>
	public class PageMonitor : ZenvaRa.IEClient
	{
		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PageMonitor()
		{
			// スクリプトエラー無効化
			this.IE.Silent = true;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 販売サイトのURL
		/// </summary>
		public string TargetUrl
		{
			get
			{
				return this.targetUrl;
			}
			set
			{
				targetUrl = value;
			}
		}

		/// <summary>
		/// 取得待ちのままタイムアウト時刻を過ぎていたら真
		/// </summary>
		public bool IsWaitOver
		{
			get
			{
				// A monitor that is not waiting never reports a timeout, whatever waitUntil holds.
				if(!this.armed){
					return false;
				}
				if(System.DateTime.Now.CompareTo(this.waitUntil) > 0){
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// ページロードの処理中だったら真
		/// </summary>
		public bool IsArmed
		{
			get
			{
				return this.armed;
			}
		}

		/// <summary>
		/// 解析済みだったら真
		/// </summary>
		public bool IsParsed
		{
			get
			{
				return this.parsed;
			}
		}

		/// <summary>
		/// 商品名を特定できなかったら真
		/// </summary>
		public bool IsAmbiguous
		{
			get
			{
				return this.ambiguous;
			}
		}

		/// <summary>
		/// 商品情報の取得
		/// </summary>
		public ItemList Result
		{
			get
			{
				return this.result;
			}
		}

		/// <summary>
		/// ドキュメント完了通知の処理への外部インターフェイス
		/// </summary>
		public ItemMonitor Handler
		{
			get
			{
				return this.handler;
			}
			set
			{
				this.handler = value;
			}
		}

		/// <summary>
		/// かご検査用のアイテム情報
		/// </summary>
		public Item Parent
		{
			set
			{
				this.parent = value;
			}
		}
		#endregion
		#region パブリックメソッド
		/// <summary>
		/// ページ取得待ちの開始
		/// </summary>
		public void StartTimer()
		{
			this.armed = true;
			// The wait deadline is 30 seconds from now; IsWaitOver turns true after that while
			// still armed.
			this.waitUntil = System.DateTime.Now.AddSeconds(AppConstants.PageLoadTimeoutSeconds);
		}

		/// <summary>
		/// リソースの解放
		/// </summary>
		public override void free()
		{
			// Quit may throw if the browser has already closed, so the references are cleared
			// regardless to avoid a second Quit.
			lock(this){
			if (this.m_IExplorer != null){
					try{
						this.m_IExplorer.Quit();
					}catch(Exception){
						// 既に終了していた時の為に何もしない
					}
					this.m_IExplorer = null;
					this.m_WebBrowser = null;
				}
			}
			base.free();
		}
		#endregion
		#region プライベートメソッド

		/// <summary>
		/// siteのページからアイテム情報の取得
		/// </summary>
		/// <param name="webBrowser"></param>
		/// <param name="site"></param>
		private void ParseDocument(IWebBrowserApp webBrowser, string site)
		{
			ItemList list = CollectItems(webBrowser, site);
			// With no items found, result becomes an empty list and parsed keeps its previous
			// value.
			if (list.ItemCount > 0)
			{
				string[] itemNames = FindSpanTexts(webBrowser, "item_name");
				string[] itemNames2 = FindInputValues(webBrowser, "item_name");
				// Values are matched to items by position, so a list is used only when its count
				// equals the item count; otherwise the next source is tried.
				if (itemNames.Length == list.ItemCount)
				{
					parsed = true;
					ambiguous = false;
					for (int i = 0; i < list.ItemCount; i++)
					{
						list[i].ItemName = itemNames[i];
					}
				}
				else if (itemNames2.Length == list.ItemCount)
				{
					parsed = true;
					ambiguous = false;
					for (int i = 0; i < list.ItemCount; i++)
					{
						list[i].ItemName = itemNames2[i];
					}
				}
				else if (list.ItemCount == 1)
				{
					string itemName = GetItemName(webBrowser);
					if (itemName != null)
					{
						parsed = true;
						ambiguous = false;
						list[0].ItemName = itemName;
					}
				}
				else
				{
					// Several items with no matching name list leave names unset and mark the
					// result ambiguous.
					parsed = true;
					ambiguous = true;
				}
				string[] itemNumbers = FindSpanTexts(webBrowser, "item_number");
				string[] itemNumbers2 = FindInputValues(webBrowser, "item_number");
				if(itemNumbers.Length == list.ItemCount){
					for (int i = 0; i < list.ItemCount; i++)
					{
						list[i].ItemNumber = itemNumbers[i];
					}
				} else if (itemNumbers2.Length == list.ItemCount) {
					for (int i = 0; i < list.ItemCount; i++)
					{
						list[i].ItemNumber = itemNumbers2[i];
					}
				}
				string[] timeSales = GetTimeSales(webBrowser);
				if (timeSales.Length == list.ItemCount)
				{
					for (int i = 0; i < list.ItemCount; i++)
					{
						list[i].TimeSale = timeSales[i];
					}
				}
				string[] rests = FindSpanTexts(webBrowser, "rest");
				string[] rests2 = FindSpanTexts(webBrowser, "soldout_msg");
				if(rests.Length == list.ItemCount){
					for (int i = 0; i < list.ItemCount; i++)
					{
						list[i].Rest = rests[i];
					}
				} else if (rests2.Length == list.ItemCount) {
					for (int i = 0; i < list.ItemCount; i++)
					{
						list[i].Rest = rests2[i];
					}
				}
				// Availability is checked per item before prices, with parent supplying the basket
				// operations.
				for (int i = 0; i < list.ItemCount; i++)
				{
					list[i].CheckForm(webBrowser, parent);
				}
				string[] prices = FindSpanTexts(webBrowser, "price");
				string[] prices2 = FindSpanTexts(webBrowser, "price2");
				if (prices.Length == list.ItemCount)
				{
					for (int i = 0; i < list.ItemCount; i++)
					{
						// ExtractDigits keeps only digits, so "1,980円(税込)" becomes "1980" with
						// TaxFlag true.
						list[i].Price = ExtractDigits(prices[i]);
						list[i].TaxFlag = IsTaxIncluded(prices[i]);
					}
				}
				else if (prices2.Length == list.ItemCount)
				{
					for (int i = 0; i < list.ItemCount; i++)
					{
						list[i].Price = ExtractDigits(prices2[i]);
						list[i].TaxFlag = IsTaxIncluded(prices2[i]);
					}
				}
			}
			result = list;
			// Clearing armed here ends the wait even if parsing found nothing.
			armed = false;
		}

		/// <summary>
		/// 文字列内の数字だけを取り出して返す
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private string ExtractDigits(string value)
		{
			string price = "";
			// An input with no digits, or an empty span read as null, gives an empty string, not
			// zero.
			for (int i = 0; value != null && i < value.Length; i++)
			{
				if (char.IsDigit(value, i))
				{
					price += value.Substring(i,1);
				}
			}
			return price;
		}

		/// <summary>
		/// 文字列内に「税込」を含んでいるならば真
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private bool IsTaxIncluded(string value)
		{
			if(value != null && value.IndexOf("税込") >= 0)
				return true;
			return false;
		}

		/// <summary>
		/// OnDocumentCompleteイベントの代替処理
		/// </summary>
		public void TryParse()
		{
			if (this.IE != null && this.armed && !this.IE.Busy)
			{
				ParseDocument(this.WebBrowser, this.TargetUrl);
			}
		}

		/// <summary>
		/// IWebBrowser2::OnDocumentComplete()のオーバライド
		/// </summary>
		/// <param name="dispatch"></param>
		/// <param name="url"></param>
		public override void OnDocumentComplete(object dispatch, ref object url)
		{
			IWebBrowserApp webBrowser = (IWebBrowserApp)dispatch;
			string site = (string)url;
			// Parses either the registered target URL or the top-level page whose location equals
			// the completed URL; frames with other URLs are skipped.
			if(this.targetUrl != null && this.targetUrl.Equals(site)){
				ParseDocument(webBrowser, site);
			} else if (webBrowser.LocationURL.Equals(site)) {
				ParseDocument(webBrowser, site);
			}
			// A busy browser keeps armed set so a later completion or TryParse can still parse.
			if(!this.IE.Busy)
				this.armed = false;
			if(this.Handler != null){
				this.Handler.OnBrowserNavigated(dispatch, ref url);
			}
		}

		/// <summary>
		/// ページタイトルから店名を取得する
		/// </summary>
		/// <param name="webBrowser"></param>
		/// <returns></returns>
		private string GetShopName(IWebBrowserApp webBrowser)
		{
			object document = webBrowser.Document;
			string title = (string)ZenvaRa.THTML.getProperty(document, "title");
			// A title like "Item：Shop" gives "Shop"; otherwise "Shop｜Item" gives "Shop". A
			// separator at position 0 is ignored and yields "".
			int pos = title.LastIndexOf("：");
			string site;
			if(pos > 0){
				site = title.Substring(pos + 1);
			} else {
				pos = title.IndexOf("｜");
				if(pos > 0){
					site = title.Substring(0, pos);
				} else {
					site = "";
				}
			}
			return site;
		}

		/// <summary>
		/// ページタイトルから商品名を検索し返却します
		/// </summary>
		/// <param name="webBrowser"></param>
		/// <returns></returns>
		private string GetItemName(IWebBrowserApp webBrowser)
		{
			object document = webBrowser.Document;
			string title = (string)ZenvaRa.THTML.getProperty(document, "title");
			int pos = title.LastIndexOf("：");
			string itemName;
			if(pos > 0){
				itemName = title.Substring(0, pos);
			} else {
				pos = title.IndexOf("｜");
				if(pos > 0){
					itemName = title.Substring(pos + 1);
				} else {
					itemName = title;
				}
			}
			// A leading bracket tag is dropped: "【SALE】Bag" becomes "Bag". A tag later in the name
			// is kept.
			int pos1 = itemName.IndexOf("【");
			int pos2 = itemName.IndexOf("】");
			if(pos1 == 0 & pos2 > 0){
				itemName = itemName.Substring(pos2 + 1);
			}
			return itemName;
		}

		/// <summary>
		/// 商品行情報リストからアイテム情報を取得する
		/// </summary>
		/// <param name="webBrowser"></param>
		/// <param name="site"></param>
		/// <returns></returns>
		private ItemList CollectItems(IWebBrowserApp webBrowser, string site)
		{
			ItemList list = new ItemList();
			list.Url = site;
			list.ShopName = GetShopName(webBrowser);
			object document = webBrowser.Document;
			object body = ZenvaRa.THTML.getProperty(document, "body");
			GetShopUrl(body);
			// <a> 要素取得
			object aList = ZenvaRa.THTML.getElementsByTagName(body, "a");
			// 行を処理する
			for (int i = 0; i < ZenvaRa.THTML.length(aList); i++)
			{
				// 行の取得
				object rowElem = ZenvaRa.THTML.getItem(aList, i);
				string link = (string)ZenvaRa.THTML.getProperty(rowElem, "href");
				if(link != null){
					// Items are discovered from recommendation links; a link counts only if it
					// carries item_id, shop_bid and cid, each as a single key=value pair.
					if(link.IndexOf("https://susumeru.rakuten.co.jp/?") == 0){
						string query = link.Substring("https://susumeru.rakuten.co.jp/?".Length);
						string[] pairs = query.Split('&');
						string itemId = null;
						string shopBid = null;
						string cid = null;
						for(int j = 0; j < pairs.Length; j++){
							string[] pair = pairs[j].Split('=');
							if(pair.Length == 2){
								if("item_id".Equals(pair[0])){
									itemId = pair[1];
								} else if ("shop_bid".Equals(pair[0])){
									shopBid = pair[1];
								} else if ("cid".Equals(pair[0])){
									cid = pair[1];
								}
							}
						}
						if(itemId != null && shopBid != null && cid != null){
							// 商品IDの重複の有無を検査する
							bool exist = false;
							for(int j = 0; j < list.ItemCount; j++){
								// Duplicate item IDs from repeated links are added only once,
								// keeping the first link's shop_bid.
								if(list[j].ItemId == itemId){
									exist = true;
								}
							}
							// 商品IDが無かった場合に追加する
							if(!exist){
								OrderItem item = new OrderItem(list);
								item.ItemId = itemId;
								item.ShopBid = shopBid;
								list.AddItem(item);
							}
						}
					}
				}
			}
			return list;
		}
		/// <summary>
		/// 画像のURLから店舗のURLを取得
		/// </summary>
		/// <param name="body"></param>
		private string GetShopUrl(object body)
		{
			object imgList = ZenvaRa.THTML.getElementsByTagName(body, "img");
			for (int i = 0; i < ZenvaRa.THTML.length(imgList); i++)
			{
				object imgElem = ZenvaRa.THTML.getItem(imgList, i);
				string src = (string)ZenvaRa.THTML.getProperty(imgElem, "src");
				// Returns the shop_url value only when an "&" follows it; a value at the end of
				// src is skipped. Returns "" when none is found.
				int start = src.IndexOf("shop_url=");
				if (start >= 0)
				{
					start += "shop_url=".Length;
					int end = src.IndexOf("&", start);
					if (end > 0)
					{
						return src.Substring(start, end - start);
					}
				}
			}
			return "";
		}

		/// <summary>
		/// 販売期間の取得
		/// </summary>
		/// <param name="webBrowser"></param>
		/// <returns></returns>
		private string[] GetTimeSales(IWebBrowserApp webBrowser)
		{
			string[] values = FindSpanTexts(webBrowser, "time_sale");
			// 「販売期間」の見出しは捨てる
			ArrayList list1 = new ArrayList();
			for (int i = 0; i < values.Length; i++)
			{
				// Drops the "販売期間" heading span so the remaining count can line up with the items.
				if (values[i] != null && values[i].IndexOf("販売期間") < 0)
				{
					list1.Add(values[i]);
				}
			}
			// 配列形に変換
			string[] array1 = new string[list1.Count];
			for (int i = 0; i < array1.Length; i++)
			{
				array1[i] = (string)list1[i];
			}
			return array1;
		}

		/// <summary>
		/// <span> の className で検索し、その値を返す
		/// </summary>
		/// <param name="webBrowser"></param>
		/// <param name="className"></param>
		/// <returns></returns>
		private string[] FindSpanTexts(IWebBrowserApp webBrowser, string className)
		{
			object document = webBrowser.Document;
			object body = ZenvaRa.THTML.getProperty(document, "body");
			object row2List = ZenvaRa.THTML.getElementsByTagName(body, "span");
			ArrayList list = new ArrayList();
			// 行を処理する
			for (int i = 0; i < ZenvaRa.THTML.length(row2List); i++)
			{
				// 行の取得
				object row2Elem = ZenvaRa.THTML.getItem(row2List, i);
				// The class name must equal className exactly; spans with several classes do not
				// match.
				if (className.Equals(ZenvaRa.THTML.getProperty(row2Elem, "className")))
				{
					// 列情報を取得
					list.Add(ZenvaRa.THTML.getProperty(row2Elem, "innerText"));
				}
			}
			// 配列形に変換
			string[] array = new string[list.Count];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = (string)list[i];
			}
			return array;
		}

		/// <summary>
		/// <input> 要素の name 値で検索し、その対象の value を返す
		/// </summary>
		/// <param name="webBrowser"></param>
		/// <param name="variable"></param>
		/// <returns></returns>
		private string[] FindInputValues(IWebBrowserApp webBrowser, string variable)
		{
			object document = webBrowser.Document;
			object body = ZenvaRa.THTML.getProperty(document, "body");
			object inputList = ZenvaRa.THTML.getElementsByTagName(body, "input");

			ArrayList list = new ArrayList();
			// 行を処理する
			for (int i = 0; i < ZenvaRa.THTML.length(inputList); i++)
			{
				// 行の取得
				object elem = ZenvaRa.THTML.getItem(inputList, i);
				if (variable.Equals(ZenvaRa.THTML.getProperty(elem, "name")))
				{
					// Input values are URL-decoded as EUC-JP before use as names or numbers.
					string value = HttpUtility.UrlDecode((string)ZenvaRa.THTML.getProperty(elem, "value"), System.Text.Encoding.GetEncoding("EUC-JP"));
					// 列情報を取得
					list.Add(value);
				}
			}
			// 配列形に変換
			string[] array = new string[list.Count];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = (string)list[i];
			}
			return array;
		}
		#endregion

		#region フィールド
		/// <summary>
		/// 商品登録がされている販売サイトのURL
		/// </summary>
		private string targetUrl = "";

		/// <summary>
		/// 取得待ちの間はtrue,それ以外はfalse
		/// </summary>
		private bool armed = false;

		/// <summary>
		/// 解析済みはtrue,それ以外はfalse
		/// </summary>
		private bool parsed = false;

		/// <summary>
		/// 商品名を特定できなかったらtrue,それ以外はfalse
		/// </summary>
		private bool ambiguous = false;

		/// <summary>
		/// 販売サイトのURLから解析した商品情報
		/// </summary>
		private ItemList result;

		/// <summary>
		/// ブラウザのLoadCompleteイベントに対する外部処理のハンドラ
		/// </summary>
		private ItemMonitor handler;

		/// <summary>
		/// かご設置チェック用のアイテム情報
		/// </summary>
		private Item parent;

		/// <summary>
		/// ページ取得のタイムアウト時刻
		/// </summary>
		private System.DateTime waitUntil;

		#endregion
	}
}
