/*
 * Builds request URLs for the item-search web service from the developer ID and a SearchCondition,
 * loads each response into an XmlDocument, and maps its elements onto Item, Product and Genre
 * objects. Each response that loads is checked by XmlCheckHeader, which records Status,
 * StatusMessage and the two error flags as instance state that callers read after the call; a
 * failed check turns into false or null rather than data. SearchItems also writes the hit count,
 * page count and a rebuilt genre trail back into the caller's SearchCondition and stamps
 * App.Core.LastTime. FindItemByCode and SearchItems log exceptions through the main form and
 * return null; VerifyDeveloperId lets them propagate.
 */
using System;
using System.Xml;
using System.Web;




namespace RakutenWatcher
{
	/// <summary>
	/// 楽天APIにアクセスして商品情報を取得するクラス。
	/// </summary>
	public class RakutenClient
	{
		/// <summary>
		/// デベロッパーID
		/// </summary>
		private string m_DeveloperId = "";

		/// <summary>
		/// Web Services接続状態信頼性:ネットワークを使用しているためエラーが発生する事があります。このフラグがfalseからtrueになったタイミングで記録するようにし、短い時間に何回もログ保存が行われないようにします。
		/// </summary>
		private bool m_HasServiceError = false;

		/// <summary>
		/// Web Services認証情報が正しくありません。
		/// </summary>
		private bool m_DeveloperIdInvalid = false;

		/// <summary>
		/// Web Serviceから取得したステータスメッセージ
		/// </summary>
		private string m_StatusMessage = "";

		/// <summary>
		/// 検索条件ページで取得したStatusを格納しておくメンバ変数
		/// </summary>
		private string m_Status = "";

		/// <summary>
		/// メイン画面
		/// </summary>
		private MainForm m_App;
		/// <summary>
		/// 商品検索の戻り値の要素名:ヘッダ情報
		/// </summary>
		public const string HeaderElement	= "Header";


		/// <summary>
		/// 商品検索の戻り値の要素名:ステータス
		/// </summary>
		public const string StatusElement = "Status";

		/// <summary>
		/// 商品検索の戻り値の要素名:ステータスメッセージ
		/// </summary>
		public const string StatusMsgElement = "StatusMsg";

		/// <summary>
		/// 商品検索の戻り値の要素名:ステータス--SUCCESS
		/// </summary>
		public const string SuccessStatus = "Success";

		/// <summary>
		/// 商品検索の戻り値の要素名:ステータス--NOT Found
		/// </summary>
		public const string NotFoundStatus = "NotFound";

		/// <summary>
		/// 商品検索の戻り値の要素名:ボディ情報
		/// </summary>
		public const string BodyElement = "Body";

		/// <summary>
		/// 商品検索の戻り値の要素名:商品コード検索
		/// </summary>
		public const string ItemCodeSearchElement = "ItemCodeSearch";

		/// <summary>
		/// 商品検索の戻り値の要素名:アイテム
		/// </summary>
		public const string ItemElement = "Item";

		/// <summary>
		/// 商品検索の戻り値の要素名:在庫
		/// </summary>
		public const string AvailabilityElement = "availability";

		/// <summary>
		/// 商品検索の戻り値の要素名:商品名
		/// </summary>
		public const string ItemNameElement = "itemName";

		/// <summary>
		/// 商品検索の戻り値の要素名:商品コード
		/// </summary>
		public const string ItemCodeElement = "itemCode";

		/// <summary>
		/// 商品検索の戻り値の要素名:商品説明
		/// </summary>
		public const string ItemCaptionElement = "itemCaption";

		/// <summary>
		/// 商品検索の戻り値の要素名:商品価格
		/// </summary>
		public const string ItemPriceElement = "itemPrice";

		/// <summary>
		/// 商品検索の戻り値の要素名:商品URL
		/// </summary>
		public const string ItemUrlElement = "itemUrl";

		/// <summary>
		/// 商品検索の戻り値の要素名:ショップ名
		/// </summary>
		public const string ShopNameElement = "shopName";

		/// <summary>
		/// 商品検索の戻り値の要素名:ショップURL
		/// </summary>
		public const string ShopUrlElement = "shopUrl";

		/// <summary>
		/// 商品検索の戻り値の要素名:小画像
		/// </summary>
		public const string SmallImageUrlElement = "smallImageUrl";

		/// <summary>
		/// 商品検索の戻り値の要素名:中画像
		/// </summary>
		public const string MediumImageUrlElement = "mediumImageUrl";

