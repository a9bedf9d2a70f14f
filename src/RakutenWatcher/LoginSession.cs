using System;
using System.Windows.Forms;
using SHDocVw;
using ZenvaRa;
using WebBrowser = SHDocVw.WebBrowser;

namespace RakutenWatcher
{
	/// <summary>
	/// 楽天会員ログイン。注文処理のログイン (ItemMonitor.EnterLogin) と同じく、ログインページの
	/// u・p に入れて「次へ」を押す。押した後のページにログインフォームが無く、「エラー」でもなければ成功。
	/// ブラウザのクッキーは共通なので、ここでのログインは後の確認・注文にも効く。
	/// </summary>
	public class LoginSession
	{
		public enum LoginState
		{
			Login,
			Search
		}

		private const string LOGIN_URL = "https://grp01.id.rakuten.co.jp/rms/nid/vc?__event=login&service_id=top";
		private const string LOGOUT_URL = "https://grp01.id.rakuten.co.jp/rms/nid/vc?__event=logout&service_id=top";

		private WebBrowser browser;
		private bool submitted = false;
		private DateTime timeoutAt;

		/// <summary>
		/// コンストラクタ (owner は使わない)
		/// </summary>
		public LoginSession(MainForm owner, WebBrowser browser)
		{
			this.browser = browser;
			this.browser.DocumentCompleted += OnDocumentCompleted;
		}

		public string UserId { get; set; }
		public string Password { get; set; }
		public LoginState State { get; private set; }
		public bool IsBusy { get; private set; }
		public bool IsSuccess { get; private set; }

		/// <summary>
		/// ページ待ちが 30 秒を過ぎた
		/// </summary>
		public bool IsTimeout
		{
			get { return IsBusy && DateTime.Now > timeoutAt; }
		}

		/// <summary>
		/// ログインを始める (結果は待たない)
		/// </summary>
		public void Login()
		{
			StartLogin();
		}

		/// <summary>
		/// ログインを始めてすぐ戻る。結果は IsBusy・IsTimeout・IsSuccess で見る
		/// </summary>
		public void StartLogin()
		{
			State = LoginState.Login;
			IsSuccess = false;
			submitted = false;
			IsBusy = true;
			timeoutAt = DateTime.Now.AddSeconds(AppConstants.PageLoadTimeoutSeconds);
			browser.Navigate(LOGIN_URL);
		}

		/// <summary>
		/// ログアウトする (ID・パスワードが変わったとき)
		/// </summary>
		public void Logout()
		{
			IsSuccess = false;
			browser.Navigate(LOGOUT_URL);
		}

		private void OnDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			if (!IsBusy)
			{
				return;
			}
			object document = ((IWebBrowserApp)browser.ActiveXInstance).Document;
			object u = THTML.getElementsByName(document, "u");
			object p = THTML.getElementsByName(document, "p");
			bool loginForm = THTML.length(u) > 0 && THTML.length(p) > 0;
			if (submitted || !loginForm)
			{
				// 注文処理と同じく「エラー」のページは失敗
				IsSuccess = submitted && !loginForm && !"エラー".Equals(THTML.getProperty(document, "title"));
				IsBusy = false;
				return;
			}
			THTML.setProperty(THTML.getItem(u, 0), "value", UserId);
			THTML.setProperty(THTML.getItem(p, 0), "value", Password);
			object button = FindNextButton(document, "login_submit");
			if (button == null)
			{
				button = FindNextButton(document, "submit");
			}
			if (button == null)
			{
				IsBusy = false;
				return;
			}
			submitted = true;
			timeoutAt = DateTime.Now.AddSeconds(AppConstants.PageLoadTimeoutSeconds);
			THTML.callFunction(button, "click");
		}

		/// <summary>
		/// name の要素のうち value が「次へ」の最初のもの
		/// </summary>
		private object FindNextButton(object document, string name)
		{
			object buttons = THTML.getElementsByName(document, name);
			for (int i = 0; i < THTML.length(buttons); i++)
			{
				object button = THTML.getItem(buttons, i);
				object value = THTML.getProperty(button, "value");
				if (value != null && value.ToString().Trim().Equals("次へ"))
				{
					return button;
				}
			}
			return null;
		}
	}
}
