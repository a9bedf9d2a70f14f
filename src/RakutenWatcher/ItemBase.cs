using System;
using System.Xml.Serialization;

namespace RakutenWatcher
{
	/// <summary>
	/// List監視リスト情報
	/// </summary>
	public class ItemBase
	{
		#region XML要素名定数

		/// <summary>
		/// 商品URL情報の「URL」の要素名
		/// </summary>
		public const string UrlColumn = "URL";

		/// <summary>
		/// 商品URL情報の「商品ID」の要素名
		/// </summary>
		public const string ItemIdColumn = "ItemId";

		/// <summary>
		/// 商品URL情報の「商品名」の要素名
		/// </summary>
		public const string ItemNameColumn = "ItemName";

		/// <summary>
		/// 商品URL情報の「商品番号」の要素名
		/// </summary>
		public const string ItemNumberColumn = "ItemNumber";

		/// <summary>
		/// 商品URL情報の「サイトID」の要素名
		/// </summary>
		public const string ShopBidColumn = "ShopBid";

		/// <summary>
		/// 商品URL情報の「店名」の要素名
		/// </summary>
		public const string ShopNameColumn = "ShopName";

		/// <summary>
		/// 商品URL情報の「店コード」の要素名
		/// </summary>
		public const string ShopCodeColumn = "ShopCode";

		/// <summary>
		/// 商品URL情報の「インターバル」の要素名
		/// </summary>
		public const string IntervalColumn = "Interval";

		/// <summary>
		/// 商品URL情報の「動作」の要素名
		/// </summary>
		public const string ActionColumn = "Action";

		/// <summary>
		/// 商品URL情報の「メール送信」の要素名
		/// </summary>
		public const string SendMailColumn = "SendMail";

		/// <summary>
		/// 商品URL情報の「表示単位」の要素名
		/// </summary>
		public const string UnitsColumn = "Units";

		/// <summary>
		/// 商品URL情報の「販売期間」の要素名
		/// </summary>
		public const string TimeSaleColumn = "TimeSale";

		/// <summary>
		/// 商品URL情報の「休息」の要素名
		/// </summary>
		public const string RestColumn = "Rest";

		/// <summary>
		/// 商品URL情報の「最終監視」の要素名
		/// </summary>
		public const string LastAccessColumn = "LastAccess";

		/// <summary>
		/// 商品URL情報の「かご入れ動作指定」の要素名
		/// </summary>
		public const string BasketColumn = "Basket";

		/// <summary>
		/// 商品URL情報の「かご入れ先自動選択」の要素名
		/// </summary>
		public const string AutoSelectColumn = "AutoSelect";
		#endregion
		#region 列挙子定数
		/// <summary>
		/// 商品の状態値「販売中」をあらわす文字列を返す。
		/// </summary>
		public const string StatusOnSale = "販売中";

		/// <summary>
		/// 商品の状態値「販売期間前」をあらわす文字列を返す。
		/// </summary>
		public const string StatusBeforeSale = "販売期間前";

		/// <summary>
		/// 商品の状態値「販売終了」をあらわす文字列を返す。
		/// </summary>
		public const string StatusEnded = "販売終了";

		/// <summary>
		/// 商品の状態値「購入不可」をあらわす文字列を返す。
		/// </summary>
		public const string StatusUnavailable = "購入不可";

		#endregion

		#region フィールド
		/// <summary>
		/// Protected state shared by the item types; it is read and written by derived classes such
		/// as OrderItem.
		/// </summary>
		protected bool m_AutoSelect;

		/// <summary>
		/// かごに入れられる場合は真
		/// </summary>
		protected bool IsAvailable;

		protected bool m_CreditCardFlag;

		/// <summary>
		/// 商品URL
		/// </summary>
		protected string Url;

		protected string m_ShopBid;

		/// <summary>
		/// 商品の店名
		/// </summary>
		protected string m_ShopName;

		protected string m_ShopUrl;

		protected string m_ShopCode;

		/// <summary>
		/// 商品ＩＤ
		/// </summary>
		protected string m_ItemId;

		protected string m_ItemName;

		protected string m_ItemNumber;
		
		protected String m_TimeSale;

		protected string m_Rest;

		protected bool m_SendMail;

		protected bool m_Watched;

		protected String m_Price;

		protected String m_PriceLimit;

		protected String m_ItemCaption;

		protected String m_SmallImageUrl;

		protected String m_MediumImageUrl;

		protected bool m_TaxFlag;

		protected bool m_PostageFlag;

		protected String m_ReviewCount;

		protected String m_ReviewAverage;

		protected bool m_QuickOrder;

		/// <summary>
		/// 商品の決済時にポイント利用
		/// </summary>
		protected PointUse PointUsage;

		/// <summary>
		/// 商品の決済時にポイント優先
		/// </summary>
		protected PointPriority PointPriorityMode;

		protected String m_PointNum;

		protected String m_Payment;

		protected String m_Delivery;

		/// <summary>
		/// 商品の決済時備考欄
		/// </summary>
		protected Note[] m_Notes;

		/// <summary>
		/// 在庫があった場合の動作
		/// </summary>
		protected Actions DefaultAction = Actions.Popup;

		/// <summary>
		/// 最終アクセス時間
		/// </summary>
		protected DateTime m_LastAccess = DateTime.MinValue;

		/// <summary>
		/// インターバル時間（秒）
		/// </summary>
		protected int IntervalSeconds = 60;

		protected int UnitCount = 1;

		/// <summary>
		/// 販売期間開始日時
		/// </summary>
		protected DateTime StartTime = DateTime.MinValue;

		/// <summary>
		/// 販売期間終了日時
		/// </summary>
		protected DateTime ExpireTime = DateTime.MaxValue;

		/// <summary>
		/// 監視スケジュールリスト
		/// </summary>
		protected RwScheduleList m_Schedules = new RwScheduleList();
		
		/// <summary>
		/// 監視操作リスト
		/// </summary>
		protected RwOperations m_Operations = new RwOperations();
		#endregion
	}
}