		/// <summary>
		/// 商品検索の戻り値の要素名:消費税フラグ
		/// </summary>
		public const string TaxFlagElement = "taxFlag";

		/// <summary>
		/// 商品検索の戻り値の要素名:送料フラグ
		/// </summary>
		public const string PostageFlagElement = "postageFlag";

		/// <summary>
		/// 商品検索の戻り値の要素名:クレジットフラグ
		/// </summary>
		public const string CreditCardFlagElement = "creditCardFlag";

		/// <summary>
		/// 商品検索の戻り値の要素名:クチコミ件数
		/// </summary>
		public const string ReviewCountElement = "reviewCount";

		/// <summary>
		/// 商品検索の戻り値の要素名:クチコミ平均値
		/// </summary>
		public const string ReviewAverageElement = "reviewAverage";

		/// <summary>
		/// 商品検索の戻り値の要素名:引き数
		/// </summary>
		public const string ArgElement = "Arg";

		/// <summary>
		/// 商品検索の戻り値の要素名:タイムセール期間：開始
		/// </summary>
		public const string StartTimeElement = "startTime";

		/// <summary>
		/// 商品検索の戻り値の要素名:タイムセール期間：終了
		/// </summary>
		public const string EndTimeElement = "endTime";

		/// <summary>
		/// 商品検索の戻り値の属性名:キー
		/// </summary>
		public const string KeyAttribute = "key";

		/// <summary>
		/// 商品検索の引き数 : デベロッパーID
		/// </summary>
		public const string DeveloperIdKey = "developerId";

		/// <summary>
		/// 検索条件ページの戻り値の要素名:商品検索
		/// </summary>
		public const string ItemSearchElement = "ItemSearch";

		/// <summary>
		/// 検索条件ページの戻り値の要素名:件数
		/// </summary>
		public const string CountElement = "count";

		/// <summary>
		/// 検索条件ページの戻り値の要素名:ページ数
		/// </summary>
		public const string PageCountElement = "pageCount";

		/// <summary>
		/// 検索条件ページの戻り値の要素名:検索ジャンル情報
		/// </summary>
		public const string GenreInformationElement = "GenreInformation";

		/// <summary>
		/// 検索条件ページの戻り値の要素名:検索中のジャンル
		/// </summary>
		public const string CurrentElement = "current";

		/// <summary>
		/// 検索条件ページの戻り値の要素名:検索中の子ジャンル
		/// </summary>
		public const string ChildElement = "child";

		/// <summary>
		/// 検索条件ページの戻り値の要素名:ジャンルID
		/// </summary>
		public const string GenreIdElement = "genreId";

		/// <summary>
		/// 検索条件ページの戻り値の要素名:ジャンル名
		/// </summary>
		public const string GenreNameElement = "genreName";

		/// <summary>
		/// 検索条件ページの戻り値の要素名:アイテム数
		/// </summary>
		public const string ItemCountElement = "itemCount";

		/// <summary>
		/// 検索条件ページの戻り値の要素名:ジャンルレベル
		/// </summary>
		public const string GenreLevelElement = "genreLevel";

		/// <summary>
		/// 検索条件ページの戻り値の要素名:アイテム情報
		/// </summary>
		public const string ItemsElement = "items";

		/// <summary>
		/// Web Service の接続アドレス:0.20080201より
		/// </summary>
		public const string GenreSearchUrl = "http://api.rakuten.co.jp/rws/2.0/rest?developerId={0}&operation=GenreSearch&version=2007-04-11&genreId=0";

		/// <summary>
		/// Web Service の接続アドレス: URLが、ItemCodeSearchの場合
		/// </summary>
		public const string ItemCodeSearchUrl = "http://api.rakuten.co.jp/rws/2.0/rest?developerId={0}&operation=ItemCodeSearch&version=2007-04-11&itemCode={1}:{2}";

		/// <summary>
		/// Web Serviceの接続アドレス：URLが、ItemSearchの場合
		/// </summary>
		public const string ItemSearchUrl = "http://api.rakuten.co.jp/rws/2.0/rest?developerId={0}&operation=ItemSearch&version=2009-04-15&keyword={1}&genreId={4}&page={2}&sort={3}&availability=0&orFlag={5}&field={6}&genreInformationFlag=1";

		/// <summary>
		/// 取得アドレス最低価格
		/// </summary>
		public const string MinPriceParam = "&minPrice={0}";

