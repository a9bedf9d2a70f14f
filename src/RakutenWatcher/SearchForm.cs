/*
 * Builds a product search from the input controls, fetches results one page at a time, and lets
 * the user add chosen rows to the watch list. SetSearchCondition, a genre choice or BeginSearch
 * sets criteria.Page to 1. The 160 ms timer then calls SearchItems, which fetches one page, fills
 * the grid, genre tree and status bar, and advances Page; Page 0 halts the loop.
 * appConfig.LastTime keeps requests at least a second apart. The embedded browser shows HTML built
 * from one product, and selected rows are handed to MainForm.AddItems.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using WebBrowser = SHDocVw.WebBrowser;
using System.Drawing;

namespace RakutenWatcher
{
    using System.Diagnostics;
    using System.IO;

    /// <summary>楽天ウェブサービスを使用して商品検索を行うフォーム</summary>
    public class SearchForm : Form
    {
        // 検索商品を表示するWebページのHTML
        private const string ItemHtml = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\">\n<html lang=\"ja\">\n<head>\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\n<title>{0}</title>\n</head>\n<body style=\"margin-left: 0px; margin-top: 0px; margin-right: 0px; margin-bottom: 0px;\">\n<table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\n<tr>\n<td bgcolor=\"#A1A1A1\">\n  <table width=\"100%\" border=\"0\" cellspacing=\"1\" cellpadding=\"5\">\n    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">商品名</font></td>\n      <td><font size=\"-1\"><a href=\"{1}\" target=\"_blank\">{0}</a></font></td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"middle\">\n      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">写真</font></td>\n      <td align=\"center\"><font size=\"-1\">{2}</font></td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">価格</font></td>\n      <td align=\"center\"><font size=\"-1\">{3} 円</font><font size=\"-2\" color=\"#636363\">({4}、{5})</font></td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">商品説明</font></td>\n      <td><font size=\"-1\">{6}</font></td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n      <td bgcolor=\"#FEE9B0\" nowrap><font size=\"-1\">ショップ名</font></td>\n      <td align=\"center\"><font size=\"-1\"><a href=\"{8}\" target=\"_blank\">{7}</a></font></td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">カード</font></td>\n      <td align=\"center\"><font size=\"-1\">{9}</font></td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">販売状態</font></td>\n      <td align=\"center\"><font size=\"-1\">{10}</font></td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n      <td bgcolor=\"#FEE9B0\"><font size=\"-1\">レビュー</font></td>\n      <td align=\"center\"><font size=\"-1\">{11}</font></td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"middle\">\n      <td align=\"center\" colspan=\"2\">\n<!-- Rakuten Web Services Attribution Snippet FROM HERE -->\n<a href=\"http://webservice.rakuten.co.jp/\" target=\"_blank\"><img src=\"http://webservice.rakuten.co.jp/img/credit/200709/credit_22121.gif\" border=\"0\" alt=\"楽天ウェブサービスセンター\" title=\"楽天ウェブサービスセンター\" width=\"221\" height=\"21\"/></a>\n<!-- Rakuten Web Services Attribution Snippet TO HERE -->      </td>\n    </tr>\n</td>\n</tr>\n</table>\n</body>\n</html>\n";

        // 取得商品が０件だった場合にWebページに表示するHTML
        private const string AboutHtml = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\">\n<html lang=\"ja\">\n<head>\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\n<title>{0}</title>\n</head>\n<body style=\"margin-left: 0px; margin-top: 0px; margin-right: 0px; margin-bottom: 0px;\">\n<table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\n<tr>\n<td bgcolor=\"#A1A1A1\">\n  <table width=\"100%\" border=\"0\" cellspacing=\"1\" cellpadding=\"5\">\n    <tr bgcolor=\"#EEEEEE\" valign=\"top\">\n      <td align=\"left\">\n        <font size=\"-1\">楽天Watcherについて</font>\n      </td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n      <td align=\"left\">\n        <font size=\"-1\">\n          <ul>\n            <li>当アプリケーションは楽天ウェブサービスを利用しています</li>\n            <li>当アプリケーションは楽天株式会社及び楽天グループとは関係ありません</li>\n          </ul>\n        </font>\n      </td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n      <td align=\"center\">\n<!-- Rakuten Web Services Attribution Snippet FROM HERE -->\n<a href=\"http://webservice.rakuten.co.jp/\" target=\"_blank\"><img src=\"http://webservice.rakuten.co.jp/img/credit/200709/credit_22121.gif\" border=\"0\" alt=\"楽天ウェブサービスセンター\" title=\"楽天ウェブサービスセンター\" width=\"221\" height=\"21\"/></a>\n<!-- Rakuten Web Services Attribution Snippet TO HERE -->      </td>\n    </tr>\n  </table>\n</td>\n</tr>\n</table>\n</body>\n</html>\n";

        // デベロッパーＩＤが無効時にWebページに表示するHTML
        private const string InvalidDeveloperIdHtml = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\">\n<html lang=\"ja\">\n<head>\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\n<title>{0}</title>\n</head>\n<body style=\"margin-left: 0px; margin-top: 0px; margin-right: 0px; margin-bottom: 0px;\">\n<table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\n<tr>\n<td bgcolor=\"#A1A1A1\">\n  <table width=\"100%\" border=\"0\" cellspacing=\"1\" cellpadding=\"5\">\n    <tr bgcolor=\"#0000FF\" valign=\"top\">\n      <td align=\"left\">\n        <font color=\"#FFFFFF\"><b>\n          デベロッパーＩＤが無効の場合は？        </b></font>      </td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n      <td align=\"left\">\n        <font size=\"-1\">\n          <ul>\n            <li>\n        デベロッパーＩＤは<a href=\"https://webservice.rakuten.co.jp/account_developer_id/\" target=\"_blank\">こちら</a>で確認。\n            </li>\n            <li>\n        楽天ウェブサービスの設定方法は<a href=\"http://help.example/rw/option.html#service\" target=\"_blank\">こちら</a>で確認。\n            </li>\n          </ul>\n        </font>      </td>\n    </tr>\n    <tr bgcolor=\"#EEEEEE\" valign=\"top\">\n      <td align=\"left\">\n        <font size=\"-1\">楽天Watcherについて</font>\n      </td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n      <td align=\"left\">\n        <font size=\"-1\">\n          <ul>\n            <li>当アプリケーションは楽天ウェブサービスを利用しています</li>\n            <li>当アプリケーションは楽天株式会社及び楽天グループとは関係ありません</li>\n          </ul>\n        </font>\n      </td>\n    </tr>\n    <tr bgcolor=\"#FFFFFF\" valign=\"top\">\n      <td align=\"center\">\n<!-- Rakuten Web Services Attribution Snippet FROM HERE -->\n<a href=\"http://webservice.rakuten.co.jp/\" target=\"_blank\"><img src=\"http://webservice.rakuten.co.jp/img/credit/200709/credit_22121.gif\" border=\"0\" alt=\"楽天ウェブサービスセンター\" title=\"楽天ウェブサービスセンター\" width=\"221\" height=\"21\"/></a>\n<!-- Rakuten Web Services Attribution Snippet TO HERE -->      </td>\n    </tr>\n  </table>\n</td>\n</tr>\n</table>\n</body>\n</html>\n";

        // 商品画像リンクのHTMLテンプレート
        private const string ImageLinkHtml = "<a href=\"{0}\" target=\"_blank\"><img src=\"{1}\" alt=\"\" border=\"0\"></a>";

        /// <summary>
        /// Shared settings object: it supplies the developer ID, the LastTime request clock, the
        /// log list, affiliate URL rewriting and the already-registered items.
        /// </summary>
        private AppConfig appConfig;
        /// <summary>
        /// Owning window: it is passed to each RakutenClient and receives queued logs, added items
        /// and the search-button reset when this form hides.
        /// </summary>
        private MainForm mainForm;
        /// <summary>
        /// Set by the cell and row state handlers and cleared by UpdateSelectionCount, so the
        /// selected-row count is recomputed at most once per timer tick rather than on every cell
        /// event.
        /// </summary>
        private bool selectionChanged;

        /// <summary>
        /// Designer container that owns the timer, both image lists and the context menu; Dispose
        /// releases it.
        /// </summary>
        private IContainer components;
        private Timer tmrSearch;
        private ImageList imlGenre;
        private StatusStrip statusStrip1;
        private ImageList imlRowHeight;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;
        private SplitContainer splitContainer1;
        private GroupBox grpGenre;
        private TreeView trvGenre;
        private GroupBox grpSearch;
        private Button btnSearch;
        private ComboBox cmbSort;
        private Label lblSort;
        private Label lblPrice;
        private Label lblNGKeyword;
        private TextBox txtNGKeyword;
        private Label lblKeyword;
        private TextBox txtKeyword;
        private ComboBox cmbOrFlag;
        private SplitContainer splitContainer2;
        private DataGridView dgvItem;
        /// <summary>
        /// Its Tag holds the Product currently rendered, which ShowItemInfo compares against to
        /// skip redrawing the same item.
        /// </summary>
        private WebBrowser wbrItemInfo;
        private Panel panel1;
        private ToolStrip tlbItem;
        private ToolStripLabel lblCount;
        private ToolStripLabel lnkAdd;
        private SplitContainer splPrice;
        private Label lblMinPrice;
        private TextBox txtMinPrice;
        private Label lblMaxPrice;
        private TextBox txtMaxPrice;
        private ContextMenuStrip mnuContext;
        private ToolStripMenuItem mnuHeader0;
        private ToolStripMenuItem mnuHeader1;
        private ToolStripMenuItem mnuHeader2;
        private ToolStripMenuItem mnuHeader3;
        private ToolStripMenuItem mnuHeader4;
        private ToolStripMenuItem mnuHeader5;
        private ToolStripMenuItem mnuHeader6;
        private ToolStripMenuItem mnuHeader7;
        private ToolStripMenuItem mnuHeader8;
        private ToolStripMenuItem mnuHeader9;
        /// <summary>
        /// Column order is relied on by index elsewhere: 1 and 3 are the link columns opened or
        /// hovered, 2 is price and 8 is review count for numeric sorting, and 0 holds the lazily
        /// loaded thumbnail.
        /// </summary>
        private DataGridViewImageColumn Column1;
        private DataGridViewLinkColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewLinkColumn Column4;
        private DataGridViewTextBoxColumn Column5;
        private DataGridViewTextBoxColumn Column6;
        private DataGridViewTextBoxColumn Column7;
        private DataGridViewTextBoxColumn Column8;
        private DataGridViewTextBoxColumn Column9;
        private DataGridViewTextBoxColumn Column10;
        private CheckBox chkField;
        private ToolStripStatusLabel stsLblWebStatus;
        /// <summary>
        /// Besides the bar itself, its Tag carries the "検索中: n%" text while more pages remain and
        /// null otherwise; the mouse-leave handlers restore the status label from it.
        /// </summary>
        private ToolStripProgressBar stsProgress;
        private ToolStripStatusLabel stsLblSelect;

        // 検索条件指定部分の並び順のコンボボックスで選択可能な並び順の配列
        private string[] sortOrders = new string[] { "standard", "-reviewCount", "%2BitemPrice", "-itemPrice", "-updateTimestamp" };

        // 検索条件
        private SearchCondition criteria = new SearchCondition();

        /// <summary>コンストラクタ</summary>
        public SearchForm(AppConfig config, MainForm owner, string keyword)
        {
            // Must run first, since every control referenced below is created inside it.
            this.InitializeComponent();

            this.appConfig = config;
            this.mainForm = owner;

            // Keeps the status label in step with the browser's own status text.
            this.wbrItemInfo.StatusTextChanged += new EventHandler(this.wbrItemInfo_StatusTextChanged);
            // Mono's DataGridView sorts by the shown text and never raises SortCompare.
            this.dgvItem.Sorted += new EventHandler(this.dgvItem_Sorted);

            // Each column header gets the column-visibility menu; which column a menu item toggles
            // comes from its Tag, not from this loop.
            for (int i = 0; i < this.dgvItem.Columns.Count; i++)
            {
                this.dgvItem.Columns[i].HeaderCell.ContextMenuStrip = this.mnuContext;
            }
            // Mono never shows a cell's ContextMenuStrip, so a right click on a header opens it here.
            this.dgvItem.ColumnHeaderMouseClick += delegate (object sender, DataGridViewCellMouseEventArgs e) { if (e.Button == MouseButtons.Right) { this.mnuContext.Show(Cursor.Position); } };
        }

        /// <summary>検索画面の再表示時に送られてくるキーワードを検索条件に設定し、検索処理を再開させる。</summary>
        public void BeginSearch(string keyword)
        {
            // A blank or whitespace-only keyword leaves the current condition and paging state
            // untouched, so the timer simply resumes whatever search was in progress.
            if (!keyword.Trim().Equals(""))
            {
                this.txtKeyword.Text = keyword;
                this.SetSearchCondition();
            }

            // FormClosing turns the timer off when the form is hidden, so it has to be switched
            // back on here for paging to continue.
            this.tmrSearch.Enabled = true;
        }

        // フォーム起動時の処理
        private void SearchForm_Load(object sender, EventArgs e)
        {
            // 初期表示
            this.cmbOrFlag.SelectedIndex = 0;
            // SetSearchCondition indexes sortOrders with this value; index 0 maps to "standard".
            this.cmbSort.SelectedIndex = 0;
            // The about page is the first content in the browser, before any search has run.
            this.ShowHtml(SearchForm.AboutHtml);
            this.stsProgress.Visible = false;
            this.stsLblSelect.Text = "";
        }

        /// <summary>
        /// Once the browser has a document it is rewritten in place with OpenNew and Write; before
        /// the first load there is no document yet, so the HTML goes in through DocumentText
        /// instead.
        /// </summary>
        private void ShowHtml(string html)
        {
            if (this.wbrItemInfo.Document != null)
            {
                this.wbrItemInfo.Document.OpenNew(true);
                this.wbrItemInfo.Document.Write(html);
                this.wbrItemInfo.Refresh();
            }
            else
            {
                this.wbrItemInfo.DocumentText = html;
            }
        }

        /// <summary>検索条件を作成する。</summary>
        private void SetSearchCondition()
        {
            // Prices are passed on as the typed text; any reformatting or rejection happens
            // elsewhere.
            this.criteria.Keyword = this.txtKeyword.Text;
            // Index 1 is "のいずれかを含む", so OR search is chosen only for that entry; index 0 means all
            // words must match.
            this.criteria.OrSearch = this.cmbOrFlag.SelectedIndex == 1;
            this.criteria.NgKeyword = this.txtNGKeyword.Text;
            this.criteria.MinPrice = this.txtMinPrice.Text;
            this.criteria.MaxPrice = this.txtMaxPrice.Text;
            // The combo items are in the same order as sortOrders; for example index 2 "価格が安い"
            // yields "%2BitemPrice", a sort key whose leading plus sign is already
            // percent-encoded.
            this.criteria.Sort = this.sortOrders[this.cmbSort.SelectedIndex];
            this.criteria.TitleOnly = this.chkField.Checked;

            // Resetting the genre to "0", Page to 1 and PageCount to 0 makes the next tick start a
            // fresh search; PageCount 0 tells the tick that the page total is not known yet.
            this.criteria.GenreId = "0";
            this.criteria.Page = 1;
            this.criteria.PageCount = 0;
        }

        // 検索キーが押下された際の処理
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // The request itself is made by the next timer tick, not here.
            this.SetSearchCondition();
        }

        /// <summary>ジャンルツリービューにジャンルを展開する</summary>
        private void ShowGenreTree()
        {
            // Rebuilds the tree from the flat Genres list, whose order and GenreLevel values
            // decide the nesting.
            this.trvGenre.Nodes.Clear();
            TreeNode parentNode = null;
            TreeNode node = null;
            Genre last = null;

            // Finds the level of the selected genre; with no match level stays 0, and if the ID
            // appears more than once the last match wins.
            int level = 0;
            for (int i = 0; i < this.criteria.Genres.GenreCount; i++)
            {
                if (this.criteria.GenreId.Equals(this.criteria.Genres[i].GenreId))
                {
                    level = this.criteria.Genres[i].GenreLevel;
                }
            }

            for (int i = 0; i < this.criteria.Genres.GenreCount; i++)
            {
                string name = this.criteria.Genres[i].GenreName;
                // Counts appear only on genres deeper than the selected one, for example ItemCount
                // 12345 shows as "name(12,345)".
                if ((this.criteria.Genres[i].ItemCount > 0) && (this.criteria.Genres[i].GenreLevel > level))
                {
                    name = name + "(" + this.criteria.Genres[i].ItemCount.ToString("N0") + ")";
                }

                TreeNode child = new TreeNode(name);
                child.Tag = this.criteria.Genres[i];
                // State images index imlGenre in the order its images were added: 2 for the
                // selected level, 1 for deeper genres, 0 for shallower ones.
                if (this.criteria.Genres[i].GenreLevel == level)
                {
                    child.StateImageIndex = 2;
                }
                else if (this.criteria.Genres[i].GenreLevel > level)
                {
                    child.StateImageIndex = 1;
                }
                else
                {
                    child.StateImageIndex = 0;
                }

                // The first genre becomes the single root; every later node is attached under some
                // existing node.
                if (last == null)
                {
                    this.trvGenre.Nodes.Add(child);
                    parentNode = child;
                }
                else
                {
                    // parentNode changes only when the level rises, becoming the previous node;
                    // for levels 0,1,2,2 that gives root, then one child, then two siblings under
                    // that child.
                    if (last.GenreLevel < this.criteria.Genres[i].GenreLevel)
                    {
                        parentNode = node;
                    }

                    parentNode.Nodes.Add(child);
                }

                last = this.criteria.Genres[i];
                node = child;
            }

            // Everything stays expanded, because BeforeCollapse cancels every collapse and the
            // tree shows no plus/minus buttons.
            this.trvGenre.ExpandAll();
        }

        /// <summary>ジャンルを指定して絞り込む</summary>
        private void trvGenre_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // The Tag was set to the Genre in ShowGenreTree.
            Genre genre = (Genre)e.Node.Tag;

            // Clicking the genre already in effect does nothing; a new one restarts paging from
            // page 1, which the running timer picks up.
            if (!this.criteria.GenreId.Equals(genre.GenreId))
            {
                this.criteria.GenreId = genre.GenreId;
                this.criteria.Page = 1;
                this.criteria.PageCount = 0;
            }
        }

        /// <summary>現在の検索条件をもとに商品検索する</summary>
        private void SearchItems()
        {
            // Handles exactly one page per call; a new client is built each time with the current
            // developer ID.
            RakutenClient client = new RakutenClient(this.mainForm);
            client.DeveloperId = this.appConfig.Options.Account.DeveloperId;

            // A first page starts from an empty grid and a zeroed progress bar; later pages
            // append.
            if (this.criteria.Page == 1)
            {
                this.dgvItem.Rows.Clear();
                this.stsProgress.Value = 0;
                this.stsLblWebStatus.Text = "検索中: ...";
            }
            // Count, PageCount and Genres are read from criteria after this call, and on page 1
            // the controls below are refilled from criteria, so they show whatever values it holds
            // after the request.
            Product[] items = client.SearchItems(this.criteria);

            int i;
            if (this.criteria.Page == 1)
            {
                this.txtKeyword.Text = this.criteria.Keyword;
                if (this.criteria.OrSearch)
                {
                    this.cmbOrFlag.SelectedIndex = 1;
                }
                else
                {
                    this.cmbOrFlag.SelectedIndex = 0;
                }

                this.txtNGKeyword.Text = this.criteria.NgKeyword;
                this.txtMinPrice.Text = this.criteria.MinPrice;
                this.txtMaxPrice.Text = this.criteria.MaxPrice;

                // The loop finds the sort key's index; with no match the combo keeps its previous
                // selection.
                for (i = 0; i < this.sortOrders.Length; i++)
                {
                    if (this.sortOrders[i].Equals(this.criteria.Sort))
                    {
                        this.cmbSort.SelectedIndex = i;
                    }
                }

                this.chkField.Checked = this.criteria.TitleOnly;
            }

            // 検索結果の表示
            Log log;
            // Three error outcomes: an invalid developer ID, a server error that is retried, and
            // any other error, shown with parameter names translated.
            if (client.HasServiceError)
            {
                if (client.DeveloperIdInvalid)
                {
                    // デベロッパーＩＤが無効な場合は、検索することができない。
                    this.trvGenre.Nodes.Clear();
                    this.stsLblWebStatus.Text = this.wbrItemInfo.StatusText;
                    this.lblCount.Text = "0/0 件";
                    MessageBox.Show("デベロッパーIDが無効です。楽天ウェブサービスの設定を確認してください。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.ShowHtml(SearchForm.InvalidDeveloperIdHtml);
                }
                else if (client.Status.Equals("ServerError"))
                {
                    // The warning is prepended to the stored log list and also queued to the main
                    // window.
                    log = new Log();
                    log.Type = LogTypes.Warning;
                    log.Message = string.Format("商品情報の検索処理が失敗しました。「{0}」", client.StatusMessage);
                    this.appConfig.Logs.PrependLog(log);
                    this.mainForm.EnqueueLog(log);

                    // A server error leaves Page unchanged, so the same page is retried. Pushing
                    // LastTime five seconds ahead, plus the one-second spacing in the tick,
                    // makes the retry wait at least six seconds.
                    this.appConfig.LastTime = DateTime.Now.AddSeconds(5);
                    // Returning before the Page reset below keeps the loop alive for the retry.
                    return;
                }
                else
                {
                    this.trvGenre.Nodes.Clear();
                    this.stsLblWebStatus.Text = this.wbrItemInfo.StatusText;
                    this.lblCount.Text = "0/0 件";
                    MessageBox.Show(this.TranslateParameterNames(client.StatusMessage), "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                // Page 0 makes the tick skip searching until a new condition sets Page back to 1.
                this.criteria.Page = 0;
                return;
            }

            // No items on page 1 means no hits, so the search ends; on a later page it is treated
            // as an empty page so paging still advances.
            if (items == null)
            {
                if (this.criteria.Page == 1)
                {
                    this.trvGenre.Nodes.Clear();
                    this.stsLblWebStatus.Text = this.wbrItemInfo.StatusText;
                    this.lblCount.Text = "0/0 件";
                    MessageBox.Show("検索条件に該当する商品はありませんでした。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.criteria.Page = 0;
                    return;
                }
                else
                {
                    items = new Product[0];
                }
            }

            for (i = 0; i < items.Length; i++)
            {
                this.AddItemRow(items[i]);
            }

            // Shows rows loaded against the total hit count, for example "300/1,234 件".
            this.lblCount.Text = this.dgvItem.Rows.Count.ToString("N0") + "/" + this.criteria.Count.ToString("N0") + " 件";
            // More pages remain, so the progress bar and percentage are shown.
            if (this.criteria.PageCount > this.criteria.Page)
            {
                this.stsProgress.Visible = true;
                this.stsProgress.Maximum = this.criteria.PageCount;
                this.stsProgress.Value = this.criteria.Page;

                // The percentage is measured against at most 3000 rows; with Count 5000 and 600
                // rows loaded, count becomes 3000 and p is 20.
                int count = this.criteria.Count;
                if (count >= 3000)
                {
                    count = 3000;
                }

                // Integer division, so the percentage is truncated.
                int p = (100 * this.dgvItem.Rows.Count) / count;

                // The text is kept in the Tag so the mouse-leave handlers can put it back after a
                // hover replaced it.
                this.stsProgress.Tag = "検索中: " + p + "%";
                this.stsLblWebStatus.Text = (string)this.stsProgress.Tag;
            }
            else
            {
                // Last page reached: the bar is hidden and its Tag cleared, so the status label
                // falls back to the browser's status text.
                this.stsProgress.Visible = false;
                this.stsProgress.Value = 0;
                this.stsProgress.Tag = null;
                this.stsLblWebStatus.Text = this.wbrItemInfo.StatusText;
            }

            // １ページ目が返ってきたら、結果を処理する
            if (this.criteria.Page == 1)
            {
                // ジャンルツリーの表示
                this.ShowGenreTree();

                // Webページの表示
                if (items.Length > 0)
                {
                    // The first hit of a new search fills the detail pane.
                    this.ShowItemInfo(items[0]);
                }
            }

            // Advancing after a good page; the tick stops requesting once Page exceeds a nonzero
            // PageCount.
            this.criteria.Page++;
        }

        /// <summary>タイマーイベント
        /// 現在の検索条件をもとに商品検索を行う。</summary>
        private void tmrSearch_Tick(object sender, EventArgs e)
        {
            // Disabled for the whole tick because SearchItems can block on the network or a
            // MessageBox, which pumps messages and would otherwise let the timer fire again inside
            // this handler.
            this.tmrSearch.Enabled = false;

            // 商品検索
            if (0 < this.criteria.Page)
            {
                // PageCount 0 means the first page has not been fetched, so the page total is not
                // known yet.
                if ((this.criteria.PageCount == 0) || (this.criteria.PageCount >= this.criteria.Page))
                {
                    // Requests are spaced at least one second apart, counted from LastTime
                    // kept in the shared config. A tick that comes too early does nothing, and the
                    // next tick (every 160 ms) tries again.
                    if (this.appConfig.LastTime.AddMilliseconds(1000) <= DateTime.Now)
                    {
                        // LastTime is stamped before the request, so the one-second spacing is
                        // measured from when a request starts.
                        this.appConfig.LastTime = DateTime.Now;
                        this.SearchItems();
                    }
                }
            }

            // Runs on every tick, searching or not, so the selection count keeps up even when no
            // pages are pending.
            this.UpdateSelectionCount();

            // Restarting the timer here keeps the loop going after both idle and searching ticks.
            this.tmrSearch.Enabled = true;
        }

        /// <summary>ジャンルツリービューの縮小時の処理</summary>
        private void trvGenre_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // Collapsing is always cancelled, keeping the whole genre tree visible.
            e.Cancel = true;
        }

        /// <summary>ジャンルのリターンキー押下時の処理</summary>
        private void trvGenre_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter on the selected node acts like clicking it, and also switches the timer on.
            TreeNode node = this.trvGenre.SelectedNode;
            if (e.KeyChar == '\r' && node != null)
            {
                Genre genre = (Genre)node.Tag;

                if (!this.criteria.GenreId.Equals(genre.GenreId))
                {
                    this.criteria.GenreId = genre.GenreId;
                    this.criteria.Page = 1;
                    this.criteria.PageCount = 0;
                    this.tmrSearch.Enabled = true;
                }
            }
        }

        /// <summary>パラメータ名を日本語に置き換える</summary>
        private string TranslateParameterNames(string message)
        {
            // Order matters: the longer "…パラメータ" forms are replaced first, or "minPriceパラメータ"
            // would become "価格(下限)パラメータ".
            string[] names = new string[] { "keywordパラメータ", "minPriceパラメータ", "maxPriceパラメータ", "minPrice", "maxPrice" };
            string[] labels = new string[] { "検索キーワード", "価格(下限)", "価格(上限)", "価格(下限)", "価格(上限)" };
            string result = message;

            for (int i = 0; i < names.Length; i++)
            {
                result = result.Replace(names[i], labels[i]);
            }

            return result;
        }

        /// <summary>商品の情報を商品一覧テーブルに表示する</summary>
        private void AddItemRow(Product item)
        {
            // Cells are added in column order, so each cell's position must match Column1 through
            // Column10.
            DataGridViewRow row = new DataGridViewRow();

            // Column1:写真
            DataGridViewImageCell cell1 = new DataGridViewImageCell();
            // The image cell's Value stays null here; CellPainting downloads the thumbnail the
            // first time the cell is drawn.
            cell1.Description = item.URL;
            row.Cells.Add(cell1);

            // Column2:商品名
            DataGridViewLinkCell cell2 = new DataGridViewLinkCell();
            cell2.Value = item.ItemName;
            cell2.Style.WrapMode = DataGridViewTriState.True;
            cell2.TrackVisitedState = false;
            row.Cells.Add(cell2);
            
            // Column3:価格
            DataGridViewTextBoxCell cell3 = new DataGridViewTextBoxCell();
            // Only the displayed text is formatted, for example "12800" becomes "12,800円"; sorting
            // reads the raw Price from the row's Tag.
            cell3.Value = int.Parse(item.Price).ToString("N0") + "円";
            cell3.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell3);
            
            // Column4:ショップ名
            DataGridViewLinkCell cell4 = new DataGridViewLinkCell();
            cell4.Value = item.ShopName;
            cell4.Style.WrapMode = DataGridViewTriState.True;
            cell4.TrackVisitedState = false;
            row.Cells.Add(cell4);
            
            // Column5:消費税
            DataGridViewTextBoxCell cell5 = new DataGridViewTextBoxCell();
            // A true flag means tax is charged separately ("別"), false means it is included ("込");
            // the postage column follows the same rule.
            if (item.TaxFlag)
            {
                cell5.Value = "別";
            }
            else
            {
                cell5.Value = "込";
            }
            
            cell5.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(cell5);
            
            // Column6:送料
            DataGridViewTextBoxCell cell6 = new DataGridViewTextBoxCell();
            if (item.PostageFlag)
            {
                cell6.Value = "別";
            }
            else
            {
                cell6.Value = "込";
            }

            cell6.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(cell6);
            
            // Column7:カード
            DataGridViewTextBoxCell cell7 = new DataGridViewTextBoxCell();
            if (item.CreditCardFlag)
            {
                cell7.Value = "可";
            }
            else
            {
                cell7.Value = "";
            }

            cell7.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(cell7);
            
            // Column8:販売状態
            DataGridViewTextBoxCell cell8 = new DataGridViewTextBoxCell();
            cell8.Value = item.HanbaiStatus;
            cell8.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            row.Cells.Add(cell8);
            
            // Column9:レビュー数
            DataGridViewTextBoxCell cell9 = new DataGridViewTextBoxCell();
            // A review count that does not parse stays 0 and shows as a blank cell.
            int intReviewCount = 0;
            try
            {
                intReviewCount = int.Parse(item.ReviewCount);
            }
            catch (Exception)
            {
            }

            if (intReviewCount == 0)
            {
                cell9.Value = "";
            }
            else
            {
                cell9.Value = intReviewCount.ToString("N0");
            }

            cell9.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell9);
            
            // Column10:レビュー平均
            DataGridViewTextBoxCell cell10 = new DataGridViewTextBoxCell();
            // The average is blank exactly when the review count text is "0".
            if (item.ReviewCount.Equals("0"))
            {
                cell10.Value = "";
            }
            else
            {
                cell10.Value = item.ReviewAverage;
            }
            
            cell10.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell10);


            // 66 pixels matches the 66-pixel photo column, leaving room for the thumbnail.
            row.Height = 66;
            // Every grid handler reads the Product back from this Tag, so each row must carry it.
            row.Tag = item;


            this.dgvItem.Rows.Add(row);
            // The count and toolbar are refreshed per row so the figure visibly rises while a page
            // is being added.
            this.lblCount.Text = this.dgvItem.Rows.Count.ToString("N0") + "/" + this.criteria.Count.ToString("N0") + " 件";
            this.tlbItem.Refresh();
        }

        /// <summary>商品一覧の商品が選択状態が変更された際に呼ばれるイベント。</summary>
        private void dgvItem_CellStateChanged(object sender, DataGridViewCellStateChangedEventArgs e)
        {
            // Link text turns to the highlight text colour while its cell is selected, so it stays
            // readable on the selection background, and goes back to blue otherwise.
            if (e.StateChanged == DataGridViewElementStates.Selected)
            {
                DataGridViewCell cell = e.Cell;
                if (cell is DataGridViewLinkCell)
                {
                    DataGridViewLinkCell linkCell = (DataGridViewLinkCell)cell;
                    
                    if (linkCell.Selected)
                    {
                        linkCell.LinkColor = SystemColors.HighlightText;
                    }
                    else
                    {
                        linkCell.LinkColor = Color.Blue;
                    }
                }

                // Only marks the count as stale; the next timer tick recounts.
                this.selectionChanged = true;
            }
        }

        /// <summary>選択されている商品の数をステータスバーに表示する。</summary>
        private void UpdateSelectionCount()
        {
            // Nothing has changed since the last count, so the full scan is skipped.
            if (!this.selectionChanged)
            {
                return;
            }

            // 選択されている商品の数を算出
            int select = 0;
            // A row counts once if any of its cells is selected; the break stops it being counted
            // again.
            for (int row = 0; row < this.dgvItem.Rows.Count; row++)
            {
                DataGridViewRow r = this.dgvItem.Rows[row];
                for (int i = 0; i < r.Cells.Count; i++)
                {
                    DataGridViewCell cell = r.Cells[i];
                    if (cell.Selected)
                    {
                        select++;
                        break;
                    }
                }
            }

            // A single selection clears the label; the count is shown only from two rows up.
            if (select > 1)
            {
                this.stsLblSelect.Text = "選択件数=" + select.ToString("N0");
            }
            else
            {
                this.stsLblSelect.Text = "";
            }

            this.selectionChanged = false;
        }

        // 商品一覧に写真のサムネイル画像を表示する
        private void dgvItem_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only data cells in the photo column are handled; header painting has RowIndex -1.
            int ix = e.ColumnIndex;
            int iy = e.RowIndex;

            if (ix == 0 && iy >= 0)
            {
                // サムネイルイメージURLは画像表示要求時に取得する
                Product item = (Product)this.dgvItem.Rows[iy].Tag;
                DataGridViewImageCell cell = (DataGridViewImageCell)this.dgvItem.Rows[iy].Cells[0];
                // A null Value means not yet loaded; after a successful download it is non-null
                // and never fetched again, while a failed download leaves it null so it is tried
                // on the next paint.
                if ((cell.Value == null) && (item.SmallImageUrl != null))
                {
                    try
                    {
                        // 商品画像URLが存在しない場合があるので、存在する場合のみ表示する。
                        WebRequest webreq = WebRequest.Create(item.SmallImageUrl);
                        // The download is synchronous, so this paint waits for the response.
                        WebResponse webres = webreq.GetResponse();
                        // Copying into a new Bitmap detaches the image from the response stream,
                        // which is closed just below; GDI+ images made by FromStream need their
                        // stream to stay open.
                        Bitmap img = new Bitmap(Image.FromStream(webres.GetResponseStream()));
                        cell.Value = img;
                        webres.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        // 商品一覧のソート処理（価格、レビュー数）
        private void dgvItem_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            // Compares the Products in the rows' Tags rather than the displayed text.
            Product item1 = (Product)this.dgvItem.Rows[e.RowIndex1].Tag;
            Product item2 = (Product)this.dgvItem.Rows[e.RowIndex2].Tag;

            switch (e.Column.Index)
            {
                // Price is compared as a number: text order would put "980" after "12800", while
                // 980 - 12800 is negative, so 980 sorts first ascending.
                case 2:
                    // 価格
                    int val1 = this.ToInt(item1.Price);
                    int val2 = this.ToInt(item2.Price);
                    e.SortResult = val1 - val2;
                    e.Handled = true;
                    break;
                // Review count is compared the same way; for other columns Handled stays false and
                // the grid's default comparison applies.
                case 8:
                    // レビュー数
                    int rew1 = this.ToInt(item1.ReviewCount);
                    int rew2 = this.ToInt(item2.ReviewCount);
                    e.SortResult = rew1 - rew2;
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// After a sort on the price or review column, the rows are put in order again through
        /// SortCompare, for runtimes (Mono) that sorted them as text without raising it.
        /// </summary>
        private void dgvItem_Sorted(object sender, EventArgs e)
        {
            // Only the price and review-count columns need the numeric reorder.
            DataGridViewColumn column = this.dgvItem.SortedColumn;
            if (column == null || (column.Index != 2 && column.Index != 8))
            {
                return;
            }

            // The rows are copied out first so they can be sorted while still in the grid.
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in this.dgvItem.Rows)
            {
                rows.Add(row);
            }

            rows.Sort(delegate (DataGridViewRow row1, DataGridViewRow row2)
            {
                // SortCompare looks up the Tags by row index, which works only because the rows
                // are still in the grid until the Clear below.
                DataGridViewSortCompareEventArgs args = new DataGridViewSortCompareEventArgs(column, null, null, row1.Index, row2.Index);
                this.dgvItem_SortCompare(this.dgvItem, args);
                // Descending order is produced by flipping the sign of the ascending result.
                return this.dgvItem.SortOrder == SortOrder.Descending ? -args.SortResult : args.SortResult;
            });
            // Rows are re-added in the sorted order; the Clear must follow the sort, since
            // comparisons read rows by grid index.
            this.dgvItem.Rows.Clear();
            this.dgvItem.Rows.AddRange(rows.ToArray());
        }

        /// <summary>
        /// Returns 0 for any text that does not parse, so such items sort as the lowest values.
        /// </summary>
        private int ToInt(string v)
        {
            try
            {
                return int.Parse(v);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>商品一覧の行選択時の処理</summary>
        private void dgvItem_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Same link-colour and flag handling as CellStateChanged, applied to every cell of the
            // row.
            if (e.StateChanged == DataGridViewElementStates.Selected)
            {
                for (int i = 0; i < e.Row.Cells.Count; i++)
                {
                    DataGridViewCell cell = e.Row.Cells[i];
                    if (cell is DataGridViewLinkCell)
                    {
                        DataGridViewLinkCell linkCell = (DataGridViewLinkCell)cell;
                        
                        if (linkCell.Selected)
                        {
                            linkCell.LinkColor = SystemColors.HighlightText;
                        }
                        else
                        {
                            linkCell.LinkColor = Color.Blue;
                        }
                    }
                }

                this.selectionChanged = true;
            }
        }

        // 商品一覧の選択時にWebページに商品情報を表示する
        private void dgvItem_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with RowIndex -1 and have no product.
            if (e.RowIndex < 0) 
            {
                return;
            }

            Product item = (Product)this.dgvItem.Rows[e.RowIndex].Tag;
            this.ShowItemInfo(item);
        }

        /// <summary>商品情報をWebページに展開する。</summary>
        private void ShowItemInfo(Product item)
        {
            // Clicking the item already shown does nothing, judged by UniqueKey.
            if (this.wbrItemInfo.Tag != null)
            {
                Product current = (Product)this.wbrItemInfo.Tag;
                if (item.UniqueKey == current.UniqueKey)
                {
                    return;
                }
            }

            this.wbrItemInfo.Tag = item;
            string imageHtml;
            // Encoded once because the same affiliate URL goes into both the product link and the
            // image link href attributes.
            string affiliateUrl = WebUtility.HtmlEncode(this.appConfig.GetAffiliateUrl(item.URL));
            string price = item.Price;
            // If the price does not parse, the raw text is shown unformatted.
            try
            {
                int p = int.Parse(price);
                price = p.ToString("N0");
            }
            catch (Exception)
            {
            }

            // With no medium image the photo cell reads "なし".
            if (item.MediumImageUrl == null)
            {
                imageHtml = "なし";
            }
            else
            {
                // The photo links to the same affiliate URL as the product name.
                imageHtml = string.Format(SearchForm.ImageLinkHtml, affiliateUrl, WebUtility.HtmlEncode(item.MediumImageUrl));
            }

            string strCard;
            if (item.CreditCardFlag)
            {
                strCard = "クレジットカード決済可能";
            }
            else
            {
                strCard = "-";
            }

            int reviewCount = 0;
            try
            {
                reviewCount = int.Parse(item.ReviewCount);
            }
            catch (Exception)
            {
            }

            string review;
            if (reviewCount == 0)
            {
                review = "-";
            }
            else
            {
                review = reviewCount.ToString("N0") + "件(" + WebUtility.HtmlEncode(item.ReviewAverage) + ")";
            }

            string jotai = WebUtility.HtmlEncode(item.HanbaiStatus);
            // Items whose sale has ended or not yet begun also show the TimeSale text on a new
            // line.
            if (item.HanbaiStatus.Equals("販売終了") || item.HanbaiStatus.Equals("販売期間前"))
            {
                jotai = jotai + "<br>(" + WebUtility.HtmlEncode(item.TimeSale) + ")";
            }

            // Placeholders {0} to {11} map to these arguments in order; imageHtml and jotai
            // already contain markup, so they are not encoded again.
            string html = string.Format(ItemHtml, WebUtility.HtmlEncode(item.ItemName), affiliateUrl, imageHtml, price, WebUtility.HtmlEncode(item.TaxText), WebUtility.HtmlEncode(item.PostageText), WebUtility.HtmlEncode(item.ItemCaption), WebUtility.HtmlEncode(item.ShopName), WebUtility.HtmlEncode(this.appConfig.GetAffiliateUrl(item.ShopUrl)), strCard, jotai, review);

            this.ShowHtml(html);
        }

        /// <summary>キー＝＞リターンキー押下時の処理</summary>
        private void txtCondition_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the keyword, excluded-keyword or price boxes works like the search button.
            if (e.KeyChar == '\r')
            {
                this.SetSearchCondition();
                // Marking it handled keeps the Enter character from being processed by the text
                // box.
                e.Handled = true;
            }
        }

        /// <summary>商品一覧ツールバーのヘッダメニュー表示機能
        /// 商品の各要素の表示、非表示を切り替える。</summary>
        private void mnuHeader_Click(object sender, EventArgs e)
        {
            // The column index comes from the item's Tag, "0" to "9"; the product-name item is
            // disabled in the designer, so that column cannot be hidden.
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            item.Checked = !item.Checked;
            int columnIndex = int.Parse(item.Tag.ToString());
            this.dgvItem.Columns[columnIndex].Visible = item.Checked;
        }

        private void SearchForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close only hides the form and stops the timer, so it can be shown again
            // through BeginSearch; other close reasons let it close.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.tmrSearch.Enabled = false;
                this.Hide();
                this.mainForm.ResetSearchButton();
            }
        }

        /// <summary>商品一覧のクリック時の処理
        /// ショップ名、商品名リンクをクリックした場合の処理。ブラウザで指定されたURLを表示する。</summary>
        private void dgvItem_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 1 (product name) and column 3 (shop name) open their affiliate URLs with the
            // system's default handler.
            if (e.RowIndex < 0)
            {
                return;
            }

            Product item = (Product)this.dgvItem.Rows[e.RowIndex].Tag;
            switch (e.ColumnIndex)
            {
                case 1:
                    Process.Start(this.appConfig.GetAffiliateUrl(item.URL));
                    break;
                case 3:
                    Process.Start(this.appConfig.GetAffiliateUrl(item.ShopUrl));
                    break;
            }
        }

        /// <summary>Webページのステータス文字列変更時の処理</summary>
        private void wbrItemInfo_StatusTextChanged(object sender, EventArgs e)
        {
            this.stsLblWebStatus.Text = this.wbrItemInfo.StatusText;
        }

        /// <summary>商品一覧のリンクにマウスが乗るとURLがステータスバーに表示される。</summary>
        private void dgvItem_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Hovering a link cell previews the URL that clicking it would open.
            if (e.RowIndex < 0)
            {
                return;
            }

            Product item = (Product)this.dgvItem.Rows[e.RowIndex].Tag;
            switch (e.ColumnIndex)
            {
                case 1:
                    this.stsLblWebStatus.Text = this.appConfig.GetAffiliateUrl(item.URL);
                    break;
                case 3:
                    this.stsLblWebStatus.Text = this.appConfig.GetAffiliateUrl(item.ShopUrl);
                    break;
            }
        }

        /// <summary>商品一覧のリンクをはずすとステータスバー表示文字列が元に戻る</summary>
        private void dgvItem_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            // Restores the search progress text while paging, otherwise the browser's status text.
            if (this.stsProgress.Tag == null)
            {
                this.stsLblWebStatus.Text = this.wbrItemInfo.StatusText;
            }
            else
            {
                this.stsLblWebStatus.Text = (string)this.stsProgress.Tag;
            }
        }

        /// <summary>
        /// Each hoverable control keeps its help text in Tag; ToolStripItem does not derive from
        /// Control, so the toolbar link needs its own branch.
        /// </summary>
        private void control_MouseEnter(object sender, EventArgs e)
        {
            if (sender is Control)
            {
                this.stsLblWebStatus.Text = (string)((Control)sender).Tag;
            }
            else if (sender is ToolStripItem)
            {
                this.stsLblWebStatus.Text = (string)((ToolStripItem)sender).Tag;
            }
        }

        /// <summary>マウスが外れたらステータスバー表示文字列を元に戻す</summary>
        private void control_MouseLeave(object sender, EventArgs e)
        {
            if (this.stsProgress.Tag == null)
            {
                this.stsLblWebStatus.Text = this.wbrItemInfo.StatusText;
            }
            else
            {
                this.stsLblWebStatus.Text = (string)this.stsProgress.Tag;
            }
        }

        /// <summary>商品を監視対象に追加する</summary>
        private void lnkAdd_Click(object sender, EventArgs e)
        {
            // Two passes over the grid: the first counts the selected rows, the second collects
            // them, because how a duplicate is handled depends on that count.
            List<Product> items = new List<Product>();

            // 監視対象として登録済みの商品一覧
            RwItems addItems = this.appConfig.Document.AllItems;

            // 登録済みのため追加しなかった商品数
            int addNum = 0;

            // 検索結果で選択された商品数
            int selNum = 0;
            for (int row = 0; row < this.dgvItem.Rows.Count; row++)
            {
                DataGridViewRow r = this.dgvItem.Rows[row];
                for (int i = 0; i < r.Cells.Count; i++)
                {
                    DataGridViewCell cell = r.Cells[i];
                    if (cell.Selected)
                    {
                        selNum++;
                        break;
                    }
                }
            }

            for (int row = 0; row < this.dgvItem.Rows.Count; row++)
            {
                DataGridViewRow r = this.dgvItem.Rows[row];
                for (int i = 0; i < r.Cells.Count; i++)
                {
                    DataGridViewCell cell = r.Cells[i];
                    if (cell.Selected)
                    {
                        Product item = (Product)r.Tag;

                        // 登録済みかどうかチェック
                        if (addItems.ContainsItem(item))
                        {
                            // With exactly one row selected the user is asked whether to add a
                            // duplicate anyway; with several selected, duplicates are skipped and
                            // counted.
                            if (selNum == 1)
                            {
                                DialogResult r2 = MessageBox.Show("選択された商品は登録済みですが追加しますか？", "楽天Watcher", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                                if (r2 == DialogResult.Yes)
                                {
                                    items.Add(item);
                                }
                            }
                            else
                            {
                                addNum++;
                            }
                        }
                        else
                        {
                            items.Add(item);
                        }

                        break;
                    }
                }
            }

            // 監視対象登録処理
            if (items.Count > 0)
            {
                // MainForm.AddItems takes an array, so the list is copied into one.
                Product[] arItems = new Product[items.Count];
                for (int i = 0; i < arItems.Length; i++)
                {
                    arItems[i] = items[i];
                }

                this.mainForm.AddItems(arItems);

                // No message is shown when every selected item was added, or when a single item
                // was added; the summary appears only when some were skipped.
                if (items.Count > 1 && addNum == 0)
                {
                    return;
                }

                if (addNum > 0)
                {
                    MessageBox.Show(items.Count.ToString("N0") + "件の商品を登録しました。\n" + addNum.ToString("N0") + "件の商品は登録済みです。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else if (addNum > 0)
            {
                // Nothing was added and all selected items were already registered.
                MessageBox.Show("選択された商品は登録済みです。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void txtKeyword_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container releases the components created with it, then the base form
            // disposes its controls.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナにより生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SearchForm));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.tmrSearch = new Timer(this.components);
            this.imlGenre = new ImageList(this.components);
            this.statusStrip1 = new StatusStrip();
            this.stsLblWebStatus = new ToolStripStatusLabel();
            this.stsProgress = new ToolStripProgressBar();
            this.stsLblSelect = new ToolStripStatusLabel();
            this.imlRowHeight = new ImageList(this.components);
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.columnHeader5 = new ColumnHeader();
            this.columnHeader6 = new ColumnHeader();
            this.columnHeader7 = new ColumnHeader();
            this.columnHeader8 = new ColumnHeader();
            this.splitContainer1 = new SplitContainer();
            this.grpGenre = new GroupBox();
            this.trvGenre = new TreeView();
            this.grpSearch = new GroupBox();
            this.chkField = new CheckBox();
            this.splPrice = new SplitContainer();
            this.lblMinPrice = new Label();
            this.txtMinPrice = new TextBox();
            this.lblMaxPrice = new Label();
            this.txtMaxPrice = new TextBox();
            this.btnSearch = new Button();
            this.cmbSort = new ComboBox();
            this.lblSort = new Label();
            this.lblPrice = new Label();
            this.lblNGKeyword = new Label();
            this.txtNGKeyword = new TextBox();
            this.lblKeyword = new Label();
            this.txtKeyword = new TextBox();
            this.cmbOrFlag = new ComboBox();
            this.splitContainer2 = new SplitContainer();
            this.panel1 = new Panel();
            this.tlbItem = new ToolStrip();
            this.lblCount = new ToolStripLabel();
            this.lnkAdd = new ToolStripLabel();
            this.dgvItem = new DataGridView();
            this.Column1 = new DataGridViewImageColumn();
            this.Column2 = new DataGridViewLinkColumn();
            this.Column3 = new DataGridViewTextBoxColumn();
            this.Column4 = new DataGridViewLinkColumn();
            this.Column5 = new DataGridViewTextBoxColumn();
            this.Column6 = new DataGridViewTextBoxColumn();
            this.Column7 = new DataGridViewTextBoxColumn();
            this.Column8 = new DataGridViewTextBoxColumn();
            this.Column9 = new DataGridViewTextBoxColumn();
            this.Column10 = new DataGridViewTextBoxColumn();
            this.wbrItemInfo = new WebBrowser();
            this.mnuContext = new ContextMenuStrip(this.components);
            this.mnuHeader0 = new ToolStripMenuItem();
            this.mnuHeader1 = new ToolStripMenuItem();
            this.mnuHeader2 = new ToolStripMenuItem();
            this.mnuHeader3 = new ToolStripMenuItem();
            this.mnuHeader4 = new ToolStripMenuItem();
            this.mnuHeader5 = new ToolStripMenuItem();
            this.mnuHeader6 = new ToolStripMenuItem();
            this.mnuHeader7 = new ToolStripMenuItem();
            this.mnuHeader8 = new ToolStripMenuItem();
            this.mnuHeader9 = new ToolStripMenuItem();
            this.statusStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.grpGenre.SuspendLayout();
            this.grpSearch.SuspendLayout();
            this.splPrice.Panel1.SuspendLayout();
            this.splPrice.Panel2.SuspendLayout();
            this.splPrice.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tlbItem.SuspendLayout();
            ((ISupportInitialize)this.dgvItem).BeginInit();
            this.mnuContext.SuspendLayout();
            this.SuspendLayout();
            this.tmrSearch.Enabled = true;
            this.tmrSearch.Interval = 160;
            this.tmrSearch.Tick += new EventHandler(this.tmrSearch_Tick);
            // ImageListStreamer は Mono で作れないので、同じキーの画像を 1 枚ずつ読む
            this.imlGenre.TransparentColor = System.Drawing.Color.Transparent;
            this.imlGenre.Images.Add("arrow_normal_up_r.ico", ((Image)(resources.GetObject("arrow_normal_up_r.ico"))));
            this.imlGenre.Images.Add("arrow_normal_right_r.ico", ((Image)(resources.GetObject("arrow_normal_right_r.ico"))));
            this.imlGenre.Images.Add("arrow_normal_right_w.ico", ((Image)(resources.GetObject("arrow_normal_right_w.ico"))));
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.stsLblWebStatus,
            this.stsProgress,
            this.stsLblSelect});
            this.statusStrip1.Location = new Point(0, 435);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(693, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            this.stsLblWebStatus.AutoSize = false;
            this.stsLblWebStatus.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.stsLblWebStatus.Name = "stsLblWebStatus";
            this.stsLblWebStatus.Size = new Size(487, 17);
            this.stsLblWebStatus.Spring = true;
            this.stsLblWebStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stsProgress.Name = "stsProgress";
            this.stsProgress.Size = new Size(100, 16);
            this.stsProgress.Step = 1;
            this.stsProgress.Style = ProgressBarStyle.Continuous;
            this.stsLblSelect.AutoSize = false;
            this.stsLblSelect.BorderSides = ToolStripStatusLabelBorderSides.Left;
            this.stsLblSelect.BorderStyle = Border3DStyle.Etched;
            this.stsLblSelect.Name = "stsLblSelect";
            this.stsLblSelect.Size = new Size(89, 17);
            this.stsLblSelect.Text = "選択商品=9,999";
            this.imlRowHeight.ColorDepth = ColorDepth.Depth8Bit;
            this.imlRowHeight.ImageSize = new Size(1, 64);
            this.imlRowHeight.TransparentColor = System.Drawing.Color.Transparent;
            this.columnHeader1.Text = "写真";
            this.columnHeader2.Text = "商品名";
            this.columnHeader3.Text = "ショップ名";
            this.columnHeader4.Text = "";
            this.columnHeader5.Text = "写真";
            this.columnHeader6.Text = "商品名";
            this.columnHeader7.Text = "価格";
            this.columnHeader8.Text = "ショップ名";
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.grpGenre);
            this.splitContainer1.Panel1.Controls.Add(this.grpSearch);
            this.splitContainer1.Panel1MinSize = 160;
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new Size(693, 435);
            this.splitContainer1.SplitterDistance = 160;
            this.splitContainer1.TabIndex = 5;
            this.grpGenre.Controls.Add(this.trvGenre);
            this.grpGenre.Dock = DockStyle.Fill;
            this.grpGenre.Location = new Point(0, 256);
            this.grpGenre.Name = "grpGenre";
            this.grpGenre.Size = new Size(160, 179);
            this.grpGenre.TabIndex = 6;
            this.grpGenre.TabStop = false;
            this.grpGenre.Text = "ジャンルで絞込み";
            this.trvGenre.Dock = DockStyle.Fill;
            this.trvGenre.Indent = 14;
            this.trvGenre.Location = new Point(3, 15);
            this.trvGenre.Name = "trvGenre";
            this.trvGenre.ShowLines = false;
            this.trvGenre.ShowPlusMinus = false;
            this.trvGenre.ShowRootLines = false;
            this.trvGenre.Size = new Size(154, 161);
            this.trvGenre.StateImageList = this.imlGenre;
            this.trvGenre.TabIndex = 4;
            this.trvGenre.BeforeCollapse += new TreeViewCancelEventHandler(this.trvGenre_BeforeCollapse);
            this.trvGenre.KeyPress += new KeyPressEventHandler(this.trvGenre_KeyPress);
            this.trvGenre.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.trvGenre_NodeMouseClick);
            this.grpSearch.Controls.Add(this.chkField);
            this.grpSearch.Controls.Add(this.splPrice);
            this.grpSearch.Controls.Add(this.btnSearch);
            this.grpSearch.Controls.Add(this.cmbSort);
            this.grpSearch.Controls.Add(this.lblSort);
            this.grpSearch.Controls.Add(this.lblPrice);
            this.grpSearch.Controls.Add(this.lblNGKeyword);
            this.grpSearch.Controls.Add(this.txtNGKeyword);
            this.grpSearch.Controls.Add(this.lblKeyword);
            this.grpSearch.Controls.Add(this.txtKeyword);
            this.grpSearch.Controls.Add(this.cmbOrFlag);
            this.grpSearch.Dock = DockStyle.Top;
            this.grpSearch.Location = new Point(0, 0);
            this.grpSearch.Name = "grpSearch";
            this.grpSearch.Size = new Size(160, 256);
            this.grpSearch.TabIndex = 2;
            this.grpSearch.TabStop = false;
            this.grpSearch.Text = "検索条件";
            this.chkField.AutoSize = true;
            this.chkField.Location = new Point(6, 81);
            this.chkField.Name = "chkField";
            this.chkField.Size = new Size(148, 16);
            this.chkField.TabIndex = 2;
            this.chkField.Tag = "検索対象を限定する。（同じ検索キーワードでも少ない検索結果が得られる）";
            this.chkField.Text = "商品名、商品番号で探す";
            this.chkField.UseVisualStyleBackColor = true;
            this.chkField.MouseLeave += new EventHandler(this.control_MouseLeave);
            this.chkField.MouseEnter += new EventHandler(this.control_MouseEnter);
            this.splPrice.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.splPrice.IsSplitterFixed = true;
            this.splPrice.Location = new Point(3, 151);
            this.splPrice.Name = "splPrice";
            this.splPrice.Panel1.Controls.Add(this.lblMinPrice);
            this.splPrice.Panel1.Controls.Add(this.txtMinPrice);
            this.splPrice.Panel2.Controls.Add(this.lblMaxPrice);
            this.splPrice.Panel2.Controls.Add(this.txtMaxPrice);
            this.splPrice.Size = new Size(151, 29);
            this.splPrice.SplitterDistance = 81;
            this.splPrice.SplitterWidth = 2;
            this.splPrice.TabIndex = 4;
            this.lblMinPrice.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lblMinPrice.AutoSize = true;
            this.lblMinPrice.Location = new Point(46, 8);
            this.lblMinPrice.Name = "lblMinPrice";
            this.lblMinPrice.Size = new Size(33, 12);
            this.lblMinPrice.TabIndex = 12;
            this.lblMinPrice.Text = "円 ～";
            this.txtMinPrice.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right))));
            this.txtMinPrice.Location = new Point(3, 5);
            this.txtMinPrice.Name = "txtMinPrice";
            this.txtMinPrice.Size = new Size(38, 19);
            this.txtMinPrice.TabIndex = 3;
            this.txtMinPrice.TextAlign = HorizontalAlignment.Right;
            this.txtMinPrice.KeyPress += new KeyPressEventHandler(this.txtCondition_KeyPress);
            this.lblMaxPrice.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lblMaxPrice.AutoSize = true;
            this.lblMaxPrice.Location = new Point(48, 8);
            this.lblMaxPrice.Name = "lblMaxPrice";
            this.lblMaxPrice.Size = new Size(17, 12);
            this.lblMaxPrice.TabIndex = 13;
            this.lblMaxPrice.Text = "円";
            this.txtMaxPrice.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right))));
            this.txtMaxPrice.Location = new Point(3, 5);
            this.txtMaxPrice.Name = "txtMaxPrice";
            this.txtMaxPrice.Size = new Size(42, 19);
            this.txtMaxPrice.TabIndex = 4;
            this.txtMaxPrice.TextAlign = HorizontalAlignment.Right;
            this.txtMaxPrice.KeyPress += new KeyPressEventHandler(this.txtCondition_KeyPress);
            this.btnSearch.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right))));
            this.btnSearch.Location = new Point(41, 224);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new Size(69, 22);
            this.btnSearch.TabIndex = 6;
            this.btnSearch.Tag = "指定された条件で商品を検索する。";
            this.btnSearch.Text = "商品検索";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.MouseLeave += new EventHandler(this.control_MouseLeave);
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            this.btnSearch.MouseEnter += new EventHandler(this.control_MouseEnter);
            this.cmbSort.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right))));
            this.cmbSort.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSort.FormattingEnabled = true;
            this.cmbSort.Items.AddRange(new object[] {
            "標準ソート順",
            "レビュー件数が多い",
            "価格が安い",
            "価格が高い",
            "新着順"});
            this.cmbSort.Location = new Point(6, 198);
            this.cmbSort.Name = "cmbSort";
            this.cmbSort.Size = new Size(142, 20);
            this.cmbSort.TabIndex = 5;
            this.lblSort.AutoSize = true;
            this.lblSort.Font = new Font("MS UI Gothic", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.lblSort.Location = new Point(6, 183);
            this.lblSort.Name = "lblSort";
            this.lblSort.Size = new Size(42, 12);
            this.lblSort.TabIndex = 10;
            this.lblSort.Text = "並び順";
            this.lblPrice.AutoSize = true;
            this.lblPrice.Font = new Font("MS UI Gothic", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.lblPrice.Location = new Point(6, 136);
            this.lblPrice.Name = "lblPrice";
            this.lblPrice.Size = new Size(31, 12);
            this.lblPrice.TabIndex = 5;
            this.lblPrice.Text = "価格";
            this.lblNGKeyword.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lblNGKeyword.AutoSize = true;
            this.lblNGKeyword.Location = new Point(116, 106);
            this.lblNGKeyword.Name = "lblNGKeyword";
            this.lblNGKeyword.Size = new Size(32, 12);
            this.lblNGKeyword.TabIndex = 4;
            this.lblNGKeyword.Text = "を除く";
            this.txtNGKeyword.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right))));
            this.txtNGKeyword.Location = new Point(6, 103);
            this.txtNGKeyword.Name = "txtNGKeyword";
            this.txtNGKeyword.Size = new Size(104, 19);
            this.txtNGKeyword.TabIndex = 3;
            this.txtNGKeyword.Tag = "記入されたキーワードを含む商品を除いた結果を表示する。";
            this.txtNGKeyword.MouseLeave += new EventHandler(this.control_MouseLeave);
            this.txtNGKeyword.KeyPress += new KeyPressEventHandler(this.txtCondition_KeyPress);
            this.txtNGKeyword.MouseEnter += new EventHandler(this.control_MouseEnter);
            this.lblKeyword.AutoSize = true;
            this.lblKeyword.Font = new Font("MS UI Gothic", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.lblKeyword.Location = new Point(3, 15);
            this.lblKeyword.Name = "lblKeyword";
            this.lblKeyword.Size = new Size(84, 12);
            this.lblKeyword.TabIndex = 0;
            this.lblKeyword.Text = "検索キーワード";
            this.txtKeyword.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right))));
            this.txtKeyword.Location = new Point(6, 30);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new Size(142, 19);
            this.txtKeyword.TabIndex = 0;
            this.txtKeyword.Tag = "商品を検索するキーワード。スペースで区切って複数指定可。";
            this.txtKeyword.TextChanged += new EventHandler(this.txtKeyword_TextChanged);
            this.txtKeyword.MouseLeave += new EventHandler(this.control_MouseLeave);
            this.txtKeyword.KeyPress += new KeyPressEventHandler(this.txtCondition_KeyPress);
            this.txtKeyword.MouseEnter += new EventHandler(this.control_MouseEnter);
            this.cmbOrFlag.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cmbOrFlag.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbOrFlag.FormattingEnabled = true;
            this.cmbOrFlag.Items.AddRange(new object[] {
            "をすべて含む",
            "のいずれかを含む"});
            this.cmbOrFlag.Location = new Point(28, 55);
            this.cmbOrFlag.Name = "cmbOrFlag";
            this.cmbOrFlag.Size = new Size(120, 20);
            this.cmbOrFlag.TabIndex = 1;
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Location = new Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.panel1);
            this.splitContainer2.Panel1.Controls.Add(this.dgvItem);
            this.splitContainer2.Panel1MinSize = 120;
            this.splitContainer2.Panel2.Controls.Add(this.wbrItemInfo);
            this.splitContainer2.Panel2MinSize = 120;
            this.splitContainer2.Size = new Size(529, 435);
            this.splitContainer2.SplitterDistance = 274;
            this.splitContainer2.TabIndex = 0;
            this.panel1.Controls.Add(this.tlbItem);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(274, 28);
            this.panel1.TabIndex = 2;
            this.tlbItem.GripStyle = ToolStripGripStyle.Hidden;
            this.tlbItem.Items.AddRange(new ToolStripItem[] {
            this.lblCount,
            this.lnkAdd});
            this.tlbItem.Location = new Point(0, 0);
            this.tlbItem.Name = "tlbItem";
            this.tlbItem.RenderMode = ToolStripRenderMode.System;
            this.tlbItem.Size = new Size(274, 25);
            this.tlbItem.TabIndex = 2;
            this.tlbItem.Text = "toolStrip1";
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new Size(43, 22);
            this.lblCount.Text = "0/0 件";
            this.lnkAdd.Alignment = ToolStripItemAlignment.Right;
            this.lnkAdd.IsLink = true;
            this.lnkAdd.Name = "lnkAdd";
            this.lnkAdd.Size = new Size(68, 22);
            this.lnkAdd.Tag = "選択された商品を監視対象に追加する。";
            this.lnkAdd.Text = "商品を追加";
            this.lnkAdd.MouseEnter += new EventHandler(this.control_MouseEnter);
            this.lnkAdd.MouseLeave += new EventHandler(this.control_MouseLeave);
            this.lnkAdd.Click += new EventHandler(this.lnkAdd_Click);
            this.dgvItem.AllowUserToAddRows = false;
            this.dgvItem.AllowUserToDeleteRows = false;
            this.dgvItem.AllowUserToOrderColumns = true;
            dataGridViewCellStyle1.BackColor = SystemColors.Info;
            this.dgvItem.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvItem.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.dgvItem.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvItem.Columns.AddRange(new DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3,
            this.Column4,
            this.Column5,
            this.Column6,
            this.Column7,
            this.Column8,
            this.Column9,
            this.Column10});
            this.dgvItem.Location = new Point(3, 28);
            this.dgvItem.Name = "dgvItem";
            this.dgvItem.ReadOnly = true;
            this.dgvItem.RowHeadersVisible = false;
            this.dgvItem.RowTemplate.Height = 21;
            this.dgvItem.Size = new Size(271, 407);
            this.dgvItem.TabIndex = 0;
            this.dgvItem.SortCompare += new DataGridViewSortCompareEventHandler(this.dgvItem_SortCompare);
            this.dgvItem.CellMouseLeave += new DataGridViewCellEventHandler(this.dgvItem_CellMouseLeave);
            this.dgvItem.CellStateChanged += new DataGridViewCellStateChangedEventHandler(this.dgvItem_CellStateChanged);
            this.dgvItem.CellMouseEnter += new DataGridViewCellEventHandler(this.dgvItem_CellMouseEnter);
            this.dgvItem.CellPainting += new DataGridViewCellPaintingEventHandler(this.dgvItem_CellPainting);
            this.dgvItem.CellClick += new DataGridViewCellEventHandler(this.dgvItem_CellClick);
            this.dgvItem.RowStateChanged += new DataGridViewRowStateChangedEventHandler(this.dgvItem_RowStateChanged);
            this.dgvItem.CellContentClick += new DataGridViewCellEventHandler(this.dgvItem_CellContentClick);
            this.Column1.HeaderText = "写真";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Resizable = DataGridViewTriState.False;
            this.Column1.Width = 66;
            this.Column2.HeaderText = "商品名";
            this.Column2.MinimumWidth = 80;
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.SortMode = DataGridViewColumnSortMode.Automatic;
            this.Column2.TrackVisitedState = false;
            this.Column3.HeaderText = "価格";
            this.Column3.MinimumWidth = 60;
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column4.HeaderText = "ショップ名";
            this.Column4.MinimumWidth = 80;
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.SortMode = DataGridViewColumnSortMode.Automatic;
            this.Column4.TrackVisitedState = false;
            this.Column5.HeaderText = "消費税";
            this.Column5.MinimumWidth = 30;
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            this.Column5.Visible = false;
            this.Column5.Width = 72;
            this.Column6.HeaderText = "送料";
            this.Column6.MinimumWidth = 30;
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            this.Column6.Visible = false;
            this.Column6.Width = 72;
            this.Column7.HeaderText = "カード";
            this.Column7.MinimumWidth = 30;
            this.Column7.Name = "Column7";
            this.Column7.ReadOnly = true;
            this.Column7.Visible = false;
            this.Column7.Width = 72;
            this.Column8.HeaderText = "販売状態";
            this.Column8.MinimumWidth = 50;
            this.Column8.Name = "Column8";
            this.Column8.ReadOnly = true;
            this.Column8.Visible = false;
            this.Column8.Width = 80;
            this.Column9.HeaderText = "レビュー数";
            this.Column9.MinimumWidth = 60;
            this.Column9.Name = "Column9";
            this.Column9.ReadOnly = true;
            this.Column9.Visible = false;
            this.Column9.Width = 80;
            this.Column10.HeaderText = "レビュー平均";
            this.Column10.MinimumWidth = 60;
            this.Column10.Name = "Column10";
            this.Column10.ReadOnly = true;
            this.Column10.Visible = false;
            this.Column10.Width = 80;
            this.wbrItemInfo.AllowNavigation = false;
            this.wbrItemInfo.AllowWebBrowserDrop = false;
            this.wbrItemInfo.Dock = DockStyle.Fill;
            this.wbrItemInfo.Location = new Point(0, 0);
            this.wbrItemInfo.MinimumSize = new Size(20, 20);
            this.wbrItemInfo.Name = "wbrItemInfo";
            this.wbrItemInfo.Size = new Size(251, 435);
            this.wbrItemInfo.TabIndex = 0;
            this.mnuContext.Items.AddRange(new ToolStripItem[] {
            this.mnuHeader0,
            this.mnuHeader1,
            this.mnuHeader2,
            this.mnuHeader3,
            this.mnuHeader4,
            this.mnuHeader5,
            this.mnuHeader6,
            this.mnuHeader7,
            this.mnuHeader8,
            this.mnuHeader9});
            this.mnuContext.Name = "mnuContext";
            this.mnuContext.RenderMode = ToolStripRenderMode.System;
            this.mnuContext.Size = new Size(149, 224);
            this.mnuHeader0.Checked = true;
            this.mnuHeader0.CheckState = CheckState.Checked;
            this.mnuHeader0.Name = "mnuHeader0";
            this.mnuHeader0.Size = new Size(148, 22);
            this.mnuHeader0.Tag = "0";
            this.mnuHeader0.Text = "写真";
            this.mnuHeader0.Click += new EventHandler(this.mnuHeader_Click);
            this.mnuHeader1.Checked = true;
            this.mnuHeader1.CheckState = CheckState.Checked;
            this.mnuHeader1.Enabled = false;
            this.mnuHeader1.Name = "mnuHeader1";
            this.mnuHeader1.Size = new Size(148, 22);
            this.mnuHeader1.Tag = "1";
            this.mnuHeader1.Text = "商品名";
            this.mnuHeader1.Click += new EventHandler(this.mnuHeader_Click);
            this.mnuHeader2.Checked = true;
            this.mnuHeader2.CheckState = CheckState.Checked;
            this.mnuHeader2.Name = "mnuHeader2";
            this.mnuHeader2.Size = new Size(148, 22);
            this.mnuHeader2.Tag = "2";
            this.mnuHeader2.Text = "価格";
            this.mnuHeader2.Click += new EventHandler(this.mnuHeader_Click);
            this.mnuHeader3.Checked = true;
            this.mnuHeader3.CheckState = CheckState.Checked;
            this.mnuHeader3.Name = "mnuHeader3";
            this.mnuHeader3.Size = new Size(148, 22);
            this.mnuHeader3.Tag = "3";
            this.mnuHeader3.Text = "ショップ名";
            this.mnuHeader3.Click += new EventHandler(this.mnuHeader_Click);
            this.mnuHeader4.Name = "mnuHeader4";
            this.mnuHeader4.Size = new Size(148, 22);
            this.mnuHeader4.Tag = "4";
            this.mnuHeader4.Text = "消費税";
            this.mnuHeader4.Click += new EventHandler(this.mnuHeader_Click);
            this.mnuHeader5.Name = "mnuHeader5";
            this.mnuHeader5.Size = new Size(148, 22);
            this.mnuHeader5.Tag = "5";
            this.mnuHeader5.Text = "送料";
            this.mnuHeader5.Click += new EventHandler(this.mnuHeader_Click);
            this.mnuHeader6.Name = "mnuHeader6";
            this.mnuHeader6.Size = new Size(148, 22);
            this.mnuHeader6.Tag = "6";
            this.mnuHeader6.Text = "カード";
            this.mnuHeader6.Click += new EventHandler(this.mnuHeader_Click);
            this.mnuHeader7.Name = "mmnuHeader7";
            this.mnuHeader7.Size = new Size(148, 22);
            this.mnuHeader7.Tag = "7";
            this.mnuHeader7.Text = "販売状態";
            this.mnuHeader7.Click += new EventHandler(this.mnuHeader_Click);
            this.mnuHeader8.Name = "mmnuHeader8";
            this.mnuHeader8.Size = new Size(148, 22);
            this.mnuHeader8.Tag = "8";
            this.mnuHeader8.Text = "レビュー数";
            this.mnuHeader8.Click += new EventHandler(this.mnuHeader_Click);
            this.mnuHeader9.Name = "mnuHeader9";
            this.mnuHeader9.Size = new Size(148, 22);
            this.mnuHeader9.Tag = "9";
            this.mnuHeader9.Text = "レビュー平均";
            this.mnuHeader9.Click += new EventHandler(this.mnuHeader_Click);
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(693, 457);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(360, 300);
            this.Name = "frmSearch";
            this.ShowInTaskbar = false;
            this.Text = "検索して商品を追加";
            this.Load += new EventHandler(this.SearchForm_Load);
            this.FormClosing += new FormClosingEventHandler(this.SearchForm_FormClosing);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.grpGenre.ResumeLayout(false);
            this.grpSearch.ResumeLayout(false);
            this.grpSearch.PerformLayout();
            this.splPrice.Panel1.ResumeLayout(false);
            this.splPrice.Panel1.PerformLayout();
            this.splPrice.Panel2.ResumeLayout(false);
            this.splPrice.Panel2.PerformLayout();
            this.splPrice.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tlbItem.ResumeLayout(false);
            this.tlbItem.PerformLayout();
            ((ISupportInitialize)(this.dgvItem)).EndInit();
            this.mnuContext.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
