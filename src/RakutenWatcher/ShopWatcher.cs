/*
 * Drives an embedded web browser over shop pages and turns each loaded page into an ItemList with
 * per-item name, number, sale, stock and price text. A page is read in one of two ways. When
 * DocumentCompleted fires for the top-level document, the page is read and also forwarded to
 * PageHandler. Otherwise a caller polls ProcessIfReady after StartWait, and the page is read once
 * the browser is no longer busy; ConfigureBrowserOnce removes the event path, leaving only
 * polling. ReadPage first builds the items from links on the page, then fills each field by
 * position from lists of matching span or input elements, using a list only when its length equals
 * the item count. The waiting flag and its deadline are shared by StartWait, IsTimedOut and
 * ReadPage, which clears the flag.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections;

namespace RakutenWatcher
{
    public class ShopWatcher
    {
        private string currentUrl = "";

        /// <summary>
        /// Deadline for the current page load; StartWait sets it and IsTimedOut reads it only while
        /// waiting is true.
        /// </summary>
        private DateTime timeoutAt;
        private bool waiting = false;

        /// <summary>
        /// Results of the last ReadPage: hasItems means the items got names, or that there were
        /// several items whose names could not be matched, the case hasNameMismatch marks.
        /// </summary>
        private bool hasItems = false;
        private bool hasNameMismatch = false;

        private ItemList currentPage;
        /// <summary>
        /// Notified by ProcessDocument after its read; ProcessIfReady reads pages without notifying
        /// it.
        /// </summary>
        private ItemMonitor pageHandler;

        /// <summary>
        /// Handed to CheckForm of every item on each read, and stays null if never set.
        /// </summary>
        private Item selectedItem;

        private BrowserForm browserForm;
        /// <summary>
        /// Same instance as browserForm, exposed to callers.
        /// </summary>
        public BrowserForm window;

        public ShopWatcher()
        {
            browserForm = new BrowserForm();
            window = browserForm;

            browserForm.webBrowser1.DocumentCompleted += OnDocumentCompleted;
        }

        public string CurrentUrl
        {
            get { return this.currentUrl; }
            set { this.currentUrl = value; }
        }

        /// <summary>
        /// True only while waiting and strictly after the deadline: with a 30-second setting and
        /// StartWait at time T, it turns true just after T+30 and false again once ReadPage clears
        /// waiting.
        /// </summary>
        public bool IsTimedOut
        {
            get
            {
                if (!waiting)
                {
                    return false;
                }

                if (DateTime.Now.CompareTo(this.timeoutAt) > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsWaiting
        {
            get { return this.waiting; }
        }

        public bool HasItems
        {
            get { return this.hasItems; }
        }

        public bool HasNameMismatch
        {
            get { return this.hasNameMismatch; }
        }

        public ItemList CurrentPage
        {
            get { return this.currentPage; }
        }

        public ItemMonitor PageHandler
        {
            get { return this.pageHandler; }
            set { this.pageHandler = value; }
        }

        public Item SelectedItem
        {
            set { this.selectedItem = value; }
        }

        /// <summary>
        /// DocumentCompleted also fires for each frame; only the event whose URL equals the
        /// browser's own URL, the top-level document, gets read.
        /// </summary>
        private void OnDocumentCompleted(Object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Boxed as object because ProcessDocument and OnBrowserNavigated take it as ref
            // object.
            Object url = e.Url.ToString();

            if (url.ToString().Equals(browserForm.webBrowser1.Url.ToString()))
            {
                ProcessDocument(sender, ref url);
            }
        }

        public void StartWait()
        {
            this.waiting = true;
            // Each call restarts the deadline from the current time.
            this.timeoutAt = DateTime.Now.AddSeconds(AppConstants.PageLoadTimeoutSeconds);
        }

        public void CloseBrowser()
        {
            browserForm.Visible = false;
            browserForm.Close();
        }

        /// <summary>
        /// Adds the fixed flag value to DlControl by addition, so a second call would add it again.
        /// It also unhooks OnDocumentCompleted, so afterwards pages are read only through
        /// ProcessIfReady.
        /// </summary>
        public void ConfigureBrowserOnce()
        {
            int flags = 48;

            browserForm.webBrowser1.DlControl += flags;
            browserForm.webBrowser1.DocumentCompleted -= OnDocumentCompleted;
        }

        public void Navigate(string url)
        {
            browserForm.webBrowser1.Navigate(url);
        }

        public void DoNothing()
        {
        }

        public void GoBack()
        {
            browserForm.webBrowser1.GoBack();
        }

        private void ReadPage(SHDocVw.IWebBrowserApp browser, string url)
        {
            // Items come from the page's links in document order; every list below is matched to
            // them by position, the k-th element going to the k-th item.
            ItemList page = CollectItems(browser, url);
            // With no items found, both flags stay cleared and an empty page still replaces
            // currentPage.
            hasItems = false;
            hasNameMismatch = false;
            if (page.ItemCount > 0)
            {
                // Span names win over input names, and each source is used only when its count
                // equals the item count exactly.
                string[] spanNames = GetSpanTexts(browser, "item_name");
                string[] inputNames = GetInputValues(browser, "item_name");
                if (spanNames.Length == page.ItemCount)
                {
                    int num;
                    for (num = 0; num < page.ItemCount; num++)
                    {
                        page[num].ItemName = spanNames[num];
                    }
                    hasItems = true;
                    hasNameMismatch = false;
                }
                else if (inputNames.Length == page.ItemCount)
                {
                    int num;
                    for (num = 0; num < page.ItemCount; num++)
                    {
                        page[num].ItemName = inputNames[num];
                    }
                    hasItems = true;
                    hasNameMismatch = false;
                }
                else
                {
                    // A lone item can take its name from the page title; if the title yields null,
                    // hasItems and hasNameMismatch stay cleared.
                    if (page.ItemCount == 1)
                    {
                        string text = GetItemNameFromTitle(browser);
                        if (text != null)
                        {
                            hasItems = true;
                            hasNameMismatch = false;
                            page[0].ItemName = text;
                        }
                    }
                    else
                    {
                        // Several items and no name list of matching length: names are left unset
                        // and the page is flagged as a mismatch.
                        hasItems = true;
                        hasNameMismatch = true;
                    }
                }
                // Numbers follow the same span-then-input rule, but when neither count matches
                // they stay unset and no flag records it.
                string[] spanNumbers = GetSpanTexts(browser, "item_number");
                string[] inputNumbers = GetInputValues(browser, "item_number");
                if (spanNumbers.Length == page.ItemCount)
                {
                    int num;
                    for (num = 0; num < page.ItemCount; num++)
                    {
                        page[num].ItemNumber = spanNumbers[num];
                    }
                }
                else if (inputNumbers.Length == page.ItemCount)
                {
                    int num;
                    for (num = 0; num < page.ItemCount; num++)
                    {
                        page[num].ItemNumber = inputNumbers[num];
                    }
                }
                // Time-sale texts are filtered first, so their count can differ from the raw count
                // of time_sale spans.
                string[] timeSales = GetTimeSaleTexts(browser);
                if (timeSales.Length == page.ItemCount)
                {
                    int num;
                    for (num = 0; num < page.ItemCount; num++)
                    {
                        page[num].TimeSale = timeSales[num];
                    }
                }
                // Stock text comes from rest spans, else from sold-out message spans, again only
                // on an exact count match.
                string[] rests = GetSpanTexts(browser, "rest");
                string[] soldOutMessages = GetSpanTexts(browser, "soldout_msg");
                if (rests.Length == page.ItemCount)
                {
                    int num;
                    for (num = 0; num < page.ItemCount; num++)
                    {
                        page[num].Rest = rests[num];
                    }
                }
                else if (soldOutMessages.Length == page.ItemCount)
                {
                    int num;
                    for (num = 0; num < page.ItemCount; num++)
                    {
                        page[num].Rest = soldOutMessages[num];
                    }
                }
                int num2;
                for (num2 = 0; num2 < page.ItemCount; num2++)
                {
                    // Runs for every item, whatever the earlier matches found, and before prices
                    // are read.
                    page[num2].CheckForm(browser, selectedItem);
                }
                // Price spans are tried before price2 spans; each price keeps only its digits and
                // records whether its text carries the tax marker.
                string[] prices = GetSpanTexts(browser, "price");
                string[] prices2 = GetSpanTexts(browser, "price2");
                if (prices.Length == page.ItemCount)
                {
                    int num;
                    for (num = 0; num < page.ItemCount; num++)
                    {
                        page[num].Price = ExtractDigits(prices[num]);
                        page[num].TaxFlag = IncludesTax(prices[num]);
                    }
                }
                else if (prices2.Length == page.ItemCount)
                {
                    int num;
                    for (num = 0; num < page.ItemCount; num++)
                    {
                        page[num].Price = ExtractDigits(prices2[num]);
                        page[num].TaxFlag = IncludesTax(prices2[num]);
                    }
                }
            }
            // Clearing waiting stops IsTimedOut from reporting a timeout and stops ProcessIfReady
            // from reading the same page again.
            this.currentPage = page;
            this.waiting = false;
        }

        /// <summary>
        /// Keeps only the characters char.IsDigit accepts; text without digits, or an empty span
        /// read as null, gives an empty string.
        /// </summary>
        private string ExtractDigits(string value)
        {
            string text = "";
            int i;
            for (i = 0; value != null && i < value.Length; i++)
            {
                if (char.IsDigit(value, i))
                {
                    // For "1,980" this keeps 1, 9, 8 and 0 and returns "1980"; full-width digits
                    // also pass IsDigit and are copied unchanged.
                    text += value.Substring(i, 1);
                }
            }
            return text;
        }

        private bool IncludesTax(string value)
        {
            // Matches the fixed marker anywhere in the text; null gives false.
            return value != null && value.IndexOf("税込") >= 0;
        }

        /// <summary>
        /// Polling path: it reads only while waiting and once the browser reports it is not busy.
        /// It labels the page with CurrentUrl rather than the browser's own URL, so CurrentUrl must
        /// hold the intended address.
        /// </summary>
        public void ProcessIfReady()
        {
            SHDocVw.IWebBrowserApp browser = (SHDocVw.IWebBrowserApp)browserForm.webBrowser1.ActiveXInstance;
            if (waiting && !browser.Busy)
            {
                CurrentUrl.Equals(browserForm.webBrowser1.Url.ToString());
                ReadPage(browser, this.CurrentUrl);
            }
        }

        public void ProcessDocument(object sender, ref object url)
        {
            SHDocVw.IWebBrowserApp browser = (SHDocVw.IWebBrowserApp)browserForm.webBrowser1.ActiveXInstance;
            // The cast needs a string or null in url; any other boxed type throws
            // InvalidCastException.
            string urlText = (string)url;
            ReadPage(browser, urlText);
            if (!browser.Busy)
            {
                this.waiting = false;
            }
            // The handler gets the same boxed URL by reference, after the page has already been
            // stored in CurrentPage.
            if (this.pageHandler != null)
            {
                this.pageHandler.OnBrowserNavigated(browser, ref url);
            }
        }

        /// <summary>
        /// Takes the text after the last full-width colon, else the text before the first
        /// full-width bar, else an empty string; a separator at position 0 counts as absent. So
        /// "A：Shop" gives "Shop" and "Shop｜X" gives "Shop".
        /// </summary>
        private string GetShopName(SHDocVw.IWebBrowserApp browser)
        {
            object document = browser.Document;
            string title = (string)ZenvaRa.THTML.getProperty(document, "title");
            int index = title.LastIndexOf("：");
            string result;
            if (index > 0)
            {
                result = title.Substring(index + 1);
            }
            else
            {
                index = title.IndexOf("｜");
                if (index > 0)
                {
                    result = title.Substring(0, index);
                }
                else
                {
                    result = "";
                }
            }
            return result;
        }

        /// <summary>
        /// Mirrors GetShopName: it takes the text before the last full-width colon, else the text
        /// after the first full-width bar, else the whole title. A leading 【...】 tag is then
        /// dropped, so "【Sale】Pen：Shop" gives "Pen".
        /// </summary>
        private string GetItemNameFromTitle(SHDocVw.IWebBrowserApp browser)
        {
            object document = browser.Document;
            string title = (string)ZenvaRa.THTML.getProperty(document, "title");
            int index = title.LastIndexOf("：");
            string text;
            if (index > 0)
            {
                text = title.Substring(0, index);
            }
            else
            {
                index = title.IndexOf("｜");
                if (index > 0)
                {
                    text = title.Substring(index + 1);
                }
                else
                {
                    text = title;
                }
            }
            int open = text.IndexOf("【");
            int num = text.IndexOf("】");
            if (open == 0 & num > 0)
            {
                text = text.Substring(num + 1);
            }
            return text;
        }

        /// <summary>
        /// Builds one OrderItem per distinct item_id among links that start with the fixed prefix,
        /// in link order. It also sets the list's URL, shop name and shop code.
        /// </summary>
        private ItemList CollectItems(SHDocVw.IWebBrowserApp browser, string str)
        {
            ItemList list = new ItemList();
            list.Url = str;
            list.ShopName = GetShopName(browser);
            object document = browser.Document;
            object body = ZenvaRa.THTML.getProperty(document, "body");
            list.ShopCode = FindShopUrl(body);
            object anchors = ZenvaRa.THTML.getElementsByTagName(body, "a");
            int i;
            int num;
            for (num = 0; num < ZenvaRa.THTML.length(anchors); num++)
            {
                object anchor = ZenvaRa.THTML.getItem(anchors, num);
                string text = (string)ZenvaRa.THTML.getProperty(anchor, "href");
                if (text != null && text.IndexOf("https://susumeru.rakuten.co.jp/?") == 0)
                {
                    string query = text.Substring("https://susumeru.rakuten.co.jp/?".Length);
                    string[] array = query.Split(new char[]
				    {
					    '&'
				    });
                    string itemId = null;
                    string shopBid = null;
                    string cid = null;
                    for (i = 0; i < array.Length; i++)
                    {
                        string[] array2 = array[i].Split(new char[]
				        {
					        '='
				        });
                        // Pairs without exactly one equals sign, such as "a" or "a=b=c", are
                        // skipped, and a repeated key keeps its last value.
                        if (array2.Length == 2)
                        {
                            if ("item_id".Equals(array2[0]))
                            {
                                itemId = array2[1];
                            }
                            else if ("shop_bid".Equals(array2[0]))
                            {
                                shopBid = array2[1];
                            }
                            else if ("cid".Equals(array2[0]))
                            {
                                cid = array2[1];
                            }
                        }
                    }
                    // All three keys must be present, though cid is only checked and never stored.
                    if (itemId != null && shopBid != null && cid != null)
                    {
                        bool flag = false;
                        int num2;
                        // A later link whose item_id is already in the list is ignored, so the
                        // first link wins.
                        for (num2 = 0; num2 < list.ItemCount; num2++)
                        {
                            if (list[num2].ItemId == itemId)
                            {
                                flag = true;
                            }
                        }
                        if (!flag)
                        {
                            OrderItem item = new OrderItem(list);
                            item.ItemId = itemId;
                            item.ShopBid = shopBid;
                            list.AddItem(item);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the text between shop_url= and the next ampersand in the first image source that
        /// has both, so "x?shop_url=abc&amp;y=1" gives "abc". An image lacking the ampersand is
        /// skipped and the search goes on; when no image matches, the result is empty.
        /// </summary>
        private string FindShopUrl(object body)
        {
            object images = ZenvaRa.THTML.getElementsByTagName(body, "img");
            int i;
            for (i = 0; i < ZenvaRa.THTML.length(images); i++)
            {
                object image = ZenvaRa.THTML.getItem(images, i);
                string text = (string)ZenvaRa.THTML.getProperty(image, "src");
                int num = text.IndexOf("shop_url=");
                if (num >= 0)
                {
                    num += "shop_url=".Length;
                    int num2 = text.IndexOf("&", num);
                    if (num2 > 0)
                    {
                        string result = text.Substring(num, num2 - num);
                        return result;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Drops null texts and those holding the fixed period marker, so only the remaining texts
        /// are matched to items by count.
        /// </summary>
        private string[] GetTimeSaleTexts(SHDocVw.IWebBrowserApp browser)
        {
            string[] array = GetSpanTexts(browser, "time_sale");
            ArrayList arrayList = new ArrayList();
            int i;
            for (i = 0; i < array.Length; i++)
            {
                if (array[i] != null)
                {
                    if (array[i].IndexOf("販売期間") < 0)
                    {
                        arrayList.Add(array[i]);
                    }
                }
            }
            string[] array2 = new string[arrayList.Count];
            for (int j = 0; j < array2.Length; j++)
            {
                array2[j] = (string)arrayList[j];
            }
            return array2;
        }

        /// <summary>
        /// Collects the innerText of spans whose className equals the name exactly, in document
        /// order; a span with several classes, such as "price sale", does not match.
        /// </summary>
        private string[] GetSpanTexts(SHDocVw.IWebBrowserApp browser, string str)
        {
            object document = browser.Document;
            object body = ZenvaRa.THTML.getProperty(document, "body");
            object spans = ZenvaRa.THTML.getElementsByTagName(body, "span");
            ArrayList arrayList = new ArrayList();
            int i;
            for (i = 0; i < ZenvaRa.THTML.length(spans); i++)
            {
                object span = ZenvaRa.THTML.getItem(spans, i);
                if (str.Equals(ZenvaRa.THTML.getProperty(span, "className")))
                {
                    arrayList.Add(ZenvaRa.THTML.getProperty(span, "innerText"));
                }
            }
            string[] array = new string[arrayList.Count];
            for (int j = 0; j < array.Length; j++)
            {
                array[j] = (string)arrayList[j];
            }
            return array;
        }

        /// <summary>
        /// Collects the values of inputs whose name attribute equals the given name, in document
        /// order. Each value is URL-decoded as EUC-JP: percent escapes become EUC-JP bytes and plus
        /// signs become spaces.
        /// </summary>
        private string[] GetInputValues(SHDocVw.IWebBrowserApp browser, string str)
        {
            object document = browser.Document;
            object body = ZenvaRa.THTML.getProperty(document, "body");
            object inputs = ZenvaRa.THTML.getElementsByTagName(body, "input");
            ArrayList arrayList = new ArrayList();
            int i;
            for (i = 0; i < ZenvaRa.THTML.length(inputs); i++)
            {
                object input = ZenvaRa.THTML.getItem(inputs, i);
                if (str.Equals(ZenvaRa.THTML.getProperty(input, "name")))
                {
                    string value = System.Web.HttpUtility.UrlDecode((string)ZenvaRa.THTML.getProperty(input, "value"), Encoding.GetEncoding("EUC-JP"));
                    arrayList.Add(value);
                }
            }
            string[] array = new string[arrayList.Count];
            for (int j = 0; j < array.Length; j++)
            {
                array[j] = (string)arrayList[j];
            }
            return array;
        }
    }
}