		/// <summary>
		/// 取得アドレス最高価格
		/// </summary>
		public const string MaxPriceParam = "&maxPrice={0}";

		/// <summary>
		/// 取得アドレスNGｷｰﾜｰﾄﾞ
		/// </summary>
		public const string NgKeywordParam = "&NGKeyword={0}";

		/// <summary>
		/// ヘッダ情報の要素名空間名(バージョン選択用)
		/// </summary>
		public const string HeaderNamespace = "http://api.rakuten.co.jp/rws/rest/Header";

		/// <summary>
		/// 商品検索の空間名(バージョン選択用)
		/// </summary>
		public const string ItemSearchNamespace = "http://api.rakuten.co.jp/rws/rest/ItemSearch/2009-04-15";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RakutenClient(MainForm p_App)
		{
			// The form is kept because AddErrorLog and SearchItems reach App.Core for the log list
			// and LastTime.
			m_App = p_App;}


		/// <summary>
		/// デベロッパーID:0.20080201より追加
		/// </summary>
		public string DeveloperId
		{
			// Inserted as-is into placeholder {0} of every request URL, so it must be set before
			// any query is made.
			get { return m_DeveloperId; }
			set { m_DeveloperId = value; }
		}

		/// <summary>
		/// Web Services接続状態信頼性:ネットワークを使用しているためエラーが発生する事があります。このフラグがfalseからtrueになったタイミングで記録するようにし、短い時間に何回もログ保存が行われないようにします。
		/// </summary>
		public bool HasServiceError
		{
			// Set to true by XmlCheckHeader when a header status is neither Success nor NotFound;
			// nothing in this class sets it back to false.
			get { return ( m_HasServiceError ); }
		}

		/// <summary>
		/// Web Services認証情報が正しくありません。
		/// </summary>
		public bool DeveloperIdInvalid
		{
			// True once a failing header carries an Arg whose key attribute is developerId and
			// whose text is "false"; this class never clears it.
			get { return ( m_DeveloperIdInvalid ); }
		}

		/// <summary>
		/// Web Serviceから取得したステータスメッセージ
		/// </summary>
		public string StatusMessage
		{
			// Written only when a failing header carries StatusMsg, so a later successful call
			// leaves the previous message in place.
			get { return ( m_StatusMessage ); }
		}

		/// <summary>
		/// 検索条件ページで取得したStatus
		/// </summary>
		public string Status
		{
			// Updated for successful and failing headers alike, but left unchanged when a response
			// has no Header or no Status element.
			get { return ( m_Status ); }
		}

		/// <summary>
		/// メイン画面
		/// </summary>
		public MainForm App
		{
			get { return m_App; }
		}

		/// <summary>
		/// デベロッパーIDでWEB Serviceに接続できるか確認する
		/// </summary>
		/// <returns>trueならsuccese</returns>
		public bool VerifyDeveloperId()
		{
			// A genre search from the root genre ID "0" serves only as a round trip to test the
			// ID; the returned genres are not read.
			string webUrl =  String.Format( GenreSearchUrl , DeveloperId );
			bool result = false;

			#region Parse Load
			XmlDocument p_XmlDocument = new XmlDocument();
			p_XmlDocument.XmlResolver = null;
			// Load fetches the URL synchronously and throws on network or XML errors; nothing here
			// catches them, so they reach the caller.
			p_XmlDocument.Load( webUrl );
			// The result is true only for Status "Success"; a NotFound reply also yields false,
			// but without raising HasServiceError.
			result = XmlCheckHeader( p_XmlDocument );
			#endregion
			return ( result );
		}

