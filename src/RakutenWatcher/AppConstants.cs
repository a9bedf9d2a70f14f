using System;
using System.Security.Cryptography;

namespace RakutenWatcher
{
    // 共通定数クラス
    sealed class AppConstants
    {
        //==================================================
        // 共通定数
        //
        // 複数のクラスから使用する定数をここに定義していく
        //==================================================
        #region 共通定数
        public const string Version = "1.6.1β(01)";      // アプリケーションバージョン
        /// <summary>
        /// The purpose of this value is not shown here.
        /// </summary>
        public const int UiTimeoutMs = 1000;
        public const int MaxRetryCount = 5;
        public const int MaxConcurrentRequests = 5;
        public const int PageLoadTimeoutSeconds = 30;
        public const int MinimumIntervalSeconds = 1;
        public const int MaxItemHistory = 31200;
        #endregion


        //==================================================
        // 定数群
        //
        //==================================================
        #region 架空の受注ページ用定数
        public const string SusumeruBaseUrl = "https://susumeru.rakuten.co.jp/?";
        public const string ShopBidKey = "shop_bid";
        public const string ItemIdKey = "item_id";
        public const string UnitsKey = "units";
        public const string ItemNameKey = "item_name";
        public const string ItemNumberKey = "item_number";
        public const string TimeSaleKey = "time_sale";
        public const string PriceKey = "price";
        public const string Price2Key = "price2";
        public const string RestKey = "rest";
        public const string SoldOutMessageKey = "soldout_msg";
        #endregion

        #region 楽天Watcher用定数
        public const string AppName = "楽天Watcher";        // アプリケーション名
        public const string AffiliateCode = "YOUR_AFFILIATE_CODE";

        #endregion
        #region バックボードアフィリエイト用アドレス
        public const string AffiliateLinkUrl = "http://hb.afl.rakuten.co.jp/hgc/YOUR_AFFILIATE_ID/?pc=";
        public const string AffiliateLinkUrlFallback = "http://hb.afl.rakuten.co.jp/hgc/YOUR_AFFILIATE_ID/?pc=";
        #endregion
        #region その他ＵＲＬ
        public const string ProjectHomeUrl = "http://www.watcher-tools.example/rw/";
        public const string WebServiceBaseUrl = "http://webservice.rakuten.co.jp/";
        #endregion
        #region ドメイン
        public const string RakutenDomain = "rakuten.co.jp/";
        #endregion
        #region レジストリ
        /// <summary>
        /// This path sits under HKEY_CURRENT_USER and is shared by RwGeneral and RwWindow. Renaming
        /// it means settings saved under the old path are no longer read.
        /// </summary>
        public const string RegistryRootPath = "Software\\RakutenWatcher";      // アプリケーションパス
        #endregion
        #region 日付
        public const string DateFormat = "yyyy/MM/dd";
        public const string TimeFormat = "H:mm:ss";
        /// <summary>
        /// This is DateFormat and TimeFormat joined by a space. "H" is a 24-hour hour with no
        /// leading zero, so a time prints as "9:05:07".
        /// </summary>
        public const string DateTimeFormat = "yyyy/MM/dd H:mm:ss";
        #endregion


        // 暗号化キー（32バイト、要設定）
        public static byte[] EncryptionKey = new byte[32];

        /// <summary>
        /// Keep this table in ascending order. The RwGeneral.Interval setter picks the first entry
        /// that is at or above the requested value. Values are in seconds, so 1 * 60 * 60 is 3600.
        /// </summary>
        public static int[] IntervalSeconds = {
                5,
                10,
                30,
                1 * 60,
                3 * 60,
                10 * 60, 
                30 * 60,
                1 * 60 * 60,
                3 * 60 * 60,
                6 * 60 * 60,
                12 * 60 * 60,
                24 * 60 * 60
            };

        /// <summary>
        /// Each label describes the IntervalSeconds entry at the same index. Add, remove or reorder
        /// both arrays together.
        /// </summary>
        public static string[] IntervalLabels = {
            "5秒毎",
            "10秒毎",
            "30秒毎",
            "1分毎",
            "3分毎",
            "10分毎",
            "30分毎",
            "1時間毎",
            "3時間毎",
            "6時間毎",
            "12時間毎",
            "1日毎"
            };



        /// <summary>
        /// Entries are addressed by position, so inserting an entry shifts every later one.
        /// </summary>
        public static string[] PaymentMethodLabels = {
                    "",
                    "クレジットカード決済",
                    "銀行振込",
                    "郵便振替",
                    "代金引換",
                    "楽天バンク決済",
                    "コンビニ店頭支払い"
                    };

        public static string[] ActionLabels = {
                    "何もしない",
                    "商品ページを表示",
                    "買い物かごに入れる",
                    "全自動注文"
                    };
    }
}
