using System;
using System.Web;
using Microsoft.Win32;
using System.Net.Mail;
using System.Windows.Forms;
using ZenvaRa;
using SHDocVw;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace RakutenWatcher {
  /// <summary>
  /// Member order gives each grid column index, so reordering shifts every column lookup.
  /// </summary>
  public enum GridColumns : int {
    Watched,     // チェックボックス
    WatchStatus, // 楽アク状態
    LastAccess,  // 最終アクセス
    ItemName,    // 商品名
    ShopName,    // ショップ名
    Interval,    // 更新間隔
    Action,      // 取得するアクション
    SendMail,    // アクション取得時にメールを送信するか。
    Units,       // 販売部数
    Hanbai,      // 残部数－販売の部
    Zaiko,       // 残部数－在庫の部
    TimeSale,
    Operation,
  }
}
