using System;

namespace RakutenWatcher
{
	public class RakutenUrlChecker
	{
		//==================================================
		// 定数
		//==================================================
        private const string MALL_PATH = "step.rakuten.co.jp/rms/mall/";


		//==================================================
		// メソッド
		//==================================================
        #region bool IsRakutenMallUrl(object address)
        /// <summary>
        /// 楽天サイトに正常に入ったかを判定する
        /// </summary>
		public static bool IsRakutenMallUrl ( object address )
		{
			// A null address counts as not being in the mall.
			if ( address == null ) return false;

            String url = address.ToString();
            // This matches anywhere in the text, so the path may appear in the host, the path or
            // the query.
            if (url.IndexOf(MALL_PATH) >= 0)
            {
                // 念のため
                if (url.IndexOf("ask.step.rakuten.co.jp/rms/mall/") >= 0)
                {
                    return false;
                }
                return true;
            }
            else if (url.IndexOf("rakuten.co.jp/rms/nid/vc") >= 0)
            {
                return true;
            }

			return false;
		}
        #endregion


	}
}