		/// <summary>
		/// WEB Serviceから情報在庫取得
		/// </summary>
		/// <param name="p_Shop">ショップコード</param>
		/// <param name="p_Item">アイテムID</param>
		/// <returns></returns>
		public Item FindItemByCode( string p_Shop, string p_Item )
		{
			try 
			{
				// The item code is sent as shop:item, for example p_Shop "abc" and p_Item "123"
				// give itemCode=abc:123; neither part is URL-encoded.
				string webUrl =  String.Format( ItemCodeSearchUrl , DeveloperId, p_Shop, p_Item );

				XmlDocument p_XmlDocument = new XmlDocument();
				p_XmlDocument.XmlResolver = null;
				p_XmlDocument.Load( webUrl );

				bool result = false;

				result = XmlCheckHeader( p_XmlDocument );

				// A failed header check returns null, the same value as an empty result, so
				// callers must look at Status or the flags to tell them apart.
				if ( result == false )
				{
					return ( null );
				}
				else
				{
					return ( ReadItemInfomation( p_XmlDocument ) );
				}

			}
			catch ( Exception e )
			{
				// Catches load failures and mapping errors alike, such as an item code without a
				// colon; the log is typed Debug and carries the stack trace.
				Log exceptionLog = new Log();
				exceptionLog.Type = LogTypes.Debug;
				exceptionLog.Message = e.Message + " " + e.StackTrace;
				AddErrorLog( exceptionLog );
				return ( null );
			}
		}
		/// <summary>
		/// エラーログを追加する
		/// </summary>
		/// <param name="p_Log"></param>
		private void AddErrorLog( Log p_Log )
		{
			// PrependLog keeps Debug entries only when a debug option is on, but the log is passed
			// to App.EnqueueLog whether or not the list kept it.
			App.Core.Logs.PrependLog( p_Log );
			App.EnqueueLog( p_Log );
		}


