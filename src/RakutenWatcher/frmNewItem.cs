using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Threading;

namespace RakutenWatcher
{
    public partial class frmNewItem : Form
    {
        private ItemGetClient client;
        private PageData m_PageData;
        private RwApp m_App;
        private RwItem m_Item;
        private string m_URL;
        private int m_SrvCount;
        private bool m_ServiceWatching;

        //------------------------------------------------------------
        //
        //        constructor
        //
        //------------------------------------------------------------
        public frmNewItem(RwApp app, string url)
        {
            InitializeComponent();
            m_App = app;
            m_URL = url;
            // コントロールの初期化
            cmbSpeed.Items.AddRange(ISymbols.IntervalText);
            cmbAction.Items.AddRange(ISymbols.ActionText);
            client = new ItemGetClient();
            client.IE.Silent = true;
        }

        //------------------------------------------------------------
        //
        //        public properties
        //
        //------------------------------------------------------------
        // result value
        public RwItem Item
        {
            get { return m_Item; }
        }

        public string URL
        {
            get { return m_URL; }
            set { m_URL = value; }
        }

        //------------------------------------------------------------
        //
        //        public method
        //
        //------------------------------------------------------------
        public void free()
        {
            client.free();
            client = null;
        }


        /**********************************************************
          message hundlers
        ***********************************************************/

        private void frmNewItem_Load(object sender, EventArgs e)
        {
 
        }

