/*
 * Builds query URLs for a remote shopping REST API, loads each reply as an XmlDocument and turns
 * it into item, search-result and genre objects. Every public query formats a URL template from
 * the constants below with DeveloperId, fetches it with XmlDocument.Load, and parses further only
 * when isSuccess passes. isSuccess also records error state in this instance's fields. itemSearch
 * both reads and writes the caller's SearchInfo: its fields shape the URL, and the reply's counts
 * and genre path are written back into it. PageItem works separately, walking a loaded browser
 * document's forms to decide whether an item can be put in the basket.
 */
using System;
using System.Collections;
using System.Xml;
using System.Web;
using SHDocVw;
using ZenvaRa;

namespace RakutenWatcher
{
  /// <summary>
  /// 楽天ウェブサービスアクセス用クラス
  /// </summary>
  public class WebServiceClient {
    public WebServiceClient()
    {
    }
    /// <summary>
    /// 開発者ID（必須）
    /// </summary>
    public string DeveloperId {
      get { return m_DeveloperId; }
      set { m_DeveloperId = value; }
    }
    /// <summary>
    /// オプション引数を除いて不正が認められた場合 true、
    /// それ以外の場合は false
    /// </summary>
    public bool IsError {
      // Set only by isSuccess, for a non-success status other than NotFound. Nothing in this class
      // resets it, so one failed call leaves it true for later calls on the same instance.
      get { return m_IsError; }
    }
    /// <summary>
    /// developerIdが無効な値の場合true、
    /// それ以外の場合はfalse
    /// </summary>
    public bool DevIdErr {
      // Set by isSuccess when an Arg with key developerId holds the text "false". Like IsError,
      // nothing here clears it.
      get { return m_DevIdErr; }
    }
    /// <summary>
    /// エラーメッセージ
    /// </summary>
    public string ErrorMsg {
      // Holds the StatusMsg of the latest non-success reply that carried one. A successful call
      // leaves the previous message in place.
      get { return m_ErrorMsg; }
    }
    /// <summary>
    /// ジャンル一覧の取得
    /// </summary>
    public bool genreSearch() {
      // Only the reply's status is checked and the genre data in the body is not read, so the
      // result only tells whether the service answered with Success.
      string url = string.Format(WEB_GENRE_SEARCH, DeveloperId);

      bool ret = false;
      XmlDocument document = new XmlDocument();
      // Load fetches the URL synchronously. Network failures and malformed XML surface as
      // exceptions rather than as a false result.
      document.Load(url);
      ret = isSuccess(document);
      return ret;
    }
    /// <summary>
    /// 商品情報の取得
    /// </summary>
    /// <param name="shopCode">ショップコード</param>
    /// <param name="itemCode">商品コード</param>
    /// <returns>取得に成功した場合 RwItemオブジェクト、
    /// それ以外の場合は null
    /// </returns>
    public RwItem itemCodeSearch(string shopCode, string itemCode) {
      // Shop and item codes go in as they are, joined by ':' into the itemCode parameter. Unlike
      // the keyword in itemSearch, they are not URL-encoded.
      string url = string.Format(
        WEB_ITEM_CODE_SEARCH,
        DeveloperId,
        shopCode,
        itemCode);

      XmlDocument document = new XmlDocument();
      document.Load(url);
      bool ret = false;
      ret = isSuccess(document);
      // NotFound and error replies both end here with null; IsError tells them apart.
      if (!ret)
      {
        return null;
      }
      // getItem can still yield null when a successful reply holds no Item element.
      RwItem rwItem = getItem(document);
      return rwItem;
    }
    /// <summary>
    /// 商品情報の取得
    /// </summary>
    /// <param name="info">検索情報</param>
    /// <returns>商品情報配列</returns>
    public SearchItem[] itemSearch(SearchInfo info) {

      string url = WEB_ITEM_SEARCH;
      // Placeholders follow the template's numbering, not the argument order here: {1} is the
      // encoded keyword, {2} the page, {3} the sort, {4} the genre ID. Sort and GenreId are
      // inserted unencoded.
      url = String.Format(
        url,
        DeveloperId,
        encode(info.Keyword),
        info.Page,
        info.Sort,
        info.GenreId,
        info.OrFlagText,
        info.FieldText);

      // Each optional filter is appended only when it is non-empty. SearchInfo defaults them to
      // "", and a null value would throw on Equals.
      if (!info.MinPrice.Equals(""))
      {
        url += string.Format(WEB_ITEM_SEARCH_MIN_PRICE, info.MinPrice);
      }
      if(!info.MaxPrice.Equals(""))
      {
        url += string.Format(WEB_ITEM_SEARCH_MAX_PRICE, info.MaxPrice);
      }
      if (!info.NGKeyword.Equals(""))
      {
        url += string.Format(WEB_ITEM_SEARCH_NG_KEYWORD, encode(info.NGKeyword));
      }

      XmlDocument document = new XmlDocument();
      document.Load(url);
      bool ret = false;
      ret = isSuccess(document);
      if (!ret)
      {
        return null;
      }
      // getSearch runs on the same document so that info.Count, PageCount and the genre path match
      // the returned items. A failed search returns null rather than an empty array and leaves
      // info untouched.
      getSearch(info, document);
      SearchItem[] items = getSearchItem(document);
      return items;
    }
    /// <summary>
    /// 検索結果の商品情報の取得
    /// </summary>
    /// <param name="document">検索結果のドキュメント</param>
    /// <returns>商品情報配列</returns>
    private SearchItem[] getSearchItem(XmlDocument document) {
      XmlElement root = document.DocumentElement;
      XmlNodeList itemList = root.GetElementsByTagName(TAG_ITEM);
      // Creates one SearchItem per Item element found anywhere under the root, in document order;
      // no Item elements gives an empty array.
      SearchItem[] items = new SearchItem[itemList.Count];
      for (int i = 0; i < itemList.Count; i++)
      {
        XmlElement element = (XmlElement)itemList.Item(i);
        SearchItem item = new SearchItem();
        items[i] = item;
        // 商品名
        item.ItemName = getInnerText(element, TAG_ITEM_NAME);
        // 商品コード
        string itemCode = getInnerText(element, TAG_ITEM_CODE);
        // itemCode is read as shop:item, so splitting on ':' puts the shop code first. A code
        // without ':' makes split[1] throw IndexOutOfRangeException, and any text after a second
        // ':' is dropped.
        string[] split = itemCode.Split(':');
        item.ShopCode = split[0];
        item.ItemId = split[1];
        // 価格
        item.Price = getInnerText(element, TAG_ITEM_PRICE);
        // 商品説明
        item.ItemCaption = getInnerText(element, TAG_ITEM_CAPTION);
        // 商品URL
        item.URL = getInnerText(element, TAG_ITEM_URL);
        // 商品小画像
        item.SmallImageUrl = getInnerText(element, TAG_SMALL_IMAGE_URL);
        // 商品中画像
        item.MediumImageUrl = getInnerText(element, TAG_MEDIUM_IMAGE_URL);
        // ショップ名
        item.ShopName = getInnerText(element, TAG_SHOP_NAME);
        // ショップURL
        item.ShopUrl = getInnerText(element, TAG_SHOP_URL);
        // 消費税フラグ
        item.TaxFlag = getInnerText(element, TAG_TAX_FLAG).Equals("1");
        // 送料フラグ
        item.PostageFlag = getInnerText(element, TAG_POSTAGE_FLAG).Equals("1");
        // クレジットカードフラグ
        item.CreditCardFlag = getInnerText(element, TAG_CRDIT_CARD_FLAG).Equals("1");
        // 総レビュー件数
        item.ReviewCount = getInnerText(element, TAG_REVIEW_COUNT);
        // レビュー評価
        item.ReviewAverage = getInnerText(element, TAG_REVIEW_AVERAGE);
        // 購入手続き中
        item.Basket = getInnerText(element, TAG_AVAILABILITY).Equals("1");
        // 特価セール
        string startTime = getInnerText(element, TAG_START_TIME);
        string endTime = getInnerText(element, TAG_END_TIME);
        // The sale window is empty unless both start and end times convert in toTime.
        item.TimeSale = getTimeSale(startTime, endTime);
        // アクセス時刻
        item.LastAccess = DateTime.Now;
      }
      return items;
    }
    /// <summary>
    /// 検索情報の取得
    /// </summary>
    /// <param name="info">検索情報</param>
    /// <param name="document">検索結果のドキュメント</param>
    private void getSearch(SearchInfo info, XmlDocument document) {
      // The ItemSearch block is matched by local name plus its versioned namespace. A reply under
      // another namespace matches nothing, and info keeps its old counts and genres.
      XmlElement root = document.DocumentElement;
      XmlNodeList nodeList = root.GetElementsByTagName(
        TAG_ITEM_SEARCH,
        NS_ITEM_SEARCH);
      if (nodeList.Count == 0)
      {
        return;
      }
      XmlElement element = (XmlElement)nodeList.Item(0);
      // getInnerText returns "" for a missing tag, so a reply without count or pageCount makes
      // int.Parse throw FormatException.
      info.Count = int.Parse(getInnerText(element, TAG_COUNT));
      info.PageCount = int.Parse(getInnerText(element, TAG_PAGE_COUNT));
      XmlNodeList genreInfoList = element.GetElementsByTagName(TAG_GENRE_INFOMATION);
      if (genreInfoList.Count == 0)
      {
        return;
      }
      XmlElement genreInfo = (XmlElement)genreInfoList.Item(0);
      XmlNodeList curGenres = genreInfo.GetElementsByTagName(TAG_CURRENT);
      // No current genre means the search spans all genres. The path is reset to a single
      // pseudo-genre with ID 0 whose count is the total hit count.
      if (curGenres.Count == 0) {
        info.Genre.Clear();
        GenreInfo genre = new GenreInfo();
        genre.Id = "0";
        genre.Name = "全体";
        genre.ItemCount = info.Count;
        info.Genre.Add(genre);
      } else {
        XmlElement curGenre = (XmlElement)curGenres.Item(0);
        GenreInfo genre = getGenre(curGenre);
        bool contain = false;
        GenreList genres = new GenreList();
        // The old list holds the path so far followed by the previous reply's child genres.
        // Entries with a lower level are collected until the current ID is found. For example,
        // with [A level 1, B level 2, C level 3, D level 3] and current C, A and B are kept, the
        // loop stops at C, and D is dropped.
        for (int i = 0; i < info.Genre.Length; i++)
        {
          if (info.Genre[i].Id.Equals(genre.Id))
          {
            contain = true;
            break;
          }
          if (info.Genre[i].Level < genre.Level)
          {
            genres.Add(info.Genre[i]);
          }
        }
        info.Genre.Clear();
        // If the current genre was not in the old list, the collected entries are discarded and
        // the path restarts at the current genre alone. Kept ancestors get ItemCount 0 because
        // this reply gives no counts for them.
        if (contain) {
          for (int i = 0; i < genres.Length; i++) {
            genres[i].ItemCount = 0;
            info.Genre.Add(genres[i]);
          }
        }
        // The current genre goes last, carrying its count from this reply, so the path reads from
        // root to current.
        info.Genre.Add(genre);
      }
      // Children are appended after the path, and those with no items are skipped. A child picked
      // next time is therefore found after its ancestors by the loop above.
      XmlNodeList childGenreList = genreInfo.GetElementsByTagName(TAG_CHILD);
      for (int i = 0; i < childGenreList.Count; i++)
      {
        XmlElement childGenre = (XmlElement)childGenreList.Item(i);
        GenreInfo genre = getGenre(childGenre);
        if (genre.ItemCount > 0)
        {
          info.Genre.Add(genre);
        }
      }
    }
    /// <summary>
    /// ジャンル情報の取得
    /// </summary>
    /// <param name="element">ジャンル情報のルートエレメント</param>
    /// <returns>ジャンル情報オブジェクト</returns>
    private GenreInfo getGenre(XmlElement element) {
      GenreInfo info = new GenreInfo();
      info.Id = getInnerText(element, TAG_GENRE_ID);
      info.Name = getInnerText(element, TAG_GENRE_NAME);
      // A missing itemCount or genreLevel parses from "" and throws FormatException.
      info.ItemCount = int.Parse(getInnerText(element, TAG_ITEM_COUNT));
      info.Level = int.Parse(getInnerText(element, TAG_GENRE_LEVEL));
      return info;
    }
    /// <summary>
    /// 要素の子のテキスト情報の取得
    /// </summary>
    /// <param name="element">要素</param>
    /// <param name="tagName">タグ</param>
    /// <returns>子のテキスト情報。なかった場合は空文字列</returns>
    private string getInnerText(XmlElement element, string tagName) {
      // GetElementsByTagName searches all descendants, not only direct children, and the first
      // match in document order is used.
      XmlNodeList nodeList = element.GetElementsByTagName(tagName);
      if (nodeList.Count == 0)
      {
        return "";
      }
      XmlElement innerElement = (XmlElement)nodeList.Item(0);
      if (innerElement.InnerText == null)
      {
        return "";
      }
      return innerElement.InnerText;
    }
    /// <summary>
    /// 商品情報の取得
    /// </summary>
    /// <param name="document">在庫確認の取得結果のドキュメント</param>
    /// <returns>成功の場合RwItemオブジェクト
    /// それ以外の場合はnull</returns>
    private RwItem getItem(XmlDocument document) {
      // Only the first Item is read, and only its availability, itemName and sale times are
      // copied; no other field of the returned RwItem is set here.
      XmlElement root = document.DocumentElement;
      XmlNodeList itemList = root.GetElementsByTagName(TAG_ITEM);
      if (itemList.Count == 0)
      {
        return null;
      }
      XmlElement item = (XmlElement)itemList.Item(0);
      RwItem ret = new RwItem();
      ret.Basket = false;
      XmlNodeList availays = item.GetElementsByTagName(TAG_AVAILABILITY);
      if (availays.Count != 0)
      {
        XmlElement availay = (XmlElement)availays.Item(0);
        // Basket becomes true only for the exact text "1"; a missing tag or any other value leaves
        // it false.
        if ("1".Equals(availay.InnerText))
        {
          ret.Basket = true;
        }
      }
      XmlNodeList itemNames = item.GetElementsByTagName(TAG_ITEM_NAME);
      if (itemNames.Count != 0)
      {
        XmlElement itemName = (XmlElement)itemNames.Item(0);
        ret.ItemName = itemName.InnerText;
      }
      // Start and end stay null when their tags are missing, and getTimeSale turns that into an
      // empty string.
      string startTime = null;
      string endTime = null;
      XmlNodeList startTimes = item.GetElementsByTagName(TAG_START_TIME);
      if (startTimes.Count != 0) {
        XmlElement p = (XmlElement)startTimes.Item(0);
        startTime = p.InnerText;
      }
      XmlNodeList endTimes = item.GetElementsByTagName(TAG_END_TIME);
      if (endTimes.Count != 0)
      {
        XmlElement p = (XmlElement)endTimes.Item(0);
        endTime = p.InnerText;
      }
      ret.TimeSale = getTimeSale(startTime, endTime);
      return ret;
    }
    /// <summary>
    /// タイムセールの商品時間を取得
    /// </summary>
    /// <param name="startTime">開始時間</param>
    /// <param name="endTime">終了時間</param>
    /// <returns>value1～value2</returns>
    private string getTimeSale(string startTime, string endTime)
    {
      string t1 = toTime(startTime);
      string t2 = toTime(endTime);
      // Both ends must convert. For example, a start with a value but a missing end gives "".
      if(t1 != null && t2 != null)
      {
        return t1 + "～" + t2;
      }
      return "";
    }
    /// <summary>
    /// タイムセール時間を表示形式に変換
    /// </summary>
    /// <param name="source">データベース時間</param>
    /// <returns>xx年xx月xx日xx時xx分</returns>
    private string toTime(string source)
    {
      if (source == null || source.Equals(""))
      {
        return null;
      }
      // Splitting on '-', ' ' and ':' turns a value shaped YYYY-MM-DD hh:mm into five parts, which
      // fill the year, month, day, hour and minute pattern in order. A value with seconds gives
      // six parts and yields null, as does any other shape.
      char[] chars = { '-', ' ', ':' };
      string[] split = source.Split(chars);
      if(split.Length == 5)
      {
        return string.Format("{0}年{1}月{2}日{3}時{4}分", split);
      }
      return null;
    }
    /// <summary>
    /// APIによるアクセスが正常終了かどうか調べる
    /// </summary>
    /// <param name="document">アクセスの戻り値のドキュメント</param>
    /// <returns>正常終了の場合はtrue、
    /// それ以外はfalse</returns>
    private bool isSuccess(XmlDocument document) {
      bool ret = false;
      XmlElement root = document.DocumentElement;
      // The unqualified name is tried first. When the header element carries a namespace prefix,
      // that lookup finds nothing, so the local name plus the header namespace is tried next.
      XmlNodeList nodeList = root.GetElementsByTagName(TAG_HEADER);
      if(nodeList.Count == 0) {
        nodeList = root.GetElementsByTagName(TAG_HEADER, NS_HEADER);
      }
      if (nodeList.Count > 0)
      {
        XmlElement header = (XmlElement)nodeList.Item(0);
        XmlNodeList statusList = header.GetElementsByTagName(TAG_STATUS);
        // With no Status element the result stays false and the error fields are not touched.
        if (statusList.Count > 0) {
          XmlElement status = (XmlElement)statusList.Item(0);
          if (VAL_SUCCESS.Equals(status.InnerText))
          {
            ret = true;
          }
          else
          {
            // NotFound counts as non-success but not as an error: the call returns false and
            // IsError stays unset, though the message below is still recorded.
            if (!VAL_NOT_FOUND.Equals(status.InnerText))
            {
              m_IsError = true;
            }
            XmlNodeList statusMsgList = header.GetElementsByTagName(TAG_STATUS_MSG);
            if (statusMsgList.Count > 0)
            {
              XmlElement statusMsg = (XmlElement)statusMsgList.Item(0);
              m_ErrorMsg = statusMsg.InnerText;
            }
            // An Arg whose key attribute is developerId and whose text is "false" marks the
            // developer ID invalid; other Arg entries are ignored.
            XmlNodeList argList = header.GetElementsByTagName(TAG_ARG);
            for (int i = 0; i < argList.Count; i++)
            {
              XmlElement arg = (XmlElement)argList.Item(i);
              string key = arg.GetAttribute(ATT_KEY);
              if (VAL_DEVELOPER_ID.Equals(key))
              {
                if ("false".Equals(arg.InnerText))
                {
                  m_DevIdErr = true;
                }
              }
            }
          }
        }
      }
      return ret;
    }
    /// <summary>
    /// 文字コード変換
    /// </summary>
    /// <param name="source">変換前の文字列</param>
    /// <returns>文字コード変更後</returns>
    private string encode(string source) {
      // HttpUtility.UrlEncode uses UTF-8 by default, so multibyte keywords become %XX sequences
      // and spaces become '+'.
      return HttpUtility.UrlEncode(source);
    }
    // 開発者ID
    private string m_DeveloperId = "";
    // エラーメッセージ
    private string m_ErrorMsg = "";
    // オプション引数を除いて不正が認められた場合、true
    private bool m_IsError;
    // developerIdが無効な値の場合、true
    private bool m_DevIdErr;
    // ジャンル一覧取得URL
    public const string WEB_GENRE_SEARCH
        = "http://api.rakuten.co.jp/rws/1.1/rest?" +
          "developerId={0}&" +
          "operation=GenreSearch&" +
          "version=2006-12-26&" +
          "genreId=0";
    // 商品情報取得URL
    public const string WEB_ITEM_CODE_SEARCH
        = "http://api.rakuten.co.jp/rws/1.1/rest?" +
          "developerId={0}&" +
          "operation=ItemCodeSearch&" +
          "version=2007-01-17&" +
          "itemCode={1}:{2}";
    public const string WEB_ITEM_SEARCH
        = "http://api.rakuten.co.jp/rws/1.9/rest?" +
          "developerId={0}&" +
          "operation=ItemSearch&" +
          "version=2007-10-25&" +
          "keyword={1}&" +
          "genreId={4}&" +
          "page={2}&" +
          "sort={3}&" +
          "availability=0&" +
          "orFlag={5}&" +
          "field={6}&" +
          "genreInformationFlag=1";
    /// <summary>
    /// These fragments are appended after the base query, so each begins with '&amp;'.
    /// </summary>
    public const string WEB_ITEM_SEARCH_MIN_PRICE = "&minPrice={0}";
    public const string WEB_ITEM_SEARCH_MAX_PRICE = "&maxPrice={0}";
    public const string WEB_ITEM_SEARCH_NG_KEYWORD = "&NGKeyword={0}";
    // レスポンスタグ
    public const string TAG_HEADER = "Header";
    public const string TAG_STATUS = "Status";
    public const string TAG_STATUS_MSG = "StatusMsg";
    public const string VAL_SUCCESS = "Success";
    public const string VAL_NOT_FOUND = "NotFound";
    public const string TAG_BODY = "Body";
    public const string TAG_ITEM_CODE_SEARCH = "ItemCodeSearch";
    public const string TAG_ITEM = "Item";
    public const string TAG_AVAILABILITY = "availability";
    public const string TAG_ITEM_NAME = "itemName";
    public const string TAG_ITEM_CODE = "itemCode";
    public const string TAG_ITEM_CAPTION = "itemCaption";
    public const string TAG_ITEM_PRICE = "itemPrice";
    public const string TAG_ITEM_URL = "itemUrl";
    public const string TAG_SHOP_NAME = "shopName";
    public const string TAG_SHOP_URL = "shopUrl";
    public const string TAG_SMALL_IMAGE_URL = "smallImageUrl";
    public const string TAG_MEDIUM_IMAGE_URL = "mediumImageUrl";
    public const string TAG_TAX_FLAG = "taxFlag";
    public const string TAG_POSTAGE_FLAG = "postageFlag";
    public const string TAG_CRDIT_CARD_FLAG = "creditCardFlag";
    public const string TAG_REVIEW_COUNT = "reviewCount";
    public const string TAG_REVIEW_AVERAGE = "reviewAverage";
    public const string TAG_ARG = "Arg";
    public const string TAG_START_TIME = "startTime";
    public const string TAG_END_TIME = "endTime";
    public const string ATT_KEY = "key";
    public const string VAL_DEVELOPER_ID = "developerId";
    // レスポンスタグ（在庫確認）
    public const string NS_HEADER
        = "http://api.rakuten.co.jp/rws/rest/Header";
    // レスポンスタグ（楽天全商品検索）
    public const string NS_ITEM_SEARCH
        = "http://api.rakuten.co.jp/rws/rest/" +
          "ItemSearch/2007-10-25";
    public const string TAG_ITEM_SEARCH = "ItemSearch";
    public const string TAG_COUNT = "count";
    public const string TAG_PAGE_COUNT = "pageCount";
    public const string TAG_GENRE_INFOMATION = "GenreInformation";
    public const string TAG_CURRENT = "current";
    public const string TAG_CHILD = "child";
    public const string TAG_GENRE_ID = "genreId";
    public const string TAG_GENRE_NAME = "genreName";
    public const string TAG_ITEM_COUNT = "itemCount";
    public const string TAG_GENRE_LEVEL = "genreLevel";
    public const string TAG_ITEMS = "items";
  }

