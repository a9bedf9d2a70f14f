/*
 * Runs a product search window. The user's query is copied into a SearchInfo, and a 160 ms timer
 * then fetches result pages one at a time from the web service, with at least one second between
 * requests, adding each item as a grid row. The first page of a search refills the query controls
 * from the returned SearchInfo, rebuilds the genre tree and shows the first item in the embedded
 * browser. Each grid row carries its SearchItem in Tag, which sorting, clicks, thumbnail loading
 * and the add link read back. Selected rows can be passed to the parent form, and a user close
 * only hides the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Diagnostics;
using System.IO;

namespace RakutenWatcher
{
    public partial class frmSearch : Form
    {
        /// <summary>
        /// Detail page for one item, filled by showPage through string.Format. {0} is the item name
        /// (used for both title and link text), {1} the item link, {2} the image markup, {3}-{5}
        /// price, tax text and postage text, {6} the caption, {7}/{8} shop name and link, {9} the
        /// card text, {10} the sales status and {11} the review text. The template must contain no
        /// other braces, or Format would throw.
        /// </summary>
        private const string HTML_SOURCE =
          "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\">\n" +
          "<html lang=\"ja\">\n<head>\n" +
          "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\n" +
          "<title>{0}</title>\n</head>\n" +
          "<body style=\"margin-left: 0px; margin-top: 0px; margin-right: 0px; margin-bottom: 0px;\">\n" +
          "<table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\n" +
          "<tr>\n" +
          "<td bgcolor=\"#A1A1A1\">\n" +
          "  <table width=\"100%\" border=\"0\" cellspacing=\"1\" cellpadding=\"5\">\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n" +
          "      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">商品名</font></td>\n" +
          "      <td><font size=\"-1\"><a href=\"{1}\" target=\"_blank\">{0}</a></font></td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"middle\">\n" +
          "      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">写真</font></td>\n" +
          "      <td align=\"center\"><font size=\"-1\">{2}</font></td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n" +
          "      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">価格</font></td>\n" +
          "      <td align=\"center\"><font size=\"-1\">{3} 円</font><font size=\"-2\" color=\"#636363\">({4}、{5})</font></td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n" +
          "      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">商品説明</font></td>\n" +
          "      <td><font size=\"-1\">{6}</font></td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n" +
          "      <td bgcolor=\"#FEE9B0\" nowrap><font size=\"-1\">ショップ名</font></td>\n" +
          "      <td align=\"center\"><font size=\"-1\"><a href=\"{8}\" target=\"_blank\">{7}</a></font></td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n" +
          "      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">カード</font></td>\n" +
          "      <td align=\"center\"><font size=\"-1\">{9}</font></td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n" +
          "      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">販売状態</font></td>\n" +
          "      <td align=\"center\"><font size=\"-1\">{10}</font></td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n" +
          "      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">レビュー</font></td>\n" +
          "      <td align=\"center\"><font size=\"-1\">{11}</font></td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"middle\">\n" +
          "      <td align=\"center\" colspan=\"2\">\n" +
          "<!-- Rakuten Web Services Attribution Snippet FROM HERE -->\n" +
          "<a href=\"http://webservice.rakuten.co.jp/\" target=\"_blank\"><img src=\"http://webservice.rakuten.co.jp/img/credit/200709/credit_22121.gif\" border=\"0\" alt=\"楽天ウェブサービスセンター\" title=\"楽天ウェブサービスセンター\" width=\"221\" height=\"21\"/></a>\n" +
          "<!-- Rakuten Web Services Attribution Snippet TO HERE -->" +
          "      </td>\n" +
          "    </tr>\n" +
          "</td>\n" +
          "</tr>\n" +
          "</table>\n" +
          "</body>\n" +
          "</html>\n";

        /// <summary>
        /// Shown as is on load, without string.Format, so its {0} placeholder is never filled in.
        /// </summary>
        private const string HTML_START =
          "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\">\n" +
          "<html lang=\"ja\">\n<head>\n" +
          "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\n" +
          "<title>{0}</title>\n</head>\n" +
          "<body style=\"margin-left: 0px; margin-top: 0px; margin-right: 0px; margin-bottom: 0px;\">\n" +
          "<table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\n" +
          "<tr>\n" +
          "<td bgcolor=\"#A1A1A1\">\n" +
          "  <table width=\"100%\" border=\"0\" cellspacing=\"1\" cellpadding=\"5\">\n" +
          "    <tr bgcolor=\"#EEEEEE\" valign=\"top\">\n" +
          "      <td align=\"left\">\n" +
          "        <font size=\"-1\">楽天Watcherについて</font>\n" +
          "      </td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n" +
          "      <td align=\"left\">\n" +
          "        <font size=\"-1\">\n" +
          "          <ul>\n" +
          "            <li>当アプリケーションは楽天ウェブサービスを利用しています</li>\n" +
          "            <li>当アプリケーションは楽天株式会社及び楽天グループとは関係ありません</li>\n" +
          "          </ul>\n" +
          "        </font>\n" +
          "      </td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n" +
          "      <td align=\"center\">\n" +
          "<!-- Rakuten Web Services Attribution Snippet FROM HERE -->\n" +
          "<a href=\"http://webservice.rakuten.co.jp/\" target=\"_blank\"><img src=\"http://webservice.rakuten.co.jp/img/credit/200709/credit_22121.gif\" border=\"0\" alt=\"楽天ウェブサービスセンター\" title=\"楽天ウェブサービスセンター\" width=\"221\" height=\"21\"/></a>\n" +
          "<!-- Rakuten Web Services Attribution Snippet TO HERE -->" +
          "      </td>\n" +
          "    </tr>\n" +
          "  </table>\n" +
          "</td>\n" +
          "</tr>\n" +
          "</table>\n" +
          "</body>\n" +
          "</html>\n";

        /// <summary>
        /// Shown in place of the item page when the service reports an invalid developer ID; like
        /// HTML_START it is written without formatting.
        /// </summary>
        private const string HTML_DEV_ERROR =
          "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\">\n" +
          "<html lang=\"ja\">\n<head>\n" +
          "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\n" +
          "<title>{0}</title>\n</head>\n" +
          "<body style=\"margin-left: 0px; margin-top: 0px; margin-right: 0px; margin-bottom: 0px;\">\n" +
          "<table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\n" +
          "<tr>\n" +
          "<td bgcolor=\"#A1A1A1\">\n" +
          "  <table width=\"100%\" border=\"0\" cellspacing=\"1\" cellpadding=\"5\">\n" +
          "    <tr bgcolor=\"#0000FF\" valign=\"top\">\n" +
          "      <td align=\"left\">\n" +
          "        <font color=\"#FFFFFF\"><b>\n" +
          "          デベロッパーＩＤが無効の場合は？" +
          "        </b></font>" +
          "      </td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n" +
          "      <td align=\"left\">\n" +
          "        <font size=\"-1\">\n" +
          "          <ul>\n" +
          "            <li>\n" +
          "        デベロッパーＩＤは<a href=\"https://webservice.rakuten.co.jp/account_developer_id/\" target=\"_blank\">こちら</a>で確認。\n" +
          "            </li>\n" +
          "            <li>\n" +
          "        楽天ウェブサービスの設定方法は<a href=\"http://docs.example/rw/option.html#service\" target=\"_blank\">こちら</a>で確認。\n" +
          "            </li>\n" +
          "          </ul>\n" +
          "        </font>" +
          "      </td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#EEEEEE\" valign=\"top\">\n" +
          "      <td align=\"left\">\n" +
          "        <font size=\"-1\">楽天Watcherについて</font>\n" +
          "      </td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n" +
          "      <td align=\"left\">\n" +
          "        <font size=\"-1\">\n" +
          "          <ul>\n" +
          "            <li>当アプリケーションは楽天ウェブサービスを利用しています</li>\n" +
          "            <li>当アプリケーションは楽天株式会社及び楽天グループとは関係ありません</li>\n" +
          "          </ul>\n" +
          "        </font>\n" +
          "      </td>\n" +
          "    </tr>\n" +
          "    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n" +
          "      <td align=\"center\">\n" +
          "<!-- Rakuten Web Services Attribution Snippet FROM HERE -->\n" +
          "<a href=\"http://webservice.rakuten.co.jp/\" target=\"_blank\"><img src=\"http://webservice.rakuten.co.jp/img/credit/200709/credit_22121.gif\" border=\"0\" alt=\"楽天ウェブサービスセンター\" title=\"楽天ウェブサービスセンター\" width=\"221\" height=\"21\"/></a>\n" +
          "<!-- Rakuten Web Services Attribution Snippet TO HERE -->" +
          "      </td>\n" +
          "    </tr>\n" +
          "  </table>\n" +
          "</td>\n" +
          "</tr>\n" +
          "</table>\n" +
          "</body>\n" +
          "</html>\n";

        /// <summary>
        /// Linked thumbnail markup for placeholder {2} of HTML_SOURCE; {0} is the link target and
        /// {1} the image source, both HTML-encoded by showPage.
        /// </summary>
        private const string IMG_SOURCE =
          "<a href=\"{0}\" target=\"_blank\">" +
          "<img src=\"{1}\" alt=\"\" border=\"0\">" +
          "</a>";

        /// <summary>
        /// Indexed by cmbSort.SelectedIndex, so the order and count (five) must match the combo's
        /// items. The ascending-price entry is written percent-encoded (%2B is '+'), unlike the
        /// descending ones with a leading '-'. searchService also looks up the returned Sort here
        /// to reselect the combo.
        /// </summary>
        string[] SORT_TYPE = {
            "-reviewCount", //レビュー件数が多い
            "%2BitemPrice", //価格で並べ替え（安い順）
            "-itemPrice",   //価格で並べ替え（高い順）
            "-updateTimestamp", //新着順
            "random"            //ランダム
        };

        /// <summary>
        /// Source of the developer ID, the shared LastStart timestamp used to space requests, the
        /// affiliate URL conversion and the list of already-watched items.
        /// </summary>
        RwApp m_App;
        /// <summary>
        /// フォーム生成元
        /// </summary>
        FormMain m_Parent;
        /// <summary>
        /// Holds both the query and the paging state. Page is the next page to fetch, and 0 stops
        /// the timer from searching. PageCount of 0 means the total is not yet known.
        /// </summary>
        SearchInfo m_SearchInfo = new SearchInfo();
        /// <summary>
        /// 選択項目が変化した時にtrue
        /// timTimerでカウント完了後false設定。
        /// timTimerでカウントを行う理由は選択操作が連続する場合に
        /// 最後のみの活性化を行えば良いため
        /// </summary>
        bool m_SelectCountFlag;
        public frmSearch( RwApp app ,FormMain parent,string keyword)
        {
            // Controls must exist before the fields and handlers below refer to them.
            InitializeComponent();
            m_App = app;
            m_Parent = parent;

            // Hooked here rather than in the designer; keeps the status label in step with the
            // browser's status text.
            wbrItemInfo.StatusTextChanged += wbrItemInfo_StatusTextChanged;
  
            // Right-clicking any column header opens the menu whose items show and hide columns.
            for( int i = 0; i < dgvItem.Columns.Count; i++ )
            {
                dgvItem.Columns[i].HeaderCell.ContextMenuStrip = mnuContext;
            }
        }
        /// <summary>
        /// Entry point from the parent form. A keyword made only of spaces leaves the current query
        /// untouched. The timer is re-enabled in every case because a user close turns it off, so
        /// calling this is what restarts the polling when the window is reused.
        /// </summary>
        public void search(string keyword)
        {
            if (!keyword.Trim().Equals(""))
            {
                txtKeyword.Text = keyword;
                // Only prepares m_SearchInfo; the request itself is sent on a later timer tick.
                searchStart();
                //サービスによる検索をタイマーから実行される
            }
            timTimer.Enabled = true;
        }
        private void frmSearch_Load(object sender, EventArgs e)
        {
            // Defaults to "all words" matching and the first sort entry, which is SORT_TYPE[0].
            cmbOrFlag.SelectedIndex = 0; //すべて含む
            cmbSort.SelectedIndex = 0;  //レビュー件数が多い順
            //商品検索開始時は商品情報にRWについての情報を表示する。
            showHtml(HTML_START);
            // Hidden until a search turns out to have more than one page.
            stsProgress.Visible = false;
            stsLblSelect.Text = "";
        }

        /// <summary>
        /// Once the browser has a document, it is rewritten in place with OpenNew/Write. Before
        /// that (on the first call) only DocumentText can load the markup.
        /// </summary>
        private void showHtml(string html)
        {
            if (wbrItemInfo.Document != null)
            {
                wbrItemInfo.Document.OpenNew(true);
                wbrItemInfo.Document.Write(html);
                wbrItemInfo.Refresh();
            }
            else
            {
                wbrItemInfo.DocumentText = html;
            }

        }
        /// <summary>
        /// Captures the current control values as a new query and restarts paging at page 1 with
        /// the genre reset to "0". The next timer tick notices Page &gt; 0 and performs the search,
        /// so Enter in a text box and the button both go through here.
        /// </summary>
        private void searchStart()
        {
            m_SearchInfo.Keyword = txtKeyword.Text;
            m_SearchInfo.OrFlag = (cmbOrFlag.SelectedIndex == 1);
            m_SearchInfo.NGKeyword = txtNGKeyword.Text;
            m_SearchInfo.MinPrice = txtMinPrice.Text;
            m_SearchInfo.MaxPrice = txtMaxPrice.Text;
            // Throws if no sort entry is selected; frmSearch_Load selects index 0 to avoid this.
            m_SearchInfo.Sort = SORT_TYPE[cmbSort.SelectedIndex];
            m_SearchInfo.Field = chkField.Checked;
            m_SearchInfo.GenreId = "0";
            m_SearchInfo.Page = 1;
            m_SearchInfo.PageCount = 0;
        }
        private void btnSearch_Click(object sender, EventArgs e)
        {
            searchStart();
        }
        /// <summary>
        /// Rebuilds the genre tree from m_SearchInfo.Genre, a flat list in display order where each
        /// entry has a Level. The first loop finds the level of the current genre (the last match
        /// wins; 0 if none). Entries deeper than that level get their item count appended, e.g.
        /// "Books(1,234)". The state icon is 2 for the current level, 1 for deeper levels and 0 for
        /// shallower ones.
        /// </summary>
        private void refreshGenre()
        {
            trvGenre.Nodes.Clear();
            TreeNode tn = null;
            TreeNode tnPre = null;
            GenreInfo giPre = null;
            int iTargetLevel = 0;
            //レベルを調べてサブジャンルのみを検出する。
            for (int i = 0; i < m_SearchInfo.Genre.Length; i++)
            {
                if (m_SearchInfo.GenreId.Equals(m_SearchInfo.Genre[i].Id))
                {
                    iTargetLevel = m_SearchInfo.Genre[i].Level;
                }
            }
            for (int i = 0; i < m_SearchInfo.Genre.Length; i++)
            {
                string name = m_SearchInfo.Genre[i].Name;
                if (m_SearchInfo.Genre[i].ItemCount > 0
                    && m_SearchInfo.Genre[i].Level > iTargetLevel)
                {
                    name = name + "(" + m_SearchInfo.Genre[i].ItemCount.ToString("N0") + ")";
                }
                TreeNode tcNew = new TreeNode(name);
                tcNew.Tag = m_SearchInfo.Genre[i];
                if (m_SearchInfo.Genre[i].Level == iTargetLevel)
                {
                    tcNew.StateImageIndex = 2;
                }
                else if (m_SearchInfo.Genre[i].Level > iTargetLevel)
                {
                    tcNew.StateImageIndex = 1;
                }
                else
                {
                    tcNew.StateImageIndex = 0;
                }

                // The first entry becomes the only root. After that, an entry one level deeper
                // than its predecessor becomes a child of the predecessor. Otherwise it joins the
                // current parent. Levels 0,1,2,2 give A > B > C, with D also under B.
                if (giPre == null)
                {
                    trvGenre.Nodes.Add(tcNew);
                    tn = tcNew;
                }
                else
                {
                    if (giPre.Level < m_SearchInfo.Genre[i].Level)
                    {
                        tn = tnPre;
                    }
                    tn.Nodes.Add(tcNew);
                }
                giPre = m_SearchInfo.Genre[i];
                tnPre = tcNew;
            }
            // Collapsing is cancelled in trvGenre_BeforeCollapse and plus/minus buttons are
            // hidden, so the tree always stays fully expanded.
            trvGenre.ExpandAll();

        }
        /// <summary>
        /// Clicking a different genre restarts paging at page 1. The next tick performs the search
        /// because the timer re-enables itself each time. Clicking the current genre does nothing.
        /// </summary>
        private void trvGenre_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            GenreInfo g = (GenreInfo)e.Node.Tag;
            if (!m_SearchInfo.GenreId.Equals(g.Id))
            {
                m_SearchInfo.GenreId = g.Id;
                m_SearchInfo.Page = 1;
                m_SearchInfo.PageCount = 0;
            }
        }

        private void trvGenre_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }

        /// <summary>
        /// Fetches the page m_SearchInfo.Page and appends its items. Page 1 also clears the grid
        /// first, then refills the query controls from m_SearchInfo after the call and rebuilds the
        /// genre tree. On an error, or on an empty first page, Page is set to 0 so the timer stops.
        /// Otherwise Page is incremented at the end for the next tick.
        /// </summary>
        private void searchService()
        {
            WebServiceClient webSvc = new WebServiceClient();
            webSvc.DeveloperId = m_App.Options.Account.DeveloperId;
            if (m_SearchInfo.Page == 1)
            {
                dgvItem.Rows.Clear();
                stsProgress.Value = 0;
                stsLblWebStatus.Text = "検索中: ...";
            }
            // Blocks the UI thread until the service returns. The code below reads
            // m_SearchInfo.Count and PageCount afterwards, so it relies on these values being set
            // once this call returns.
            SearchItem[] items = webSvc.itemSearch(m_SearchInfo);
            if (m_SearchInfo.Page == 1)
            {
                txtKeyword.Text = m_SearchInfo.Keyword;
                if (m_SearchInfo.OrFlag)
                {
                    cmbOrFlag.SelectedIndex = 1;
                }
                else
                {
                    cmbOrFlag.SelectedIndex = 0;
                }
                txtNGKeyword.Text = m_SearchInfo.NGKeyword;
                txtMinPrice.Text = m_SearchInfo.MinPrice;
                txtMaxPrice.Text = m_SearchInfo.MaxPrice;
                // Reselects the sort combo from the returned Sort string; an unknown string leaves
                // the combo as it was.
                for (int i = 0; i < SORT_TYPE.Length; i++)
                {
                    if (SORT_TYPE[i].Equals(m_SearchInfo.Sort))
                    {
                        cmbSort.SelectedIndex = i;
                    }
                }
                chkField.Checked = m_SearchInfo.Field;
            }
            if (webSvc.IsError)
            {
                trvGenre.Nodes.Clear();
                stsLblWebStatus.Text = wbrItemInfo.StatusText;
                lblCount.Text = "0/0 件";
                if (webSvc.DevIdErr)
                {
                    MessageBox.Show("デベロッパーIDが無効です。楽天ウェブサービスの設定を確認してください。", "楽天Watcher",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    showHtml(HTML_DEV_ERROR);
                }
                else
                {
                    MessageBox.Show(getErrMessage(webSvc.ErrorMsg), "楽天Watcher",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                m_SearchInfo.Page = 0;
                return;
            }
            if (items == null)
            {
                if (m_SearchInfo.Page == 1)
                {
                    trvGenre.Nodes.Clear();
                    stsLblWebStatus.Text = wbrItemInfo.StatusText;
                    lblCount.Text = "0/0 件";
                    MessageBox.Show("検索条件に該当する商品はありませんでした。", "楽天Watcher",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    m_SearchInfo.Page = 0;
                    return;
                }
                // A later page with no items is treated as empty, so paging still advances.
                items = new SearchItem[0];
            }
            //商品情報をリスト上に表示
            for (int i = 0; i < items.Length; i++)
            {
                addListItem(items[i]);
            }
            lblCount.Text = dgvItem.Rows.Count.ToString("N0") + "/" + m_SearchInfo.Count.ToString("N0") + " 件";
            // While more pages remain, the progress bar shows the page and its Tag holds the
            // status text. Status handlers treat a non-null Tag as "search in progress".
            if (m_SearchInfo.PageCount > m_SearchInfo.Page)
            {
                stsProgress.Visible = true;
                stsProgress.Maximum = m_SearchInfo.PageCount;
                stsProgress.Value = m_SearchInfo.Page;
                int cnt = m_SearchInfo.Count;
                // The percentage is taken against at most 3000 items. With Count 5000 and 90 rows
                // loaded, cnt is 3000 and p is 100*90/3000 = 3.
                if (cnt >= 3000) cnt = 3000;
                int p = 100 * dgvItem.Rows.Count / cnt;
                stsProgress.Tag = "検索中: " + p + "%";
                stsLblWebStatus.Text = (string)stsProgress.Tag;
            }
            else
            {
                stsProgress.Visible = false;
                stsProgress.Value = 0;
                stsProgress.Tag = null;
                stsLblWebStatus.Text = wbrItemInfo.StatusText;
            }
            if (m_SearchInfo.Page == 1)
            {
                refreshGenre();
                if (items.Length > 0)
                {
                    showPage(items[0]);
                }
            }
            m_SearchInfo.Page++;
        }

        /// <summary>
        /// Polls every 160 ms. The timer stays off during the tick, so the blocking search or its
        /// message boxes cannot start a second tick inside the first. Searching continues while
        /// Page &gt; 0 and Page has not passed PageCount (or PageCount is still unknown). The
        /// selected-row count is refreshed on every tick.
        /// </summary>
        private void timTimer_Tick(object sender, EventArgs e)
        {
            timTimer.Enabled = false;
            if (0 < m_SearchInfo.Page)
            {
                if (m_SearchInfo.PageCount == 0
                    || m_SearchInfo.PageCount >= m_SearchInfo.Page)
                {
                    // 検索開始してから1秒以内に２回検索動作をしない。
                    // RW規約により $sec 間に１回しか通信してはならない
                    if (m_App.LastStart.AddMilliseconds(1000) <= DateTime.Now)
                    {
                        // The timestamp is stored on m_App, so the one-second gap covers every
                        // search that reads and updates LastStart there, not just this window.
                        m_App.LastStart = DateTime.Now;
                        searchService();
                    }
                }
            }

            selectItemCount();
            timTimer.Enabled = true;
        }

        private void trvGenre_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Enter on the selected node does the same as a click, and also turns the timer on
        /// directly.
        /// </summary>
        private void trvGenre_KeyPress(object sender, KeyPressEventArgs e)
        {
            TreeNode node = trvGenre.SelectedNode;
            if (e.KeyChar == '\r' && node != null)
            {
                GenreInfo g = (GenreInfo)node.Tag;
                if (!m_SearchInfo.GenreId.Equals(g.Id))
                {
                    m_SearchInfo.GenreId = g.Id;
                    m_SearchInfo.Page = 1;
                    m_SearchInfo.PageCount = 0;
                    timTimer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Replaces the service's parameter names in an error message with the labels used on this
        /// form. Longer phrases come before their prefixes. If "minPrice" were replaced first,
        /// "minPriceパラメータ" would become "価格(下限)パラメータ" and the longer entry would no longer match.
        /// </summary>
        private string getErrMessage(string msg)
        {
            string[] ary1 ={
                "keywordパラメータ",
                "minPriceパラメータ",
                "maxPriceパラメータ",
                "minPrice",
                "maxPrice",
            };
            string[] ary2 ={
                "検索キーワード",
                "価格(下限)",
                "価格(上限)",
                "価格(下限)",
                "価格(上限)",
            };
            string result = msg;
            for (int i = 0; i < ary1.Length; i++)
            {
                result = result.Replace(ary1[i], ary2[i]);
            }
            return result;
        }
        /// <summary>
        /// Builds one row whose ten cells must follow the grid's column order: image, name link,
        /// price, shop link, tax, postage, card, status, review count, review average. The image
        /// cell starts empty and is filled when painted. The row's Tag holds the SearchItem for all
        /// later lookups.
        /// </summary>
        private void addListItem(SearchItem item)
        {
            DataGridViewRow newRow = new DataGridViewRow();
            DataGridViewImageCell imageCell = new DataGridViewImageCell();
            imageCell.Description = item.URL;
            newRow.Cells.Add(imageCell);
            DataGridViewLinkCell itemName = new DataGridViewLinkCell();
            itemName.Value = item.ItemName;
            itemName.Style.WrapMode = DataGridViewTriState.True;
            itemName.TrackVisitedState = false;

            newRow.Cells.Add(itemName);
            DataGridViewTextBoxCell itemPrice = new DataGridViewTextBoxCell();
            // Price must parse as an int; "12800" is shown as "12,800円". Sorting uses the raw
            // value from the Tag, not this text.
            itemPrice.Value = int.Parse(item.Price).ToString("N0") + "円";
            itemPrice.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            newRow.Cells.Add(itemPrice);
            DataGridViewLinkCell shopName = new DataGridViewLinkCell();
            shopName.Value = item.ShopName;
            shopName.Style.WrapMode = DataGridViewTriState.True;
            shopName.TrackVisitedState = false;
            newRow.Cells.Add(shopName);
            DataGridViewTextBoxCell taxFlag = new DataGridViewTextBoxCell();
            if (item.TaxFlag)
            {
                taxFlag.Value = "別";
            }
            else
            {
                taxFlag.Value = "込";
            }
            taxFlag.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            newRow.Cells.Add(taxFlag);
            DataGridViewTextBoxCell postageFlag = new DataGridViewTextBoxCell();
            if (item.PostageFlag)
            {
                postageFlag.Value = "別";
            }
            else
            {
                postageFlag.Value = "込";
            }
            postageFlag.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            newRow.Cells.Add(postageFlag);
            DataGridViewTextBoxCell creditCardFlag = new DataGridViewTextBoxCell();
            if (item.CreditCardFlag)
            {
                creditCardFlag.Value = "可";
            }
            else
            {
                creditCardFlag.Value = "";
            }
            creditCardFlag.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            newRow.Cells.Add(creditCardFlag);
            DataGridViewTextBoxCell hanbaiStatus = new DataGridViewTextBoxCell();
            hanbaiStatus.Value = item.HanbaiStatus;
            hanbaiStatus.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            newRow.Cells.Add(hanbaiStatus);
            DataGridViewTextBoxCell reviewCount = new DataGridViewTextBoxCell();
            int rCount = 0;
            // A missing or non-numeric review count counts as 0 and shows an empty cell.
            try
            {
                rCount = int.Parse(item.ReviewCount);
            }
            catch (Exception) { }
            if (rCount == 0)
            {
                reviewCount.Value = "";
            }
            else
            {
                reviewCount.Value = rCount.ToString("N0");
            }
            reviewCount.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            newRow.Cells.Add(reviewCount);
            DataGridViewTextBoxCell reviewAverage = new DataGridViewTextBoxCell();
            // The average is hidden only when the raw count is exactly "0"; other counts that fail
            // to parse still show their average.
            if (item.ReviewCount.Equals("0"))
            {
                reviewAverage.Value = "";
            }
            else
            {
                reviewAverage.Value = item.ReviewAverage;
            }
            reviewAverage.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            newRow.Cells.Add(reviewAverage);

            // Fits the 64-pixel-high thumbnails drawn in the 66-pixel-wide first column.
            newRow.Height = 66;
            newRow.Tag = item;
            dgvItem.Rows.Add(newRow);
            // Updated after every row, so the count grows while a page is being added; the refresh
            // repaints the toolbar before the next row.
            lblCount.Text = dgvItem.Rows.Count.ToString("N0") + "/" + m_SearchInfo.Count.ToString("N0") + " 件";
            tlbItem.Refresh();
        }

        /// <summary>
        /// Link text turns white when its cell is selected and blue otherwise. The count flag lets
        /// the timer recount selected rows on its next tick instead of after every change.
        /// </summary>
        private void dgvItem_CellStateChanged(object sender, DataGridViewCellStateChangedEventArgs e)
        {
            if (e.StateChanged == DataGridViewElementStates.Selected)
            {
                DataGridViewCell cell = e.Cell;
                if (cell is DataGridViewLinkCell)
                {
                    DataGridViewLinkCell link = (DataGridViewLinkCell)cell;
                    if (link.Selected)
                    {
                        link.LinkColor = Color.White;
                    }
                    else
                    {
                        link.LinkColor = Color.Blue;
                    }
                }
                m_SelectCountFlag = true;
            }
        }
        /// <summary>
        /// Counts rows with at least one selected cell, stopping at the first one in each row. The
        /// label is shown only for two or more rows; one or none clears it. Skipped unless a
        /// selection change set the flag.
        /// </summary>
        private void selectItemCount()
        {
            if (!m_SelectCountFlag)
            {
                return;
            }
            int count = 0;
            for (int i = 0; i < dgvItem.Rows.Count; i++)
            {
                DataGridViewRow row = dgvItem.Rows[i];
                for (int j = 0; j < row.Cells.Count; j++)
                {
                    DataGridViewCell cell = row.Cells[j];
                    if (cell.Selected)
                    {
                        count++;
                        break;
                    }
                }
            }
            if (count > 1)
            {
                stsLblSelect.Text = "選択件数=" + count.ToString("N0");
            }
            else
            {
                stsLblSelect.Text = "";
            }
            m_SelectCountFlag = false;
        }
        /// <summary>
        /// Thumbnails load on demand the first time a first-column cell is painted, with a
        /// synchronous download on the UI thread. Once the cell has a value it is not fetched
        /// again. An empty small-image URL is skipped. A failed download leaves the cell empty, so
        /// the next paint tries again.
        /// </summary>
        private void dgvItem_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            int x = e.ColumnIndex;
            int y = e.RowIndex;
            if (x == 0 && y >= 0)
            {
                SearchItem si = (SearchItem)dgvItem.Rows[y].Tag;
                DataGridViewImageCell cell = (DataGridViewImageCell)dgvItem.Rows[y].Cells[0];
                if (cell.Value == null &&
                    !si.SmallImageUrl.Equals(""))
                {
                    try
                    {
                        WebRequest req = WebRequest.Create(si.SmallImageUrl);
                        WebResponse res = req.GetResponse();
                        // The picture is copied out of the stream, so the response can be closed.
                        Bitmap img = new Bitmap(Image.FromStream(res.GetResponseStream()));
                        res.Close();
                        cell.Value = img;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Price (column 2) and review count (column 8) are compared as numbers taken from the
        /// row's SearchItem, because the cell text has commas and a unit. For example, 980 against
        /// 12800 gives a negative result and sorts first. Other columns fall back to the grid's
        /// default text comparison.
        /// </summary>
        private void dgvItem_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            SearchItem s0 = (SearchItem)dgvItem.Rows[e.RowIndex1].Tag;
            SearchItem s1 = (SearchItem)dgvItem.Rows[e.RowIndex2].Tag;
            switch (e.Column.Index)
            {
                case 2:
                    //価格のカラムのソート
                    int v0 = parseInt(s0.Price);
                    int v1 = parseInt(s1.Price);
                    e.SortResult = v0 - v1;
                    e.Handled = true;
                    break;
                case 8:
                    //レビュー数のカラムのソート
                    int r0 = parseInt(s0.ReviewCount);
                    int r1 = parseInt(s1.ReviewCount);
                    e.SortResult = r0 - r1;
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Any failure, including null or an empty string, gives 0, so such rows sort as the lowest
        /// values.
        /// </summary>
        private int parseInt(string src)
        {
            try
            {
                return int.Parse(src);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Same link-colour switch as dgvItem_CellStateChanged, but for every link cell when a
        /// whole row is selected or deselected.
        /// </summary>
        private void dgvItem_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            if (e.StateChanged == DataGridViewElementStates.Selected)
            {
                for (int j = 0; j < e.Row.Cells.Count; j++)
                {
                    DataGridViewCell cell = e.Row.Cells[j];
                    if (cell is DataGridViewLinkCell)
                    {
                        DataGridViewLinkCell link = (DataGridViewLinkCell)cell;
                        if (link.Selected)
                        {
                            link.LinkColor = Color.White;
                        }
                        else
                        {
                            link.LinkColor = Color.Blue;
                        }
                    }
                }
                m_SelectCountFlag = true;
            }
        }

        private void dgvItem_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks have a RowIndex of -1 and no SearchItem.
            if (e.RowIndex < 0)
            {
                return;
            }
            SearchItem si = (SearchItem)dgvItem.Rows[e.RowIndex].Tag;
            showPage(si);
        }

        /// <summary>
        /// Renders the detail page for an item. The browser's Tag holds the item last shown, and an
        /// item with the same Key is skipped so the page is not rebuilt. Every value taken from the
        /// item is HTML-encoded before it goes into the template. Links go through
        /// m_App.serviceAffiliateUrl.
        /// </summary>
        private void showPage(SearchItem item)
        {
            if (wbrItemInfo.Tag != null)
            {
                SearchItem s = (SearchItem)wbrItemInfo.Tag;
                if (item.Key == s.Key) return;      //前回と同じ商品のためスキップ
            }
            wbrItemInfo.Tag = item;
            string img, creditCardFlag, reviewText;
            int rCount;
            string url = m_App.serviceAffiliateUrl(item.URL);
            string price = item.Price;
            // A price that does not parse is shown raw (still encoded) rather than failing.
            try
            {
                int p = int.Parse(price);
                price = p.ToString("N0");
            }
            catch (Exception) {}
            if (item.MediumImageUrl.Equals(""))
            {
                img = "なし";
            }
            else
            {
                img = string.Format(IMG_SOURCE, WebUtility.HtmlEncode(url), WebUtility.HtmlEncode(item.MediumImageUrl));
            }
            if (item.CreditCardFlag) creditCardFlag = "クレジットカード決済可能";
            else creditCardFlag = "-";
            rCount = 0;
            try
            {
                rCount = int.Parse(item.ReviewCount);
            }
            catch (Exception) { }
            if (rCount == 0) reviewText = "-";
            else reviewText = rCount.ToString("N0") + "件(" + WebUtility.HtmlEncode(item.ReviewAverage) + ")";

            string hanbai = item.HanbaiStatus;
            // For these two statuses the TimeSale text is added on a second line.
            if (hanbai.Equals("販売終了") || hanbai.Equals("販売期間前"))
            {
                hanbai = WebUtility.HtmlEncode(hanbai) + "<br>(" + WebUtility.HtmlEncode(item.TimeSale) + ")";
            }
            else
            {
                hanbai = WebUtility.HtmlEncode(hanbai);
            }

            string html = string.Format(HTML_SOURCE,
                WebUtility.HtmlEncode(item.ItemName),
                WebUtility.HtmlEncode(url),
                img,
                WebUtility.HtmlEncode(price),
                WebUtility.HtmlEncode(item.TaxText),
                WebUtility.HtmlEncode(item.PostageText),
                WebUtility.HtmlEncode(item.ItemCaption),
                WebUtility.HtmlEncode(item.ShopName),
                WebUtility.HtmlEncode(m_App.serviceAffiliateUrl(item.ShopUrl)),
                creditCardFlag,
                hanbai,reviewText
                );
            showHtml(html);
        }

        /// <summary>
        /// Shared by the keyword, excluded-keyword and both price boxes. Enter starts a new search
        /// from the current values and is marked handled, so the box does not act on it.
        /// </summary>
        private void txtKeyword_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                //ENTERキーを押した
                searchStart();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each menu item's Tag is its column index as text ("0" to "9"). A click toggles the check
        /// mark and the column's visibility together. The name-column item is disabled in the
        /// designer, so that column cannot be hidden.
        /// </summary>
        private void mnuHeader_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mnu = (ToolStripMenuItem)sender;
            mnu.Checked = !mnu.Checked;
            int col = int.Parse(mnu.Tag.ToString());
            dgvItem.Columns[col].Visible = mnu.Checked;
        }

        /// <summary>
        /// A user close is turned into a hide: the timer stops, so no more pages are fetched, and
        /// the parent is told. Other close reasons, such as application exit, close the form
        /// normally.
        /// </summary>
        private void frmSearch_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(e.CloseReason==CloseReason.UserClosing)
            {
                e.Cancel = true;
                timTimer.Enabled = false;
                this.Hide();
                m_Parent.closeSearch();
            }
        }

        private void toolStripComboBox1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Only the name (column 1) and shop (column 3) link cells react. Each opens its affiliate
        /// URL with the system's default handler.
        /// </summary>
        private void dgvItem_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            SearchItem si = (SearchItem)dgvItem.Rows[e.RowIndex].Tag;
            switch (e.ColumnIndex)
            {
                case 1:
                    Process.Start(m_App.serviceAffiliateUrl(si.URL));
                    break;
                case 3:
                    Process.Start(m_App.serviceAffiliateUrl(si.ShopUrl));
                    break;
                default:
                    break;
            }
        }

        private void wbrItemInfo_StatusTextChanged(object sender, EventArgs e)
        {
            stsLblWebStatus.Text = wbrItemInfo.StatusText;
        }

        /// <summary>
        /// Hovering a link cell shows the URL that a click would open.
        /// </summary>
        private void dgvItem_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            SearchItem si = (SearchItem)dgvItem.Rows[e.RowIndex].Tag;
            switch (e.ColumnIndex)
            {
                case 1:
                    stsLblWebStatus.Text = m_App.serviceAffiliateUrl(si.URL);
                    break;
                case 3:
                    stsLblWebStatus.Text = m_App.serviceAffiliateUrl(si.ShopUrl);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Restores the progress text while pages remain (stsProgress.Tag set), otherwise the
        /// browser status.
        /// </summary>
        private void dgvItem_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (stsProgress.Tag == null)
            {
                stsLblWebStatus.Text = wbrItemInfo.StatusText;
            }
            else
            {
                stsLblWebStatus.Text = (string)stsProgress.Tag;
            }
        }

        /// <summary>
        /// Hint texts are stored in each control's Tag. ToolStripItem does not derive from Control,
        /// hence the second branch for the add link.
        /// </summary>
        private void statusEnter(object sender, EventArgs e)
        {
            if (sender is Control)
            {
                stsLblWebStatus.Text = (string)((Control)sender).Tag;
            }
            else if (sender is ToolStripItem)
            {
                stsLblWebStatus.Text = (string)((ToolStripItem)sender).Tag;
            }
        }

        private void statusLeave(object sender, EventArgs e)
        {
            if (stsProgress.Tag == null)
            {
                stsLblWebStatus.Text = wbrItemInfo.StatusText;
            }
            else
            {
                stsLblWebStatus.Text = (string)stsProgress.Tag;
            }
        }

        /// <summary>
        /// Collects the SearchItem of every row with any selected cell. Items already in
        /// m_App.Document.AllItems are only counted, and the rest go to the parent. A message
        /// appears only if some selection was already registered. For example, 3 new and 2 existing
        /// adds 3 and reports both counts, and 0 new with 2 existing shows a plain warning. With
        /// nothing selected, nothing happens.
        /// </summary>
        private void lnkAdd_Click(object sender, EventArgs e)
        {
            List<SearchItem> lsSelect = new List<SearchItem>();
            RwItems ris = m_App.Document.AllItems;
            int exists_items = 0;
            for (int i = 0; i < dgvItem.Rows.Count; i++)
            {
                DataGridViewRow row = dgvItem.Rows[i];
                for (int j = 0; j < row.Cells.Count; j++)
                {
                    DataGridViewCell cell = row.Cells[j];
                    if (cell.Selected)
                    {
                        SearchItem si = (SearchItem)row.Tag;
                        if (ris.exists(si))
                        {
                            exists_items++;
                        }
                        else
                        {
                            lsSelect.Add(si);
                        }
                        break;
                    }
                }
            }
            if (lsSelect.Count > 0)
            {
                SearchItem[] items = new SearchItem[lsSelect.Count];
                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = lsSelect[i];
                }
                m_Parent.addSearchItems(items);
                if (lsSelect.Count > 1
                    && exists_items == 0)
                {
                    return;
                }
                if (exists_items > 0 )
                {
                    MessageBox.Show(lsSelect.Count.ToString("N0") + "件の商品を登録しました。\n"
                        + exists_items.ToString("N0") + "件の商品は登録済みです。"
                        , "楽天Watcher",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else if(exists_items>0)
            {
                MessageBox.Show("選択された商品は登録済みです。", "楽天Watcher",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void txtKeyword_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
