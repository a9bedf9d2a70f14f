/*
 * Main window of a watcher for shop items. A tree of groups and items mirrors Core.Document, a
 * grid lists the items of the current group, and a list shows log entries. A 501 ms timer does
 * most of the deferred work: it rebuilds the grid when flagged, opens an add-item dialog queued by
 * a drop, flushes queued logs and sorts the tree. It then picks due items and lends each one a
 * ShopWatcher from a small pool so it can check, order or add to basket. Event handlers mostly set
 * flags (needResetList, needSortWatchTree, droppedNode) for the tick to act on, and IsLoading
 * holds grid rebuilds back during startup. Tree nodes reach the model through Tag keys and the
 * Name prefixes "root", "group_" and "item_"; grid rows reach it through a Tag holding the item's
 * UniqueKey.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace RakutenWatcher
{
	/// <summary>
	/// メインウィンドウです。
	/// </summary>
	public class MainForm : Form
	{
		#region 定数

		/// <summary>TreeNode.Name のショートハンド</summary>
		private const string NAME_GROUP = "group_";
		/// <summary>TreeNode.Name のショートハンド</summary>
		private const string NAME_ITEM = "item_";
		/// <summary>TreeNode.Name のショートハンド</summary>
		private const string NAME_ROOT = "root";

		#endregion

		#region メンバ

		#region UI
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuStrip mnuMain;
		private System.Windows.Forms.ToolStrip tlbMain;
		private System.Windows.Forms.SplitContainer splMainContainer;
		private System.Windows.Forms.TreeView trvMainTree;
		private System.Windows.Forms.ImageList iglTreeImage;
		private System.Windows.Forms.ContextMenuStrip mnuTreeContext;
		private System.Windows.Forms.ToolStripMenuItem mnuTreeExpand;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem mnuTreeNew;
		private System.Windows.Forms.ToolStripMenuItem mnuTreeNewGroup;
		private System.Windows.Forms.ToolStripMenuItem mnuTreeNewItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem mnuTreeDelete;
		private System.Windows.Forms.ToolStripMenuItem mnuTreeName;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem mnuTreeProperty;
		private System.Windows.Forms.StatusStrip stsStatus;
		private System.Windows.Forms.ImageList iglLargeImage;
		private System.Windows.Forms.ToolStripMenuItem mnuFile;
		private System.Windows.Forms.ToolStripMenuItem mnuFileNew;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem mnuFileDelete;
		private System.Windows.Forms.ToolStripMenuItem mnuFileName;
		private System.Windows.Forms.ToolStripMenuItem mnuFileProperty;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
		private System.Windows.Forms.ToolStripMenuItem mnuFileClose;
		private System.Windows.Forms.ToolStripMenuItem mnuHelp;
		private System.Windows.Forms.ToolStripMenuItem mnuHelpAbout;
		private System.Windows.Forms.Timer tmrTimer;
		private System.Windows.Forms.ToolStripMenuItem mnuFileNewGroup;
		private System.Windows.Forms.ToolStripMenuItem mnuFileNewItem;
		private System.Windows.Forms.ToolStripStatusLabel stsLabelTime;
		private System.Windows.Forms.SplitContainer splRightContainer;
		private System.Windows.Forms.ToolStrip tlbInfo;
		private System.Windows.Forms.ToolStripLabel tlbInfoLabelTitle;
		private System.Windows.Forms.ToolStripButton tlbInfoClose;
		private System.Windows.Forms.ColumnHeader colInfoType;
		private System.Windows.Forms.ColumnHeader colInfoDate;
		private System.Windows.Forms.ToolStripMenuItem mnuView;
		private System.Windows.Forms.ToolStripMenuItem mnuViewInfoBar;
		private System.Windows.Forms.ToolStripMenuItem mnuViewStatusBar;
		private System.Windows.Forms.ToolStrip tlbItem;
		private System.Windows.Forms.ToolStripLabel tlbItemLabelTitle;
		private System.Windows.Forms.ToolStripLabel tlbLabelGroup;
		private System.Windows.Forms.ToolStripLabel tlbLabelProperty;
		private System.Windows.Forms.ImageList iglItemImage;
		private System.Windows.Forms.ColumnHeader colCntMessage;
		private System.Windows.Forms.ToolStripStatusLabel stsLabelProgress;
		private System.Windows.Forms.ColumnHeader colInfoTime;
		/// <summary>
		/// Public, unlike the other controls; FlushLogs inserts rows here and the debug Delete key
		/// removes them.
		/// </summary>
		public System.Windows.Forms.ListView infoList;
		private System.Windows.Forms.ToolStripProgressBar stsProgressBar;
		private System.Windows.Forms.ContextMenuStrip mnuListContext;
		private System.Windows.Forms.ToolStripMenuItem mnuListReload;
		private System.Windows.Forms.ToolStripMenuItem mnuListOrder;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
		private System.Windows.Forms.ToolStripMenuItem mnuListDelete;
		private System.Windows.Forms.ToolStripMenuItem mnuListProperty;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
		private System.Windows.Forms.ToolStripButton tlbSearchButtonSearch;
		private System.Windows.Forms.ToolStripTextBox tlbSearchTextSearch;
		private System.Windows.Forms.DataGridView dgvMainList;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
		private System.Windows.Forms.ToolStripMenuItem mnuListBasket;
		#endregion

		#region 列名

		/// <summary>
		/// Grid code addresses cells by position, so the order of these columns in Columns.AddRange
		/// fixes the indices used elsewhere: 0 watch, 1 status, 2 last access, 3 item link, 4 shop,
		/// 5 speed, 6 action, 7 mail, 8 units, 9 to 11 sale, stock and period labels, 12 operation
		/// button.
		/// </summary>
		private System.Windows.Forms.DataGridViewCheckBoxColumn colChkWatch;
		private System.Windows.Forms.DataGridViewTextBoxColumn colLblRunStatus;
		private System.Windows.Forms.DataGridViewTextBoxColumn colLblLastAccess;
		private System.Windows.Forms.DataGridViewLinkColumn colLnkItemName;
		private System.Windows.Forms.DataGridViewLinkColumn colLnkShopName;
		private System.Windows.Forms.DataGridViewComboBoxColumn colLstWatchSpeed;
		private System.Windows.Forms.DataGridViewComboBoxColumn colLstAction;
		private System.Windows.Forms.DataGridViewCheckBoxColumn colChkSendMail;
		private System.Windows.Forms.DataGridViewTextBoxColumn colTxtUnits;
		private System.Windows.Forms.DataGridViewTextBoxColumn colLblHanbai;
		private System.Windows.Forms.DataGridViewTextBoxColumn colLblZaiko;
		private System.Windows.Forms.DataGridViewTextBoxColumn colLblTimeSale;
		private System.Windows.Forms.DataGridViewButtonColumn colBtnOperation;

		#endregion

		#region メニュー

		private System.Windows.Forms.ToolStripMenuItem mnuHelpHelp;
		private System.Windows.Forms.ToolStripMenuItem mnuToolOption;
		private System.Windows.Forms.ToolStripMenuItem mnuHelpBrowser;
		private System.Windows.Forms.ToolStripMenuItem mnuTool;

		#endregion

		/// <summary>現在表示している一覧が格納されるグループ</summary>
		private Group currentGroup = null;
		/// <summary>ロード中かどうか</summary>
		private bool execed = false;
		/// <summary>監視商品一覧の再表示が必要かどうか</summary>
		private bool needResetList = false;
		/// <summary>ロード開始時に監視商品一覧の再表示が必要かどうか</summary>
		private bool needReSortList = false;
		/// <summary>監視商品ツリーの並べ替えが必要かどうか</summary>
		private bool needSortWatchTree = false;
		/// <summary>新規作成時にドラッグエンドロップされたノード</summary>
		private System.Windows.Forms.TreeNode droppedNode = null;
		/// <summary>新規作成時にドラッグエンドロップされたURL</summary>
		private string droppedUrl = null;
		/// <summary>
		/// Each dialog form is created once in FormMain_Load and reused for every showing;
		/// FormMain_Closed releases the settings, add-item and operation forms.
		/// </summary>
		private OptionsForm settingForm;
		private AddItemForm itemForm;
		private SearchForm searchForm;
		private OperationSettingsForm operationForm;
		/// <summary>作成済みスレッドバッファ</summary>
		private List<ShopWatcher> pool;
		/// <summary>
		/// Every lookup of groups and items goes through core.Document.Root, by the keys kept in
		/// node and row Tags.
		/// </summary>
		private AppConfig core = AppConfig.GetInstance();
		/// <summary>
		/// Queue of log entries waiting to be shown: EnqueueLog fills it and FlushLogs drains it on
		/// each timer tick, and both take a lock on this list.
		/// </summary>
		private List<Log> logs = new List<Log>();

		#endregion

		/// <summary>
		/// 指定したオブジェクトを解放します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; it owns the context menus, image lists
			// and timer that were created with this.components.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// Note: 以下のプロシージャは Windows フォーム デザイナで必要です。
		// Windows フォーム デザイナを使用して変更できます。
		// コード エディタを使って変更しないでください。
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("ルート");
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.mnuTreeContext = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuTreeExpand = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuTreeNew = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuTreeNewGroup = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuTreeNewItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuTreeDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuTreeName = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuTreeProperty = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain = new System.Windows.Forms.MenuStrip();
			this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileNew = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileNewGroup = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileNewItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuFileDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileName = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileProperty = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuFileClose = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewInfoBar = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewStatusBar = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuTool = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuToolOption = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelpHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelpBrowser = new System.Windows.Forms.ToolStripMenuItem();
			this.tlbMain = new System.Windows.Forms.ToolStrip();
			this.splMainContainer = new System.Windows.Forms.SplitContainer();
			this.trvMainTree = new System.Windows.Forms.TreeView();
			this.iglTreeImage = new System.Windows.Forms.ImageList(this.components);
			this.splRightContainer = new System.Windows.Forms.SplitContainer();
			this.dgvMainList = new System.Windows.Forms.DataGridView();
			this.colChkWatch = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.colLblRunStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colLblLastAccess = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colLnkItemName = new System.Windows.Forms.DataGridViewLinkColumn();
			this.colLnkShopName = new System.Windows.Forms.DataGridViewLinkColumn();
			this.colLstWatchSpeed = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.colLstAction = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.colChkSendMail = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.colTxtUnits = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colLblHanbai = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colLblZaiko = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colLblTimeSale = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colBtnOperation = new System.Windows.Forms.DataGridViewButtonColumn();
			this.tlbItem = new System.Windows.Forms.ToolStrip();
			this.tlbItemLabelTitle = new System.Windows.Forms.ToolStripLabel();
			this.tlbLabelGroup = new System.Windows.Forms.ToolStripLabel();
			this.tlbLabelProperty = new System.Windows.Forms.ToolStripLabel();
			this.tlbSearchButtonSearch = new System.Windows.Forms.ToolStripButton();
			this.tlbSearchTextSearch = new System.Windows.Forms.ToolStripTextBox();
			this.infoList = new System.Windows.Forms.ListView();
			this.colInfoType = new System.Windows.Forms.ColumnHeader();
			this.colInfoDate = new System.Windows.Forms.ColumnHeader();
			this.colInfoTime = new System.Windows.Forms.ColumnHeader();
			this.colCntMessage = new System.Windows.Forms.ColumnHeader();
			this.iglItemImage = new System.Windows.Forms.ImageList(this.components);
			this.tlbInfo = new System.Windows.Forms.ToolStrip();
			this.tlbInfoLabelTitle = new System.Windows.Forms.ToolStripLabel();
			this.tlbInfoClose = new System.Windows.Forms.ToolStripButton();
			this.mnuListContext = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuListReload = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuListBasket = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuListOrder = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuListDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuListProperty = new System.Windows.Forms.ToolStripMenuItem();
			this.iglLargeImage = new System.Windows.Forms.ImageList(this.components);
			this.stsStatus = new System.Windows.Forms.StatusStrip();
			this.stsLabelTime = new System.Windows.Forms.ToolStripStatusLabel();
			this.stsLabelProgress = new System.Windows.Forms.ToolStripStatusLabel();
			this.stsProgressBar = new System.Windows.Forms.ToolStripProgressBar();
			this.tmrTimer = new System.Windows.Forms.Timer(this.components);
			this.mnuTreeContext.SuspendLayout();
			this.mnuMain.SuspendLayout();
			this.splMainContainer.Panel1.SuspendLayout();
			this.splMainContainer.Panel2.SuspendLayout();
			this.splMainContainer.SuspendLayout();
			this.splRightContainer.Panel1.SuspendLayout();
			this.splRightContainer.Panel2.SuspendLayout();
			this.splRightContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvMainList)).BeginInit();
			this.tlbItem.SuspendLayout();
			this.tlbInfo.SuspendLayout();
			this.mnuListContext.SuspendLayout();
			this.stsStatus.SuspendLayout();
			this.SuspendLayout();
			// 
			// mnuTreeContext
			// 
			this.mnuTreeContext.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuTreeExpand,
            this.toolStripMenuItem3,
            this.mnuTreeNew,
            this.toolStripMenuItem1,
            this.mnuTreeDelete,
            this.mnuTreeName,
            this.toolStripMenuItem2,
            this.mnuTreeProperty});
			this.mnuTreeContext.Name = "mnuTreeContext";
			this.mnuTreeContext.Size = new System.Drawing.Size(167, 132);
			this.mnuTreeContext.Opening += new System.ComponentModel.CancelEventHandler(this.mnuTreeContext_Opening);
			// 
			// mnuTreeExpand
			// 
			this.mnuTreeExpand.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.mnuTreeExpand.Name = "mnuTreeExpand";
			this.mnuTreeExpand.Size = new System.Drawing.Size(166, 22);
			this.mnuTreeExpand.Text = "展開(&A)";
			this.mnuTreeExpand.Click += new System.EventHandler(this.mnuTreeExpand_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(163, 6);
			// 
			// mnuTreeNew
			// 
			this.mnuTreeNew.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuTreeNewGroup,
            this.mnuTreeNewItem});
			this.mnuTreeNew.Name = "mnuTreeNew";
			this.mnuTreeNew.Size = new System.Drawing.Size(166, 22);
			this.mnuTreeNew.Text = "新規作成(&W)";
			// 
			// mnuTreeNewGroup
			// 
			this.mnuTreeNewGroup.Image = ((System.Drawing.Image)(resources.GetObject("mnuTreeNewGroup.Image")));
			this.mnuTreeNewGroup.Name = "mnuTreeNewGroup";
			this.mnuTreeNewGroup.Size = new System.Drawing.Size(143, 22);
			this.mnuTreeNewGroup.Text = "グループ(&G)";
			this.mnuTreeNewGroup.Click += new System.EventHandler(this.mnuTreeNewGroup_Click);
			// 
			// mnuTreeNewItem
			// 
			this.mnuTreeNewItem.Image = ((System.Drawing.Image)(resources.GetObject("mnuTreeNewItem.Image")));
			this.mnuTreeNewItem.Name = "mnuTreeNewItem";
			this.mnuTreeNewItem.Size = new System.Drawing.Size(143, 22);
			this.mnuTreeNewItem.Text = "商品(&I)...";
			this.mnuTreeNewItem.Click += new System.EventHandler(this.mnuTreeNewItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(163, 6);
			// 
			// mnuTreeDelete
			// 
			this.mnuTreeDelete.Name = "mnuTreeDelete";
			this.mnuTreeDelete.Size = new System.Drawing.Size(166, 22);
			this.mnuTreeDelete.Text = "削除(&D)";
			this.mnuTreeDelete.Click += new System.EventHandler(this.mnuTreeDelete_Click);
			// 
			// mnuTreeName
			// 
			this.mnuTreeName.Name = "mnuTreeName";
			this.mnuTreeName.Size = new System.Drawing.Size(166, 22);
			this.mnuTreeName.Text = "名前の変更(&M)";
			this.mnuTreeName.Click += new System.EventHandler(this.mnuTreeName_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(163, 6);
			// 
			// mnuTreeProperty
			// 
			this.mnuTreeProperty.Name = "mnuTreeProperty";
			this.mnuTreeProperty.Size = new System.Drawing.Size(166, 22);
			this.mnuTreeProperty.Text = "プロパティ(&R)...";
			this.mnuTreeProperty.Click += new System.EventHandler(this.mnuTreeProperty_Click);
			// 
			// mnuMain
			// 
			this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuView,
            this.mnuTool,
            this.mnuHelp});
			this.mnuMain.Location = new System.Drawing.Point(0, 0);
			this.mnuMain.Name = "mnuMain";
			this.mnuMain.Size = new System.Drawing.Size(632, 26);
			this.mnuMain.TabIndex = 0;
			this.mnuMain.Text = "menuStrip1";
			// 
			// mnuFile
			// 
			this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileNew,
            this.toolStripMenuItem4,
            this.mnuFileDelete,
            this.mnuFileName,
            this.mnuFileProperty,
            this.toolStripMenuItem5,
            this.mnuFileClose});
			this.mnuFile.Name = "mnuFile";
			this.mnuFile.Size = new System.Drawing.Size(85, 22);
			this.mnuFile.Text = "ファイル(&F)";
			this.mnuFile.DropDownOpening += new System.EventHandler(this.MenuFileDropDownOpening);
			// 
			// mnuFileNew
			// 
			this.mnuFileNew.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileNewGroup,
            this.mnuFileNewItem});
			this.mnuFileNew.Name = "mnuFileNew";
			this.mnuFileNew.Size = new System.Drawing.Size(166, 22);
			this.mnuFileNew.Text = "新規作成(&W)";
			// 
			// mnuFileNewGroup
			// 
			this.mnuFileNewGroup.Image = ((System.Drawing.Image)(resources.GetObject("mnuFileNewGroup.Image")));
			this.mnuFileNewGroup.Name = "mnuFileNewGroup";
			this.mnuFileNewGroup.Size = new System.Drawing.Size(143, 22);
			this.mnuFileNewGroup.Text = "グループ(&G)";
			this.mnuFileNewGroup.Click += new System.EventHandler(this.mnuFileNewGroup_Click);
			// 
			// mnuFileNewItem
			// 
			this.mnuFileNewItem.Image = ((System.Drawing.Image)(resources.GetObject("mnuFileNewItem.Image")));
			this.mnuFileNewItem.Name = "mnuFileNewItem";
			this.mnuFileNewItem.Size = new System.Drawing.Size(143, 22);
			this.mnuFileNewItem.Text = "商品(&I)...";
			this.mnuFileNewItem.Click += new System.EventHandler(this.mnuFileNewItem_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(163, 6);
			// 
			// mnuFileDelete
			// 
			this.mnuFileDelete.Name = "mnuFileDelete";
			this.mnuFileDelete.Size = new System.Drawing.Size(166, 22);
			this.mnuFileDelete.Text = "削除(&D)";
			this.mnuFileDelete.Click += new System.EventHandler(this.mnuFileDelete_Click);
			// 
			// mnuFileName
			// 
			this.mnuFileName.Name = "mnuFileName";
			this.mnuFileName.Size = new System.Drawing.Size(166, 22);
			this.mnuFileName.Text = "名前の変更(&M)";
			this.mnuFileName.Click += new System.EventHandler(this.mnuFileName_Click);
			// 
			// mnuFileProperty
			// 
			this.mnuFileProperty.Name = "mnuFileProperty";
			this.mnuFileProperty.Size = new System.Drawing.Size(166, 22);
			this.mnuFileProperty.Text = "プロパティ(&R)...";
			this.mnuFileProperty.Click += new System.EventHandler(this.mnuTreeProperty_Click);
			// 
			// toolStripMenuItem5
			// 
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Size = new System.Drawing.Size(163, 6);
			// 
			// mnuFileClose
			// 
			this.mnuFileClose.Name = "mnuFileClose";
			this.mnuFileClose.Size = new System.Drawing.Size(166, 22);
			this.mnuFileClose.Text = "閉じる(&C)";
			this.mnuFileClose.Click += new System.EventHandler(this.mnuFileClose_Click);
			// 
			// mnuView
			// 
			this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuViewInfoBar,
            this.mnuViewStatusBar});
			this.mnuView.Name = "mnuView";
			this.mnuView.Size = new System.Drawing.Size(62, 22);
			this.mnuView.Text = "表示(&V)";
			// 
			// mnuViewInfoBar
			// 
			this.mnuViewInfoBar.Name = "mnuViewInfoBar";
			this.mnuViewInfoBar.Size = new System.Drawing.Size(178, 22);
			this.mnuViewInfoBar.Text = "実行結果(&I)";
			this.mnuViewInfoBar.Click += new System.EventHandler(this.MenuViewInfoBarClick);
			// 
			// mnuViewStatusBar
			// 
			this.mnuViewStatusBar.Name = "mnuViewStatusBar";
			this.mnuViewStatusBar.Size = new System.Drawing.Size(178, 22);
			this.mnuViewStatusBar.Text = "ステータスバー(&S)";
			this.mnuViewStatusBar.Click += new System.EventHandler(this.MenuViewStatusBarClick);
			// 
			// mnuTool
			// 
			this.mnuTool.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuToolOption});
			this.mnuTool.Name = "mnuTool";
			this.mnuTool.Size = new System.Drawing.Size(74, 22);
			this.mnuTool.Text = "ツール(&T)";
			// 
			// mnuToolOption
			// 
			this.mnuToolOption.Name = "mnuToolOption";
			this.mnuToolOption.Size = new System.Drawing.Size(167, 22);
			this.mnuToolOption.Text = "オプション(&O)...";
			this.mnuToolOption.Click += new System.EventHandler(this.mnuToolOption_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHelpHelp,
            this.toolStripMenuItem7,
            this.mnuHelpAbout,
            this.mnuHelpBrowser});
			this.mnuHelp.Name = "mnuHelp";
			this.mnuHelp.ShortcutKeys = System.Windows.Forms.Keys.F1;
			this.mnuHelp.Size = new System.Drawing.Size(75, 22);
			this.mnuHelp.Text = "ヘルプ(&H)";
			this.mnuHelp.DropDownOpening += new System.EventHandler(this.mnuHelp_DropDownOpening);
			// 
			// mnuHelpHelp
			// 
			this.mnuHelpHelp.Name = "mnuHelpHelp";
			this.mnuHelpHelp.ShortcutKeys = System.Windows.Forms.Keys.F1;
			this.mnuHelpHelp.Size = new System.Drawing.Size(190, 22);
			this.mnuHelpHelp.Text = "ヘルプ(&H)";
			this.mnuHelpHelp.Click += new System.EventHandler(this.MenuHelpHelpClick);
			// 
			// toolStripMenuItem7
			// 
			this.toolStripMenuItem7.Name = "toolStripMenuItem7";
			this.toolStripMenuItem7.Size = new System.Drawing.Size(187, 6);
			// 
			// mnuHelpAbout
			// 
			this.mnuHelpAbout.Name = "mnuHelpAbout";
			this.mnuHelpAbout.Size = new System.Drawing.Size(190, 22);
			this.mnuHelpAbout.Text = "バージョン情報(&A)...";
			this.mnuHelpAbout.Click += new System.EventHandler(this.MenuHelpAboutClick);
			// 
			// mnuHelpBrowser
			// 
			this.mnuHelpBrowser.Name = "browserToolStripMenuItem";
			this.mnuHelpBrowser.Size = new System.Drawing.Size(190, 22);
			this.mnuHelpBrowser.Text = "Browser...";
			this.mnuHelpBrowser.Visible = false;
			this.mnuHelpBrowser.Click += new System.EventHandler(this.mnuHelpBrowser_Click);
			// 
			// tlbMain
			// 
			this.tlbMain.Location = new System.Drawing.Point(0, 0);
			this.tlbMain.Name = "tlbMain";
			this.tlbMain.Size = new System.Drawing.Size(632, 25);
			this.tlbMain.TabIndex = 1;
			this.tlbMain.Text = "toolStrip1";
			this.tlbMain.Visible = false;
			// 
			// splMainContainer
			// 
			this.splMainContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.splMainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splMainContainer.Location = new System.Drawing.Point(0, 26);
			this.splMainContainer.Name = "splMainContainer";
			// 
			// splMainContainer.Panel1
			// 
			this.splMainContainer.Panel1.Controls.Add(this.trvMainTree);
			this.splMainContainer.Panel1MinSize = 100;
			// 
			// splMainContainer.Panel2
			// 
			this.splMainContainer.Panel2.Controls.Add(this.splRightContainer);
			this.splMainContainer.Panel2MinSize = 100;
			this.splMainContainer.Size = new System.Drawing.Size(632, 353);
			this.splMainContainer.SplitterDistance = 167;
			this.splMainContainer.TabIndex = 3;
			// 
			// trvMainTree
			// 
			this.trvMainTree.AllowDrop = true;
			this.trvMainTree.CheckBoxes = true;
			this.trvMainTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trvMainTree.ImageKey = "item";
			this.trvMainTree.ImageList = this.iglTreeImage;
			this.trvMainTree.LabelEdit = true;
			this.trvMainTree.Location = new System.Drawing.Point(0, 0);
			this.trvMainTree.Name = "trvMainTree";
			treeNode3.Checked = true;
			treeNode3.ContextMenuStrip = this.mnuTreeContext;
			treeNode3.ImageKey = "root";
			treeNode3.Name = "root";
			treeNode3.SelectedImageKey = "root";
			treeNode3.StateImageKey = "(なし)";
			treeNode3.Text = "ルート";
			this.trvMainTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode3});
			this.trvMainTree.SelectedImageIndex = 3;
			this.trvMainTree.ShowRootLines = false;
			this.trvMainTree.Size = new System.Drawing.Size(163, 349);
			this.trvMainTree.TabIndex = 0;
			this.trvMainTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.trvMainTree_AfterCheck);
			this.trvMainTree.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.trvMainTree_AfterCollapse);
			this.trvMainTree.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.trvMainTree_AfterLabelEdit);
			this.trvMainTree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.trvMainTree_BeforeCollapse);
			this.trvMainTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.trvMainTree_DragDrop);
			this.trvMainTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvMainTree_AfterSelect);
			this.trvMainTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.trvMainTree_DragEnter);
			this.trvMainTree.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.trvMainTree_BeforeLabelEdit);
			this.trvMainTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.trvMainTree_ItemDrag);
			this.trvMainTree.DragOver += new System.Windows.Forms.DragEventHandler(this.trvMainTree_DragEnter);
			// 
			// iglTreeImage
			// 
			// ImageListStreamer は Mono で作れないので、同じキーの画像を 1 枚ずつ読む
			this.iglTreeImage.TransparentColor = System.Drawing.Color.Transparent;
			this.iglTreeImage.Images.Add("root", ((System.Drawing.Image)(resources.GetObject("root"))));
			this.iglTreeImage.Images.Add("group", ((System.Drawing.Image)(resources.GetObject("group"))));
			this.iglTreeImage.Images.Add("group_open", ((System.Drawing.Image)(resources.GetObject("group_open"))));
			this.iglTreeImage.Images.Add("group_stop", ((System.Drawing.Image)(resources.GetObject("group_stop"))));
			this.iglTreeImage.Images.Add("item_stop", ((System.Drawing.Image)(resources.GetObject("item_stop"))));
			this.iglTreeImage.Images.Add("root_stop", ((System.Drawing.Image)(resources.GetObject("root_stop"))));
			this.iglTreeImage.Images.Add("item", ((System.Drawing.Image)(resources.GetObject("item"))));
			// 
			// splRightContainer
			// 
			this.splRightContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splRightContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splRightContainer.Location = new System.Drawing.Point(0, 0);
			this.splRightContainer.Name = "splRightContainer";
			this.splRightContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splRightContainer.Panel1
			// 
			this.splRightContainer.Panel1.Controls.Add(this.dgvMainList);
			this.splRightContainer.Panel1.Controls.Add(this.tlbItem);
			this.splRightContainer.Panel1MinSize = 144;
			// 
			// splRightContainer.Panel2
			// 
			this.splRightContainer.Panel2.Controls.Add(this.infoList);
			this.splRightContainer.Panel2.Controls.Add(this.tlbInfo);
			this.splRightContainer.Panel2MinSize = 90;
			this.splRightContainer.Size = new System.Drawing.Size(457, 349);
			this.splRightContainer.SplitterDistance = 239;
			this.splRightContainer.TabIndex = 2;
			// 
			// dgvMainList
			// 
			this.dgvMainList.AllowDrop = true;
			this.dgvMainList.AllowUserToAddRows = false;
			this.dgvMainList.AllowUserToDeleteRows = false;
			this.dgvMainList.AllowUserToOrderColumns = true;
			this.dgvMainList.AllowUserToResizeRows = false;
			this.dgvMainList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvMainList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colChkWatch,
            this.colLblRunStatus,
            this.colLblLastAccess,
            this.colLnkItemName,
            this.colLnkShopName,
            this.colLstWatchSpeed,
            this.colLstAction,
            this.colChkSendMail,
            this.colTxtUnits,
            this.colLblHanbai,
            this.colLblZaiko,
            this.colLblTimeSale,
            this.colBtnOperation});
			this.dgvMainList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvMainList.Location = new System.Drawing.Point(0, 25);
			this.dgvMainList.Name = "dgvMainList";
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.NullValue = null;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvMainList.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvMainList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToFirstHeader;
			this.dgvMainList.RowTemplate.Height = 21;
			this.dgvMainList.ShowEditingIcon = false;
			this.dgvMainList.ShowRowErrors = false;
			this.dgvMainList.Size = new System.Drawing.Size(455, 212);
			this.dgvMainList.TabIndex = 2;
			this.dgvMainList.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvMainList_CellValueChanged);
			this.dgvMainList.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvMainList_CellValidated);
			this.dgvMainList.CellStateChanged += new System.Windows.Forms.DataGridViewCellStateChangedEventHandler(this.dgvMainList_CellStateChanged);
			this.dgvMainList.DragEnter += new System.Windows.Forms.DragEventHandler(this.dgvMainList_DragEnter);
			this.dgvMainList.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvMainList_CurrentCellDirtyStateChanged);
			this.dgvMainList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dgvMainList_KeyPress);
			this.dgvMainList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dgvMainList_KeyUp);
			this.dgvMainList.DragDrop += new System.Windows.Forms.DragEventHandler(this.dgvMainList_DragDrop);
			this.dgvMainList.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.dgvMainList_RowStateChanged);
			this.dgvMainList.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvMainList_CellContentClick);
			// 
			// colChkWatch
			// 
			this.colChkWatch.FillWeight = 40F;
			this.colChkWatch.HeaderText = "監視";
			this.colChkWatch.MinimumWidth = 30;
			this.colChkWatch.Name = "colChkWatch";
			this.colChkWatch.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.colChkWatch.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.colChkWatch.Width = 40;
			// 
			// colLblRunStatus
			// 
			this.colLblRunStatus.FillWeight = 70F;
			this.colLblRunStatus.HeaderText = "実行状態";
			this.colLblRunStatus.MinimumWidth = 40;
			this.colLblRunStatus.Name = "colLblRunStatus";
			this.colLblRunStatus.ReadOnly = true;
			this.colLblRunStatus.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.colLblRunStatus.Width = 70;
			// 
			// colLblLastAccess
			// 
			dataGridViewCellStyle2.Format = "T";
			dataGridViewCellStyle2.NullValue = null;
			this.colLblLastAccess.DefaultCellStyle = dataGridViewCellStyle2;
			this.colLblLastAccess.FillWeight = 52F;
			this.colLblLastAccess.HeaderText = "最新アクセス";
			this.colLblLastAccess.MinimumWidth = 40;
			this.colLblLastAccess.Name = "colLblLastAccess";
			this.colLblLastAccess.ReadOnly = true;
			this.colLblLastAccess.Width = 64;
			// 
			// colLnkItemName
			// 
			this.colLnkItemName.FillWeight = 144F;
			this.colLnkItemName.HeaderText = "商品名";
			this.colLnkItemName.MinimumWidth = 40;
			this.colLnkItemName.Name = "colLnkItemName";
			this.colLnkItemName.ReadOnly = true;
			this.colLnkItemName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.colLnkItemName.TrackVisitedState = false;
			this.colLnkItemName.Width = 144;
			// 
			// colLnkShopName
			// 
			this.colLnkShopName.FillWeight = 72F;
			this.colLnkShopName.HeaderText = "ショップ名";
			this.colLnkShopName.MinimumWidth = 32;
			this.colLnkShopName.Name = "colLnkShopName";
			this.colLnkShopName.ReadOnly = true;
			this.colLnkShopName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.colLnkShopName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.colLnkShopName.TrackVisitedState = false;
			this.colLnkShopName.Width = 72;
			// 
			// colLstWatchSpeed
			// 
			this.colLstWatchSpeed.FillWeight = 77F;
			this.colLstWatchSpeed.HeaderText = "速度";
			this.colLstWatchSpeed.MinimumWidth = 32;
			this.colLstWatchSpeed.Name = "colLstWatchSpeed";
			this.colLstWatchSpeed.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.colLstWatchSpeed.Width = 77;
			// 
			// colLstAction
			// 
			this.colLstAction.FillWeight = 124F;
			this.colLstAction.HeaderText = "動作";
			this.colLstAction.MinimumWidth = 40;
			this.colLstAction.Name = "ｃolLstAction";
			this.colLstAction.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.colLstAction.Width = 124;
			// 
			// colChkSendMail
			// 
			this.colChkSendMail.FillWeight = 40F;
			this.colChkSendMail.HeaderText = "通知メール";
			this.colChkSendMail.MinimumWidth = 32;
			this.colChkSendMail.Name = "colChkSendMail";
			this.colChkSendMail.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.colChkSendMail.Width = 40;
			// 
			// colTxtUnits
			// 
			this.colTxtUnits.FillWeight = 40F;
			this.colTxtUnits.HeaderText = "個数";
			this.colTxtUnits.MinimumWidth = 20;
			this.colTxtUnits.Name = "colTxtUnits";
			this.colTxtUnits.Width = 40;
			// 
			// colLblHanbai
			// 
			this.colLblHanbai.FillWeight = 63F;
			this.colLblHanbai.HeaderText = "販売状態";
			this.colLblHanbai.MinimumWidth = 20;
			this.colLblHanbai.Name = "colLblHanbai";
			this.colLblHanbai.ReadOnly = true;
			this.colLblHanbai.Width = 63;
			// 
			// colLblZaiko
			// 
			this.colLblZaiko.FillWeight = 80F;
			this.colLblZaiko.HeaderText = "在庫状態";
			this.colLblZaiko.MinimumWidth = 20;
			this.colLblZaiko.Name = "colLblZaiko";
			this.colLblZaiko.ReadOnly = true;
			this.colLblZaiko.Width = 80;
			// 
			// colLblTimeSale
			// 
			this.colLblTimeSale.FillWeight = 80F;
			this.colLblTimeSale.HeaderText = "販売期間";
			this.colLblTimeSale.MinimumWidth = 20;
			this.colLblTimeSale.Name = "colLblTimeSale";
			this.colLblTimeSale.ReadOnly = true;
			this.colLblTimeSale.Width = 80;
			// 
			// colBtnOperation
			// 
			this.colBtnOperation.FillWeight = 32F;
			this.colBtnOperation.HeaderText = "1";
			this.colBtnOperation.MinimumWidth = 32;
			this.colBtnOperation.Name = "colBtnOperation";
			this.colBtnOperation.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.colBtnOperation.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.colBtnOperation.Visible = false;
			this.colBtnOperation.Width = 32;
			// 
			// tlbItem
			// 
			this.tlbItem.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tlbItem.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tlbItemLabelTitle,
            this.tlbLabelGroup,
            this.tlbLabelProperty,
            this.tlbSearchButtonSearch,
            this.tlbSearchTextSearch});
			this.tlbItem.Location = new System.Drawing.Point(0, 0);
			this.tlbItem.Name = "tlbItem";
			this.tlbItem.Size = new System.Drawing.Size(455, 25);
			this.tlbItem.TabIndex = 1;
			this.tlbItem.Text = "toolStrip1";
			// 
			// tlbItemLabelTitle
			// 
			this.tlbItemLabelTitle.Name = "toolStripLabel1";
			this.tlbItemLabelTitle.Size = new System.Drawing.Size(65, 22);
			this.tlbItemLabelTitle.Text = "商品一覧 [";
			// 
			// tlbLabelGroup
			// 
			this.tlbLabelGroup.Name = "tlbLabelGroup";
			this.tlbLabelGroup.Size = new System.Drawing.Size(44, 22);
			this.tlbLabelGroup.Text = "ルート";
			// 
			// tlbLabelProperty
			// 
			this.tlbLabelProperty.Name = "toolStripLabel3";
			this.tlbLabelProperty.Size = new System.Drawing.Size(13, 22);
			this.tlbLabelProperty.Text = "]";
			// 
			// tlbSearchButtonSearch
			// 
			this.tlbSearchButtonSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tlbSearchButtonSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tlbSearchButtonSearch.Image = ((System.Drawing.Image)(resources.GetObject("btnSearch.Image")));
			this.tlbSearchButtonSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tlbSearchButtonSearch.Name = "btnSearch";
			this.tlbSearchButtonSearch.Size = new System.Drawing.Size(23, 22);
			this.tlbSearchButtonSearch.Text = "検索";
			this.tlbSearchButtonSearch.Click += new System.EventHandler(this.tlbSearchButtonSearch_Click);
			// 
			// tlbSearchTextSearch
			// 
			this.tlbSearchTextSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tlbSearchTextSearch.Name = "txtSearchKeyword";
			this.tlbSearchTextSearch.Size = new System.Drawing.Size(160, 25);
			this.tlbSearchTextSearch.ToolTipText = "キーワードで検索";
			this.tlbSearchTextSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tlbSearchTextSearch_KeyPress);
			// 
			// infoList
			// 
			this.infoList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.infoList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colInfoType,
            this.colInfoDate,
            this.colInfoTime,
            this.colCntMessage});
			this.infoList.FullRowSelect = true;
			this.infoList.GridLines = true;
			this.infoList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.infoList.Location = new System.Drawing.Point(-1, 25);
			this.infoList.Name = "lsvInfoList";
			this.infoList.Size = new System.Drawing.Size(457, 82);
			this.infoList.SmallImageList = this.iglItemImage;
			this.infoList.TabIndex = 1;
			this.infoList.UseCompatibleStateImageBehavior = false;
			this.infoList.View = System.Windows.Forms.View.Details;
			this.infoList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lsvInfoList_KeyPress);
			this.infoList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lsvInfoList_KeyUp);
			// 
			// colInfoType
			// 
			this.colInfoType.Text = "種類";
			this.colInfoType.Width = 51;
			// 
			// colInfoDate
			// 
			this.colInfoDate.Text = "日付";
			this.colInfoDate.Width = 72;
			// 
			// colInfoTime
			// 
			this.colInfoTime.Text = "時刻";
			this.colInfoTime.Width = 52;
			// 
			// colCntMessage
			// 
			this.colCntMessage.Text = "内容";
			this.colCntMessage.Width = 253;
			// 
			// iglItemImage
			// 
			this.iglItemImage.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.iglItemImage.ImageSize = new System.Drawing.Size(16, 16);
			this.iglItemImage.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// tlbInfo
			// 
			this.tlbInfo.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tlbInfo.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tlbInfoLabelTitle,
            this.tlbInfoClose});
			this.tlbInfo.Location = new System.Drawing.Point(0, 0);
			this.tlbInfo.Name = "tlbInfo";
			this.tlbInfo.Size = new System.Drawing.Size(455, 25);
			this.tlbInfo.TabIndex = 0;
			this.tlbInfo.Text = "toolStrip2";
			// 
			// tlbInfoLabelTitle
			// 
			this.tlbInfoLabelTitle.Name = "tlbInfoLabelTitle";
			this.tlbInfoLabelTitle.Size = new System.Drawing.Size(56, 22);
			this.tlbInfoLabelTitle.Text = "実行結果";
			// 
			// tlbInfoClose
			// 
			this.tlbInfoClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tlbInfoClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tlbInfoClose.Image = ((System.Drawing.Image)(resources.GetObject("btnInfoClose.Image")));
			this.tlbInfoClose.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tlbInfoClose.Name = "btnInfoClose";
			this.tlbInfoClose.Size = new System.Drawing.Size(23, 22);
			this.tlbInfoClose.Text = "toolStripButton1";
			this.tlbInfoClose.ToolTipText = "閉じる";
			this.tlbInfoClose.Click += new System.EventHandler(this.tlbInfoClose_Click);
			// 
			// mnuListContext
			// 
			this.mnuListContext.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuListReload,
            this.mnuListBasket,
            this.mnuListOrder,
            this.toolStripMenuItem6,
            this.mnuListDelete,
            this.toolStripMenuItem8,
            this.mnuListProperty});
			this.mnuListContext.Name = "mnuListContext";
			this.mnuListContext.Size = new System.Drawing.Size(203, 126);
			this.mnuListContext.Opening += new System.ComponentModel.CancelEventHandler(this.mnuListContext_Opening);
			// 
			// mnuListReload
			// 
			this.mnuListReload.Image = ((System.Drawing.Image)(resources.GetObject("mnuListReload.Image")));
			this.mnuListReload.Name = "mnuListReload";
			this.mnuListReload.Size = new System.Drawing.Size(202, 22);
			this.mnuListReload.Text = "今すぐ確認(&R)";
			this.mnuListReload.Click += new System.EventHandler(this.mnuListReload_Click);
			// 
			// mnuListBasket
			// 
			this.mnuListBasket.Name = "mnuListBasket";
			this.mnuListBasket.Size = new System.Drawing.Size(202, 22);
			this.mnuListBasket.Text = "買い物かごに入れる(&B)";
			this.mnuListBasket.Click += new System.EventHandler(this.mnuListBasket_Click);
			// 
			// mnuListOrder
			// 
			this.mnuListOrder.Name = "mnuListOrder";
			this.mnuListOrder.Size = new System.Drawing.Size(202, 22);
			this.mnuListOrder.Text = "自動注文(&O)";
			this.mnuListOrder.Click += new System.EventHandler(this.mnuListOrder_Click);
			// 
			// toolStripMenuItem6
			// 
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			this.toolStripMenuItem6.Size = new System.Drawing.Size(199, 6);
			// 
			// mnuListDelete
			// 
			this.mnuListDelete.Name = "mnuListDelete";
			this.mnuListDelete.Size = new System.Drawing.Size(202, 22);
			this.mnuListDelete.Text = "削除(&D)";
			this.mnuListDelete.Click += new System.EventHandler(this.mnuListDelete_Click);
			// 
			// toolStripMenuItem8
			// 
			this.toolStripMenuItem8.Name = "toolStripMenuItem8";
			this.toolStripMenuItem8.Size = new System.Drawing.Size(199, 6);
			// 
			// mnuListProperty
			// 
			this.mnuListProperty.Name = "mnuListProperty";
			this.mnuListProperty.Size = new System.Drawing.Size(202, 22);
			this.mnuListProperty.Text = "プロパティ(&R)...";
			this.mnuListProperty.Click += new System.EventHandler(this.mnuListProperty_Click);
			// 
			// iglLargeImage
			// 
			this.iglLargeImage.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.iglLargeImage.ImageSize = new System.Drawing.Size(1, 24);
			this.iglLargeImage.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// stsStatus
			// 
			this.stsStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stsLabelTime,
            this.stsLabelProgress,
            this.stsProgressBar});
			this.stsStatus.Location = new System.Drawing.Point(0, 379);
			this.stsStatus.Name = "stsStatus";
			this.stsStatus.ShowItemToolTips = true;
			this.stsStatus.Size = new System.Drawing.Size(632, 27);
			this.stsStatus.TabIndex = 2;
			// 
			// stsLabelTime
			// 
			this.stsLabelTime.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.stsLabelTime.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.stsLabelTime.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.stsLabelTime.Name = "stsLabelTime";
			this.stsLabelTime.Size = new System.Drawing.Size(16, 22);
			this.stsLabelTime.Text = " ";
			// 
			// stsLabelProgress
			// 
			this.stsLabelProgress.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.stsLabelProgress.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.stsLabelProgress.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.stsLabelProgress.Name = "stsLabelProgress";
			this.stsLabelProgress.Size = new System.Drawing.Size(16, 22);
			this.stsLabelProgress.Text = " ";
			this.stsLabelProgress.ToolTipText = "確認中/監視中（確認中＋待機中）/全商品";
			// 
			// stsProgressBar
			// 
			this.stsProgressBar.Name = "stsProgressBar";
			this.stsProgressBar.Size = new System.Drawing.Size(100, 21);
			// 
			// tmrTimer
			// 
			this.tmrTimer.Interval = 501;
			this.tmrTimer.Tick += new System.EventHandler(this.tmrTimer_Tick);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(632, 406);
			this.Controls.Add(this.splMainContainer);
			this.Controls.Add(this.stsStatus);
			this.Controls.Add(this.mnuMain);
			this.Controls.Add(this.tlbMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormMain";
			this.Text = "楽天Watcher";
			this.Deactivate += new System.EventHandler(this.FormMain_Deactivate);
			this.Load += new System.EventHandler(this.FormMain_Load);
			this.Shown += new System.EventHandler(this.FormMain_Shown);
			this.Activated += new System.EventHandler(this.FormMain_Activated);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_Closed);
			this.Leave += new System.EventHandler(this.FormMain_Leave);
			this.mnuTreeContext.ResumeLayout(false);
			this.mnuMain.ResumeLayout(false);
			this.mnuMain.PerformLayout();
			this.splMainContainer.Panel1.ResumeLayout(false);
			this.splMainContainer.Panel2.ResumeLayout(false);
			this.splMainContainer.ResumeLayout(false);
			this.splRightContainer.Panel1.ResumeLayout(false);
			this.splRightContainer.Panel1.PerformLayout();
			this.splRightContainer.Panel2.ResumeLayout(false);
			this.splRightContainer.Panel2.PerformLayout();
			this.splRightContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvMainList)).EndInit();
			this.tlbItem.ResumeLayout(false);
			this.tlbItem.PerformLayout();
			this.tlbInfo.ResumeLayout(false);
			this.tlbInfo.PerformLayout();
			this.mnuListContext.ResumeLayout(false);
			this.stsStatus.ResumeLayout(false);
			this.stsStatus.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public MainForm()
		{
			// The controls must exist before the node sorter and the extra mouse handler below are
			// attached to them.
			this.InitializeComponent();
			Core.Initialize();
			// NodeNameComparer decides sibling order whenever trvMainTree.Sort runs, which the
			// timer tick does after needSortWatchTree is set.
			trvMainTree.TreeViewNodeSorter = new NodeNameComparer();
			// Mono never shows a cell's ContextMenuStrip, so a right click on a row selects it and opens the menu here.
			dgvMainList.CellMouseClick += delegate (object sender, DataGridViewCellMouseEventArgs e) { if (e.Button == MouseButtons.Right && e.RowIndex >= 0) { dgvMainList.CurrentCell = dgvMainList[Math.Max(e.ColumnIndex, 0), e.RowIndex]; mnuListContext.Show(Cursor.Position); } };
		}

		#region プロパティ

		/// <summary>
		/// アプリケーション設定を取得します。
		/// </summary>
		public AppConfig Core {
			get {
				return core;
			}
		}

		/// <summary>
		/// ロード中かどうかを取得または設定します。
		/// </summary>
		public bool IsLoading {
			get {
				return execed;
			}
			set {
				// tmp keeps the old value, so the block below runs only on a change from false to
				// true; setting false, or setting true twice, only stores the value.
				bool tmp = execed;
				execed = value;
				
				if (value && !tmp) {
					if (needResetList) {
						needResetList = false;
						ReSort();
					}
					if (needReSortList) {
						needReSortList = false;
						ReSortForTree();
					}
				}
			}
		}

		/// <summary>
		/// グループを取得または設定します。
		/// </summary>
		private Group CurrentGroup {
			get {
				return currentGroup;
			}
			set {
				// This is a reference comparison: assigning the same group object again does
				// nothing, so selecting another node of the same group does not rebuild the grid.
				if (!Object.ReferenceEquals(currentGroup, value)) {
					currentGroup = value;
					// The value must not be null. Its name appears between the "商品一覧 [" and "]"
					// labels of the grid's toolbar, and the grid rebuild runs on the next tick.
					tlbLabelGroup.Text = currentGroup.Name;
					// 監視商品一覧を作る
					ReSortForTree();
				}
			}
		}

		/// <summary>
		/// ツリー上で一番近いノードを取得します。
		/// </summary>
		private TreeNode BackTreeNode {
			// mnuTreeContext.Location is the screen point where the menu last opened, so the node
			// under the right click is found; menu commands read this again when they run.
			get {
				// Turns the context menu's screen position into tree-view client coordinates.
				TreeNode node = trvMainTree.GetNodeAt(trvMainTree.PointToClient(mnuTreeContext.Location));
				// 見つからないときは選択中のノード
				if (node == null) {
					node = trvMainTree.SelectedNode;
				}
				return node;
			}
		}

		#endregion

		#region 監視商品統制

		/// <summary>
		/// 検索ボタンの押下状態を解除します。
		/// </summary>
		public void ResetSearchButton() {
			tlbSearchButtonSearch.Checked = false;
		}

		/// <summary>
		/// 商品の情報に変更があったときの反映処理
		/// </summary>
		private void NotifyItem(Item item) {
			// A row exists only while the item's group is the one on display, so items of other
			// groups skip the grid update.
			System.Windows.Forms.DataGridViewRow row = GetItemRow(item.UniqueKey);
			if (row != null) {
				SetDataGridViewItem(row, item);
			}

			// The group node's check box and the item node's label are re-synced from the model.
			// Each is written only when it differs, because setting Checked raises AfterCheck,
			// which writes back to the model and redraws images and grid check boxes.
			Group g = Core.Document.Root.FindGroup(item.GroupKey);
			TreeNode node = GetTreeNode(trvMainTree.Nodes[0], item.GroupKey);
			TreeNode n = GetTreeNode(node, item.UniqueKey);
			if (node.Checked != g.Watched) {
				node.Checked = g.Watched;
			}

			// Item nodes are labelled "item name：shop name", the same format that TreeReset and
			// CreateItem use.
			string tmpStr = item.ItemName + "：" + item.ShopName;
			if (n.Text != tmpStr) {
				n.Text = item.ItemName + "：" + item.ShopName;
			}
		}

		/// <summary>
		/// 連結用の空白文字列を取得します。
		/// </summary>
		private string GetSpace(int num) {
			// Builds num spaces by repeated concatenation; for example 3 gives three spaces, and
			// zero or a negative count gives none.
			string s = "";
			for (int i = 0; i < num; i++) {
				s += " ";
			}
			return s;
		}

		/// <summary>
		/// ノードがルートかどうか
		/// </summary>
		private bool IsRootNode(TreeNode node) {
			// The kind of a node is read from TreeNode.Name: exactly "root" for the root, and a
			// prefix of "group_" or "item_" for the others, as set when the nodes are built.
			return (node.Name.Equals(NAME_ROOT));
		}

		/// <summary>
		/// ノードがグループかどうか
		/// </summary>
		private bool IsGroupNode(TreeNode node) {
			// This is a prefix test, so a group named "A" has the Name "group_A" and matches,
			// whatever the rest of the name is.
			return (node.Name.IndexOf(NAME_GROUP) == 0);
		}

		/// <summary>
		/// ノードが商品かどうか
		/// </summary>
		private bool IsItemNode(TreeNode node) {
			return (node.Name.IndexOf(NAME_ITEM) == 0);
		}
		/// <summary>
		/// 商品が監視対象かどうか
		/// </summary>
		private bool IsExeced(Item item) {
			// An item is active only when its own Watched flag is set and every group on the path
			// up to the root is watched as well.
			return item.Watched && IsExeced(Core.Document.Root.FindGroup(item.GroupKey));
		}

		/// <summary>
		/// グループが監視対象かどうか
		/// </summary>
		private bool IsExeced(Group group) {
			// Walks up through ParentKey. For an item in group B under the root, the result is
			// item.Watched && B.Watched && root.Watched. The first unwatched group ends the walk
			// with false; the group with no ParentKey ends it with its own flag, which is true at
			// that point.
			if (group.Watched) {
				if (group.ParentKey == null) {
					return group.Watched;
				} else {
					return IsExeced(Core.Document.Root.FindGroup(group.ParentKey));
				}
			}
			return false;
		}

		/// <summary>
		/// ツリーを再構築する
		/// </summary>
		private void TreeReset() {
			// The designer's root node is reused rather than recreated, which keeps its context
			// menu and its "root" name; its Tag becomes the root group's key, for GetTreeNode and
			// FindGroup.
			TreeNode rootNode = trvMainTree.Nodes[0];
			rootNode.Tag = Core.Document.Root.Key;
			rootNode.Checked = Core.Document.Root.Watched;
			rootNode.Text = Core.Document.Root.Name;
			// The children are assumed to be empty here: nodes are only added, never cleared
			// first.
			TreeReset(rootNode, Core.Document.Root);
		}

		/// <summary>
		/// ツリーを再構築する
		/// </summary>
		private void TreeReset(TreeNode parentNode, Group parentGroup) {
			// グループを追加
			for (int i = 0; i < parentGroup.GroupList.Length; i++) {
				// Groups are added before items, depth first, and each new node copies its
				// parent's ContextMenuStrip, so the tree menu opens on every node.
				Group childGroup = parentGroup.GroupList[i];
				TreeNode childNode = new TreeNode();
				// The "group_" prefix is what IsGroupNode checks, and Tag holds the group key that
				// FindGroup and GetTreeNode match on.
				childNode.Name = NAME_GROUP + childGroup.Name;
				childNode.Tag = childGroup.Key;
				childNode.Checked = childGroup.Watched;
				childNode.Text = childGroup.Name;
				childNode.ContextMenuStrip = parentNode.ContextMenuStrip;
				parentNode.Nodes.Add(childNode);

				TreeReset(childNode, childGroup);
			}

			// 商品を追加
			for (int i = 0; i < parentGroup.ItemList.Count; i++) {
				Item childItem = parentGroup.ItemList[i];
				TreeNode childNode = new TreeNode();
				childNode.Text = childItem.ItemName + "：" + childItem.ShopName;
				// Only the "item_" prefix is ever read back from Name; model lookups go through
				// Tag, which holds UniqueKey.
				childNode.Name = NAME_ITEM + childItem.ItemName;
				childNode.Tag = (childItem.UniqueKey);
				childNode.Checked = childItem.Watched;
				childNode.ContextMenuStrip = parentNode.ContextMenuStrip;
				parentNode.Nodes.Add(childNode);
			}
		}
		
		/// <summary>
		/// 監視商品一覧のイメージを変更する
		/// </summary>
		private void ReSort() {
			// While loading, only needResetList is set, and FormReSort later takes that flag as a
			// request to rebuild the grid. Otherwise the whole tree is redrawn from the root, with
			// exec starting as true.
			if (IsLoading) {
				needResetList = true;
			} else {
				ReSort(trvMainTree.Nodes[0], true);
			}
		}

		/// <summary>
		/// 監視商品一覧のイメージを再帰変更する
		/// </summary>
		private void ReSort(TreeNode node, bool exec) {
			// exec becomes false once any ancestor is unchecked, so a checked group or item under
			// an unchecked group still gets a stopped image. The root's image depends only on its
			// own check box.
			if (IsRootNode(node)) {
				// ルート
				if (node.Checked) {
					node.ImageKey = NAME_ROOT;
					node.SelectedImageKey = NAME_ROOT;
				} else {
					node.ImageKey = "root_stop";
					node.SelectedImageKey = "root_stop";
				}
			} else if (IsGroupNode(node)) {
				// グループ
				if (node.Checked && exec != false) {
					node.ImageKey = "group";
					node.SelectedImageKey = "group_open";
				} else {
					node.ImageKey = "group_stop";
					node.SelectedImageKey = "group_stop";
				}
				// Group and item nodes get the key of the group that contains them as their
				// tooltip.
				Group group = Core.Document.Root.FindGroup(node.Tag);
				node.ToolTipText = group.ParentKey;
			} else if (IsItemNode(node)) {
				// 商品
				if (node.Checked && exec != false) {
					node.ImageKey = "item";
					node.SelectedImageKey = "item";
				} else {
					node.ImageKey = "item_stop";
					node.SelectedImageKey = "item_stop";
				}
				Item item = Core.Document.Root.FindItem(node.Tag);
				node.ToolTipText = item.GroupKey;
			}

			// 変更
			foreach (TreeNode childNode in node.Nodes) {
				ReSort(childNode, exec && node.Checked);
			}
		}

		/// <summary>
		/// 監視商品一覧を再作成する必要がある時trueを代入する
		/// </summary>
		private void ReSortForTree() {
			// Only sets the flag, and FormReSort acts on it on the next tick, so several requests
			// within one tick cost a single rebuild.
			needResetList = true;
		}

		/// <summary>
		/// 監視商品一覧を再作成する
		/// </summary>
		private void FormReSort() {
			// Skips while loading or when no rebuild was requested; the flag is cleared before the
			// rows are rebuilt, so a request made during the rebuild is kept for the next tick.
			if (IsLoading || !needResetList) {
				return;
			}

			needResetList = false;
			// The grid is cleared and refilled from the tree rather than from the model, so the
			// rows follow the tree's current order of children.
			dgvMainList.Rows.Clear();
			// Only direct item children of the current group's node are listed; items inside
			// subgroups get no row.
			TreeNode rootNode = GetTreeNode(trvMainTree.Nodes[0], CurrentGroup.Key);
			int num = 0;
			for (int i = 0; i < rootNode.Nodes.Count; i++) {
				TreeNode node = rootNode.Nodes[i];
				if (IsItemNode(node)) {
					// num counts the listed items from 1 and is passed along as the row's running
					// number.
					num++;
					ItemMonitor item = (ItemMonitor)Core.Document.Root.FindItem(node.Tag);
					SetDataGridViewItem(item, num);
				}
			}
		}

		/// <summary>
		/// 商品の監視にチェックを付けるとチェックボックスの値が変わるので値だけ再取得する
		/// </summary>
		private void CheckDataGridViewItem() {
			// Refreshes only the watch cell (0) and the status cell (1) of every row. One tree
			// check can change the active state of many items: unchecking a group, for example,
			// stops all of its items.
			for (int i = 0; i < dgvMainList.Rows.Count; i++) {
				System.Windows.Forms.DataGridViewRow row =
					dgvMainList.Rows[i];
				System.Windows.Forms.DataGridViewCheckBoxCell chkWatch =
					(System.Windows.Forms.DataGridViewCheckBoxCell)row.Cells[0];
				System.Windows.Forms.DataGridViewTextBoxCell lblRunStatus =
					(System.Windows.Forms.DataGridViewTextBoxCell)row.Cells[1];
				ItemMonitor item = (ItemMonitor)Core.Document.Root.FindItem(row.Tag);
				chkWatch.Value = item.Watched;
				lblRunStatus.Value = item.GetStatusText(IsExeced(item));
			}
		}

		/// <summary>
		/// ノードから本体を取得します。
		/// </summary>
		private TreeNode GetTreeNode(TreeNode node, object search) {
			// A depth-first search from node that compares Tag with Equals and returns the first
			// match, or null. Group keys and item keys are both stored in Tag, so the same search
			// finds either kind.
			if (node.Tag.Equals(search)) {
				return node;
			}

			foreach (TreeNode n in node.Nodes) {
				TreeNode result = GetTreeNode(n, search);
				if (result != null) {
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// 一覧に追加
		/// </summary>
		private void SetDataGridViewItem(ItemMonitor item, int no) {
			// Row.Tag holds the item's UniqueKey; GetItemRow and every grid handler reach the
			// model item through it.
			System.Windows.Forms.DataGridViewRow row = new System.Windows.Forms.DataGridViewRow();
			row.Tag = item.UniqueKey;

			// Cells are added in column order 0 to 12, and handlers elsewhere address them by
			// those indices.
			System.Windows.Forms.DataGridViewCheckBoxCell watchCell = new System.Windows.Forms.DataGridViewCheckBoxCell();
			watchCell.Value = item.Watched;
			row.Cells.Add(watchCell);

			System.Windows.Forms.DataGridViewTextBoxCell statusCell = new System.Windows.Forms.DataGridViewTextBoxCell();
			statusCell.Value = item.GetStatusText(IsExeced(item));
			row.Cells.Add(statusCell);

			System.Windows.Forms.DataGridViewTextBoxCell lcell = new System.Windows.Forms.DataGridViewTextBoxCell();
			// The value stays a DateTime so that the column's "T" format shows only the time,
			// while the tooltip carries the full date and time.
			lcell.Value = item.LastAccess;
			lcell.ToolTipText = item.LastAccess.ToString("yyyy/MM/dd H:mm:ss");
			row.Cells.Add(lcell);

			System.Windows.Forms.DataGridViewLinkCell cell = new System.Windows.Forms.DataGridViewLinkCell();
			cell.TrackVisitedState = false;
			cell.Value = item.ItemName;
			row.Cells.Add(cell);

			System.Windows.Forms.DataGridViewCell shop;
			// With no shop URL, the shop cell is a read-only text cell instead of a link, and
			// CellContentClick also checks ShopUrl before opening anything.
			if ("".Equals(item.ShopUrl)) {
				shop = new System.Windows.Forms.DataGridViewTextBoxCell();
				shop.Value = item.ShopName;
				row.Cells.Add(shop);
				shop.ReadOnly = true;
			} else {
				System.Windows.Forms.DataGridViewLinkCell shopLink = new System.Windows.Forms.DataGridViewLinkCell();
				shopLink.TrackVisitedState = false;
				shopLink.Value = item.ShopName;
				row.Cells.Add(shopLink);
			}

			System.Windows.Forms.DataGridViewComboBoxCell selSpeed = new System.Windows.Forms.DataGridViewComboBoxCell();
			// Each combo cell gets its own copy of the labels. The label shown is picked by
			// IntervalIndex, and CellValueChanged maps a chosen label back to its index.
			selSpeed.Items.AddRange(AppConstants.IntervalLabels);
			selSpeed.Value = AppConstants.IntervalLabels[item.IntervalIndex];
			row.Cells.Add(selSpeed);

			System.Windows.Forms.DataGridViewComboBoxCell selAct = new System.Windows.Forms.DataGridViewComboBoxCell();
			selAct.Items.AddRange(AppConstants.ActionLabels);
			// The Actions value is used as an index into ActionLabels, so the enum and the labels
			// must stay in the same order.
			selAct.Value = AppConstants.ActionLabels[(int)item.Action];
			row.Cells.Add(selAct);

			System.Windows.Forms.DataGridViewCheckBoxCell mailCell = new System.Windows.Forms.DataGridViewCheckBoxCell();
			mailCell.Value = (item.SendMail);
			row.Cells.Add(mailCell);

			System.Windows.Forms.DataGridViewTextBoxCell txtUnits = new System.Windows.Forms.DataGridViewTextBoxCell();
			// At most three digits can be typed. Tag keeps the last accepted text so that
			// CellValidated can restore it after a non-positive or unparsable entry.
			txtUnits.MaxInputLength = 3;
			txtUnits.Value = item.Units.ToString();
			txtUnits.Tag = txtUnits.Value;
			txtUnits.Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			row.Cells.Add(txtUnits);

			System.Windows.Forms.DataGridViewTextBoxCell hanbai = new System.Windows.Forms.DataGridViewTextBoxCell();
			hanbai.Value = item.HanbaiStatus;
			row.Cells.Add(hanbai);

			System.Windows.Forms.DataGridViewTextBoxCell zaiko = new System.Windows.Forms.DataGridViewTextBoxCell();
			zaiko.Value = item.Rest;
			row.Cells.Add(zaiko);

			System.Windows.Forms.DataGridViewTextBoxCell time = new System.Windows.Forms.DataGridViewTextBoxCell();
			time.Value = item.TimeSale;
			row.Cells.Add(time);

			System.Windows.Forms.DataGridViewButtonCell btn = new System.Windows.Forms.DataGridViewButtonCell();
			// The operation column is hidden in the designer; a click on this button reaches
			// OpenItem through CellContentClick, column 12.
			btn.Value = "-";
			row.Cells.Add(btn);

			dgvMainList.Rows.Add(row);

			// The list menu is set on every cell after the row has been added to the grid.
			foreach (System.Windows.Forms.DataGridViewCell dgvCell in row.Cells) {
				dgvCell.ContextMenuStrip = mnuListContext;
			}
		}

		/// <summary>
		/// 一覧の行を商品の内容で更新する
		/// </summary>
		private void SetDataGridViewItem(System.Windows.Forms.DataGridViewRow row, Item item) {
			// Updates an existing row in place. The speed, action, mail and units cells are not
			// touched here; they change only through the user's own edits.
			ItemMonitor monitor = (ItemMonitor)item;
			System.Windows.Forms.DataGridViewCheckBoxCell chkWatch = (System.Windows.Forms.DataGridViewCheckBoxCell)row.Cells[0];
			// The watch cell is written only when it differs, because writing it raises
			// CellValueChanged, which writes Watched back and sets the tree node.
			if ((bool)chkWatch.Value != item.Watched) {
				chkWatch.Value = item.Watched;
			}
			row.Cells[1].Value = monitor.GetStatusText(IsExeced(item));
			row.Cells[3].Value = item.ItemName;
			row.Cells[4].Value = item.ShopName;
			row.Cells[9].Value = item.HanbaiStatus;
			row.Cells[10].Value = item.Rest;
			row.Cells[11].Value = item.TimeSale;
			row.Cells[2].Value = item.LastAccess;
			row.Cells[2].ToolTipText = item.LastAccess.ToString("yyyy/MM/dd H:mm:ss");
		}

		/// <summary>
		/// 新規グループの作成時に書かれる「新規グループ」を取得します。
		/// </summary>
		private string GetNewGroupName(TreeNode node) {
			// Picks the first name not used by a sibling group: 新規グループ, then 新規グループ(2), (3) and so
			// on. With 新規グループ and 新規グループ(2) present, num reaches 3 and 新規グループ(3) is returned.
			string name = "新規グループ";
			bool exists = true;
			int num = 0;
			while (exists) {
				num++;
				if (num >= 2) {
					name = "新規グループ(" + num.ToString() + ")";
				}
				exists = false;
				foreach (TreeNode n in node.Nodes) {
					// Only group siblings count; an item node with the same label does not block
					// the name.
					if (IsGroupNode(n) && n.Text.Equals(name)) {
						exists = true;
						break;
					}
				}
			}
			return name;
		}

		/// <summary>
		/// ツリーの並べ替えが必要な状態に変更。
		/// </summary>
		private void SetNeedSortTreeStatus() {
			// The tree is sorted on the next timer tick, so several changes within one tick cause
			// a single sort.
			needSortWatchTree = true;
		}

		/// <summary>
		/// グループまたは商品を削除する。
		/// </summary>
		private void DeleteGroup(TreeNode node) {
			// The node's parent must be a group or the root; the menus disable Delete for the
			// root, which has no parent.
			Group parentGroup = Core.Document.Root.FindGroup(node.Parent.Tag);

			if (IsGroupNode(node)) {
				// グループを削除
				Group group = parentGroup.FindGroup(node.Tag);
				// The model entry is removed from its direct parent; a removed group's subtree
				// leaves the tree together with its node.
				parentGroup.GroupList.Remove(group);
			} else {
				// 商品を削除
				Item item = parentGroup.FindItem(node.Tag);
				parentGroup.ItemList.RemoveItem(item);
			}
			
			// 表示を削除
			// The parent is selected first, so CurrentGroup never stays on a removed group (Mono
			// collapses a removed selected node, and its AfterCollapse looked the group up).
			trvMainTree.SelectedNode = node.Parent;
			node.Remove();
			// The grid is rebuilt only when the parent is the group on display, which holds when
			// an item of the shown group is deleted.
			if (parentGroup.Equals(CurrentGroup)) {
				// 一覧を再表示
				ReSortForTree();
			}
		}

		/// <summary>
		/// グループを作成する。
		/// </summary>
		private void CreateGroup(TreeNode node) {
			// node must be the root or a group node. Both menus offer New Group only on the root,
			// so groups nest one level deep.
			Group parentGroup = Core.Document.Root.FindGroup(node.Tag);

			// グループを新規作成
			Group group = new Group();
			group.Name = GetNewGroupName(node);
			// A new group starts as watched only when the AutoStart option is set.
			group.Watched = Core.Options.General.AutoStart;
			parentGroup.GroupList.Add(group);

			// 表示を作成
			var childNode = new TreeNode();
			childNode.Tag = group.Key;
			childNode.Text = group.Name;
			childNode.Name = NAME_GROUP + group.Name;
			childNode.ContextMenuStrip = node.ContextMenuStrip;
			childNode.Checked = group.Watched;
			node.Nodes.Add(childNode);

			// The parent is expanded and selected only if it was collapsed; selecting it sets
			// CurrentGroup through AfterSelect.
			if (!node.IsExpanded) {
				node.Expand();
				trvMainTree.SelectedNode = node;
			}
			// Sorting waits for the next tick, while ReSort updates the node images at once.
			this.SetNeedSortTreeStatus();
			ReSort();
		}

		/// <summary>
		/// 商品のプロパティを開く予約をする
		/// </summary>
		private void OpenItemProp(TreeNode node, string url)
		{
			// Holds one pending request. A second call before DoOpenItemProp consumes it is
			// ignored, so the first drop target and URL win.
			if (droppedNode == null)//二回呼ばれない用
			{
				droppedNode = node;
				droppedUrl = url;
			}

		}

		/// <summary>
		/// 商品の追加画面呼び出し
		/// </summary>
		private void DoOpenItemProp()
		{
			// Called from menu clicks and from every timer tick. The fields are cleared before the
			// modal dialog opens, so a tick that arrives while the dialog is shown finds nothing
			// to do.
			string url = droppedUrl;
			TreeNode node = droppedNode;
			if (droppedNode == null)
				return;

			droppedNode = null;
			droppedUrl = null;

			// InitialUrl is null for requests started from a menu and holds the dropped address
			// for drops.
			itemForm.InitialUrl = url;

			itemForm.ShowDialog(this);

			// A null SelectedItem means the dialog produced no item, and nothing is added.
			ItemMonitor item = (ItemMonitor)itemForm.SelectedItem;

			if (item == null)
				return;

			CreateItem(item, node);

			// After an item is added, the tree is flagged for sorting, its images are redrawn and
			// the grid is flagged for a rebuild.
			SetNeedSortTreeStatus();
			ReSort();
			ReSortForTree();
		}

		/// <summary> 
		/// 商品をグループに作成する。
		/// </summary> 
		/// <param name="item">作成する商品</param> 
		/// <param name="node">作成先のグループのノード</param> 
		private void CreateItem(ItemMonitor item, TreeNode node)
		{
			// The item gets this form as its Watcher, as FormMain_Load does for every loaded item.
			item.Watcher = this;

			// The item goes into the group of the node that started the request.
			Group parentGroup = Core.Document.Root.FindGroup(node.Tag);

			// Watched is reset from AutoStart here, replacing any value the caller set.
			item.Watched = Core.Options.General.AutoStart;

			parentGroup.ItemList.AddItem(item);

			TreeNode childNode = new TreeNode();
			childNode.Tag = item.UniqueKey;
			childNode.Text = item.ItemName + "：" + item.ShopName;
			// Name is the prefix plus the label text; only the prefix is read back, by IsItemNode.
			childNode.Name = NAME_ITEM + childNode.Text;
			childNode.ContextMenuStrip = node.ContextMenuStrip;
			childNode.Checked = item.Watched;
			node.Nodes.Add(childNode);

			// The target node is expanded so the new item is visible at once.
			node.Expand();
		}

		/// <summary> 
		/// 商品をまとめて作成する。
		/// </summary> 
		/// <param name="products">作成する商品</param> 
		public void AddItems(Product[] products) {

			// Each product becomes an ItemMonitor with its interval, action, mail and auto-start
			// taken from the general options and its point and quick-order settings from the
			// account options.
			for (int i = 0; i < products.Length; i++) {
				Product product = products[i];
				var ritem = new ItemMonitor(product);

				ritem.Interval = core.Options.General.Interval;
				ritem.Action = core.Options.General.Action;
				ritem.SendMail = core.Options.General.SendMail;
				ritem.Watched = core.Options.General.AutoStart;

				// The boolean option only chooses between using all points and using none.
				if (core.Options.Account.PointUse) {
					ritem.PointUseType = PointUse.All;
				} else {
					ritem.PointUseType = PointUse.None;
				}
				ritem.PointPriority = core.Options.Account.PointPriority;
				ritem.QuickOrder = core.Options.Account.QuickOrder;

				// Products always go to CurrentGroup, whatever node is selected or under the
				// cursor.
				CreateItem(ritem, GetTreeNode(trvMainTree.Nodes[0], CurrentGroup.Key));
			}

			SetNeedSortTreeStatus();
			ReSort();
			ReSortForTree();
		}

		/// <summary> 
		/// キーで一覧の行を検索する 
		/// </summary> 
		/// <param name="search">商品のキー</param> 
		private System.Windows.Forms.DataGridViewRow GetItemRow(object search) {
			// A linear scan of the rows comparing Tag with Equals; it returns null when the item's
			// group is not the one shown.
			foreach (System.Windows.Forms.DataGridViewRow row in dgvMainList.Rows)
			{
				if (row.Tag.Equals(search))
				{
					return row;
				}
			}
			return null;
		}

		/// <summary>
		/// ログを表示待ちに追加する。
		/// </summary>
		public void EnqueueLog(Log log) {
			// Locks logs so that a producer and FlushLogs never interleave. Debug entries are kept
			// only when AppConfig.IsDebug or IsDebugLog is set; entries of every other type are
			// always kept.
			lock (logs) {
				bool add;
				if (log.Type == LogTypes.Debug) {
					if (AppConfig.IsDebug || AppConfig.IsDebugLog) {
						add = true;
					} else {
						add = false;
					}
				} else {
					add = true;
				}
				if (add) {
					logs.Add(log);
				}
			}
		}

		/// <summary>
		/// 表示待ちのログを実行結果に出力する。
		/// </summary>
		public void FlushLogs() {
			lock (logs) {
				// Drains the queue oldest first and inserts each entry at the top, so the newest
				// entry ends up first in the list.
				while (logs.Count > 0) {
					Log log = logs[0];
					logs.RemoveAt(0);
					ListViewItem lvItem = new ListViewItem();
					switch (log.Type) {
						case LogTypes.Information:
							lvItem.Text = "情報";
							// These image keys match the icons that FormMain_Load adds to
							// iglItemImage; debug entries reuse the information icon.
							lvItem.ImageKey = "ICO_INFORMATION";
							break;
						case LogTypes.Warning:
							lvItem.Text = "警告";
							lvItem.ImageKey = "ICO_WARNING";
							break;
						case LogTypes.Error:
							lvItem.Text = "エラー";
							lvItem.ImageKey = "ICO_ERROR";
							break;
						case LogTypes.Debug:
							lvItem.Text = "デバッグ";
							lvItem.ImageKey = "ICO_INFORMATION";
							break;
					}
					lvItem.SubItems.Add(log.Time.ToString("yyyy/MM/dd"));
					lvItem.SubItems.Add(log.Time.ToString("H:mm:ss"));
					lvItem.SubItems.Add(log.Message);
					infoList.Items.Insert(0, lvItem);
					// Once the list holds more than Log.MAX_LOGS rows, the row at index MAX_LOGS,
					// which is the oldest, is dropped. If MAX_LOGS were 3, the fourth insertion
					// would remove the bottom row and leave three.
					if (infoList.Items.Count > Log.MAX_LOGS) {
						infoList.Items.RemoveAt(Log.MAX_LOGS);
					}
				}
			}
		}

		/// <summary>
		/// スレッドバッファから取り出す。
		/// </summary>
		private ShopWatcher GetThread() {
			// Takes the first idle ShopWatcher, or returns null when the pool is empty; every
			// caller skips its work on null.
			lock (pool) {
				if (pool.Count > 0) {
					ShopWatcher thread = pool[0];
					pool.Remove(thread);
					return thread;
				}
				return null;
			}
		}

		/// <summary>
		/// スレッドバッファに戻す。
		/// </summary>
		public void ReturnWorker(ShopWatcher thread) {
			// Hides the worker's window and ignores any exception from doing so, clears its
			// PageHandler and makes it available to GetThread again.
			lock (pool) {
				try {
					thread.window.Visible = false;
				} catch (Exception) {
				}
				thread.PageHandler = null;
				pool.Add(thread);
			}
		}

		#endregion

		#region イベント

		/// <summary>
		/// フォームのLoadイベント
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">イベント引数</param>
		private void FormMain_Load(object sender, EventArgs e) {
			// 進捗を表示しながらスプラッシュ表示。
			SplashForm sf = new SplashForm();
			// The splash bar has five steps: loading the settings, the options form, the add-item
			// form, each pooled worker, and the remaining forms.
			sf.Show(this);
			sf.Refresh();
			//５段階まであります
			sf.LoadProgress.Maximum = 5;
			//最初は０からです
			sf.LoadProgress.Value = 0;

			// IsLoading stays true while the document is loaded, the tree is built and
			// CurrentGroup is set, so that ReSort and FormReSort only set flags during this phase.
			IsLoading = true;

			// 設定をロードする
			Core.Load();
			sf.LoadProgress.Value += 1;
			sf.Refresh();

			settingForm = new OptionsForm(this, Core.Options);
			sf.LoadProgress.Value += 1;
			sf.Refresh();

			// 商品追加フォーム
			itemForm = new AddItemForm(Core, this, null);
			sf.LoadProgress.Value += 1;
			sf.Refresh();

			// スレッドプール初期化 
			pool = new List<ShopWatcher>();
			// The loop creates a single worker, so GetThread can lend out only that one.
			for (int i = 0; i < 1; i++) {
				ShopWatcher thread = new ShopWatcher();
				pool.Add(thread);
				sf.LoadProgress.Value += 1;
			}

			// 監視商品一覧をツリーにロードする
			TreeReset();

			// Rootを現在変数にセット
			CurrentGroup = Core.Document.Root;

			// Loading ends before ReSort so the images are drawn now. The needResetList flag
			// raised by setting CurrentGroup stays set, so the first tick builds the grid.
			IsLoading = false;
			ReSort();
			SetNeedSortTreeStatus();
			trvMainTree.ExpandAll();

			// ステータスバーを表示
			stsStatus.Visible = Core.Window.StatusBar;
			// The visibility of the status bar and the result panel comes from the saved window
			// settings, and the menu check marks follow them.
			mnuViewStatusBar.Checked = Core.Window.StatusBar;
			mnuViewInfoBar.Checked = Core.Window.InfoBar;
			splRightContainer.Panel2Collapsed = !Core.Window.InfoBar;
			// These keys are the ImageKey values that FlushLogs assigns to log rows.
			iglItemImage.Images.Add("ICO_INFORMATION", SystemIcons.Information);
			iglItemImage.Images.Add("ICO_WARNING", SystemIcons.Warning);
			iglItemImage.Images.Add("ICO_ERROR", SystemIcons.Error);

			// Every loaded item gets this form as its Watcher, as CreateItem does for new items.
			RwItems allItems = Core.Document.AllItems;
			for (int i = 0; i < allItems.Count; i++) {
				var item = (ItemMonitor)allItems[i];
				item.Watcher = this;
			}

			// Stored logs are queued from the last index to the first. FlushLogs inserts each one
			// at the top, so Core.Logs[0] ends up as the first row.
			for (int i = Core.Logs.Length - 1; i >= 0; i--) {
				Log log = Core.Logs[i];
				EnqueueLog(log);
			}

			searchForm = new SearchForm(Core, this, null);
			operationForm = new OperationSettingsForm();
			sf.LoadProgress.Value += 1;

			// タイマー開始
			tmrTimer.Enabled = true;
			// A browser form and a login session are created, filled with the account's user id
			// and password from the options, and logged in before the splash closes.
			BrowserForm browser = new BrowserForm();
			LoginSession session = new LoginSession(this, browser.webBrowser1);

			session.UserId = Core.Options.Account.UserId;
			session.Password = Core.Options.Account.Password;

			session.Login();

			sf.Close();
		}

		/// <summary>
		/// フォームのClosedイベント
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">イベント引数</param>
		private void FormMain_Closed(object sender, System.Windows.Forms.FormClosedEventArgs e) {
			// 監視を止める
			RwItems allItems = Core.Document.AllItems;
			// Every item is stopped before saving. Then the dialogs release their resources and
			// the browser of each pooled worker is closed.
			for (int i = 0; i < allItems.Count; i++) {
				var item = (ItemMonitor)allItems[i];
				item.Stop();
			}
			// 保存
			Core.Save();

			// 設定ウィンドウを解放する
			settingForm.ReleaseSession();

			// 商品追加ウィンドウを解放する
			itemForm.ReleaseFetcher();

			// 操作設定ウィンドウの後処理
			operationForm.DoNothing();

			// スレッドプールを終了する
			for (int i = pool.Count - 1; i >= 0; i--) {
				// Walks from the end so that removing entries does not shift the indices still to
				// be visited.
				ShopWatcher thread = pool[i];
				pool.Remove(thread);
				thread.CloseBrowser();
			}
		}

		/// <summary>
		/// 監視商品を選択したとき
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">イベント引数</param>
		private void trvMainTree_AfterSelect(object sender, TreeViewEventArgs e) {
			// An item node maps to its parent's group, so the grid shows the group that contains
			// the selected item.
			this.Text = e.Node.Text + " - 楽天Watcher";
			object tag;
			if (e.Node.Name.IndexOf("item") == 0) {
				tag = e.Node.Parent.Tag;
			} else {
				tag = e.Node.Tag;
			}
			CurrentGroup = Core.Document.Root.FindGroup(tag);
		}

		/// <summary>
		/// ツリーで名前の変更を行おうとしたとき
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">イベント引数</param>
		private void trvMainTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e) {
			// Only group nodes can be renamed; for the root and for items the edit is cancelled
			// before it starts.
			if (!IsGroupNode(e.Node)) {
				e.CancelEdit = true;
			}
		}
		
		/// <summary>
		/// 監視商品をチェックしたとき
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">イベント引数</param>
		private void trvMainTree_AfterCheck(object sender, TreeViewEventArgs e) {
			// Writes the new check state to the Watched flag of the item or group, then redraws
			// the images and the grid's check boxes.
			TreeNode node = e.Node;
			if (IsItemNode(node)) {
				Item item = Core.Document.Root.FindItem(node.Tag);
				item.Watched = node.Checked;
			} else {
				Group group = Core.Document.Root.FindGroup(node.Tag);
				group.Watched = node.Checked;
			}
			ReSort();
			CheckDataGridViewItem();
		}

		/// <summary>
		/// ツリーの名前の変更を行った直後
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">イベント引数</param>
		private void trvMainTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e) {
			// The edit is always cancelled so that the control never applies the raw label; the
			// text is set below from the trimmed label. A null label (an aborted edit) or a blank
			// one leaves everything unchanged.
			e.CancelEdit = true;
			if (e.Label == null || e.Label.Trim().Equals("")) {
				return;
			}

			Group group = Core.Document.Root.FindGroup(e.Node.Tag);
			group.Name = e.Label.Trim();
			// The grid's title label follows the new name when the renamed group is the one on
			// display.
			if (CurrentGroup.Equals(group)) {
				tlbLabelGroup.Text = CurrentGroup.Name;
			}
			// Name is kept in step with the text. Sorting is flagged only when the text really
			// changed: entering " A " on a node labelled "A" renames the model but does not
			// re-sort.
			if (e.Node.Text != e.Label.Trim()) {
				e.Node.Name = NAME_GROUP + e.Label.Trim();
				e.Node.Text = e.Label.Trim();
				SetNeedSortTreeStatus();
			}
		}

		/// <summary>
		/// ツリーが折りたたまれたとき
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">イベント引数</param>
		private void trvMainTree_AfterCollapse(object sender, TreeViewEventArgs e) {
			// Returns when nothing is selected.
			TreeNode node = trvMainTree.SelectedNode;
			if (node == null) {
				return;
			}
			// The current group follows the selection, as in AfterSelect, not the collapsed node.
			object tag = null;
			if (IsItemNode(node)) {
				tag = node.Parent.Tag;
			} else {
				tag = node.Tag;
			}
			CurrentGroup = Core.Document.Root.FindGroup(tag);
		}

		/// <summary>
		/// ツリーのコンテキストメニューを開いたとき
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">イベント引数</param>
		private void mnuTreeContext_Opening(object sender, CancelEventArgs e) {
			// With no node under the menu and none selected, the menu is not shown.
			TreeNode node = BackTreeNode;
			if (node == null) {
				e.Cancel = true;
				return;
			}

			// 展開できる場合だけ有効にする
			if (IsGroupNode(node) && node.Nodes.Count != 0) {
				mnuTreeExpand.Enabled = true;
			} else {
				mnuTreeExpand.Enabled = false;
			}
			// 展開状態に応じて表示を切り替える
			if (node.IsExpanded) {
				mnuTreeExpand.Text = "折りたたみ(&A)";
			} else {
				mnuTreeExpand.Text = "展開(&A)";
			}

			// Root: new group or item, no rename, delete or properties. Group: new item, rename
			// and delete. Item: delete and properties.
			if (IsRootNode(node)) {
				mnuTreeName.Enabled = false;
				mnuTreeDelete.Enabled = false;
				mnuTreeNew.Enabled = true;
				mnuTreeNewGroup.Enabled = true;
				mnuTreeNewItem.Enabled = true;
				mnuTreeProperty.Enabled = false;
			} else if (IsGroupNode(node)) {
				mnuTreeName.Enabled = true;
				mnuTreeDelete.Enabled = true;
				mnuTreeNew.Enabled = true;
				mnuTreeNewGroup.Enabled = false;
				mnuTreeNewItem.Enabled = true;
				mnuTreeProperty.Enabled = false;
			} else if (IsItemNode(node)) {
				mnuTreeName.Enabled = false;
				mnuTreeDelete.Enabled = true;
				mnuTreeNew.Enabled = false;
				mnuTreeNewGroup.Enabled = false;
				mnuTreeNewItem.Enabled = false;
				mnuTreeProperty.Enabled = true;
			}
		}

		/// <summary>
		/// グループの展開を切り替えたとき
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">イベント引数</param>
		private void mnuTreeExpand_Click(object sender, EventArgs e) {
			// Toggles the node under the menu, using the same lookup as the enabling logic.
			BackTreeNode.Toggle();
		}

		/// <summary>
		/// ツリー右クリック－>新規作成－>グループ
		/// </summary>
		private void mnuTreeNewGroup_Click(object sender, EventArgs e) {
			CreateGroup(BackTreeNode);
		}

		/// <summary>
		/// ツリー右クリック－>新規作成－>商品
		/// </summary>
		private void mnuTreeNewItem_Click(object sender, EventArgs e) {
			//プロパティを開く
			OpenItemProp(BackTreeNode, null);

			// The request is queued and then consumed at once, so the dialog opens now rather than
			// on the next tick.
			DoOpenItemProp();
		}

		/// <summary>
		/// ツリー右クリック－>名前の変更
		/// </summary>
		private void mnuTreeName_Click(object sender, EventArgs e) {
			// Starting the edit raises BeforeLabelEdit, which lets only group nodes through.
			BackTreeNode.BeginEdit();
		}

		/// <summary>
		/// ツリー右クリック－>削除
		/// </summary>
		private void mnuTreeDelete_Click(object sender, EventArgs e) {
			DeleteGroup(BackTreeNode);
		}

		/// <summary>
		/// ツール－>オプションを開く
		/// </summary>
		private void mnuToolOption_Click(object sender, EventArgs e) {
			// The options dialog is modal and reused; it was created in FormMain_Load with
			// Core.Options.
			settingForm.ShowDialog(this);
		}

		/// <summary>
		/// 監視のチェックボックスが変更されたとき
		/// </summary>
		private void checkWatch_ValueChanged(object sender, EventArgs e) {
			// Expects the sender's Name to hold the item key, and looks the item up by it.
			var check = (System.Windows.Forms.CheckBox)sender;
			ItemMonitor item = (ItemMonitor)Core.Document.Root.FindItem(check.Name);
			item.Watched = check.Checked;
			check.Text = item.GetStatusText(IsExeced(item));

			TreeNode node = GetTreeNode(trvMainTree.Nodes[0], item.UniqueKey);
			// The tree node is set as well, and its AfterCheck writes Watched again and redraws.
			node.Checked = check.Checked;
		}

		/// <summary>
		/// 通知メールのチェックボックスが変更されたとき
		/// </summary>
		private void checkSendMail_CheckedChanged(object sender, EventArgs e) {
			var chkMail = (System.Windows.Forms.CheckBox)sender;
			// Same pattern: the check box's Name is the item key.
			Item item = Core.Document.Root.FindItem(chkMail.Name);
			item.SendMail = chkMail.Checked;
		}

		/// <summary>
		/// 商品のリンクをクリックしたとき
		/// </summary>
		private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// Only the left button opens a page. The URL passes through Core.ConvertUrl before
			// Process.Start hands it to the shell.
			if (e.Button == MouseButtons.Left) {
				var link = (System.Windows.Forms.LinkLabel)sender;
				ItemMonitor item = (ItemMonitor)Core.Document.Root.FindItem(link.Name);
				string url = Core.ConvertUrl(item.URL);
				System.Diagnostics.Process.Start(url);
			}
		}

		/// <summary>
		/// 監視処理と画面表示の更新
		/// </summary>
		private void Object_TimerProc() {
			// One pass over all items counts the active and running ones, cancels items that are
			// no longer active, starts due order and basket jobs, and remembers the most overdue
			// idle item.
			RwItems allItems = Core.Document.AllItems;
			long maxOverdue = -1;
			int overdueIndex = -1;
			int itemsCount = allItems.Count;
			int execedItemNum = 0;
			int actionedItemNum = 0;
			for (int i = 0; i < allItems.Count; i++) {
				ItemMonitor item = (ItemMonitor)allItems[i];
				bool exceed = IsExeced(item);
				if (exceed) {
					execedItemNum++;
				} else {
					// CancelRunning is called for every inactive item on every tick, for example
					// right after its group is unchecked.
					item.CancelRunning();
				}
				if (item.IsRunning) {
					actionedItemNum++;
				}
				// Among idle watched items, the one with the largest SecondsOverdue is
				// chosen. On a tie, the earlier index wins. Starting from -1 lets a value of 0
				// qualify.
				if (exceed && !item.IsRunning) {
					long tmp = item.SecondsOverdue;
					if (maxOverdue < tmp) {
						maxOverdue = tmp;
						overdueIndex = i;
					}
				}
				// IsExeced and IsRunning are read again because the previous step may have started
				// a job. Each due job takes a worker from the pool, and the row is refreshed if it
				// is on display.
				if (IsExeced(item) && !item.IsRunning && item.ScheduleList.HasDueOrder()) {
					ShopWatcher thread = GetThread();
					if (thread != null) {
						item.StartOrderWithSession(thread);
						DataGridViewRow row = GetItemRow(item.UniqueKey);
						if (row != null) {
							SetDataGridViewItem(row, item);
						}
					}
				}
				if (IsExeced(item) && !item.IsRunning && item.ScheduleList.HasDueBasket()) {
					ShopWatcher thread = GetThread();
					if (thread != null) {
						item.AttachBasketSession(thread);
						DataGridViewRow row = GetItemRow(item.UniqueKey);
						if (row != null) {
							SetDataGridViewItem(row, item);
						}
					}
				}
			}
			// At most one regular check starts per tick, and only when at least a second has
			// passed since core.LastTime. With LastTime 10:00:00.4, a tick at 10:00:01.0 waits and
			// one at 10:00:01.4 starts.
			if (overdueIndex >= 0) {
				DateTime lastTime = core.LastTime;
				if (lastTime.AddMilliseconds(1000) <= DateTime.Now) {
					// LastTime is updated before a worker is requested, so when none is free the
					// next attempt waits another full second.
					core.LastTime = DateTime.Now;
					ItemMonitor item = (ItemMonitor)allItems[overdueIndex];
					ShopWatcher thread = GetThread();
					if (thread != null) {
						item.StartWatching(thread);
						actionedItemNum++;
						DataGridViewRow row = GetItemRow(item.UniqueKey);
						if (row != null) {
							SetDataGridViewItem(row, item);
						}
					}
				}
			}
			// The label reads running/active/total, for example "1/4/10", the same order as the
			// tooltip set in the designer.
			stsLabelProgress.Text = actionedItemNum.ToString() + "/" + execedItemNum.ToString() + "/" + itemsCount.ToString();
			// Maximum is kept when no item is active, so it never becomes zero, and Value is
			// capped at Maximum when more items run than are active.
			if (execedItemNum != 0) {
				stsProgressBar.Maximum = execedItemNum;
			}
			if (actionedItemNum <= execedItemNum) {
				stsProgressBar.Value = actionedItemNum;
			} else {
				stsProgressBar.Value = stsProgressBar.Maximum;
			}
			// Each item whose update TryConsumeUpdate takes pushes its new state to its row and
			// its tree node.
			for (int i = 0; i < allItems.Count; i++) {
				ItemMonitor item = (ItemMonitor)allItems[i];
				if (item.TryConsumeUpdate()) {
					NotifyItem(item);
				}
			}
			CheckDataGridViewItem();

		}

		/// <summary>
		/// タイマーイベント
		/// </summary>
		private void tmrTimer_Tick(object sender, EventArgs e) {
			// A tick runs in this order: clock, deferred grid rebuild, pending add-item dialog,
			// log flush, tree sort, reselection of the current group's node if the selection was
			// lost, and finally the watch pass.
			stsLabelTime.Text = DateTime.Now.ToLongTimeString();
			FormReSort();

			// DoOpenItemProp may show a modal dialog, and the rest of this tick waits until it
			// closes.
			DoOpenItemProp();

			FlushLogs();

			if (needSortWatchTree) {
				needSortWatchTree = false;
				trvMainTree.Sort();
			}
			// 商品ツリーで何も選択されていない場合は現在のグループを選択する
			if (trvMainTree.SelectedNode == null) {
				// Selecting the node raises AfterSelect, which points CurrentGroup at the same
				// group again, so no rebuild follows.
				TreeNode node = GetTreeNode(trvMainTree.Nodes[0], CurrentGroup.Key);
				trvMainTree.SelectedNode = node;
			}

			Object_TimerProc();
		}

		/// <summary>
		/// バージョン情報
		/// </summary>
		private void MenuHelpAboutClick(object sender, EventArgs e) {
			AboutDialog dialog = new AboutDialog(Core);
			dialog.ShowDialog(this);
		}

		/// <summary>
		/// 個数の入力を検証する
		/// </summary>
		private void txtUnits_Validating(object sender, CancelEventArgs e) {
			// Expects a TextBox named by the item key, with Tag holding the last accepted text.
			// Input such as "abc" or "0" restores that text; "5" sets Units to 5 and becomes the
			// new Tag.
			var txtUnits = (System.Windows.Forms.TextBox)sender;
			int units = 0;
			try {
				units = int.Parse(txtUnits.Text);
			} catch (Exception) {
			}
			if (units <= 0) {
				txtUnits.Text = txtUnits.Tag.ToString();
				return;
			}
			txtUnits.Tag = txtUnits.Text;
			Item item = Core.Document.Root.FindItem(txtUnits.Name);
			item.Units = units;
		}

		/// <summary>
		/// ツリーが閉じようとしたとき
		/// </summary>
		private void trvMainTree_BeforeCollapse(object sender, TreeViewCancelEventArgs e) {
			// The root node never collapses, so its groups always stay reachable.
			if (IsRootNode(e.Node)) {
				e.Cancel = true;
			}
		}

		/// <summary>
		/// ファイルメニューがオープンしたとき
		/// </summary>
		private void MenuFileDropDownOpening(object sender, EventArgs e) {
			// Mirrors mnuTreeContext_Opening but acts on the selected node. With nothing selected,
			// every command except Close is disabled.
			TreeNode node = trvMainTree.SelectedNode;
			if (node == null) {
				mnuFileNew.Enabled = false;
				mnuFileDelete.Enabled = false;
				mnuFileName.Enabled = false;
				mnuFileProperty.Enabled = false;
				return;
			}
			if (IsRootNode(node)) {
				mnuFileNew.Enabled = true;
				mnuFileNewGroup.Enabled = true;
				mnuFileNewItem.Enabled = true;
				mnuFileDelete.Enabled = false;
				mnuFileName.Enabled = false;
				mnuFileProperty.Enabled = false;
			} else if (IsGroupNode(node)) {
				mnuFileNew.Enabled = true;
				mnuFileNewGroup.Enabled = false;
				mnuFileNewItem.Enabled = true;
				mnuFileDelete.Enabled = true;
				mnuFileName.Enabled = true;
				mnuFileProperty.Enabled = false;
			} else if (IsItemNode(node)) {
				// For items the whole New submenu is disabled, so the states of its two entries do
				// not matter.
				mnuFileNew.Enabled = false;
				mnuFileDelete.Enabled = true;
				mnuFileName.Enabled = false;
				mnuFileProperty.Enabled = true;
			}
		}

		/// <summary>
		/// 終了コマンド
		/// </summary>
		private void mnuFileClose_Click(object sender, EventArgs e) {
			this.Close();
		}

		/// <summary>
		/// 削除
		/// </summary>
		private void mnuFileDelete_Click(object sender, EventArgs e) {
			// Acts on the selected node. Delete is disabled for the root in
			// MenuFileDropDownOpening.
			DeleteGroup(trvMainTree.SelectedNode);
		}

		/// <summary>
		/// 名前の変更
		/// </summary>
		private void mnuFileName_Click(object sender, EventArgs e) {
			trvMainTree.SelectedNode.BeginEdit();
		}

		/// <summary>
		/// グループの作成
		/// </summary>
		private void mnuFileNewGroup_Click(object sender, EventArgs e) {
			CreateGroup(trvMainTree.SelectedNode);
		}

		/// <summary>
		/// 商品の作成
		/// </summary>
		private void mnuFileNewItem_Click(object sender, EventArgs e) {
			OpenItemProp(trvMainTree.SelectedNode, null);
			DoOpenItemProp();
		}

		/// <summary>
		/// 実行結果を閉じる
		/// </summary>
		private void tlbInfoClose_Click(object sender, EventArgs e) {
			// The choice is stored in Core.Window, the same settings that FormMain_Load reads at
			// startup.
			Core.Window.InfoBar = false;
			mnuViewInfoBar.Checked = false;
			splRightContainer.Panel2Collapsed = true;
		}

		/// <summary>
		/// 実行結果の表示
		/// </summary>
		private void MenuViewInfoBarClick(object sender, EventArgs e) {
			// Toggles the saved setting, then makes the menu check and the panel follow it.
			Core.Window.InfoBar = !Core.Window.InfoBar;
			mnuViewInfoBar.Checked = Core.Window.InfoBar;
			splRightContainer.Panel2Collapsed = !Core.Window.InfoBar;
		}

		/// <summary>
		/// ステータスバー
		/// </summary>
		private void MenuViewStatusBarClick(object sender, EventArgs e) {
			// Same toggle pattern for the status bar.
			Core.Window.StatusBar = !Core.Window.StatusBar;
			stsStatus.Visible = Core.Window.StatusBar;
			mnuViewStatusBar.Checked = Core.Window.StatusBar;
		}

		private void FormMain_Leave(object sender, EventArgs e) {

		}

		private void FormMain_Deactivate(object sender, EventArgs e) {

		}

		private void FormMain_Activated(object sender, EventArgs e) {

		}

		private void FormMain_Shown(object sender, EventArgs e) {

		}
		
		/// <summary>
		/// 監視商品ツリーのドラッグを始めたとき
		/// </summary>
		private void trvMainTree_ItemDrag(object sender, ItemDragEventArgs e) {
			// Only item nodes can be dragged, and the drag data is the item's key as text.
			// DragEnter and DragDrop treat text starting with "KEY_" as an item key.
			var node = (TreeNode)e.Item;
			if (IsItemNode(node)) {
				trvMainTree.DoDragDrop(node.Tag.ToString(), DragDropEffects.Move);
			}
		}

		/// <summary>
		/// 監視商品ツリーにドラッグ中の画面に入ったとき
		/// </summary>
		private void trvMainTree_DragEnter(object sender, DragEventArgs e) {
			// This handler serves both DragEnter and DragOver, so the effect is worked out again
			// as the cursor moves over different nodes.
			TreeNode node = trvMainTree.GetNodeAt(trvMainTree.PointToClient(new Point(e.X, e.Y)));
			var dropData = (string)e.Data.GetData(DataFormats.Text);
			// Data that is not text is refused.
			if (dropData == null) {
				e.Effect = DragDropEffects.None;
				return;
			}
			// An item key may be moved onto the root or a group node, but never onto an item node
			// or empty space.
			if (dropData.IndexOf("KEY_") == 0) {
				// 商品データが乗った
				if (node != null && !IsItemNode(node)) {
					e.Effect = DragDropEffects.Move;
				} else {
					e.Effect = DragDropEffects.None;
				}
			} else if (dropData.IndexOf("http") == 0) {
				// A dropped address starting with "http" is accepted as a copy onto the root or a
				// group node; text of any other kind leaves the effect unchanged.
				if (node != null && !IsItemNode(node)) {
					// アドレスが乗った
					e.Effect = DragDropEffects.Copy;
				} else {
					e.Effect = DragDropEffects.None;
				}
			}
		}

		/// <summary>
		/// 速度のコンボボックスが変更された
		/// </summary>
		private void cmbSpeed_SelectedIndexChanged(object sender, EventArgs e) {
			// The combo box's Name is the item key, and its SelectedIndex becomes IntervalIndex.
			var cmb = (System.Windows.Forms.ComboBox)sender;
			Item item = Core.Document.Root.FindItem(cmb.Name);
			item.IntervalIndex = cmb.SelectedIndex;
		}

		/// <summary>
		/// 動作のコンボボックスが変更された
		/// </summary>
		private void cmbAction_SelectedIndexChanged(object sender, EventArgs e) {
			var cmb = (System.Windows.Forms.ComboBox)sender;
			Item item = Core.Document.Root.FindItem(cmb.Name);
			// The index is cast to Actions, so the combo entries must follow the enum's order.
			item.Action = (Actions)cmb.SelectedIndex;
		}

		/// <summary>
		/// 監視商品ツリーにドラッグエンドドロップされたとき
		/// </summary>
		private void trvMainTree_DragDrop(object sender, DragEventArgs e) {
			// DragEnter let the drop through only over the root or a group node, so node here is a
			// group target.
			TreeNode node = trvMainTree.GetNodeAt(trvMainTree.PointToClient(new Point(e.X, e.Y)));
			Group group = Core.Document.Root.FindGroup(node.Tag);

			var dropData = (string)e.Data.GetData(DataFormats.Text);
			if (dropData.IndexOf("http") == 0)
			{
				// 追加画面はタイマーから開く
				OpenItemProp(node, dropData);
				return;
			}

			// Unknown keys are ignored. Otherwise the item moves in the model first, and then the
			// same TreeNode object moves, keeping its Tag and Name.
			if (dropData.IndexOf("KEY_") == 0) {
				Item item = Core.Document.Root.FindItem(dropData);
				if (item == null)
				{
					return;
				}
				TreeNode itemNode = GetTreeNode(trvMainTree.Nodes[0], dropData);
				TreeNode sourceNode = itemNode.Parent;
				Group parentGroup = Core.Document.Root.FindGroup(sourceNode.Tag);
				// Dropping an item onto the group it already belongs to is refused with a message
				// box.
				if (parentGroup.Equals(group)) {
					System.Windows.Forms.MessageBox.Show(itemNode.Text + " を移動できません。", "楽天Watcher", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
					return;
				}
				parentGroup.ItemList.RemoveItem(item);
				group.ItemList.AddItem(item);
				sourceNode.Nodes.Remove(itemNode);
				node.Nodes.Add(itemNode);
				// ドロップ先の商品が一つだけなら展開
				if (node.Nodes.Count == 1) {
					node.Expand();
				}
				// After the move, images are redrawn, the tree is flagged for sorting and the grid
				// is flagged for a rebuild.
				ReSort();
				SetNeedSortTreeStatus();
				ReSortForTree();
			}
		}

		/// <summary>
		/// ヘルプメニューがオープンしたとき
		/// </summary>
		private void mnuHelp_DropDownOpening(object sender, EventArgs e) {
			// The browser entry is shown only in debug builds.
			mnuHelpBrowser.Visible = AppConfig.IsDebug;
		}

		/// <summary>
		/// 検索ボタン
		/// </summary>
		private void tlbSearchButtonSearch_Click(object sender, EventArgs e) {
			//検索
			if (searchForm.Visible) {
				// A single search window is reused: it is shown modeless, owned by this form, or
				// activated if already visible, and then searches for the toolbar's text.
				searchForm.Activate();
			} else {
				searchForm.Show(this);
			}
			searchForm.BeginSearch(tlbSearchTextSearch.Text);
		}

		/// <summary>
		/// Enterキーで検索する
		/// </summary>
		private void tlbSearchTextSearch_KeyPress(object sender, KeyPressEventArgs e) {
			// Enter arrives as '\r'; it searches the same way as the button, and Handled keeps the
			// key from further processing.
			if (e.KeyChar == '\r') {
				if (searchForm.Visible) {
					searchForm.Activate();
				} else {
					searchForm.Show(this);
				}
				searchForm.BeginSearch(tlbSearchTextSearch.Text);
				e.Handled = true;
			}
		}

		/// <summary>
		/// 一覧の選択行を今すぐ確認する
		/// </summary>
		private void mnuListReload_Click(object sender, EventArgs e) {
			// Every row with at least one selected cell is handled once, thanks to the break after
			// its first selected cell. A check starts only if the item is active, idle and a
			// worker is free; otherwise the row is skipped.
			foreach (DataGridViewRow row in dgvMainList.Rows) {
				foreach (DataGridViewCell cell in row.Cells) {
					if (cell.Selected) {
						ItemMonitor item = (ItemMonitor)Core.Document.Root.FindItem(row.Tag);
						if (!IsExeced(item) || item.IsRunning) {
							break;
						}
						ShopWatcher thread = GetThread();
						if (thread == null) {
							break;
						}
						item.StartWatching(thread);
						SetDataGridViewItem(row, item);
						break;
					}
				}
			}
		}

		/// <summary>
		/// 一覧のコンテキストメニューを開いたとき
		/// </summary>
		private void mnuListContext_Opening(object sender, CancelEventArgs e) {
			// Counts rows that have at least one selected cell. The commands are enabled only when
			// exactly one such row exists; CurrentRow is that row, because a right click sets
			// CurrentCell.
			int selectedCount = 0;
			foreach (DataGridViewRow row in dgvMainList.Rows) {
				foreach (DataGridViewCell cell in row.Cells) {
					if (cell.Selected) {
						selectedCount++;
						break;
					}
				}
			}
			if (selectedCount == 1) {
				ItemMonitor item = (ItemMonitor)Core.Document.Root.FindItem(dgvMainList.CurrentRow.Tag);
				// Reload, order and basket also need the item to be active and idle, while
				// Properties only needs the single row.
				if (IsExeced(item) && !item.IsRunning) {
					mnuListReload.Enabled = true;
					mnuListOrder.Enabled = true;
					mnuListBasket.Enabled = true;
				} else {
					mnuListReload.Enabled = false;
					mnuListOrder.Enabled = false;
					mnuListBasket.Enabled = false;
				}
				mnuListProperty.Enabled = true;
				return;
			}
			mnuListReload.Enabled = false;
			mnuListOrder.Enabled = false;
			mnuListBasket.Enabled = false;
			mnuListProperty.Enabled = false;
		}

		/// <summary>
		/// 一覧の選択行を削除する
		/// </summary>
		private void mnuListDelete_Click(object sender, EventArgs e) {
			// DeleteGroup removes the tree node and flags a rebuild. The grid rows stay until the
			// next tick's FormReSort, so enumerating Rows here is not disturbed.
			foreach (DataGridViewRow row in dgvMainList.Rows) {
				foreach (DataGridViewCell cell in row.Cells) {
					if (cell.Selected) {
						TreeNode node = GetTreeNode(trvMainTree.Nodes[0], row.Tag);
						DeleteGroup(node);
						break;
					}
				}
			}
		}

		/// <summary>
		/// 一覧の選択行を自動注文する
		/// </summary>
		private void mnuListOrder_Click(object sender, EventArgs e) {
			// Same selection pattern as reload, but each qualifying item starts a scheduled order
			// with the worker instead of a check.
			foreach (DataGridViewRow row in dgvMainList.Rows) {
				foreach (DataGridViewCell cell in row.Cells) {
					if (cell.Selected) {
						ItemMonitor item = (ItemMonitor)Core.Document.Root.FindItem(row.Tag);
						if (!IsExeced(item) || item.IsRunning) {
							break;
						}
						ShopWatcher thread = GetThread();
						if (thread == null) {
							break;
						}
						item.StartOrderWithSession(thread);
						SetDataGridViewItem(row, item);
						break;
					}
				}
			}
		}

		/// <summary>
		/// ヘルプを開く
		/// </summary>
		private void MenuHelpHelpClick(object sender, EventArgs e) {
			// Opens the help page in the default browser through the shell.
			System.Diagnostics.Process.Start("http://www.vendor-site.example/rw/");
		}

		/// <summary>
		/// 一覧のセルのリンクやボタンをクリックしたとき
		/// </summary>
		private void dgvMainList_CellContentClick(object sender, DataGridViewCellEventArgs e) {
			// Header clicks arrive with RowIndex -1 and are ignored.
			if (e.RowIndex < 0) {
				return;
			}

			DataGridViewRow row = dgvMainList.Rows[e.RowIndex];
			ItemMonitor item = (ItemMonitor)Core.Document.Root.FindItem(row.Tag);
			// Column 3 opens the item page, column 4 opens the shop page when there is a shop URL,
			// and column 12, the hidden operation button, opens the item's settings.
			switch (e.ColumnIndex) {
				case 3:
					System.Diagnostics.Process.Start(core.ConvertUrl(item.URL));
					break;
				case 4:
					if (!"".Equals(item.ShopUrl)) {
						System.Diagnostics.Process.Start(core.ConvertUrl(item.ShopUrl));
					}
					break;
				case 12:
					OpenItem(item);
					break;
			}
		}

		/// <summary>
		/// 商品のプロパティを開く
		/// </summary>
		private void OpenItem(Item item) {
			// Shows the operation form modally for the item, then flags a grid rebuild so that
			// changed settings appear. If the form is already visible, it is only activated.
			if (!operationForm.Visible) {
				operationForm.MainForm = this;
				operationForm.CurrentItem = item;
				operationForm.ShowItem();
				operationForm.ShowDialog(this);
				ReSortForTree();
			} else {
				operationForm.Activate();
			}
		}

		/// <summary>
		/// チェックボックスの変更をすぐに確定する
		/// </summary>
		private void dgvMainList_CurrentCellDirtyStateChanged(object sender, EventArgs e) {
			// Check boxes in columns 0 (watch) and 7 (mail) commit at once, so CellValueChanged
			// fires on the click rather than when the cell is left.
			if (dgvMainList.CurrentCellAddress.X == 0 || dgvMainList.CurrentCellAddress.X == 7) {
				if (dgvMainList.IsCurrentCellDirty) {
					dgvMainList.CommitEdit(DataGridViewDataErrorContexts.Commit);
				}
			}
		}

		/// <summary>
		/// データに変更があったとき
		/// </summary>
		private void dgvMainList_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
			// Header changes arrive with RowIndex -1 and are ignored.
			if (e.RowIndex < 0) {
				return;
			}

			DataGridViewRow row = dgvMainList.Rows[e.RowIndex];
			ItemMonitor item = (ItemMonitor)Core.Document.Root.FindItem(row.Tag);
			if (e.ColumnIndex == 0) {
				// ウォッチ
				var ckWatch = (DataGridViewCheckBoxCell)row.Cells[0];
				var lbStatus = (DataGridViewTextBoxCell)row.Cells[1];
				// Watched follows the cell and the status text is recomputed. Setting node.Checked
				// raises AfterCheck, which redraws the images and every row's check box.
				item.Watched = (bool)ckWatch.Value;
				lbStatus.Value = item.GetStatusText(IsExeced(item));

				TreeNode node = GetTreeNode(trvMainTree.Nodes[0], row.Tag);
				node.Checked = item.Watched;
				return;
			} else if (e.ColumnIndex == 5) {
				// 速度
				var cbSpeed = (DataGridViewComboBoxCell)row.Cells[5];
				// The chosen label is mapped back to its index; a value that matches no label
				// changes nothing.
				for (int i = 0; i < AppConstants.IntervalLabels.Length; i++) {
					if (cbSpeed.Value.Equals(AppConstants.IntervalLabels[i])) {
						item.IntervalIndex = i;
						return;
					}
				}
				return;
			} else if (e.ColumnIndex == 6) {
				// 動作
				var cbAction = (DataGridViewComboBoxCell)row.Cells[6];
				// Same lookup for actions, with the index cast to Actions.
				for (int i = 0; i < AppConstants.ActionLabels.Length; i++) {
					if (cbAction.Value.Equals(AppConstants.ActionLabels[i])) {
						item.Action = (Actions)i;
						return;
					}
				}
				return;
			} else if (e.ColumnIndex == 7) {
				// メール
				var cbMail = (DataGridViewCheckBoxCell)row.Cells[7];
				item.SendMail = (bool)cbMail.Value;
				return;
			} else if (e.ColumnIndex == 8) {
				// 数量
				var txtUnits = (DataGridViewTextBoxCell)row.Cells[8];
				// An unparsable value leaves Units unchanged. CellValidated, which follows,
				// restores the last accepted text when the value is not a positive number.
				try {
					item.Units = int.Parse(txtUnits.Value.ToString());
				} catch (Exception) {
				}
				return;
			}
		}
		
		/// <summary>
		/// データグリッドビューのセルの選択状態が変わったとき
		/// </summary>
		private void dgvMainList_CellStateChanged(object sender, DataGridViewCellStateChangedEventArgs e) {
			// When a link cell's selection changes, its link colour switches to the highlight text
			// colour so it stays readable on the selection background, and back to blue
			// afterwards.
			if (e.StateChanged == DataGridViewElementStates.Selected) {
				DataGridViewCell cell = e.Cell;
				if (cell is DataGridViewLinkCell) {
					var link = (DataGridViewLinkCell)cell;
					if (link.Selected) {
						// 選択中のリンクの色
						link.LinkColor = SystemColors.HighlightText;

					} else {
						link.LinkColor = Color.Blue;
					}
				}
			}
		}

		/// <summary>
		/// セルの検証が終わったとき
		/// </summary>
		private void dgvMainList_CellValidated(object sender, DataGridViewCellEventArgs e) {
			// Only the units column is checked. "007" becomes "7" and is stored in Tag; "0", a
			// negative number, text or an emptied cell restores the text stored in Tag.
			if (e.ColumnIndex == 8) {
				// 数量
				var cell = dgvMainList.Rows[e.RowIndex].Cells[e.ColumnIndex];
				int units = 0;
				try {
					units = int.Parse(cell.Value.ToString());
				} catch (Exception) {
				}
				if (units <= 0) {
					// 記憶してあった値に戻す
					cell.Value = cell.Tag;
					return;
				} else {

					// ちゃんと値を変えたので記録
					cell.Value = units.ToString();
					cell.Tag = cell.Value;
				}
			}
		}

		/// <summary>
		/// ドラッグエンドドロップされたとき
		/// </summary>
		private void dgvMainList_DragDrop(object sender, DragEventArgs e) {
			// Only addresses starting with "http" are taken, and they are queued for the current
			// group; the next tick opens the add-item dialog.
			var dropData = (string)e.Data.GetData(DataFormats.Text);
			if (dropData.IndexOf("http") == 0) {
				TreeNode node = GetTreeNode(trvMainTree.Nodes[0], CurrentGroup.Key);
				OpenItemProp(node, dropData);
			}
		}

		/// <summary>
		/// ドラッグが入ってきたとき
		/// </summary>
		private void dgvMainList_DragEnter(object sender, DragEventArgs e) {
			// The grid accepts only text starting with "http", as a copy; item keys are not
			// accepted here.
			var dropData = (string)e.Data.GetData(DataFormats.Text);
			if (dropData != null && dropData.IndexOf("http") == 0) {
				// アドレスが乗った
				e.Effect = DragDropEffects.Copy;
			} else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// 行の状態に変更
		/// </summary>
		private void dgvMainList_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e) {
			// Applies the same link colour rule to every link cell of a row whose selection
			// changed.
			if (e.StateChanged == DataGridViewElementStates.Selected) {
				for (int i = 0; i < e.Row.Cells.Count; i++) {
					DataGridViewCell cell = e.Row.Cells[i];
					if (cell is DataGridViewLinkCell) {
						var link = (DataGridViewLinkCell)cell;
						if (link.Selected) {
							// 選択中のリンクの色
							link.LinkColor = SystemColors.HighlightText;
						
						} else {
							link.LinkColor = Color.Blue;
						}
					}
				}
			}
		}

		/// <summary>
		/// 一覧の選択行のプロパティを開く
		/// </summary>
		private void mnuListProperty_Click(object sender, EventArgs e) {
			// Opens the settings of each row with a selected cell. OpenItem is modal, so the rows
			// are handled one after another.
			foreach (DataGridViewRow row in dgvMainList.Rows) {
				foreach (DataGridViewCell cell in row.Cells) {
					if (cell.Selected) {
						ItemMonitor item = (ItemMonitor)Core.Document.Root.FindItem(row.Tag);
						OpenItem(item);
						break;
					}
				}
			}
		}

		/// <summary>
		/// ツリーで選択された商品のプロパティを開く
		/// </summary>
		private void mnuTreeProperty_Click(object sender, EventArgs e) {
			// Properties is enabled only on item nodes, so the node under the menu is an item and
			// its Tag is an item key.
			ItemMonitor item = (ItemMonitor)Core.Document.Root.FindItem(BackTreeNode.Tag);
			OpenItem(item);
		}

		/// <summary>
		/// キーが押されたとき
		/// </summary>
		private void dgvMainList_KeyPress(object sender, KeyPressEventArgs e) {

		}

		/// <summary>
		/// キーが離れたとき
		/// </summary>
		private void dgvMainList_KeyUp(object sender, KeyEventArgs e) {

		}

		/// <summary>
		/// キーが押されたとき
		/// </summary>
		private void lsvInfoList_KeyPress(object sender, KeyPressEventArgs e) {
		}

		/// <summary>
		/// キーアップ
		/// </summary>
		private void lsvInfoList_KeyUp(object sender, KeyEventArgs e) {
			if (AppConfig.IsDebug && e.KeyCode == Keys.Delete) {
				// デバッグ時のみ、Deleteで選択した実行結果を消去する
				for (int i = infoList.Items.Count - 1; i >= 0; i--) {
					// Walks from the end so that removals do not shift the indices still to be
					// checked.
					if (infoList.Items[i].Selected) {
						infoList.Items.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>
		/// 一覧の選択行を買い物かごに入れる
		/// </summary>
		private void mnuListBasket_Click(object sender, EventArgs e) {
			// Same selection pattern as reload, but each qualifying item is put into the basket
			// with the borrowed worker.
			foreach (DataGridViewRow row in dgvMainList.Rows) {
				foreach (DataGridViewCell cell in row.Cells) {
					if (cell.Selected) {
						ItemMonitor item = (ItemMonitor)Core.Document.Root.FindItem(row.Tag);
						if (!IsExeced(item) || item.IsRunning) {
							break;
						}
						ShopWatcher thread = GetThread();
						if (thread == null) {
							break;
						}
						item.AttachBasketSession(thread);
						SetDataGridViewItem(row, item);
						break;
					}
				}
			}
		}

		/// <summary>
		/// ブラウザを開く
		/// </summary>
		private void mnuHelpBrowser_Click(object sender, EventArgs e) {
			// Opens a new modeless browser window on each click; the menu entry is visible only in
			// debug builds.
			var browser = new BrowserForm();
			browser.Show();
		}
		#endregion
	}
}
