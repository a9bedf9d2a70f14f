using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace RakutenWatcher
{
    /// <summary>
    /// アプリケーション全体の状態（監視リスト・オプション・ウィンドウ・ログ・ショップ情報）
    /// </summary>
    public class AppConfig
    {
        private static readonly AppConfig instance = new AppConfig();

        // パスワード暗号化用の文字列（鍵はこの SHA-256）
        private const string CryptPhrase = AppConstants.AppName + " password";

        private readonly object timeLock = new object();
        private DateTime lastTime = DateTime.MinValue;

        /// <summary>デバッグモード（ブラウザ表示・最終注文クリックを行わない）</summary>
        public static bool IsDebug = false;

        /// <summary>Debug 種別のログも残す</summary>
        public static bool IsDebugLog = false;

        /// <summary>自分自身をテストする時のモード（再試行の回数を上げる）</summary>
        public static bool SlimePcMode = false;

        /// <summary>楽天ID チェックの結果（RwAccount.UserId が設定する）</summary>
        public static bool IsSpecialUser = false;

        private AppConfig()
        {
            Initialize();
        }

        /// <summary>
        /// 唯一のインスタンスを返す
        /// </summary>
        public static AppConfig GetInstance()
        {
            return instance;
        }

        /// <summary>監視リスト</summary>
        public RwDocument Document { get; private set; }

        /// <summary>オプション</summary>
        public RwOptions Options { get; private set; }

        /// <summary>ウィンドウ（ステータスバー・情報バー）</summary>
        public RwWindow Window { get; private set; }

        /// <summary>ログ</summary>
        public RwLogList Logs { get; private set; }

        /// <summary>ショップごとの支払い・配送・備考</summary>
        public ShopInfo ShopInfo { get; private set; }

        /// <summary>
        /// 最後にサーバーへ要求した時刻（次の要求はこの 1 秒後から）。ワーカースレッドからも書かれる
        /// </summary>
        public DateTime LastTime
        {
            get { lock (timeLock) { return lastTime; } }
            set { lock (timeLock) { lastTime = value; } }
        }

        /// <summary>
        /// 空の状態にする（読込は Load）
        /// </summary>
        public void Initialize()
        {
            Document = new RwDocument();
            Options = new RwOptions();
            Window = new RwWindow();
            Logs = new RwLogList();
            ShopInfo = new ShopInfo();
            LastTime = DateTime.MinValue;
        }

        /// <summary>
        /// ユーザー設定 (user.config) から読み込む。保存が無ければ今の状態のまま
        /// </summary>
        public void Load()
        {
            Settings settings = new Settings();
            AppInfo info = settings.Application;
            if (info == null)
            {
                return;
            }
            Document = info.Document ?? Document;
            Options = info.Options ?? Options;
            Window = info.Window ?? Window;
            Logs = info.LogInfo ?? Logs;
            ShopInfo = info.ShopInfo ?? ShopInfo;
        }

        /// <summary>
        /// ユーザー設定 (user.config) へ保存する
        /// </summary>
        public void Save()
        {
            AppInfo info = new AppInfo();
            info.Document = Document;
            info.Options = Options;
            info.Window = Window;
            info.LogInfo = Logs;
            info.ShopInfo = ShopInfo;
            Settings settings = new Settings();
            settings.Application = info;
            settings.Save();
        }

        /// <summary>
        /// ブラウザで開く URL。affiliate のときアフィリエイトリンクにする
        /// </summary>
        public string ConvertUrl(string url, bool affiliate = true)
        {
            return affiliate ? GetAffiliateUrl(url) : url;
        }

        /// <summary>
        /// アフィリエイトリンクを返す（副作用なし）
        /// </summary>
        public string GetAffiliateUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }
            return AppConstants.AffiliateLinkUrl + HttpUtility.UrlEncode(url);
        }

        /// <summary>
        /// Ajax用URLのとき、ページ参照のURLに変換（# 以降を取る）
        /// </summary>
        public static string NormalizeUrl(string url)
        {
            if (url.IndexOf("#") > 0)
            {
                url = url.Substring(0, url.IndexOf("#"));
            }
            return url;
        }

        /// <summary>
        /// 表示用バージョン（1.6.1.1 → 1.6.1β(01)、AppConstants.Version の形）
        /// </summary>
        public static string FormatVersion(string version)
        {
            Version v;
            if (!System.Version.TryParse(version, out v) || v.Build < 0)
            {
                return version;
            }
            return string.Format("{0}.{1}.{2}β({3:00})", v.Major, v.Minor, v.Build, Math.Max(v.Revision, 0));
        }

        /// <summary>
        /// パスワードを暗号化する（AES、先頭 16 バイトが IV）。空文字は空配列
        /// </summary>
        public static byte[] Encrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new byte[0];
            }
            using (Aes aes = CreateAes())
            {
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(text);
                        cs.Write(data, 0, data.Length);
                    }
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Encrypt の逆。空・不正なバイト列は空文字
        /// </summary>
        public static string Decrypt(byte[] data)
        {
            // IV 1 ブロック＋暗号文 1 ブロック以上でなければ Encrypt が作ったものではない
            if (data == null || data.Length < 32 || data.Length % 16 != 0)
            {
                return "";
            }
            try
            {
                using (Aes aes = CreateAes())
                {
                    byte[] iv = new byte[16];
                    Array.Copy(data, iv, 16);
                    aes.IV = iv;
                    using (ICryptoTransform dec = aes.CreateDecryptor())
                    {
                        byte[] plain = dec.TransformFinalBlock(data, 16, data.Length - 16);
                        return Encoding.UTF8.GetString(plain);
                    }
                }
            }
            catch (CryptographicException)
            {
                return "";
            }
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(CryptPhrase));
            }
            return aes;
        }
    }
}