        private void txtURL_DragEnter(object sender, DragEventArgs e)
        {
            string url = (string)e.Data.GetData(DataFormats.Text);
            if (url != null && url.IndexOf("http") == 0)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void txtURL_DragDrop(object sender, DragEventArgs e)
        {
            string url = (string)e.Data.GetData(DataFormats.Text);
            if (url != null && url.IndexOf("http") == 0)
            {
                txtURL.Text = url;
                Activate();
                getPage();
            }
        }

        //
        //  楽天市場ショップページを取得
        //
        private void getPage()
        {
            cmbItem.Items.Clear();
            txtShop.Text = "";
            txtHanbai.Text = "";
            txtZaiko.Text = "";
            txtTimeSale.Text = "";
            txtItemNumber.Text = "";
            btnOK.Enabled = false;
            m_PageData = null;
            m_SrvCount = 0;
            m_ServiceWatching = false;

            // Ajax用URLのとき、ページ参照のURLに変換
            string url = txtURL.Text;
            if (url.IndexOf("#") > 0)
            {
                url = url.Substring(0, url.IndexOf("#"));
                txtURL.Text = url;
            }
            // IE起動
            client.WaitUrl = url;
            client.Go(url);
            client.WaitStart();
            // コントロールの状態
            txtURL.ReadOnly = true;
            btnPageGet.Enabled = false;
            btnPageCancel.Enabled = true;
            btnCancel.Enabled = false;
            // タイマ起動
            timTimer.Enabled = true;
            this.UseWaitCursor = true;
            btnPageCancel.Focus();
        }

        //
        // click event    
        //
        // ページ取得
        //  楽天市場ショップページを取得
        //
        private void btnPageGet_Click(object sender, EventArgs e)
        {
            getPage();
        }

        //
        //  タイマハンドラ
        //
        private void timTimer_Tick(object sender, EventArgs e)
        {
            if (!client.isWait || client.isTimeout)
            {
                if (client.isTimeout)
                {
                    // Web取得タイムアウト
                    client.IE.Stop();
                    MessageBox.Show("商品情報の取得に失敗しました。", "楽天Watcher",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (client.isSuccess)
                {
                    // 解析結果が利用できる
                    m_PageData = client.Page;
                    txtShop.Text = client.Page.ShopName;
                    if (!client.isAlert)
                    {
                        for (int i = 0; i < client.Page.Length; i++)
                        {
                            string itemName = client.Page[i].ItemName;
                            this.cmbItem.Items.Add(itemName);
                        }
                        if (m_PageData.Length > 0)
                        {
                            this.cmbItem.SelectedIndex = 0;
                            btnOK.Enabled = true;
                        }
                        if (m_PageData.Length > 1)
                        {
                            MessageBox.Show("ページに複数の商品があります。\n"
                                + "商品名を選択してください。", "楽天Watcher",
                                MessageBoxButtons.OK, MessageBoxIcon.Question);
                        }
                    }
                }
                else
                {
                    // クエリ取得失敗
                    MessageBox.Show("商品情報の取得に失敗しました。", "楽天Watcher",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                if (!client.isAlert || m_App.Options.Account.WebServiceError)
                {
                    timTimer.Enabled = false;
                    this.UseWaitCursor = false;
                    txtURL.ReadOnly = false;
                    btnPageCancel.Enabled = false;
                    btnPageGet.Enabled = true;
                    btnCancel.Enabled = true;
                    if (btnOK.Enabled)
                    {
                        btnOK.Focus();
                    }
                    else
                    {
                        btnCancel.Focus();
                    }
                }
            }
            if (client.isSuccess && client.isAlert && !m_ServiceWatching && m_PageData != null)
            {
                // 楽天WebAPI起動
                if (m_SrvCount < m_PageData.Length)
                {
                    if (m_App.Options.Account.WebServiceError)
                    {
                        // 以前のアクセスで楽天WebAPIがダウンしていたのでURL解析の値を使う
                        for (int i = 0; i < client.Page.Length; i++)
                        {
                            client.Page[i].ItemName = "ID:" + client.Page[i].ItemId;
                            m_SrvCount++;
                        }
                    }
                    else if (m_App.LastStart.AddMilliseconds(1000) <= DateTime.Now)
                    {
                        m_App.LastStart = DateTime.Now;
                        m_ServiceWatching = true;
                        WaitCallback work = new WaitCallback(ItemCodeSearch);
                        ThreadPool.QueueUserWorkItem(work, this);
                    }
                }
                if (m_SrvCount >= m_PageData.Length)
                {
                    // 取得終了
                    timTimer.Enabled = false;
                    this.UseWaitCursor = false;
                    txtURL.ReadOnly = false;
                    btnPageCancel.Enabled = false;
                    btnPageGet.Enabled = true;
                    btnCancel.Enabled = true;
                    for (int i = 0; i < client.Page.Length; i++)
                    {
                        string itemName = client.Page[i].ItemName;
                        this.cmbItem.Items.Add(itemName);
                    }
                    if (m_PageData.Length > 0)
                    {
                        this.cmbItem.SelectedIndex = 0;
                        btnOK.Enabled = true;
                    }
                    if (m_PageData.Length > 1)
                    {
                        MessageBox.Show("ページに複数の商品があります。\n"
                            + "商品名を選択してください。", "楽天Watcher",
                            MessageBoxButtons.OK, MessageBoxIcon.Question);
                    }
                    if (btnOK.Enabled)
                    {
                        btnOK.Focus();
                    }
                    else
                    {
                        btnCancel.Focus();
                    }
                }
            }
        }
        //
        //  WebAPI ItemCodeSearchスレッド
        //
        private static void ItemCodeSearch(Object obj)
        {
            frmNewItem form = (frmNewItem)obj;
            PageItem pi = form.client.Page[form.m_SrvCount];
            WebServiceClient cli = new WebServiceClient();
            cli.DeveloperId = form.m_App.Options.Account.DeveloperId;
            string shopCode = pi.getShopCode();
            if (shopCode != null)
            {
                RwItem item = cli.itemCodeSearch(shopCode, pi.ItemId);
                if (item != null)
                {
                    pi.Basket = item.Basket;
                    pi.Rest = "";
                    pi.TimeSale = item.TimeSale;
                    pi.LastAccess = DateTime.Now;
                    pi.ItemName = item.ItemName;
                }
                else
                {
                    pi.LastAccess = DateTime.Now;
                    pi.ItemName = "ID:" + pi.ItemId;
                }
                if (cli.IsError)
                {
                    form.m_App.Options.Account.WebServiceError = true;
                }
                form.m_SrvCount++;
                form.m_ServiceWatching = false;
            }
        }

        //
        //  ページ内容取得キャンセル
        //
        private void btnPageCancel_Click(object sender, EventArgs e)
        {
            timTimer.Enabled = false;
            this.UseWaitCursor = false;
            txtURL.ReadOnly = false;
            btnPageCancel.Enabled = false;
            btnPageGet.Enabled = true;
            btnCancel.Enabled = true;
            btnPageGet.Focus();
            client.IE.Stop();
        }

        //
        // 商品切り替え
        //
        private void cmbItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_PageData != null)
            {
                PageItem i = m_PageData[cmbItem.SelectedIndex];
                txtHanbai.Text = i.HanbaiStatus;
                txtItemNumber.Text = i.ItemNumber;
                txtTimeSale.Text = i.TimeSale;
                txtZaiko.Text = i.Rest;
            }
        }

        //
        // 個数指定の値確認
        //
        private void txtUnits_Validating(object sender, CancelEventArgs e)
        {
            int units = 0;
            try
            {
                units = int.Parse(txtUnits.Text);
            }
            catch (Exception)
            {
            }
            if (units <= 0)
            {
                txtUnits.Text = txtUnits.Tag.ToString();
            }
            else
            {
                txtUnits.Tag = txtUnits.Text;
            }
        }

        //
        // 商品登録
        //
        private void btnOK_Click(object sender, EventArgs e)
        {
            RwItems items = m_App.Document.AllItems;
            PageItem pi = m_PageData[cmbItem.SelectedIndex];
            if (items.exists(pi))
            {
                MessageBox.Show("この商品は登録済みです。", "楽天Watcher",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            m_Item = new WatchItem(pi);
            m_Item.IntervalIndex = cmbSpeed.SelectedIndex;
            m_Item.Action = (Actions) cmbAction.SelectedIndex;
            m_Item.SendMail = chkSendMail.Checked;
            m_Item.Units = int.Parse(txtUnits.Text);
            Close();
        }

        //
        // キャンセル
        //
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        //
        // ページのキャンセル
        //
        private void button1_Click(object sender, EventArgs e)
        {
            timTimer.Enabled = false;
            this.UseWaitCursor = false;
            txtURL.ReadOnly = false;
            btnPageCancel.Enabled = false;
            btnPageGet.Enabled = true;
            btnCancel.Enabled = true;
            btnPageGet.Focus();
            try
            {
                client.IE.Stop();
            }
            catch (Exception)
            {
            }
        }

        //
        //  画面表示後のイベント処理
        //
        private void frmNewItem_Shown(object sender, EventArgs e)
        {
            cmbSpeed.SelectedIndex = m_App.Options.General.IntervalIndex;
            cmbAction.SelectedIndex = (int)m_App.Options.General.Action;
            chkSendMail.Checked = m_App.Options.General.SendMail;

            timTimer.Enabled = false;
            btnOK.Enabled = false;
            btnCancel.Enabled = true;
            btnPageGet.Enabled = true;
            btnPageCancel.Enabled = false;
            if (m_URL != null)
            {
                txtURL.Text = m_URL;
                getPage();
            }
            else
            {
                txtURL.Text = "";
                cmbItem.Items.Clear();
                txtShop.Text = "";
                txtHanbai.Text = "";
                txtZaiko.Text = "";
                txtTimeSale.Text = "";
                txtItemNumber.Text = "";
            }
        }
    }
}
