using System;
using System.Windows.Forms;

namespace RakutenWatcher {
  /// <summary>
  /// Holds static helpers used by the watcher; no instances are needed.
  /// </summary>
  public class RwUtil {
    private const string URL_ACTION = "step.rakuten.co.jp/rms/mall/";

    // 楽天アクションかどうかを判定する。
    public static bool isUrlAction(object url) {
      if (url == null) {
        return false;
      } else if (url.ToString().IndexOf(URL_ACTION) >= 0) {
        // Hosts starting with "ask." also contain the action path, so they are excluded
        // explicitly; without this check they would count as actions.
        if (url.ToString().IndexOf("ask.step.rakuten.co.jp/rms/mall/") >= 0) {
          return false;
        }
        return true;
      } else {
        return false;
      }
    }
  }
}