		/// <summary>
		/// WEB Serviceから商品一覧を検索する
		/// </summary>
		/// <param name="p_Condition"></param>
		/// <returns></returns>
		public Product[] SearchItems(SearchCondition p_Condition)
		{
			try 
			{
				// Argument order differs from placeholder order: {2} is Page, {3} Sort, {4}
				// GenreId. The keyword, like the NG keyword below, is URL-encoded.
				string webUrl =  String.Format( ItemSearchUrl , DeveloperId, UrlEncode( p_Condition.Keyword ), p_Condition.Page, p_Condition.Sort
					, p_Condition.GenreId, p_Condition.OrSearchValue, p_Condition.FieldValue );

				// Optional price bounds are appended only when non-empty and are not URL-encoded;
				// for example MinPrice "1000" adds &minPrice=1000.
				if ( p_Condition.MinPrice.Equals( "" ) == false )
				{
					webUrl += String.Format( MinPriceParam, p_Condition.MinPrice );
				}

				if ( p_Condition.MaxPrice.Equals( "" ) == false )
				{
					webUrl += String.Format( MaxPriceParam, p_Condition.MaxPrice );
				}

				// The NG keyword, unlike the prices, goes through UrlEncode because it is free
				// text.
				if ( p_Condition.NgKeyword.Equals( "" ) == false )
				{
					webUrl += String.Format( NgKeywordParam, UrlEncode( p_Condition.NgKeyword ) );
				}

				XmlDocument p_XmlDocument = new XmlDocument();
				p_XmlDocument.XmlResolver = null;
				try 
				{
					// A separate try isolates network and load failures, so only they push
					// LastTime ahead; later parsing errors fall to the outer catch, which leaves
					// LastTime alone.
					p_XmlDocument.Load( webUrl );
				}
				catch ( Exception exception )
				{
					// Only the message is logged here, without a stack trace, unlike the outer
					// catch.
					Log exceptionLog = new Log();
					exceptionLog.Type = LogTypes.Debug;
					exceptionLog.Message = exception.Message;
					AddErrorLog( exceptionLog );
					// Setting the last access time ten seconds ahead delays the next search by
					// whatever interval the caller enforces from LastTime.
					App.Core.LastTime = DateTime.Now.AddSeconds(10);
					return ( null );
				}
				bool result = false;
				// On a false result the condition's counts and genres stay as they were, and null
				// is returned.
				result = XmlCheckHeader( p_XmlDocument );

				if ( result == false )
				{
					return ( null );
				}

				// The condition is updated before the items are read; if a count fails to parse
				// here, the outer catch returns null and LastTime is not advanced.
				ReadConditionWebServices( p_Condition, p_XmlDocument );

				// LastTime moves to now only after the header check and the condition update have
				// both succeeded.
				App.Core.LastTime = DateTime.Now;

				// Reached only on success, so null always means failure here, while a search with
				// no hits yields an empty array.
				return ( ReadItemListInfomation( p_XmlDocument ) );
			}
			catch ( Exception e )
			{
				Log exceptionLog = new Log();
				exceptionLog.Type = LogTypes.Debug;
				exceptionLog.Message = e.Message + " " + e.StackTrace;
				AddErrorLog( exceptionLog );
				return ( null );
			}
		}
		/// <summary>
		/// Maps every Item element found under the root into a Product, in document order; the
		/// array length equals the element count, so zero Items give an empty array.
		/// </summary>
		private Product[] ReadItemListInfomation( XmlDocument xdoc )
		{
			XmlElement rootElem = xdoc.DocumentElement;
			XmlNodeList items = rootElem.GetElementsByTagName( ItemElement );

			Product[] p_ReturnItems;

			p_ReturnItems = new Product[items.Count];

			for ( int i = 0 ; i < items.Count ; i++ )
			{ 

				XmlElement p_XmlElement = (XmlElement)items.Item( i );
				Product p_Product = new Product();
				// The product goes into the array before its fields are filled; if any later line
				// throws, the exception leaves this method and SearchItems discards the whole
				// array.
				p_ReturnItems[i] = p_Product;

				p_Product.ItemName = GetXmlElementValue( p_XmlElement, ItemNameElement );
				string p_ItemCode = GetXmlElementValue( p_XmlElement, ItemCodeElement );

				// For "shop:123" the parts are "shop" and "123"; a code without a colon, or a
				// missing itemCode read as "", leaves one part, and indexing [1] throws.
				string[] p_Split = p_ItemCode.Split( ':' );

				p_Product.ShopCode = p_Split[0];
				p_Product.ItemId = p_Split[1];
				p_Product.Price = GetXmlElementValue( p_XmlElement, ItemPriceElement );
				p_Product.ItemCaption = GetXmlElementValue( p_XmlElement, ItemCaptionElement );
				p_Product.URL = GetXmlElementValue( p_XmlElement, ItemUrlElement );
				p_Product.SmallImageUrl = GetXmlElementValue( p_XmlElement, SmallImageUrlElement );
				p_Product.MediumImageUrl = GetXmlElementValue( p_XmlElement, MediumImageUrlElement );
				p_Product.ShopName = GetXmlElementValue( p_XmlElement, ShopNameElement );
				p_Product.ShopUrl = GetXmlElementValue( p_XmlElement, ShopUrlElement );
				// Flags are true only for the exact text "1"; a missing element reads as "" and
				// gives false.
				p_Product.TaxFlag = GetXmlElementValue( p_XmlElement, TaxFlagElement ).Equals( "1" );
				p_Product.PostageFlag = GetXmlElementValue( p_XmlElement, PostageFlagElement ).Equals( "1" );
				p_Product.CreditCardFlag = GetXmlElementValue( p_XmlElement, CreditCardFlagElement ).Equals( "1" );
				p_Product.ReviewCount = GetXmlElementValue( p_XmlElement, ReviewCountElement );
				p_Product.ReviewAverage = GetXmlElementValue( p_XmlElement, ReviewAverageElement );
				p_Product.Basket = GetXmlElementValue( p_XmlElement, AvailabilityElement ).Equals( "1" );
				
				string p_TimeStart = GetXmlElementValue( p_XmlElement, StartTimeElement );
				string p_TimeEnd = GetXmlElementValue( p_XmlElement, EndTimeElement );
				// Becomes "" unless both the start and end times parse into the display format.
				p_Product.TimeSale = ParseTimeSale( p_TimeStart, p_TimeEnd );
				// Records when this product was fetched, per product at parse time.
				p_Product.LastAccess = DateTime.Now;

			}

			return ( p_ReturnItems );
		}
		/// <summary>
		/// WebServiceから取得した検索条件情報を各オブジェクト内に格納する
		/// </summary>
		/// <param name="p_Condition"></param>
		/// <param name="xdoc"></param>
		private void ReadConditionWebServices( SearchCondition p_Condition, XmlDocument xdoc )
		{
			XmlElement rootElem = xdoc.DocumentElement;
			// The lookup is qualified by the ItemSearch namespace, so a response in another
			// namespace leaves the condition untouched.
			XmlNodeList items = rootElem.GetElementsByTagName( ItemSearchElement , ItemSearchNamespace);

			if ( items.Count == 0 )
			{
				return ;
			}

			XmlElement p_XmlElement = (XmlElement)items.Item( 0 );
			// int.Parse throws on a missing count, which reads as "", and SearchItems then returns
			// null.
			p_Condition.Count = int.Parse( GetXmlElementValue( p_XmlElement, CountElement ) );
			p_Condition.PageCount = int.Parse( GetXmlElementValue( p_XmlElement, PageCountElement ) );

			//たとえ、件数が0であっても、GenreInformationを読み込み、大分類のジャンル名を取得する。
			XmlNodeList genreInformations = p_XmlElement.GetElementsByTagName( GenreInformationElement );
			// Without GenreInformation the existing genre list is left exactly as it was.
			if ( genreInformations.Count == 0 )
			{
				return ;
			}
			//0を超える場合
			XmlElement p_ElemGenreInformations = (XmlElement)genreInformations.Item( 0 );
			XmlNodeList p_NodeCurrents = p_ElemGenreInformations.GetElementsByTagName( CurrentElement );

			if ( p_NodeCurrents.Count == 0 )
			{
				//件数が0の場合が考えられる。
				//その場合、ジャンルをリセットする
				p_Condition.Genres.ClearGenres();
				// With no current genre, the list becomes a single root entry with ID "0" whose
				// item count is the total hit count; children are appended below it further on.
				Genre p_GenreInformation = new Genre();
				p_GenreInformation.GenreId = "0";
				p_GenreInformation.GenreName = "全体";
				p_GenreInformation.ItemCount = p_Condition.Count;
				p_Condition.Genres.AddGenre( p_GenreInformation );
			}
			else
			{
				//件数が0以上だと、検索結果の条件が返ってくる。
				Genre p_GenreCurrent;
				XmlElement p_ElemGenreInformaitonCurrent = (XmlElement)p_NodeCurrents.Item( 0 );
				// The genre the search ran in, read from the first current element.
				p_GenreCurrent = ReadGenreInformation( p_ElemGenreInformaitonCurrent );

				//現在のジャンルがリストに存在するか確認し、
				//それより上の階層を退避しておく
				bool p_ExistUpGenre = false;
				GenreList p_BackupGenreList = new GenreList();
				int i;
				// Walks the old list up to the entry with the current ID, keeping entries of lower
				// level seen before it; for example [0 L0, 100 L1, 200 L2, 201 L2] with current
				// 200 L2 keeps 0 and 100, then stops at 200.
				for ( i = 0 ; i < p_Condition.Genres.GenreCount ; i++ )
				{
					if ( p_Condition.Genres[i].GenreId.Equals( p_GenreCurrent.GenreId ) )
					{
						//同じジャンルを探している場合、正常
						p_ExistUpGenre = true;
						break;
					}
					else if ( p_Condition.Genres[i].GenreLevel < p_GenreCurrent.GenreLevel )
					{
						//見つけたジャンル階層が、現在のジャンル階層よりも上にある場合
						//backupのリストに階層を追加する
						p_BackupGenreList.AddGenre( p_Condition.Genres[i] );
					}
				}

				// Clearing is safe after the scan because the backup list holds references to the
				// same Genre objects.
				p_Condition.Genres.ClearGenres();
				//現在のジャンルリストの中に、検索したジャンルがあった。
				if ( p_ExistUpGenre )
				{
					// Ancestors are restored only when the current genre was already in the list;
					// otherwise the list restarts from the current genre alone. Restored ancestors
					// get ItemCount 0 on the shared objects.
					for ( i = 0 ; i < p_BackupGenreList.GenreCount ; i++ )
					{
						//上のジャンルのみを格納する
						p_BackupGenreList[i].ItemCount = 0;
						p_Condition.Genres.AddGenre( p_BackupGenreList[i] );
					}
				}

				// In both cases the current genre ends up after its ancestors, forming the trail
				// that the children extend.
				p_Condition.Genres.AddGenre( p_GenreCurrent );
			}

			// Runs after both branches; child genres with zero items are dropped, so only
			// non-empty subgenres are offered.
			XmlNodeList p_NodeChilds = p_ElemGenreInformations.GetElementsByTagName( ChildElement );
			for ( int i = 0 ; i < p_NodeChilds.Count ; i++ )
			{
				XmlElement p_ElemChild = (XmlElement)p_NodeChilds.Item( i );
				Genre p_Information = ReadGenreInformation( p_ElemChild );

				if ( p_Information.ItemCount > 0 )
				{
					p_Condition.Genres.AddGenre( p_Information );
				}
			}
		}
		/// <summary>
		/// 検索条件読込:XmlElementからGenreに詰める
		/// </summary>
		/// <param name="elem"></param>
		/// <returns></returns>
		private Genre ReadGenreInformation( XmlElement elem )
		{
			// ItemCount and GenreLevel use int.Parse, so a missing element, read as "", throws
			// FormatException up to SearchItems.
			Genre p_Information = new Genre();
			p_Information.GenreId = GetXmlElementValue( elem, GenreIdElement );
			p_Information.GenreName = GetXmlElementValue( elem, GenreNameElement );
			p_Information.ItemCount = int.Parse( GetXmlElementValue( elem, ItemCountElement ) );
			p_Information.GenreLevel = int.Parse( GetXmlElementValue( elem, GenreLevelElement ) );
			return ( p_Information );
		}
		/// <summary>
		/// xmlElemを指定して、タグ名を指定し、その中に入っているテキストを返す。
		/// </summary>
		/// <param name="p_XmlElement"></param>
		/// <param name="p_Element"></param>
		/// <returns></returns>
		private string GetXmlElementValue( XmlElement p_XmlElement, string p_Element )
		{
			XmlNodeList	p_List;
			// GetElementsByTagName searches all descendants, not only direct children, so the
			// first matching element at any depth wins.
			p_List = p_XmlElement.GetElementsByTagName( p_Element );
			if ( p_List.Count == 0 )
			{
				// A missing element reads as "", which the callers treat as false, empty text or
				// an int.Parse failure.
				return ( "" );
			}
			else
			{
				XmlElement p_OutPutElement = (XmlElement)p_List.Item( 0 );
				if ( p_OutPutElement.InnerText == null )
				{
					return ( "" );
				}
				return ( p_OutPutElement.InnerText );
			}
		}
		/// <summary>
		/// 商品コード検索の結果から商品情報を読み込む
		/// </summary>
		/// <param name="p_Xml"></param>
		/// <returns></returns>
		private Item ReadItemInfomation( XmlDocument p_Xml )
		{
			// Reads only the first Item element; with none it returns null, which FindItemByCode
			// passes through unchanged.
			XmlElement p_Root = p_Xml.DocumentElement;
			XmlNodeList p_Items = p_Root.GetElementsByTagName( ItemElement );

			if ( p_Items.Count == 0 )
			{
				return ( null );
			}

			XmlElement p_ElementItem = (XmlElement)p_Items.Item(0);
			Item p_RwItem = new Item();
			p_RwItem.ItemName = GetXmlElementValue( p_ElementItem, ItemNameElement );
			string p_ItemCode = GetXmlElementValue( p_ElementItem, ItemCodeElement );
			
			// Same shop:item split as for search results, with the same failure when the code has
			// no colon.
			string[] p_Split = p_ItemCode.Split( ':' );
			p_RwItem.ShopCode = p_Split[0];
			p_RwItem.ItemId = p_Split[1];
			p_RwItem.Price = GetXmlElementValue( p_ElementItem, ItemPriceElement );
			p_RwItem.ItemCaption = GetXmlElementValue( p_ElementItem, ItemCaptionElement );
			p_RwItem.URL = GetXmlElementValue( p_ElementItem, ItemUrlElement );
			p_RwItem.SmallImageUrl = GetXmlElementValue( p_ElementItem, SmallImageUrlElement );
			p_RwItem.MediumImageUrl = GetXmlElementValue( p_ElementItem, MediumImageUrlElement );
			p_RwItem.ShopName = GetXmlElementValue( p_ElementItem, ShopNameElement );
			p_RwItem.ShopUrl = GetXmlElementValue( p_ElementItem, ShopUrlElement );
			
			p_RwItem.TaxFlag = GetXmlElementValue( p_ElementItem, TaxFlagElement ).Equals( "1" );
			p_RwItem.PostageFlag = GetXmlElementValue( p_ElementItem, PostageFlagElement ).Equals( "1" );
			p_RwItem.CreditCardFlag = GetXmlElementValue( p_ElementItem, CreditCardFlagElement ).Equals( "1" );
			p_RwItem.ReviewCount = GetXmlElementValue( p_ElementItem, ReviewCountElement );
			p_RwItem.ReviewAverage = GetXmlElementValue( p_ElementItem, ReviewAverageElement );
			// Availability "1" sets Basket; any other text, or a missing element, leaves it false.
			p_RwItem.Basket = GetXmlElementValue( p_ElementItem, AvailabilityElement ).Equals( "1" );

			string p_TimeStart = GetXmlElementValue( p_ElementItem, StartTimeElement );
			string p_TimeEnd = GetXmlElementValue( p_ElementItem, EndTimeElement );
			p_RwItem.TimeSale = ParseTimeSale( p_TimeStart, p_TimeEnd );

			return ( p_RwItem );
		}
		/// <summary>
		/// タイムセール期間の文字列を作成する
		/// </summary>
		/// <param name="p_TimeStart"></param>
		/// <param name="p_TimeEnd"></param>
		/// <returns></returns>
		private string ParseTimeSale( string p_TimeStart, string p_TimeEnd )
		{
			// Both ends must convert; if either is missing or malformed, the whole period is ""
			// rather than half a range.
			string p_ParseTimeStart = ParseTimeString( p_TimeStart );
			string p_ParseTimeEnd = ParseTimeString( p_TimeEnd );
			if ( p_ParseTimeStart != null && p_ParseTimeEnd != null )
			{
				return ( p_ParseTimeStart + "～" + p_ParseTimeEnd );
			}
			return ( "" );
		}
		/// <summary>
		/// 日時文字列を表示用の文字列に変換する
		/// </summary>
		/// <param name="p_Time"></param>
		/// <returns></returns>
		private string ParseTimeString( string p_Time )
		{
			// Null or empty input returns null, which ParseTimeSale treats as having no time sale.
			if ( p_Time == null || p_Time.Equals( "" ) )
			{
				return ( null );
			}

			char[] p_Splitter = new char[]{'-', ' ', ':'};
			// A value shaped yyyy-MM-dd HH:mm splits on '-', ' ' and ':' into exactly five parts;
			// one that also carries seconds gives six and is rejected.
			string[] p_SplitTime = p_Time.Split( p_Splitter );

			if ( p_SplitTime.Length == 5 )
			{
				// The string[] is passed as the params object[] through array covariance, so its
				// five parts fill {0} to {4} in turn.
				return ( string.Format( "{0}年{1}月{2}日{3}時{4}分", p_SplitTime ) );
			}
			return ( null);
		}

