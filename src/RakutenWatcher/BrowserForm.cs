using System;
using System.Drawing;
using System.Windows.Forms;
using WebBrowser = SHDocVw.WebBrowser;

namespace RakutenWatcher
{
	/// <summary>
	/// ブラウザ 1 つだけを持つフォーム。普段は表示しない (ShopWatcher・ログイン・デバッグ用)
	/// </summary>
	public class BrowserForm : Form
	{
		public WebBrowser webBrowser1;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BrowserForm()
		{
			this.webBrowser1 = new WebBrowser();
			this.webBrowser1.Dock = DockStyle.Fill;
			this.webBrowser1.Name = "webBrowser1";
			this.ClientSize = new Size(800, 600);
			this.Controls.Add(this.webBrowser1);
			this.Name = "BrowserForm";
			this.Text = "ブラウザ";
		}
	}
}
