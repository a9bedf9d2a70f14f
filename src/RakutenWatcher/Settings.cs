using System.Runtime.CompilerServices;
using System.Configuration;
using System.Reflection;

namespace RakutenWatcher
{
    /// <summary>
    /// アプリケーション設定保存クラス
    /// </summary>
    [Obfuscation(StripAfterObfuscation=false)]
    public class Settings : ApplicationSettingsBase
    {
        #region プロパティ
        /// <summary>
        /// データベースクラス
        /// </summary>
        [UserScopedSetting()]
        public RwLogList LogInfo
        {
            // The indexer key must equal the property name. Renaming the property without changing
            // the string breaks the lookup.
            get { return (RwLogList)this["LogInfo"]; }
            set { this["LogInfo"] = value; }
        }

        /// <summary>
        /// ウィンドウ
        /// </summary>
        [UserScopedSetting()]
        public RwWindow Window
        {
            get { return (RwWindow)this["Window"]; }
            set { this["Window"] = value; }
        }

        /// <summary>
        /// オプション
        /// </summary>
        [UserScopedSetting()]
        public RwOptions Options
        {
            get { return (RwOptions)this["Options"]; }
            set { this["Options"] = value; }
        }

        /// <summary>
        /// ドキュメント
        /// </summary>
        [UserScopedSetting()]
        public RwDocument Document
        {
            get { return (RwDocument)this["Document"]; }
            set { this["Document"] = value; }
        }

        /// <summary>
        /// 楽天Watcher
        /// </summary>
        [UserScopedSetting()]
        public ShopInfo ShopInfo
        {
            get { return (ShopInfo)this["ShopInfo"]; }
            set { this["ShopInfo"] = value; }
        }

        /// <summary>
        /// アプリケーション
        /// </summary>
        [UserScopedSetting()]
        public AppInfo Application
        {
            // The type named by XmlRoot("Application") holds the same sections that are also
            // stored separately above.
            get { return (AppInfo)this["Application"]; }
            set { this["Application"] = value; }
        }
        #endregion
    }
}