		/// <summary>
		/// ヘッダ情報のステータスを確認する
		/// </summary>
		/// <param name="xdoc"></param>
		/// <returns></returns>
		private bool XmlCheckHeader( XmlDocument xdoc )
		{
			bool result = false;

			XmlElement rootElem = xdoc.DocumentElement;
			// Tries the unqualified Header name first and falls back to the namespace-qualified
			// lookup, so both response forms are accepted.
			XmlNodeList l1 = rootElem.GetElementsByTagName( HeaderElement );
			if ( l1.Count == 0 )
			{
				l1 = rootElem.GetElementsByTagName( HeaderElement , HeaderNamespace);
			}

			if ( l1.Count > 0 )
			{
				XmlElement e1 = (XmlElement)l1.Item( 0 );

				XmlNodeList l2 = e1.GetElementsByTagName( StatusElement );
				if ( l2.Count > 0 )
				{
					XmlElement eStatus = (XmlElement)l2.Item( 0 );
					// Status is stored before the comparison, so it reflects failures as well as
					// success.
					m_Status = eStatus.InnerText;
					if ( SuccessStatus.Equals( eStatus.InnerText ) ) {
						result = true;
					}
					else 
					{
						// NotFound still makes the result false, but it is not counted as a
						// service error.
						if ( NotFoundStatus.Equals( eStatus.InnerText ) == false )
						{
							m_HasServiceError = true;
						}
						XmlNodeList l3 = e1.GetElementsByTagName( StatusMsgElement );
						if ( l3 .Count > 0 )
						{
							XmlElement eMessage = (XmlElement)l3.Item( 0 );
							m_StatusMessage = eMessage.InnerText;
						}
						// Only Arg elements inside the header are scanned; an Arg for developerId
						// with text "false" marks the ID as rejected.
						XmlNodeList l4 = e1.GetElementsByTagName( ArgElement );
						for ( int i = 0 ; i < l4.Count ; i++ )
						{
							XmlElement eArg = (XmlElement)l4.Item( i );
							string key = eArg.GetAttribute( KeyAttribute );

							if ( DeveloperIdKey.Equals( key ) && "false".Equals( eArg.InnerText ) )
							{
								m_DeveloperIdInvalid = true;
							}
						}
					}
				}
			}
			// False when there is no Header, no Status, or any status other than Success.
			return ( result );
		}

		/// <summary>
		/// URLエンコードする
		/// </summary>
		/// <param name="p_Words"></param>
		/// <returns></returns>
		private string UrlEncode(string p_Words)
		{
			// HttpUtility.UrlEncode uses UTF-8 by default and turns spaces into '+', so "a b" is
			// sent as "a+b".
			return HttpUtility.UrlEncode( p_Words );
		}
	}
}