  /// <summary>
  /// 検索情報オブジェクト
  /// </summary>
  public class SearchInfo {
    /// <summary>
    /// 商品名のキーワード
    /// </summary>
    public string Keyword {
      get { return m_Keyword; }
      set { m_Keyword = value; }
    }
    /// <summary>
    /// ページ数
    /// </summary>
    public int Page {
      get { return m_Page; }
      set { m_Page = value; }
    }
    /// <summary>
    /// 件数
    /// </summary>
    public int Count {
      // Written by getSearch from the reply; it is not sent in the request.
      get { return m_Count; }
      set { m_Count = value; }
    }
    /// <summary>
    /// ページ
    /// </summary>
    public int PageCount {
      // Written by getSearch from the reply's pageCount; it is not sent in the request.
      get { return m_PageCount; }
      set { m_PageCount = value; }
    }
    /// <summary>
    /// ジャンルID
    /// </summary>
    public string GenreId {
      get { return m_GenreId; }
      set { m_GenreId = value; }
    }
    /// <summary>
    /// ジャンル
    /// </summary>
    public GenreList Genre {
      // Read-only reference. getSearch clears and refills this same list in place, so any caller
      // holding it sees the update.
      get { return m_Genre; }
    }
    /// <summary>
    /// 表示順
    /// </summary>
    public string Sort {
      get { return m_Sort; }
      set { m_Sort = value; }
    }
    /// <summary>
    /// 最小値
    /// </summary>
    public string MinPrice {
      get { return m_MinPrice; }
      set { m_MinPrice = value; }
    }
    /// <summary>
    /// 最大値
    /// </summary>
    public string MaxPrice {
      get { return m_MaxPrice; }
      set { m_MaxPrice = value; }
    }
    /// <summary>
    /// NGキーワード
    /// </summary>
    public string NGKeyword {
      get { return m_NGKeyword; }
      set { m_NGKeyword = value; }
    }
    /// <summary>
    /// OR検索フラグ
    /// on:OR検索, off:AND検索
    /// </summary>
    public bool OrFlag {
      get { return m_OrFlag; }
      set { m_OrFlag = value; }
    }
    /// <summary>
    /// OR検索フラグ
    /// </summary>
    public string OrFlagText {
      // Renders the flag as the "1" or "0" text placed in the orFlag query parameter.
      get {
        if (m_OrFlag)
        {
          return "1";
        }
        return "0";
      }
    }
    /// <summary>
    /// LIKE拡張フラグ
    /// </summary>
    public bool Field {
      get { return m_Field; }
      set { m_Field = value; }
    }
    /// <summary>
    /// LIKE拡張フラグ
    /// </summary>
    public string FieldText {
      // Renders the flag as the "1" or "0" text placed in the field query parameter.
      get {
        if (m_Field) {
          return "1";
        }
        return "0";
      }
    }
    // ページ数
    private int m_Page = 0;
    // 件数
    private int m_Count;
    // ジャンル
    private GenreList m_Genre = new GenreList();
    // ページ
    private int m_PageCount;
    // 検索キーワード
    private string m_Keyword = "";
    // 表示順
    private string m_Sort = "+reviewCount";
    // ジャンル
    private string m_GenreId = "0";
    // 最小値
    private string m_MinPrice = "";
    // 最大値
    private string m_MaxPrice = "";
    // NGキーワード
    private string m_NGKeyword = "";
    // OR検索フラグ
    private bool m_OrFlag;
    // こだわり検索フラグ
    private bool m_Field;
  }
  /// <summary>
  /// ジャンル情報リスト
  /// </summary>
  public class GenreList {
    /// <summary>
    /// ジャンル情報の取得
    /// </summary>
    /// <param name="index">インデックス</param>
    public GenreInfo this[int index] {
      // Casts the stored object back to GenreInfo. An index outside 0 to Length-1 throws
      // ArgumentOutOfRangeException from ArrayList.
      get { return (GenreInfo)m_List[index]; }
    }
    /// <summary>
    /// ジャンル情報の数
    /// </summary>
    public int Length {
      get { return m_List.Count; }
    }
    /// <summary>
    /// ジャンル情報の登録
    /// </summary>
    /// <param name="genre">ジャンル情報</param>
    public void Add(GenreInfo genre) {
      m_List.Add(genre);
    }
    /// <summary>
    /// 全要素を削除する
    /// </summary>
    public void Clear() {
      m_List.Clear();
    }
    /// <summary>
    /// Add accepts duplicates and null without checks, and Clear empties the list in place.
    /// </summary>
    protected ArrayList m_List = new ArrayList();
  }
  /// <summary>
  /// ジャンル情報
  /// </summary>
  public class GenreInfo {
    /// <summary>
    /// ジャンルID
    /// </summary>
    public string Id {
      get { return m_Id; }
      set { m_Id = value; }
    }
    /// <summary>
    /// ジャンル名
    /// </summary>
    public string Name {
      get { return m_Name; }
      set { m_Name = value; }
    }
    /// <summary>
    /// 商品件数
    /// </summary>
    public int ItemCount {
      get { return m_ItemCount; }
      set { m_ItemCount = value; }
    }
    /// <summary>
    /// ジャンルのレベル
    /// </summary>
    public int Level {
      get { return m_Level; }
      set { m_Level = value; }
    }
    // ジャンルID
    private string m_Id = "";
    // ジャンル名
    private string m_Name = "";
    // 商品件数
    private int m_ItemCount;
    // ジャンルのレベル
    private int m_Level;
  }
  /// <summary>
  /// 楽天市場商品ページを解析したアイテム
  /// </summary>
  public class PageItem : RwItem
  {
    #region コンストラクタ
    /// <summary>
    /// 商品ページデータを引数に取るコンストラクタ
    /// </summary>
    /// <param name="page">商品ページデータ</param>
    public PageItem(PageData page)
        : base()
    {
      // Only last access, shop name and URL are copied from the page data. m_ItemId, which
      // getIsHanbai compares against, is not set here.
      m_LastAccess = page.LastAccess;
      m_ShopName = page.ShopName;
      m_URL = page.URL;
    }
    #endregion
    #region メソッド
    /// <summary>
    /// ページ解析
    /// </summary>
    /// <param name="web">取得するブラウザ</param>
    public void analyzePage(IWebBrowserApp web)
    {
      // The basket state is the only result of the analysis, and each call overwrites it.
      getIsHanbai(web);
    }
    /// <summary>
    /// 商品ページを調べ
    /// 販売中なら true、
    /// それ以外なら false
    /// </summary>
    /// <param name="web">取得するブラウザ</param>
    private void getIsHanbai(IWebBrowserApp web)
    {
      // The document is walked late-bound through the THTML helpers, looking only at forms under
      // the body element.
      object doc = web.Document;
      object body = THTML.getProperty(doc, "body");
      object forms = THTML.getElementsByTagName(body, "form");
      int length = THTML.length(forms);
      for (int i = 0; i < length; i++)
      {
        object form = THTML.getItem(forms, i);
        object action = THTML.getProperty(form, "action");
        if (action != null)
        {
          // Only forms whose action text contains the basket path are checked, using a substring
          // test.
          if (action.ToString().IndexOf("order.step.rakuten.co.jp/rms/mall/basket/vc") >= 0)
          {
            object inputs = THTML.getElementsByTagName(form, "input");
            int len = THTML.length(inputs);
            bool hasItemId = false;
            bool hasSubmit = false;
            for (int j = 0; j < len; j++)
            {
              object input = THTML.getItem(inputs, j);
              // Equals on the literal is true only when the property value is a string with
              // exactly that text; a null value just gives false.
              if ("submit".Equals(THTML.getProperty(input, "type")))
              {
                hasSubmit = true;
              }
              if ("item_id".Equals(THTML.getProperty(input, "name")))
              {
                // The value is taken with as, so a non-string value becomes null and fails the
                // comparison.
                string tmp = THTML.getProperty(input, "value") as string;
                if (m_ItemId.Equals(tmp))
                {
                  hasItemId = true;
                }
              }
            }
            // Both conditions must come from the same form: an item_id input whose value equals
            // this item's ID, and a submit input. A basket form for another item, or one with no
            // submit button, does not count.
            if (hasItemId)
            {
              if (hasSubmit)
              {
                m_Basket = true;
                // The first form that qualifies ends the scan with Basket true.
                return;
              }
            }
          }
        }
      }
      // Reached when no form qualifies, including pages that have no forms.
      m_Basket = false;
    }
    #endregion //メソッド
  }
}
