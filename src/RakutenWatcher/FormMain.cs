/*
 * Runs the main window of a watch tool. A tree of groups and items sits on the left, and the right
 * side shows a list of the active group's items with editable controls, plus a log list below it.
 * The data lives in App.Document, a tree of RwGroup and RwItem objects. Each TreeNode's Tag holds
 * the object's Key, and its Name is "root" or starts with "group_" or "item_", which is how the
 * code tells node kinds apart. Many edits only raise flags (list rebuild, tree sort, pending new
 * item), and the timer consumes them, drains queued logs and calls itemCheck, which starts idle
 * items on pooled ItemGetClient objects. FormMain_Load builds the tree, the forms and the client
 * pool before it enables the timer.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using EXControls;
using Microsoft.Win32;
using SHDocVw;

namespace RakutenWatcher
{
	public class FormMain : Form
	{
		/// <summary>
		/// Only the prefix is tested by isGroup and isItem, so a group node's Name is "group_"
		/// followed by its display name, and a rename must rebuild the Name to keep it.
		/// </summary>
		private const string NAME_GROUP = "group_";
		private const string NAME_ITEM = "item_";
		private const string NAME_ROOT = "root";
		private System.ComponentModel.IContainer components;
		private MenuStrip mnuMain;
		private ToolStrip tlbMain;
		private SplitContainer splMainContainer;
		private TreeView trvMainTree;
		private ImageList iglTreeImage;
		private ContextMenuStrip mnuTreeContext;
		private ToolStripMenuItem mnuTreeProperty;
		private ToolStripSeparator toolStripMenuItem1;
		private ToolStripMenuItem mnuTreeNew;
		private ToolStripMenuItem mnuTreeDelete;
		private ToolStripMenuItem mnuTreeName;
		private ToolStripSeparator toolStripMenuItem2;
		private ToolStripMenuItem mnuTreeNewGroup;
		private ToolStripMenuItem mnuTreeNewItem;
		private ToolStripMenuItem mnuTreeExpand;
		private ToolStripSeparator toolStripMenuItem3;
		private EXListView lsvMainList;
		private ColumnHeader colRunStatus;
		private ColumnHeader colItemName;
		private ColumnHeader colShopName;
		private ColumnHeader colUnits;
		private ColumnHeader colHanbai;
		private ColumnHeader colLastAccess;
		private StatusStrip stsStatus;
		private ImageList iglListDummy;
		private ColumnHeader colIndex;
		private ColumnHeader colWatchSpeed;
		private ColumnHeader colZaiko;
		private ToolStripMenuItem mnuFile;
		private ToolStripMenuItem mnuFileNew;
		private ToolStripSeparator toolStripMenuItem4;
		private ToolStripMenuItem mnuFileDelete;
		private ToolStripMenuItem mnuFileName;
		private ToolStripMenuItem mnuFileProperty;
		private ToolStripSeparator toolStripMenuItem5;
		private ToolStripMenuItem mnuFileClose;
		private ToolStripMenuItem mnuTool;
		private ToolStripMenuItem mnuToolOption;
		private ToolStripMenuItem mnuHelp;
		private ToolStripMenuItem mnuHelpAbout;
		private ColumnHeader colAction;
		private ColumnHeader colSendMail;
		private Timer timTimer;
		private ToolStripMenuItem mnuFileNewGroup;
		private ToolStripMenuItem mnuFileNewItem;
		private ToolStripStatusLabel stsLabelTime;
		private ColumnHeader colTimeSale;
		private SplitContainer splRightContainer;
		private ToolStrip tlbInfo;
		private ToolStripLabel tlbInfoLabelTitle;
		private ToolStripButton btnInfoClose;
		private ColumnHeader colInfoMessage;
		private ColumnHeader colInfoTime;
		private ToolStripMenuItem mnuView;
		private ToolStripMenuItem mnuViewInfoBar;
		private ToolStripMenuItem mnuViewStatusBar;
		private ToolStrip tlbItem;
		private ToolStripLabel toolStripLabel1;
		private ToolStripLabel tlbLabelGroup;
		private ToolStripLabel toolStripLabel3;
		private ImageList iglInfoList;
		private ColumnHeader colInfoCategory;
		private ToolStripStatusLabel stsLabelProgress;
		private ColumnHeader colInfoDate;
		public ListView lsvInfoList;
		private ToolStripProgressBar stsProgressBar;
		/// <summary>
		/// Created with the form. App.initialize runs in the constructor and App.load in
		/// FormMain_Load, both before the document is read.
		/// </summary>
		private RwApp m_App = new RwApp();
		/// <summary>
		/// Group whose direct items fill lsvMainList. Assign it through ActiveGroup so the toolbar
		/// label and the list rebuild follow.
		/// </summary>
		private RwGroup m_ActiveGroup;
		/// <summary>
		/// Log entries queued by addLog and moved into lsvInfoList by addLogEx on the timer. Both
		/// methods lock this list.
		/// </summary>
		private List<RwLog> m_LogWork = new List<RwLog>();
		/// <summary>
		/// While true, refreshTree and refreshListEx return without work. FormMain_Load holds it
		/// true while the tree is first built.
		/// </summary>
		private bool m_DeleyRefresh;
		/// <summary>
		/// Pending-work flag. refreshTree sets it while deferred, refreshList sets it to ask for a
		/// list rebuild, and refreshListEx clears it when it rebuilds.
		/// </summary>
		private bool m_TreeRefreshing;
		private bool m_ListRefreshing;
		/// <summary>
		/// Set by treeSort. The timer sorts the tree once and clears it, so several sort requests
		/// in one tick cost one sort.
		/// </summary>
		private bool m_TreeSorting;
		private ContextMenuStrip mnuListContext;
		private ToolStripMenuItem mnuListReload;
		private ToolStripMenuItem mnuListOrder;
		private ToolStripSeparator toolStripMenuItem6;
		private ToolStripMenuItem mnuListDelete;
		private ToolStripMenuItem mnuHelpHelp;
		private ToolStripSeparator toolStripMenuItem7;
		/// <summary>
		/// Pending new-item request. newNodeItem stores the node and an optional dropped URL, and
		/// newNodeItemEx consumes them. While m_DropNode is non-null, further requests are ignored.
		/// </summary>
		private TreeNode m_DropNode;
		private string m_DropURL;
		/// <summary>
		/// The dialogs below are created once in FormMain_Load and reused for every later show.
		/// </summary>
		frmOption m_frmOption;
		frmNewItem m_frmNewItem;
		frmSearch m_frmSearch;
		private ToolStripTextBox txtSearchKeyword;
		private ToolStripButton btnSearch;
		/// <summary>
		/// Pool of ItemGetClient objects, three of them created at load. getClient removes one and
		/// releaseClient puts it back, both under a lock on this list.
		/// </summary>
		private List<ItemGetClient> m_Client;

		/// <summary>
		/// Builds the controls before App.initialize runs. The NodeComparer sorter makes every
		/// later trvMainTree.Sort, which the timer triggers, use its order.
		/// </summary>
		public FormMain()
		{
			this.InitializeComponent();
			App.initialize();

			this.trvMainTree.TreeViewNodeSorter = new NodeComparer();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Creates every control and wires its events. The tree starts with one checked node named
		/// "root", and the list columns run in the same order in which addListItem adds sub-items.
		/// The timer is created disabled and is switched on at the end of FormMain_Load.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager manager = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			TreeNode node1 = new TreeNode("ルート");
			this.mnuTreeContext = new ContextMenuStrip(this.components);
			this.mnuTreeExpand = new ToolStripMenuItem();
			this.toolStripMenuItem3 = new ToolStripSeparator();
			this.mnuTreeNew = new ToolStripMenuItem();
			this.mnuTreeNewGroup = new ToolStripMenuItem();
			this.mnuTreeNewItem = new ToolStripMenuItem();
			this.toolStripMenuItem1 = new ToolStripSeparator();
			this.mnuTreeDelete = new ToolStripMenuItem();
			this.mnuTreeName = new ToolStripMenuItem();
			this.toolStripMenuItem2 = new ToolStripSeparator();
			this.mnuTreeProperty = new ToolStripMenuItem();
			this.mnuMain = new MenuStrip();
			this.mnuFile = new ToolStripMenuItem();
			this.mnuFileNew = new ToolStripMenuItem();
			this.mnuFileNewGroup = new ToolStripMenuItem();
			this.mnuFileNewItem = new ToolStripMenuItem();
			this.toolStripMenuItem4 = new ToolStripSeparator();
			this.mnuFileDelete = new ToolStripMenuItem();
			this.mnuFileName = new ToolStripMenuItem();
			this.mnuFileProperty = new ToolStripMenuItem();
			this.toolStripMenuItem5 = new ToolStripSeparator();
			this.mnuFileClose = new ToolStripMenuItem();
			this.mnuView = new ToolStripMenuItem();
			this.mnuViewInfoBar = new ToolStripMenuItem();
			this.mnuViewStatusBar = new ToolStripMenuItem();
			this.mnuTool = new ToolStripMenuItem();
			this.mnuToolOption = new ToolStripMenuItem();
			this.mnuHelp = new ToolStripMenuItem();
			this.mnuHelpHelp = new ToolStripMenuItem();
			this.toolStripMenuItem7 = new ToolStripSeparator();
			this.mnuHelpAbout = new ToolStripMenuItem();
			this.tlbMain = new ToolStrip();
			this.splMainContainer = new SplitContainer();
			this.trvMainTree = new TreeView();
			this.iglTreeImage = new ImageList(this.components);
			this.splRightContainer = new SplitContainer();
			this.tlbItem = new ToolStrip();
			this.toolStripLabel1 = new ToolStripLabel();
			this.tlbLabelGroup = new ToolStripLabel();
			this.toolStripLabel3 = new ToolStripLabel();
			this.btnSearch = new ToolStripButton();
			this.txtSearchKeyword = new ToolStripTextBox();
			this.lsvMainList = new EXListView();
			this.colIndex = new ColumnHeader();
			this.colRunStatus = new ColumnHeader();
			this.colLastAccess = new ColumnHeader();
			this.colItemName = new ColumnHeader();
			this.colShopName = new ColumnHeader();
			this.colWatchSpeed = new ColumnHeader();
			this.colAction = new ColumnHeader();
			this.colSendMail = new ColumnHeader();
			this.colUnits = new ColumnHeader();
			this.colHanbai = new ColumnHeader();
			this.colZaiko = new ColumnHeader();
			this.colTimeSale = new ColumnHeader();
			this.mnuListContext = new ContextMenuStrip(this.components);
			this.mnuListReload = new ToolStripMenuItem();
			this.mnuListOrder = new ToolStripMenuItem();
			this.toolStripMenuItem6 = new ToolStripSeparator();
			this.mnuListDelete = new ToolStripMenuItem();
			this.iglListDummy = new ImageList(this.components);
			this.lsvInfoList = new ListView();
			this.colInfoCategory = new ColumnHeader();
			this.colInfoDate = new ColumnHeader();
			this.colInfoTime = new ColumnHeader();
			this.colInfoMessage = new ColumnHeader();
			this.iglInfoList = new ImageList(this.components);
			this.tlbInfo = new ToolStrip();
			this.tlbInfoLabelTitle = new ToolStripLabel();
			this.btnInfoClose = new ToolStripButton();
			this.stsStatus = new StatusStrip();
			this.stsLabelTime = new ToolStripStatusLabel();
			this.stsLabelProgress = new ToolStripStatusLabel();
			this.stsProgressBar = new ToolStripProgressBar();
			this.timTimer = new Timer(this.components);
			this.mnuTreeContext.SuspendLayout();
			this.mnuMain.SuspendLayout();
			this.splMainContainer.Panel1.SuspendLayout();
			this.splMainContainer.Panel2.SuspendLayout();
			this.splMainContainer.SuspendLayout();
			this.splRightContainer.Panel1.SuspendLayout();
			this.splRightContainer.Panel2.SuspendLayout();
			this.splRightContainer.SuspendLayout();
			this.tlbItem.SuspendLayout();
			this.mnuListContext.SuspendLayout();
			this.tlbInfo.SuspendLayout();
			this.stsStatus.SuspendLayout();
			base.SuspendLayout();
			System.Windows.Forms.ToolStripItem[] toolStripItems = new System.Windows.Forms.ToolStripItem[] { this.mnuTreeExpand, this.toolStripMenuItem3, this.mnuTreeNew, this.toolStripMenuItem1, this.mnuTreeDelete, this.mnuTreeName, this.toolStripMenuItem2, this.mnuTreeProperty };
			this.mnuTreeContext.Items.AddRange(toolStripItems);
			this.mnuTreeContext.Name = "mnuTreeContext";
			this.mnuTreeContext.Size = new System.Drawing.Size(146, 0x84);
			this.mnuTreeContext.Opening += new System.ComponentModel.CancelEventHandler(this.mnuTreeContext_Opening);
			this.mnuTreeExpand.Font = new Font("MS UI Gothic", 9f, FontStyle.Bold);
			this.mnuTreeExpand.Name = "mnuTreeExpand";
			this.mnuTreeExpand.Size = new System.Drawing.Size(0x91, 0x16);
			this.mnuTreeExpand.Text = "展開(&A)";
			this.mnuTreeExpand.Click += new System.EventHandler(this.mnuTreeExpand_Click);
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(0x8e, 6);
			System.Windows.Forms.ToolStripItem[] toolStripItemArray2 = new System.Windows.Forms.ToolStripItem[] { this.mnuTreeNewGroup, this.mnuTreeNewItem };
			this.mnuTreeNew.DropDownItems.AddRange(toolStripItemArray2);
			this.mnuTreeNew.Name = "mnuTreeNew";
			this.mnuTreeNew.Size = new System.Drawing.Size(0x91, 0x16);
			this.mnuTreeNew.Text = "新規作成(&W)";
			this.mnuTreeNewGroup.Image = (Image) manager.GetObject("mnuTreeNewGroup.Image");
			this.mnuTreeNewGroup.Name = "mnuTreeNewGroup";
			this.mnuTreeNewGroup.Size = new System.Drawing.Size(0x7c, 0x16);
			this.mnuTreeNewGroup.Text = "グループ(&G)";
			this.mnuTreeNewGroup.Click += new System.EventHandler(this.mnuTreeNewGroup_Click);
			this.mnuTreeNewItem.Image = (Image) manager.GetObject("mnuTreeNewItem.Image");
			this.mnuTreeNewItem.Name = "mnuTreeNewItem";
			this.mnuTreeNewItem.Size = new System.Drawing.Size(0x7c, 0x16);
			this.mnuTreeNewItem.Text = "商品(&I)...";
			this.mnuTreeNewItem.Click += new System.EventHandler(this.mnuTreeNewItem_Click);
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(0x8e, 6);
			this.mnuTreeDelete.Name = "mnuTreeDelete";
			this.mnuTreeDelete.Size = new System.Drawing.Size(0x91, 0x16);
			this.mnuTreeDelete.Text = "削除(&D)";
			this.mnuTreeDelete.Click += new System.EventHandler(this.mnuTreeDelete_Click);
			this.mnuTreeName.Name = "mnuTreeName";
			this.mnuTreeName.Size = new System.Drawing.Size(0x91, 0x16);
			this.mnuTreeName.Text = "名前の変更(&M)";
			this.mnuTreeName.Click += new System.EventHandler(this.mnuTreeName_Click);
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(0x8e, 6);
			this.mnuTreeProperty.Name = "mnuTreeProperty";
			this.mnuTreeProperty.Size = new System.Drawing.Size(0x91, 0x16);
			this.mnuTreeProperty.Text = "プロパティ(&R)...";
			System.Windows.Forms.ToolStripItem[] toolStripItemArray3 = new System.Windows.Forms.ToolStripItem[] { this.mnuFile, this.mnuView, this.mnuTool, this.mnuHelp };
			this.mnuMain.Items.AddRange(toolStripItemArray3);
			this.mnuMain.Location = new System.Drawing.Point(0, 0);
			this.mnuMain.Name = "mnuMain";
			this.mnuMain.Size = new System.Drawing.Size(0x278, 0x18);
			this.mnuMain.TabIndex = 0;
			this.mnuMain.Text = "menuStrip1";
			System.Windows.Forms.ToolStripItem[] toolStripItemArray4 = new System.Windows.Forms.ToolStripItem[] { this.mnuFileNew, this.toolStripMenuItem4, this.mnuFileDelete, this.mnuFileName, this.mnuFileProperty, this.toolStripMenuItem5, this.mnuFileClose };
			this.mnuFile.DropDownItems.AddRange(toolStripItemArray4);
			this.mnuFile.Name = "mnuFile";
			this.mnuFile.Size = new System.Drawing.Size(0x42, 0x14);
			this.mnuFile.Text = "ファイル(&F)";
			this.mnuFile.DropDownOpening += new System.EventHandler(this.mnuFile_DropDownOpening);
			System.Windows.Forms.ToolStripItem[] toolStripItemArray5 = new System.Windows.Forms.ToolStripItem[] { this.mnuFileNewGroup, this.mnuFileNewItem };
			this.mnuFileNew.DropDownItems.AddRange(toolStripItemArray5);
			this.mnuFileNew.Name = "mnuFileNew";
			this.mnuFileNew.Size = new System.Drawing.Size(0x91, 0x16);
			this.mnuFileNew.Text = "新規作成(&W)";
			this.mnuFileNewGroup.Image = (Image) manager.GetObject("mnuFileNewGroup.Image");
			this.mnuFileNewGroup.Name = "mnuFileNewGroup";
			this.mnuFileNewGroup.Size = new System.Drawing.Size(0x7c, 0x16);
			this.mnuFileNewGroup.Text = "グループ(&G)";
			this.mnuFileNewGroup.Click += new System.EventHandler(this.mnuFileNewGroup_Click);
			this.mnuFileNewItem.Image = (Image) manager.GetObject("mnuFileNewItem.Image");
			this.mnuFileNewItem.Name = "mnuFileNewItem";
			this.mnuFileNewItem.Size = new System.Drawing.Size(0x7c, 0x16);
			this.mnuFileNewItem.Text = "商品(&I)...";
			this.mnuFileNewItem.Click += new System.EventHandler(this.mnuFileNewItem_Click);
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(0x8e, 6);
			this.mnuFileDelete.Name = "mnuFileDelete";
			this.mnuFileDelete.Size = new System.Drawing.Size(0x91, 0x16);
			this.mnuFileDelete.Text = "削除(&D)";
			this.mnuFileDelete.Click += new System.EventHandler(this.mnuFileDelete_Click);
			this.mnuFileName.Name = "mnuFileName";
			this.mnuFileName.Size = new System.Drawing.Size(0x91, 0x16);
			this.mnuFileName.Text = "名前の変更(&M)";
			this.mnuFileName.Click += new System.EventHandler(this.mnuFileName_Click);
			this.mnuFileProperty.Name = "mnuFileProperty";
			this.mnuFileProperty.Size = new System.Drawing.Size(0x91, 0x16);
			this.mnuFileProperty.Text = "プロパティ(&R)";
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Size = new System.Drawing.Size(0x8e, 6);
			this.mnuFileClose.Name = "mnuFileClose";
			this.mnuFileClose.Size = new System.Drawing.Size(0x91, 0x16);
			this.mnuFileClose.Text = "閉じる(&C)";
			this.mnuFileClose.Click += new System.EventHandler(this.mnuFileClose_Click);
			System.Windows.Forms.ToolStripItem[] toolStripItemArray6 = new System.Windows.Forms.ToolStripItem[] { this.mnuViewInfoBar, this.mnuViewStatusBar };
			this.mnuView.DropDownItems.AddRange(toolStripItemArray6);
			this.mnuView.Name = "mnuView";
			this.mnuView.Size = new System.Drawing.Size(0x39, 0x14);
			this.mnuView.Text = "表示(&V)";
			this.mnuViewInfoBar.Name = "mnuViewInfoBar";
			this.mnuViewInfoBar.Size = new System.Drawing.Size(150, 0x16);
			this.mnuViewInfoBar.Text = "実行結果(&I)";
			this.mnuViewInfoBar.Click += new System.EventHandler(this.mnuViewInfoBar_Click);
			this.mnuViewStatusBar.Name = "mnuViewStatusBar";
			this.mnuViewStatusBar.Size = new System.Drawing.Size(150, 0x16);
			this.mnuViewStatusBar.Text = "ステータスバー(&S)";
			this.mnuViewStatusBar.Click += new System.EventHandler(this.mnuViewStatusBar_Click);
			System.Windows.Forms.ToolStripItem[] toolStripItemArray7 = new System.Windows.Forms.ToolStripItem[] { this.mnuToolOption };
			this.mnuTool.DropDownItems.AddRange(toolStripItemArray7);
			this.mnuTool.Name = "mnuTool";
			this.mnuTool.Size = new System.Drawing.Size(0x3d, 0x14);
			this.mnuTool.Text = "ツール(&T)";
			this.mnuToolOption.Name = "mnuToolOption";
			this.mnuToolOption.Size = new System.Drawing.Size(0x87, 0x16);
			this.mnuToolOption.Text = "オプション(&O)...";
			this.mnuToolOption.Click += new System.EventHandler(this.mnuToolOption_Click);
			System.Windows.Forms.ToolStripItem[] toolStripItemArray8 = new System.Windows.Forms.ToolStripItem[] { this.mnuHelpHelp, this.toolStripMenuItem7, this.mnuHelpAbout };
			this.mnuHelp.DropDownItems.AddRange(toolStripItemArray8);
			this.mnuHelp.Name = "mnuHelp";
			this.mnuHelp.ShortcutKeys = Keys.F1;
			this.mnuHelp.Size = new System.Drawing.Size(0x3e, 0x14);
			this.mnuHelp.Text = "ヘルプ(&H)";
			this.mnuHelpHelp.Name = "mnuHelpHelp";
			this.mnuHelpHelp.ShortcutKeys = Keys.F1;
			this.mnuHelpHelp.Size = new System.Drawing.Size(0xa1, 0x16);
			this.mnuHelpHelp.Text = "ヘルプ(&H)";
			this.mnuHelpHelp.Click += new System.EventHandler(this.mnuHelpHelp_Click);
			this.toolStripMenuItem7.Name = "toolStripMenuItem7";
			this.toolStripMenuItem7.Size = new System.Drawing.Size(0x9e, 6);
			this.mnuHelpAbout.Name = "mnuHelpAbout";
			this.mnuHelpAbout.Size = new System.Drawing.Size(0xa1, 0x16);
			this.mnuHelpAbout.Text = "バージョン情報(&A)...";
			this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
			this.tlbMain.Location = new System.Drawing.Point(0, 0x18);
			this.tlbMain.Name = "tlbMain";
			this.tlbMain.Size = new System.Drawing.Size(0x2de, 0x19);
			this.tlbMain.TabIndex = 1;
			this.tlbMain.Text = "toolStrip1";
			this.tlbMain.Visible = false;
			this.splMainContainer.BorderStyle = BorderStyle.Fixed3D;
			this.splMainContainer.Dock = DockStyle.Fill;
			this.splMainContainer.Location = new System.Drawing.Point(0, 0x18);
			this.splMainContainer.Name = "splMainContainer";
			this.splMainContainer.Panel1.Controls.Add(this.trvMainTree);
			this.splMainContainer.Panel1MinSize = 100;
			this.splMainContainer.Panel2.Controls.Add(this.splRightContainer);
			this.splMainContainer.Panel2MinSize = 100;
			this.splMainContainer.Size = new System.Drawing.Size(0x278, 0x168);
			this.splMainContainer.SplitterDistance = 0xa7;
			this.splMainContainer.TabIndex = 3;
			this.trvMainTree.AllowDrop = true;
			this.trvMainTree.CheckBoxes = true;
			this.trvMainTree.Dock = DockStyle.Fill;
			this.trvMainTree.ImageKey = "item";
			this.trvMainTree.ImageList = this.iglTreeImage;
			this.trvMainTree.LabelEdit = true;
			this.trvMainTree.Location = new System.Drawing.Point(0, 0);
			this.trvMainTree.Name = "trvMainTree";
			node1.Checked = true;
			node1.ContextMenuStrip = this.mnuTreeContext;
			node1.ImageKey = "root";
			node1.Name = "root";
			node1.SelectedImageKey = "root";
			node1.StateImageKey = "(なし)";
			node1.Text = "ルート";
			this.trvMainTree.Nodes.AddRange(new TreeNode[] { node1 });
			this.trvMainTree.SelectedImageIndex = 3;
			this.trvMainTree.ShowRootLines = false;
			this.trvMainTree.Size = new System.Drawing.Size(0xa3, 0x164);
			this.trvMainTree.TabIndex = 0;
			this.trvMainTree.AfterCheck += new TreeViewEventHandler(this.trvMainTree_AfterCheck);
			this.trvMainTree.AfterCollapse += new TreeViewEventHandler(this.trvMainTree_AfterCollapse);
			this.trvMainTree.AfterLabelEdit += new NodeLabelEditEventHandler(this.trvMainTree_AfterLabelEdit);
			this.trvMainTree.BeforeCollapse += new TreeViewCancelEventHandler(this.trvMainTree_BeforeCollapse);
			this.trvMainTree.DragDrop += new DragEventHandler(this.trvMainTree_DragDrop);
			this.trvMainTree.AfterSelect += new TreeViewEventHandler(this.trvTreeMain_AfterSelect);
			this.trvMainTree.DragEnter += new DragEventHandler(this.trvMainTree_DragEnter);
			this.trvMainTree.BeforeLabelEdit += new NodeLabelEditEventHandler(this.trvTreeMain_BeforeLabelEdit);
			this.trvMainTree.ItemDrag += new ItemDragEventHandler(this.trvMainTree_ItemDrag);
			this.trvMainTree.DragOver += new DragEventHandler(this.trvMainTree_DragEnter);
			this.iglTreeImage.ImageStream = (ImageListStreamer) manager.GetObject("iglTreeImage.ImageStream");
			this.iglTreeImage.TransparentColor = Color.Transparent;
			this.iglTreeImage.Images.SetKeyName(0, "root");
			this.iglTreeImage.Images.SetKeyName(1, "group");
			this.iglTreeImage.Images.SetKeyName(2, "group_open");
			this.iglTreeImage.Images.SetKeyName(3, "group_stop");
			this.iglTreeImage.Images.SetKeyName(4, "item_stop");
			this.iglTreeImage.Images.SetKeyName(5, "root_stop");
			this.iglTreeImage.Images.SetKeyName(6, "item");
			this.splRightContainer.BorderStyle = BorderStyle.FixedSingle;
			this.splRightContainer.Dock = DockStyle.Fill;
			this.splRightContainer.Location = new System.Drawing.Point(0, 0);
			this.splRightContainer.Name = "splRightContainer";
			this.splRightContainer.Orientation = Orientation.Horizontal;
			this.splRightContainer.Panel1.Controls.Add(this.tlbItem);
			this.splRightContainer.Panel1.Controls.Add(this.lsvMainList);
			this.splRightContainer.Panel1MinSize = 0x90;
			this.splRightContainer.Panel2.Controls.Add(this.lsvInfoList);
			this.splRightContainer.Panel2.Controls.Add(this.tlbInfo);
			this.splRightContainer.Panel2MinSize = 90;
			this.splRightContainer.Size = new System.Drawing.Size(0x1c9, 0x164);
			this.splRightContainer.SplitterDistance = 0xf4;
			this.splRightContainer.TabIndex = 2;
			this.tlbItem.GripStyle = ToolStripGripStyle.Hidden;
			System.Windows.Forms.ToolStripItem[] toolStripItemArray9 = new System.Windows.Forms.ToolStripItem[] { this.toolStripLabel1, this.tlbLabelGroup, this.toolStripLabel3, this.btnSearch, this.txtSearchKeyword };
			this.tlbItem.Items.AddRange(toolStripItemArray9);
			this.tlbItem.Location = new System.Drawing.Point(0, 0);
			this.tlbItem.Name = "tlbItem";
			this.tlbItem.Size = new System.Drawing.Size(0x1c7, 0x19);
			this.tlbItem.TabIndex = 1;
			this.tlbItem.Text = "toolStrip1";
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Size = new System.Drawing.Size(0x3d, 0x16);
			this.toolStripLabel1.Text = "商品一覧 [";
			this.tlbLabelGroup.Name = "tlbLabelGroup";
			this.tlbLabelGroup.Size = new System.Drawing.Size(0x21, 0x16);
			this.tlbLabelGroup.Text = "ルート";
			this.toolStripLabel3.Name = "toolStripLabel3";
			this.toolStripLabel3.Size = new System.Drawing.Size(9, 0x16);
			this.toolStripLabel3.Text = "]";
			this.btnSearch.Alignment = ToolStripItemAlignment.Right;
			this.btnSearch.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.btnSearch.Image = (Image) manager.GetObject("btnSearch.Image");
			this.btnSearch.ImageTransparentColor = Color.Magenta;
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(0x17, 0x16);
			this.btnSearch.Text = "検索";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.txtSearchKeyword.Alignment = ToolStripItemAlignment.Right;
			this.txtSearchKeyword.Name = "txtSearchKeyword";
			this.txtSearchKeyword.Size = new System.Drawing.Size(160, 0x19);
			this.txtSearchKeyword.ToolTipText = "キーワードで検索";
			this.txtSearchKeyword.KeyPress += new KeyPressEventHandler(this.txtSearchKeyword_KeyPress);
			this.txtSearchKeyword.Click += new System.EventHandler(this.toolStripTextBox1_Click);
			this.lsvMainList.AllowDrop = true;
			this.lsvMainList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lsvMainList.BackColor = SystemColors.Window;
			System.Windows.Forms.ColumnHeader[] headerArray2 = new System.Windows.Forms.ColumnHeader[] { 
				this.colIndex, this.colRunStatus, this.colLastAccess, this.colItemName, this.colShopName, this.colWatchSpeed, this.colAction, this.colSendMail, this.colUnits, this.colHanbai, 
				this.colZaiko, this.colTimeSale
			 };
			this.lsvMainList.Columns.AddRange(headerArray2);
			this.lsvMainList.ContextMenuStrip = this.mnuListContext;
			this.lsvMainList.ControlPadding = 2;
			this.lsvMainList.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x80);
			this.lsvMainList.FullRowSelect = true;
			this.lsvMainList.GridLines = true;
			this.lsvMainList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.lsvMainList.Location = new System.Drawing.Point(-1, 0x19);
			this.lsvMainList.MultiSelect = false;
			this.lsvMainList.Name = "lsvMainList";
			this.lsvMainList.OwnerDraw = true;
			this.lsvMainList.Size = new System.Drawing.Size(0x1c9, 220);
			this.lsvMainList.SmallImageList = this.iglListDummy;
			this.lsvMainList.TabIndex = 0;
			this.lsvMainList.UseCompatibleStateImageBehavior = false;
			this.lsvMainList.View = View.Details;
			this.lsvMainList.SelectedIndexChanged += new System.EventHandler(this.lsvMainList_SelectedIndexChanged);
			this.lsvMainList.Leave += new System.EventHandler(this.lsvMainList_Leave);
			this.lsvMainList.Enter += new System.EventHandler(this.lsvMainList_Enter);
			this.lsvMainList.DragDrop += new DragEventHandler(this.lsvMainList_DragDrop);
			this.lsvMainList.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.lsvMainList_ItemSelectionChanged);
			this.lsvMainList.DragEnter += new DragEventHandler(this.lsvMainList_DragEnter);
			this.colIndex.Text = "";
			this.colIndex.Width = 0x15;
			this.colRunStatus.Text = "実行状態";
			this.colRunStatus.Width = 70;
			this.colLastAccess.Text = "最新アクセス";
			this.colLastAccess.Width = 0x34;
			this.colItemName.Text = "商品名";
			this.colItemName.Width = 0x90;
			this.colShopName.Text = "ショップ名";
			this.colShopName.Width = 0x48;
			this.colWatchSpeed.Text = "速度";
			this.colWatchSpeed.Width = 0x4d;
			this.colAction.Text = "動作";
			this.colAction.Width = 0x7c;
			this.colSendMail.Text = "通知メール";
			this.colUnits.Text = "個数";
			this.colUnits.TextAlign = HorizontalAlignment.Right;
			this.colUnits.Width = 40;
			this.colHanbai.Text = "販売状態";
			this.colHanbai.Width = 0x3f;
			this.colZaiko.Text = "在庫状態";
			this.colZaiko.Width = 80;
			this.colTimeSale.Text = "販売期間";
			this.colTimeSale.Width = 0x120;
			System.Windows.Forms.ToolStripItem[] toolStripItemArray10 = new System.Windows.Forms.ToolStripItem[] { this.mnuListReload, this.mnuListOrder, this.toolStripMenuItem6, this.mnuListDelete };
			this.mnuListContext.Items.AddRange(toolStripItemArray10);
			this.mnuListContext.Name = "mnuListContext";
			this.mnuListContext.Size = new System.Drawing.Size(0x8d, 0x4c);
			this.mnuListContext.Opening += new System.ComponentModel.CancelEventHandler(this.mnuListContext_Opening);
			this.mnuListReload.Image = (Image) manager.GetObject("mnuListReload.Image");
			this.mnuListReload.Name = "mnuListReload";
			this.mnuListReload.Size = new System.Drawing.Size(140, 0x16);
			this.mnuListReload.Text = "今すぐ確認(&R)";
			this.mnuListReload.Click += new System.EventHandler(this.mnuListReload_Click);
			this.mnuListOrder.Name = "mnuListOrder";
			this.mnuListOrder.Size = new System.Drawing.Size(140, 0x16);
			this.mnuListOrder.Text = "自動注文(&O)";
			this.mnuListOrder.Click += new System.EventHandler(this.mnuListOrder_Click);
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			this.toolStripMenuItem6.Size = new System.Drawing.Size(0x89, 6);
			this.mnuListDelete.Name = "mnuListDelete";
			this.mnuListDelete.Size = new System.Drawing.Size(140, 0x16);
			this.mnuListDelete.Text = "削除(&D)";
			this.mnuListDelete.Click += new System.EventHandler(this.mnuListDelete_Click);
			this.iglListDummy.ColorDepth = ColorDepth.Depth8Bit;
			this.iglListDummy.ImageSize = new System.Drawing.Size(1, 0x18);
			this.iglListDummy.TransparentColor = Color.Transparent;
			this.lsvInfoList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			System.Windows.Forms.ColumnHeader[] headerArray3 = new System.Windows.Forms.ColumnHeader[] { this.colInfoCategory, this.colInfoDate, this.colInfoTime, this.colInfoMessage };
			this.lsvInfoList.Columns.AddRange(headerArray3);
			this.lsvInfoList.FullRowSelect = true;
			this.lsvInfoList.GridLines = true;
			this.lsvInfoList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.lsvInfoList.Location = new System.Drawing.Point(-1, 0x19);
			this.lsvInfoList.Name = "lsvInfoList";
			this.lsvInfoList.Size = new System.Drawing.Size(0x1c9, 0x54);
			this.lsvInfoList.SmallImageList = this.iglInfoList;
			this.lsvInfoList.TabIndex = 1;
			this.lsvInfoList.UseCompatibleStateImageBehavior = false;
			this.lsvInfoList.View = View.Details;
			this.colInfoCategory.Text = "種類";
			this.colInfoCategory.Width = 0x33;
			this.colInfoDate.Text = "日付";
			this.colInfoDate.Width = 0x48;
			this.colInfoTime.Text = "時刻";
			this.colInfoTime.Width = 0x34;
			this.colInfoMessage.Text = "内容";
			this.colInfoMessage.Width = 0xfd;
			this.iglInfoList.ColorDepth = ColorDepth.Depth8Bit;
			this.iglInfoList.ImageSize = new System.Drawing.Size(0x10, 0x10);
			this.iglInfoList.TransparentColor = Color.Transparent;
			this.tlbInfo.GripStyle = ToolStripGripStyle.Hidden;
			System.Windows.Forms.ToolStripItem[] toolStripItemArray11 = new System.Windows.Forms.ToolStripItem[] { this.tlbInfoLabelTitle, this.btnInfoClose };
			this.tlbInfo.Items.AddRange(toolStripItemArray11);
			this.tlbInfo.Location = new System.Drawing.Point(0, 0);
			this.tlbInfo.Name = "tlbInfo";
			this.tlbInfo.Size = new System.Drawing.Size(0x1c7, 0x19);
			this.tlbInfo.TabIndex = 0;
			this.tlbInfo.Text = "toolStrip2";
			this.tlbInfoLabelTitle.Name = "tlbInfoLabelTitle";
			this.tlbInfoLabelTitle.Size = new System.Drawing.Size(0x35, 0x16);
			this.tlbInfoLabelTitle.Text = "実行結果";
			this.btnInfoClose.Alignment = ToolStripItemAlignment.Right;
			this.btnInfoClose.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.btnInfoClose.Image = (Image) manager.GetObject("btnInfoClose.Image");
			this.btnInfoClose.ImageTransparentColor = Color.Magenta;
			this.btnInfoClose.Name = "btnInfoClose";
			this.btnInfoClose.Size = new System.Drawing.Size(0x17, 0x16);
			this.btnInfoClose.Text = "toolStripButton1";
			this.btnInfoClose.ToolTipText = "閉じる";
			this.btnInfoClose.Click += new System.EventHandler(this.btnInfoClose_Click);
			System.Windows.Forms.ToolStripItem[] toolStripItemArray12 = new System.Windows.Forms.ToolStripItem[] { this.stsLabelTime, this.stsLabelProgress, this.stsProgressBar };
			this.stsStatus.Items.AddRange(toolStripItemArray12);
			this.stsStatus.Location = new System.Drawing.Point(0, 0x180);
			this.stsStatus.Name = "stsStatus";
			this.stsStatus.ShowItemToolTips = true;
			this.stsStatus.Size = new System.Drawing.Size(0x278, 0x16);
			this.stsStatus.TabIndex = 2;
			this.stsLabelTime.BorderSides =  (ToolStripStatusLabelBorderSides.Left |  (ToolStripStatusLabelBorderSides.Top |  (ToolStripStatusLabelBorderSides.Right |  ToolStripStatusLabelBorderSides.Bottom)));
			this.stsLabelTime.BorderStyle = Border3DStyle.SunkenOuter;
			this.stsLabelTime.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.stsLabelTime.Name = "stsLabelTime";
			this.stsLabelTime.Size = new System.Drawing.Size(13, 0x11);
			this.stsLabelTime.Text = " ";
			this.stsLabelProgress.BorderSides =  (ToolStripStatusLabelBorderSides.Left |  (ToolStripStatusLabelBorderSides.Top |  (ToolStripStatusLabelBorderSides.Right |  ToolStripStatusLabelBorderSides.Bottom)));
			this.stsLabelProgress.BorderStyle = Border3DStyle.SunkenOuter;
			this.stsLabelProgress.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.stsLabelProgress.Name = "stsLabelProgress";
			this.stsLabelProgress.Size = new System.Drawing.Size(13, 0x11);
			this.stsLabelProgress.Text = " ";
			this.stsLabelProgress.ToolTipText = "確認中/監視中（確認中＋待機中）/全商品";
			this.stsProgressBar.Name = "stsProgressBar";
			this.stsProgressBar.Size = new System.Drawing.Size(100, 0x10);
			this.timTimer.Interval = 0x1f5;
			this.timTimer.Tick += new System.EventHandler(this.timTimer_Tick);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Control;
			base.ClientSize = new System.Drawing.Size(0x278, 0x196);
			base.Controls.Add(this.splMainContainer);
			base.Controls.Add(this.stsStatus);
			base.Controls.Add(this.mnuMain);
			base.Controls.Add(this.tlbMain);
			base.Icon = (Icon) manager.GetObject("$this.Icon");
			base.Name = "FormMain";
			this.Text = "楽天Watcher";
			base.Deactivate += new System.EventHandler(this.FormMain_Deactivate);
			base.Load += new System.EventHandler(this.FormMain_Load);
			base.Shown += new System.EventHandler(this.FormMain_Shown);
			base.Activated += new System.EventHandler(this.FormMain_Activated);
			base.FormClosed += new FormClosedEventHandler(this.FormMain_FormClosed);
			base.Leave += new System.EventHandler(this.FormMain_Leave);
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
			this.tlbItem.ResumeLayout(false);
			this.tlbItem.PerformLayout();
			this.mnuListContext.ResumeLayout(false);
			this.tlbInfo.ResumeLayout(false);
			this.tlbInfo.PerformLayout();
			this.stsStatus.ResumeLayout(false);
			this.stsStatus.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		public RwApp App
		{
			get
			{
				return m_App;
			}
		}

		public bool DeleyRefresh
		{
			get
			{
				return m_DeleyRefresh;
			}
			set
			{
				bool prev = m_DeleyRefresh;
				m_DeleyRefresh = value;
				
				// Only a change from false to true acts. It then runs whichever of refreshTree and
				// refreshList was recorded as pending; every other change only stores the value.
				if(value == true && prev == false)
				{
					if(m_TreeRefreshing == true)
					{
						m_TreeRefreshing = false;
						refreshTree();
					}
					if(m_ListRefreshing == true)
					{
						m_ListRefreshing = false;
						refreshList();
					}
					
				}

			}
		}

		private RwGroup ActiveGroup
		{
			get
			{
				return m_ActiveGroup;
			}
			// Assigning the group that is already active does nothing. A different group renames
			// the toolbar label and schedules a list rebuild; null would fail on Name.
			set
			{
				if(m_ActiveGroup != value)
				{
					m_ActiveGroup = value;
					this.tlbLabelGroup.Text = m_ActiveGroup.Name;
					refreshList();
				}
			}
		}

		private TreeNode ContextNode
		{
			get
			{
				ContextMenuStrip contextMenu = mnuTreeContext;
				// Turns the menu's screen position into tree coordinates by subtracting the tree,
				// form and splitter offsets and the frame size (Width minus ClientSize.Width).
				// When the point misses every node, the selected node is used instead.
				int x = contextMenu.Left - this.trvMainTree.Left - this.Left - this.splMainContainer.Left - (this.Width - this.ClientSize.Width);
				int y = contextMenu.Top - this.trvMainTree.Top - this.Top - this.splMainContainer.Top - (this.Height - this.ClientSize.Height);
				TreeNode node = this.trvMainTree.GetNodeAt(x,y);
				if(node == null)
				{
					node = this.trvMainTree.SelectedNode;
				}
				return node;
			}
		}

		private EXListViewItem ContextList
		{
			get
			{
				// Does the same screen-to-list conversion as ContextNode and also subtracts the
				// item toolbar height. It returns a row only when the row's top is at or above the
				// point, and otherwise null.
				int x = mnuListContext.Left - lsvMainList.Left - this.Left - splMainContainer.Panel2.Left - (this.Width - this.ClientSize.Width);
				int y = mnuListContext.Top - lsvMainList.Top - this.Top - splMainContainer.Panel2.Top - tlbItem.Height - (this.Height - this.ClientSize.Height);
				lsvMainList.HitTest(x,y);
				EXListViewItem list = (EXListViewItem)lsvMainList.GetItemAt(x,y);
				if(list != null)
				{
					if(list.Position.Y <= y)
					{
						return list;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Called from outside the form to uncheck the search button.
		/// </summary>
		public void closeSearch()
		{
			btnSearch.Checked = false;
		}

		/// <summary>
		/// Pushes an item's new state into its list row, when that row is shown, and into the tree.
		/// The parent check box is resynced with the group's Watched value, and the node text is
		/// rebuilt as item name, full-width colon, shop name. Each value is compared before it is
		/// assigned, because setting Checked raises AfterCheck.
		/// </summary>
		void refreshItem(RwItem item)
		{
			EXListViewItem list = findList(item.Key);
			if(list != null)
			{
				updateListItem(list,item);
			}
			
			RwGroup parent = App.Document.Root.findGroup(item.ParentKey);
			TreeNode parentNode = findNode(trvMainTree.Nodes[0],item.ParentKey);
			TreeNode node = findNode(parentNode,item.Key);
			
			if(parentNode.Checked != parent.Watched)
			{
				parentNode.Checked = parent.Watched;
			}
			
			string text = item.ItemName + "：" + item.ShopName;
			if(node.Text != text)
			{
				node.Text = item.ItemName + "：" + item.ShopName;
			}

		}

		/// <summary>
		/// Returns count spaces; Spc(3) gives three spaces. The result is used as the text under
		/// sub-items that host a control.
		/// </summary>
		String Spc(int count)
		{
			String result = "";
			for(int i=0;i<count;i++)
			{
				result += " ";
			}
			return result;
		}

		bool isRoot(TreeNode node)
		{
			return node.Name.Equals(NAME_ROOT);
		}

		bool isGroup(TreeNode node)
		{
			return (node.Name.IndexOf(NAME_GROUP) == 0);
		}

		bool isItem(TreeNode node)
		{
			return (node.Name.IndexOf(NAME_ITEM) == 0);
		}

		/// <summary>
		/// An item counts as enabled only when it and every ancestor group up to the root are
		/// watched. For example, item watched, group watched and root unwatched gives false.
		/// </summary>
		bool isEnabled(RwItem item)
		{
			
			if(item.Watched == true)
			{
				return isEnabled(App.Document.Root.findGroup(item.ParentKey));
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Walks up by ParentKey. The group with a null ParentKey, the root, ends the walk by
		/// returning its own Watched value, which is true at that point.
		/// </summary>
		bool isEnabled(RwGroup group)
		{
			if(group.Watched == true)
			{
				if(group.ParentKey == null)
				{
					return group.Watched;
				}
				else
				{
					return isEnabled(App.Document.Root.findGroup(group.ParentKey));
				}
			}
			else
			{
				return false;
			}
		}


		void createTree()
		{
			// The root node comes from InitializeComponent and only gets its Tag, check and text
			// here. findNode starts at Nodes[0] and calls Tag.Equals, so that Tag must not stay
			// null.
			TreeNode node = this.trvMainTree.Nodes[0];
			node.Tag = App.Document.Root.Key;
			node.Checked = App.Document.Root.Watched;
			node.Text = App.Document.Root.Name;
			createTree(node,App.Document.Root);
		}

		void createTree(TreeNode parentNode,RwGroup group)
		{
			// Adds child groups first, then items. Each new node copies the parent's context menu
			// so every node opens the tree menu. Groups recurse and items are leaves named "item_"
			// plus ItemName.
			for(int i=0;i<group.Groups.Length;i++)
			{
				RwGroup childGroup = group.Groups[i];
				TreeNode childNode = new TreeNode();
				childNode.Name = NAME_GROUP + childGroup.Name;
				childNode.Tag = childGroup.Key;
				childNode.Checked = childGroup.Watched;
				childNode.Text = childGroup.Name;
				childNode.ContextMenuStrip = parentNode.ContextMenuStrip;
				parentNode.Nodes.Add(childNode);
				createTree(childNode,childGroup);
			}

			for(int i=0;i<group.Items.Length;i++)
			{
				RwItem childItem = group.Items[i];
				TreeNode childNode = new TreeNode();
				childNode.Text = childItem.ItemName + "：" + childItem.ShopName;
				childNode.Name = NAME_ITEM + childItem.ItemName;
				childNode.Tag = childItem.Key;
				childNode.Checked = childItem.Watched;
				childNode.ContextMenuStrip = parentNode.ContextMenuStrip;
				parentNode.Nodes.Add(childNode);
			}

		}

		/// <summary>
		/// While deferred, this only records that a tree refresh is pending.
		/// </summary>
		void refreshTree()
		{
			if(DeleyRefresh == true)
			{
				m_TreeRefreshing = true;
				return;
			}

			refreshTree(trvMainTree.Nodes[0],true);
		}

		/// <summary>
		/// Recomputes icons. A group or item shows the active image only when its own box and every
		/// ancestor's box are checked, which is passed down as parentWatched &amp;&amp;
		/// node.Checked; the root's image depends only on its own box. For example, root checked,
		/// group unchecked, item checked gives "item_stop". Tooltips show the parent key.
		/// </summary>
		void refreshTree(TreeNode node,bool parentWatched)
		{
			if(isRoot(node))
			{
				if(node.Checked == true)
				{
					node.ImageKey = "root";
					node.SelectedImageKey = "root";
				}
				else
				{
					node.ImageKey = "root_stop";
					node.SelectedImageKey = "root_stop";
				}
			}
			else if(isGroup(node))
			{
				if(node.Checked == true && parentWatched != false)
				{
					node.ImageKey = "group";
					node.SelectedImageKey = "group_open";
				}
				else
				{
					node.ImageKey = "group_stop";
					node.SelectedImageKey = "group_stop";
				}

				RwGroup group = App.Document.Root.findGroup(node.Tag);
				node.ToolTipText = group.ParentKey;
				
			}
			else if(isItem(node))
			{
				if(node.Checked == true && parentWatched != false)
				{
					node.ImageKey = "item";
					node.SelectedImageKey = "item";
				}
				else
				{
					node.ImageKey = "item_stop";
					node.SelectedImageKey = "item_stop";
				}
				
				RwItem item = App.Document.Root.findItem(node.Tag);
				node.ToolTipText = item.ParentKey;
			}

			foreach(TreeNode child in node.Nodes)
			{
				refreshTree(child,parentWatched && node.Checked);
			}

		}

		/// <summary>
		/// Only raises the pending flag. The rebuild happens in refreshListEx on the next timer
		/// tick, so several calls within one tick rebuild once.
		/// </summary>
		void refreshList()
		{
			this.m_TreeRefreshing = true;
		}

		/// <summary>
		/// Returns when deferred or when nothing is pending. Otherwise it rebuilds rows from the
		/// active group's tree node rather than from the document, so rows follow the tree's
		/// current sorted order. Only direct item children are listed, numbered from 1, and
		/// subgroups are skipped.
		/// </summary>
		void refreshListEx()
		{
			if(DeleyRefresh == true)
				return;

			if(m_TreeRefreshing == false)
				return;
			m_TreeRefreshing = false;

			lsvMainList.BeginUpdate();
			lsvMainList.Items.Clear();
			TreeNode activeNode = this.findNode(trvMainTree.Nodes[0],ActiveGroup.Key);
			int itemCount = 0;
			for(int i=0;i<activeNode.Nodes.Count;i++)
			{
				TreeNode node = activeNode.Nodes[i];
				if(isItem(node))
				{
					itemCount++;
					WatchItem item = (WatchItem)App.Document.Root.findItem(node.Tag);
					addListItem(item,itemCount);
				}
			}
			lsvMainList.EndUpdate();
		}

		/// <summary>
		/// Resyncs each row's watch check box and run-status text after a tree check change. The
		/// check box's Name holds the item key; setting Checked to a different value raises
		/// chkListWatched_CheckedChanged.
		/// </summary>
		void refreshListWatched()
		{
			for(int i=0;i<lsvMainList.Items.Count;i++)
			{
				EXListViewItem list = (EXListViewItem)lsvMainList.Items[i];
				EXControlListViewSubItem subItem = (EXControlListViewSubItem)list.SubItems[(int)ListColumns.Watched];
				CheckBox chkWatched = (CheckBox)subItem.MyControl;
				WatchItem item = (WatchItem)App.Document.Root.findItem(chkWatched.Name);
				chkWatched.Checked = item.Watched;
				chkWatched.Text = item.getRunStatus(isEnabled(item));
			}
		}

		/// <summary>
		/// Depth-first search comparing each node's Tag with key. It returns the first match or
		/// null. Every node in the subtree needs a non-null Tag or Equals throws.
		/// </summary>
		TreeNode findNode(TreeNode node,Object key)
		{
			if(node.Tag.Equals(key) == true)
			{
				return node;
			}
			foreach(TreeNode childNode in node.Nodes)
			{
				TreeNode find = findNode(childNode,key);
				if(find != null)
				{
					return find;
				}
			}

			return null;
		}

		/// <summary>
		/// Builds one row. Text columns get plain sub-items, and the other columns host a CheckBox,
		/// LinkLabel, ComboBox or TextBox. Each control is named with the item key so its handler
		/// can look the item up. Enter and Leave are wired crosswise: focusing a hosted control
		/// removes the row's highlight colors, and leaving it restores them.
		/// </summary>
		void addListItem(WatchItem item,int listIndex)
		{
			EXListViewItem list = new EXListViewItem();
			list.Tag = item.Key;
			lsvMainList.Items.Add(list);
			
			list.SubItems[0].BackColor = SystemColors.Control;
			list.SubItems[0].Text = listIndex.ToString();

			//実行状態
			EXControlListViewSubItem objWatched = new EXControlListViewSubItem();
			CheckBox chkWatched = new CheckBox();
			chkWatched.Name = item.Key;
			// Checked is set before CheckedChanged is wired, so building the row does not write
			// back to the item. The combo boxes below follow the same order.
			chkWatched.Checked = item.Watched;
			chkWatched.CheckedChanged += new EventHandler(chkListWatched_CheckedChanged);
			chkWatched.Text = item.getRunStatus(isEnabled(item));
			chkWatched.Enter += new EventHandler(lsvMainList_Leave);
			chkWatched.Leave += new EventHandler(lsvMainList_Enter);
			// The sub-item's text is only padding painted in the window color, so it matches the
			// background under the hosted control.
			objWatched.Text = Spc(13);
			objWatched.ForeColor = SystemColors.Window;
			list.SubItems.Add(objWatched);
			lsvMainList.AddControlToSubItem(chkWatched,objWatched);

			//最新アクセス
			EXListViewSubItem callAccess = new EXListViewSubItem();
			callAccess.Text = item.LastAccess.ToString("H:mm:ss");
			list.SubItems.Add(callAccess);

			//商品名
			EXControlListViewSubItem objItemName = new EXControlListViewSubItem();
			LinkLabel lnkItemName = new LinkLabel();
			lnkItemName.UseMnemonic = false;
			lnkItemName.TextAlign = ContentAlignment.MiddleLeft;
			lnkItemName.Text = item.ItemName;
			lnkItemName.Name = item.Key;
			lnkItemName.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkListURL_LinkClicked);
			lnkItemName.Enter += new EventHandler(lsvMainList_Leave);
			lnkItemName.Leave += new EventHandler(lsvMainList_Enter);
			// The item name plus a space sits under the link in the window color.
			objItemName.Text = lnkItemName.Text + " ";
			objItemName.ForeColor = SystemColors.Window;
			list.SubItems.Add(objItemName);
			lsvMainList.AddControlToSubItem(lnkItemName,objItemName);

			//ショップ名
			EXListViewSubItem objShopName = new EXListViewSubItem();
			objShopName.Text = item.ShopName;
			list.SubItems.Add(objShopName);

			//速度
			EXControlListViewSubItem objInterval = new EXControlListViewSubItem();
			ComboBox cmlInterval = new ComboBox();
			cmlInterval.Name = item.Key;
			cmlInterval.DropDownStyle = ComboBoxStyle.DropDownList;
			cmlInterval.Items.AddRange(ISymbols.IntervalText);
			cmlInterval.SelectedIndex = item.IntervalIndex; 
			cmlInterval.SelectedIndexChanged += new EventHandler(cmlListInterval_SelectedIndexChanged);
			cmlInterval.Enter += new EventHandler(lsvMainList_Leave);
			cmlInterval.Leave += new EventHandler(lsvMainList_Enter);
			objInterval.Text = Spc(16);
			objInterval.ForeColor = SystemColors.Window;
			list.SubItems.Add(objInterval);
			lsvMainList.AddControlToSubItem(cmlInterval,objInterval);

			//動作
			EXControlListViewSubItem objAction = new EXControlListViewSubItem();
			ComboBox cmlAction = new ComboBox();
			cmlAction.Name = item.Key;
			cmlAction.DropDownStyle = ComboBoxStyle.DropDownList;
			cmlAction.Items.AddRange(ISymbols.ActionText);
			cmlAction.SelectedIndex = (int)item.Action; 
			cmlAction.SelectedIndexChanged += new EventHandler(cmlListAction_SelectedIndexChanged);
			cmlAction.Enter += new EventHandler(lsvMainList_Leave);
			cmlAction.Leave += new EventHandler(lsvMainList_Enter);
			objAction.Text = Spc(28);
			objAction.ForeColor = SystemColors.Window;
			list.SubItems.Add(objAction);
			lsvMainList.AddControlToSubItem(cmlAction,objAction);

			//通知メール
			EXControlListViewSubItem objSendMail = new EXControlListViewSubItem();
			CheckBox chkSendMail = new CheckBox();
			chkSendMail.Name = item.Key;
			chkSendMail.Checked = item.SendMail;
			chkSendMail.CheckedChanged += new EventHandler(chkListSendMail_CheckedChanged);
			chkSendMail.Text = "送信";
			chkSendMail.Enter += new EventHandler(lsvMainList_Leave);
			chkSendMail.Leave += new EventHandler(lsvMainList_Enter);
			objSendMail.Text = Spc(10);
			objSendMail.ForeColor = SystemColors.Window;
			list.SubItems.Add(objSendMail);
			lsvMainList.AddControlToSubItem(chkSendMail,objSendMail);

			//個数
			EXControlListViewSubItem objUnits = new EXControlListViewSubItem();
			TextBox txtUnits = new TextBox();
			txtUnits.Name = item.Key;
			txtUnits.MaxLength = 3;
			txtUnits.TextAlign = HorizontalAlignment.Right;
			txtUnits.Text = item.Units.ToString();
			// Tag keeps the last accepted text so txtLinkUnits_Validating can revert to it.
			txtUnits.Tag = txtUnits.Text;
			txtUnits.Validating += new CancelEventHandler(txtLinkUnits_Validating);
			txtUnits.Enter += new EventHandler(lsvMainList_Leave);
			txtUnits.Leave += new EventHandler(lsvMainList_Enter);
			objUnits.Text = Spc(7);
			objUnits.ForeColor = SystemColors.Window;
			list.SubItems.Add(objUnits);
			lsvMainList.AddControlToSubItem(txtUnits,objUnits);
			
			//販売状態
			EXListViewSubItem objHanbai = new EXListViewSubItem();
			objHanbai.Text = item.HanbaiStatus;
			list.SubItems.Add(objHanbai);

			//在庫状態
			EXListViewSubItem objZaikoUnits = new EXListViewSubItem();
			objZaikoUnits.Text = item.Rest;
			list.SubItems.Add(objZaikoUnits);

			//販売期間
			EXListViewSubItem objTimeSale = new EXListViewSubItem();
			objTimeSale.Text = item.TimeSale;
			list.SubItems.Add(objTimeSale);

			lsvMainList.Refresh();
		}

		/// <summary>
		/// Tries the base name first, then the base name with "(2)", "(3)" and so on, until no
		/// sibling group node has that text. For example, if the base name and "(2)" exist, the
		/// loop returns "(3)". Item nodes are ignored.
		/// </summary>
		string getNewGroupName(TreeNode node)
		{
			string name = "新規グループ";
			
			bool find = true;
			int count = 0 ;
			while(find == true)
			{
				count++;
				if(count >= 2)
				{
					name = "新規グループ(" + count.ToString() + ")";
				}
				find = false;
				foreach(TreeNode child in node.Nodes)
				{
					if(isGroup(child))
					{
						if(child.Text.Equals(name))
						{
							find = true;
							break;
						}
					}
				}
			}
			return name;
		}

		/// <summary>
		/// Only raises the flag; timTimer_Tick performs the sort.
		/// </summary>
		void treeSort()
		{
			m_TreeSorting = true;
		}

		/// <summary>
		/// Applies selection colors by hand to each kind of cell. Text sub-items get the highlight
		/// text color, check boxes get highlight back and fore colors, and the link label gets a
		/// highlight background with its sub-item's hidden text set to the same color. With
		/// selected false, the window colors and a blue link return.
		/// </summary>
		void changeListFocus(EXListViewItem list,bool selected)
		{
			ListViewItem.ListViewSubItem subItem1 = list.SubItems[(int)ListColumns.Index];
			if(selected == true)
			{
				subItem1.ForeColor = SystemColors.HighlightText;
			}
			else
			{
				subItem1.ForeColor = SystemColors.WindowText;
			}

			ListColumns[] subItemExs1 = {ListColumns.ShopName
										  ,ListColumns.Hanbai
										  ,ListColumns.Zaiko
										  ,ListColumns.TimeSale
										  ,ListColumns.LastAccess};
			foreach(ListColumns index in subItemExs1)
			{
				EXListViewSubItem subItem2 = (EXListViewSubItem)list.SubItems[(int)index];
				if(selected == true)
				{
					subItem2.ForeColor = SystemColors.HighlightText;
				}
				else
				{
					subItem2.ForeColor = SystemColors.WindowText;
				}
					
			}

			ListColumns[] subItemExs2 = {ListColumns.Watched
										  ,ListColumns.SendMail};
			foreach(ListColumns index in subItemExs2)
			{
				EXControlListViewSubItem subItem3 = (EXControlListViewSubItem)list.SubItems[(int)index];
				CheckBox chk = (CheckBox)subItem3.MyControl;
				if(selected == true)
				{
					chk.BackColor = SystemColors.Highlight;
					chk.ForeColor = SystemColors.HighlightText;
				}
				else
				{
					chk.BackColor = SystemColors.Window;
					chk.ForeColor = SystemColors.WindowText;
				}
			}

			ListColumns[] subItemExs3 = {ListColumns.ItemName};											  
			foreach(ListColumns index in subItemExs3)
			{
				EXControlListViewSubItem subItem4 = (EXControlListViewSubItem)list.SubItems[(int)index];
				LinkLabel lnk = (LinkLabel)subItem4.MyControl;
				if(selected == true)
				{
					subItem4.ForeColor = SystemColors.Highlight;
					lnk.BackColor = SystemColors.Highlight;
					lnk.LinkColor = SystemColors.HighlightText;
				}
				else
				{
					subItem4.ForeColor = SystemColors.Window;
					lnk.BackColor = SystemColors.Window;
					lnk.LinkColor = Color.Blue;
				}
			}		
		
		}

		/// <summary>
		/// Removes the document object from the group found through the node's parent Tag, then
		/// removes the tree node; a group's whole subtree goes with it. The node must have a
		/// parent, which is why both menu openers disable delete on the root. The list is rebuilt
		/// only when the parent is the active group.
		/// </summary>
		void removeNode(TreeNode node)
		{
			RwGroup parent = App.Document.Root.findGroup(node.Parent.Tag);
			if(isGroup(node))
			{
				RwGroup remove = parent.findGroup(node.Tag);
				parent.Groups.Remove(remove);
			}
			else
			{
				RwItem remove = parent.findItem(node.Tag);
				parent.Items.Remove(remove);
			}

			node.Remove();

			if(parent.Equals(ActiveGroup))
			{
				refreshList();
			}

		}

		void newNodeGroup(TreeNode parentNode)
		{
			RwGroup parent = App.Document.Root.findGroup(parentNode.Tag);
			
			RwGroup newGroup = new RwGroup();
			newGroup.Name = getNewGroupName(parentNode);
			// A new group starts watched or not according to the AutoStart option.
			newGroup.Watched = App.Options.General.AutoStart;
			parent.Groups.Add(newGroup);

			TreeNode newNode = new TreeNode();
			newNode.Tag = newGroup.Key;
			newNode.Text = newGroup.Name;
			newNode.Name = NAME_GROUP + newGroup.Name;
			newNode.ContextMenuStrip = parentNode.ContextMenuStrip;
			newNode.Checked = newGroup.Watched;
			parentNode.Nodes.Add(newNode);
			// A collapsed parent is expanded and selected so the new group is visible. Selecting
			// it also makes it the active group through AfterSelect.
			if(parentNode.IsExpanded == false)
			{
				parentNode.Expand();
				this.trvMainTree.SelectedNode = parentNode;
			}
			treeSort();
			refreshTree();
		}


		/// <summary>
		/// Only records the request. The dialog opens later from newNodeItemEx, so a drop never
		/// opens a modal window inside the DragDrop handler.
		/// </summary>
		void newNodeItem(TreeNode parentNode,string url)
		{
			if(m_DropNode != null)
			{
				return;
			}
			
			m_DropNode = parentNode;
			m_DropURL = url;
			
		}

		void newNodeItemEx()
		{
			string url = m_DropURL;
			if(m_DropNode == null)
				return;

			// Cleared before the modal dialog, so a timer tick that fires while ShowDialog runs
			// finds nothing pending and returns.
			m_DropNode = null;
			m_DropURL = null;

			m_frmNewItem.URL = url;
			m_frmNewItem.ShowDialog(this);
			
			// A null Item means the dialog produced nothing and no node is added. Otherwise
			// addWatchItem places the item under ActiveGroup's node.
			WatchItem item = (WatchItem)m_frmNewItem.Item;
			if(item == null)
			{
				return;
			}
			addWatchItem(item);
			treeSort();
			refreshTree();
			refreshList();
			
		}

		void addWatchItem(WatchItem item)
		{
			// The active group must have a node in the tree. Watched is overwritten from AutoStart
			// whatever the caller set.
			TreeNode activeNode = findNode(trvMainTree.Nodes[0],ActiveGroup.Key);
			
			RwGroup parent = App.Document.Root.findGroup(activeNode.Tag);
			
			item.Watched = App.Options.General.AutoStart;
			parent.Items.Add(item);

			TreeNode newNode = new TreeNode();
			newNode.Tag = item.Key;
			newNode.Text = item.ItemName + "：" + item.ShopName;
			// This node's Name is "item_" plus the full "name：shop" text, unlike createTree, which
			// uses ItemName only. Both start with the prefix, so isItem still works.
			newNode.Name = NAME_ITEM + newNode.Text;
			newNode.ContextMenuStrip = activeNode.ContextMenuStrip;
			newNode.Checked = item.Watched;
			activeNode.Nodes.Add(newNode);
			activeNode.Expand();
		}

		/// <summary>
		/// Called from the search form. Each result becomes a WatchItem with the option defaults,
		/// and the sort and refreshes run once for the whole batch.
		/// </summary>
		public void addSearchItems(SearchItem[] itemList)
		{
			for(int i=0;i<itemList.Length;i++)
			{
				SearchItem searchItem = itemList[i];
				WatchItem item = new WatchItem(searchItem);
				item.Interval = m_App.Options.General.Interval;
				item.Action = m_App.Options.General.Action;
				item.SendMail = m_App.Options.General.SendMail;
				item.Watched = m_App.Options.General.AutoStart;
				addWatchItem(item);
			}
			treeSort();
			refreshTree();
			refreshList();
		}

		/// <summary>
		/// Linear scan of the current rows by Tag. It returns null when the item is not shown, for
		/// example when it belongs to another group.
		/// </summary>
		EXListViewItem findList(Object key)
		{
			foreach(ListViewItem item in lsvMainList.Items)
			{
				EXListViewItem find = (EXListViewItem)item;
				if(find.Tag.Equals(key) == true)
				{
					return find;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Only queues the entry under the lock and does not touch any control.
		/// </summary>
		public void addLog(RwLog log)
		{
			lock(m_LogWork)
			{
				m_LogWork.Add(log);
			}
		}

		public void addLogEx()
		{
			lock(m_LogWork)
			{
				// Each entry is inserted at the top, so the newest is shown first. Past 1000 rows
				// the row at index 1000, the oldest, is dropped. A log type outside the three
				// cases leaves the category text and icon empty.
				while(m_LogWork.Count > 0)
				{
					RwLog log = m_LogWork[0];
					m_LogWork.RemoveAt(0);
					ListViewItem item = new ListViewItem();
					switch(log.Type)
					{
					case LogTypes.Information:
						item.Text = "情報";
						item.ImageKey = "ICO_INFORMATION";
						break;
					case LogTypes.Warning:
						item.Text = "警告";
						item.ImageKey = "ICO_WARNING";
						break;
					case LogTypes.Error:
						item.Text = "エラー";
						item.ImageKey = "ICO_ERROR";
						break;
					}
				
					item.SubItems.Add(log.Time.ToString("yyyy/MM/dd"));
					item.SubItems.Add(log.Time.ToString("H:mm:ss"));
					item.SubItems.Add(log.Message);
					lsvInfoList.Items.Insert(0,item);
					if(lsvInfoList.Items.Count > 1000)
					{
						lsvInfoList.Items.RemoveAt(1000);
					}
				
				}
			}
		}

		private void FormMain_Load(object sender, System.EventArgs e)
		{
			frmSplash frm = new frmSplash();
			frm.Show(this);
			frm.Refresh();

			// Seven steps: load, the option form, the new-item form, the three clients and the
			// search form.
			frm.prgProgress.Maximum = 7;
			frm.prgProgress.Value = 0;

			// Holds refreshes back while the tree is built. Setting it false again afterwards lets
			// the explicit refreshTree below do the work.
			DeleyRefresh = true;
			
			App.load();
			frm.prgProgress.Value += 1;
			frm.Refresh();
			

			m_frmOption = new frmOption(App.Options); 
			frm.prgProgress.Value += 1;
			frm.Refresh();

			m_frmNewItem = new frmNewItem(App,null);
			frm.prgProgress.Value += 1;
			frm.Refresh();

			m_Client = new List<ItemGetClient>();
			for(int i=0;i<3;i++)
			{
				ItemGetClient client = new ItemGetClient();
				m_Client.Add(client);
				frm.prgProgress.Value += 1;
			}
		
			
			createTree();
			// Assigning the root sets the label and marks the list for rebuild on the first tick.
			ActiveGroup = App.Document.Root;
			DeleyRefresh = false;
			refreshTree();
			treeSort();
			trvMainTree.ExpandAll();

			this.stsStatus.Visible = App.Window.StatusBar;
			this.mnuViewStatusBar.Checked = App.Window.StatusBar;
			this.mnuViewInfoBar.Checked = App.Window.InfoBar;
			this.splRightContainer.Panel2Collapsed = !App.Window.InfoBar;
			
			this.iglInfoList.Images.Add("ICO_INFORMATION",SystemIcons.Information);
			this.iglInfoList.Images.Add("ICO_WARNING",SystemIcons.Warning);
			this.iglInfoList.Images.Add("ICO_ERROR",SystemIcons.Error);

			RwItems items = App.Document.AllItems;
			
			for(int i=0;i<items.Length;i++)
			{
				WatchItem item = (WatchItem)items[i];
				// Each loaded item gets a reference back to this form.
				item.Form = this;
			}
			


			// Iterates from the end because addLogEx inserts each entry at the top. The list
			// therefore ends with Logs[0] at the top, matching the stored order.
			for(int i=App.Logs.Length-1;i>=0;i--)
			{
				RwLog log = App.Logs[i];
				addLog(log);
			}

			m_frmSearch = new frmSearch(App,this,null);
			frm.prgProgress.Value += 1;

			// Enabled last, because the tick handler uses the tree, the forms and the client pool
			// set up above.
			timTimer.Enabled = true;
			frm.Close();
		}

		/// <summary>
		/// Frees every item and saves the document, window settings and logs, then frees the forms
		/// and the clients that are still in the pool.
		/// </summary>
		private void FormMain_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			RwItems items = App.Document.AllItems;
			for(int i=0;i<items.Length;i++)
			{
				WatchItem item = (WatchItem)items[i];
				item.free();
			}

			App.Document.save();
			App.Window.save();
			App.Logs.save();
		
			this.m_frmOption.free();
			this.m_frmNewItem.free();

			for(int i=m_Client.Count-1;i>=0;i--)
			{
				ItemGetClient client = m_Client[i];
				m_Client.Remove(client);
				client.free();		
			}



		}
		
		private void trvTreeMain_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			this.Text = e.Node.Text + " - 楽天Watcher";
			Object key;
			// Selecting an item makes its parent group active, and selecting a group or the root
			// makes that group active.
			if(e.Node.Name.IndexOf("item") == 0)
			{
				key = e.Node.Parent.Tag;
			}
			else
			{
				key = e.Node.Tag;
			}
			ActiveGroup = App.Document.Root.findGroup(key);
		}

		private void trvTreeMain_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// Only group nodes can be renamed; the root and items cancel the edit.
			if(isGroup(e.Node) == false)
			{
				e.CancelEdit = true;
			}
		}


		/// <summary>
		/// Also fires when code sets Checked, for example from the list check box. The document's
		/// Watched value follows the box, then the icons and the list check boxes are resynced.
		/// </summary>
		private void trvMainTree_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			TreeNode node = e.Node;
			if(isItem(node))
			{
				RwItem item = App.Document.Root.findItem(node.Tag);
				item.Watched = node.Checked;
			}
			else
			{
				RwGroup group = App.Document.Root.findGroup(node.Tag);
				group.Watched = node.Checked;
			}
		
			refreshTree();
			refreshListWatched();
			
		}

		private void trvMainTree_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// The control's own edit is always cancelled and the trimmed label is applied by code,
			// so surrounding spaces never reach the node. A null label (edit cancelled) or a blank
			// one leaves the name unchanged.
			e.CancelEdit = true;
			if(e.Label == null || e.Label.Trim().Equals(""))
				return;

			RwGroup group = App.Document.Root.findGroup(e.Node.Tag);
			group.Name = e.Label.Trim();

			if(ActiveGroup.Equals(group))
			{
				tlbLabelGroup.Text = ActiveGroup.Name;
			}


			if(e.Node.Text != e.Label.Trim())
			{
				// The Name is rebuilt with the prefix so isGroup keeps recognising the node.
				e.Node.Name = NAME_GROUP + e.Label.Trim();
				e.Node.Text = e.Label.Trim();
				treeSort();
			}
		}

		private void trvMainTree_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			TreeNode selected = trvMainTree.SelectedNode;
			if(selected == null)
				return;

			// The active group follows the selection, not the collapsed node.
			Object key = null;
			if(isItem(selected))
			{
				key = selected.Parent.Tag;
			}
			else
			{
				key = selected.Tag;
			}

			ActiveGroup = App.Document.Root.findGroup(key);
			
		}

		/// <summary>
		/// Cancels the menu when no node is under the pointer. Otherwise items are enabled by node
		/// kind: the root can add groups and items, a group can add items but not subgroups, and an
		/// item can only be deleted. Properties is always disabled.
		/// </summary>
		private void mnuTreeContext_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ContextMenuStrip contextMenu = (ContextMenuStrip)sender;
			TreeNode node = ContextNode;

			if(node == null)
			{
				e.Cancel = true;
				return;
			}

			if(isGroup(node) && node.Nodes.Count != 0)
			{
				mnuTreeExpand.Enabled = true;
			}
			else
			{
				mnuTreeExpand.Enabled = false;
			}

			// The toggle item's label switches between collapse and expand according to the node's
			// current state.
			if(node.IsExpanded == true)
			{
				mnuTreeExpand.Text = "折りたたみ(&A)";
			}
			else
			{
				mnuTreeExpand.Text = "展開(&A)";
			}

			if(isRoot(node))
			{
				mnuTreeName.Enabled = false;
				mnuTreeDelete.Enabled = false;
				mnuTreeNew.Enabled = true;
				mnuTreeNewGroup.Enabled = true;
				mnuTreeNewItem.Enabled = true;
				mnuTreeProperty.Enabled = false;
			}
			else if(isGroup(node))
			{
				mnuTreeName.Enabled = true;
				mnuTreeDelete.Enabled = true;
				mnuTreeNew.Enabled = true;
				mnuTreeNewGroup.Enabled = false;
				mnuTreeNewItem.Enabled = true;
				mnuTreeProperty.Enabled = false;
			}
			else if(isItem(node))
			{
				mnuTreeName.Enabled = false;
				mnuTreeDelete.Enabled = true;
				mnuTreeNew.Enabled = false;
				mnuTreeNewGroup.Enabled = false;
				mnuTreeNewItem.Enabled = false;
				mnuTreeProperty.Enabled = false;
			}
		}

		private void mnuTreeNewGroup_Click(object sender, System.EventArgs e)
		{
			newNodeGroup(ContextNode);
		}

		private void mnuTreeExpand_Click(object sender, System.EventArgs e)
		{
			ContextNode.Toggle();
		}

		private void mnuTreeNewItem_Click(object sender, System.EventArgs e)
		{
			// Goes through the pending-request path with no URL and shows the dialog at once
			// instead of waiting for the timer.
			newNodeItem(ContextNode,null);
			newNodeItemEx();
		}

		private void mnuTreeName_Click(object sender, System.EventArgs e)
		{
			ContextNode.BeginEdit();
			
		}

		private void mnuTreeDelete_Click(object sender, System.EventArgs e)
		{
			removeNode(ContextNode);
		}

		private void mnuToolOption_Click(object sender, System.EventArgs e)
		{
			m_frmOption.ShowDialog(this);
		}


		/// <summary>
		/// Writes Watched to the item and updates the status text. Setting the tree node's Checked
		/// then raises AfterCheck, which refreshes the icons and every row's check box.
		/// </summary>
		private void chkListWatched_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox chkWatched = (CheckBox)sender;
			WatchItem item = (WatchItem)App.Document.Root.findItem(chkWatched.Name);
			item.Watched = chkWatched.Checked;
			chkWatched.Text = item.getRunStatus(isEnabled(item));
			TreeNode node = findNode(trvMainTree.Nodes[0],item.Key);
			node.Checked = chkWatched.Checked;
		}

		private void chkListSendMail_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox chkSendMail = (CheckBox)sender;
			RwItem item = App.Document.Root.findItem(chkSendMail.Name);
			item.SendMail = chkSendMail.Checked;
		}

		private void lnkListURL_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Only left clicks open a page. The affiliate URL is used when either the item or the
			// app has the affiliate flag set. Process.Start hands the URL to the system's default
			// handler.
			if(e.Button == MouseButtons.Left)
			{
				LinkLabel lnkItemName = (LinkLabel)sender;
				WatchItem item = (WatchItem)App.Document.Root.findItem(lnkItemName.Name);

				string url = item.URL;
				if(item.OnAffiliate == true)
				{
					url = App.getAffiliateUrl(item.URL);
				}
				else
				{
					if(App.OnAffiliate == true)
					{
						url = App.getAffiliateUrl(item.URL);
					}
					else
					{
						url = item.URL;
					}
				}
				System.Diagnostics.Process.Start(url);
			}
		}


		/// <summary>
		/// Runs once per tick. It counts enabled and watching items and stops every disabled one.
		/// Among enabled idle items it picks the one with the largest WaitSeccond, for example 45
		/// over 30. It starts that item only when at least 1000 ms have passed since App.LastStart
		/// and a client is free, so at most one item starts per second. Finally it lets every item
		/// check its state and refreshes those that report a change.
		/// </summary>
		void itemCheck()
		{
			RwItems items = App.Document.AllItems;
	
			long maxSpeed = -1;
			int maxSpeedIndex = -1;
			int allItem = items.Length;
			int enabledCount = 0;
			int watchingCount = 0;
			for(int i=0;i<items.Length;i++)
			{
				WatchItem item = (WatchItem)items[i];
				
				bool enabled = isEnabled(item);
				if(enabled == true)
				{
					enabledCount++;
				}
				else
				{
					item.stop();
				}

				if(item.Watching == true)
				{
					watchingCount++;
				}
				
				if(enabled == true && item.Watching == false)
				{
					long speed = item.WaitSeccond;
					if(maxSpeed < speed)
					{
						maxSpeed = speed;
						maxSpeedIndex = i;
					}
				}
			}

			if(maxSpeedIndex >= 0)
			{
				DateTime lastStart = App.LastStart;
				// Spaces starts at least one second apart.
				if(lastStart.AddMilliseconds(1000) <= DateTime.Now)
				{
					App.LastStart = DateTime.Now;
					
					WatchItem item = (WatchItem)items[maxSpeedIndex];
					ItemGetClient client;
					
					client = getClient();
					
					if(client != null)
					{
						item.start(client);
						watchingCount++;

						EXListViewItem list = findList(item.Key);
						if(list != null)
						{
							updateListItem(list,item);
						}
					}
				}
			}

			// Format is watching/enabled/all, for example "2/5/8".
			this.stsLabelProgress.Text = watchingCount.ToString()  + "/" + enabledCount.ToString()  + "/" + allItem.ToString();
			
			// Maximum is left unchanged when no item is enabled.
			if(enabledCount != 0)
			{
				stsProgressBar.Maximum = enabledCount;
			}
			
			// ProgressBar throws when Value exceeds Maximum, so the count is capped at Maximum.
			if(watchingCount <= enabledCount)
			{
				stsProgressBar.Value = watchingCount;
			}
			else
			{
				stsProgressBar.Value = stsProgressBar.Maximum;
			}
					
			for(int i=0;i<items.Length;i++)
			{
				WatchItem item = (WatchItem)items[i];
				if(item.check() == true)
				{
					refreshItem(item);
				}
			}	
		}

		/// <summary>
		/// Order within a tick: clock, pending list rebuild, pending new-item dialog, queued logs,
		/// pending sort, reselecting the active group's node if nothing is selected, then
		/// itemCheck.
		/// </summary>
		private void timTimer_Tick(object sender, System.EventArgs e)
		{
			stsLabelTime.Text = DateTime.Now.ToLongTimeString();
			refreshListEx();
			newNodeItemEx();
			addLogEx();
		
			if(this.m_TreeSorting == true)
			{
				m_TreeSorting = false;
				this.trvMainTree.Sort();
			}

			if(this.trvMainTree.SelectedNode == null)
			{
				TreeNode activeNode = findNode(trvMainTree.Nodes[0],ActiveGroup.Key);
				trvMainTree.SelectedNode = activeNode;
			}

			itemCheck();
			
		}

		/// <summary>
		/// Rewrites status, link text and the text columns in place without rebuilding the row.
		/// Checked is assigned only when it differs, to avoid a CheckedChanged round trip.
		/// </summary>
		void updateListItem(EXListViewItem list,RwItem item)
		{
			EXControlListViewSubItem objWatched = (EXControlListViewSubItem)list.SubItems[(int)ListColumns.Watched];
			WatchItem watched = (WatchItem)item;
			objWatched.MyControl.Text = watched.getRunStatus(isEnabled(item));

			EXControlListViewSubItem objItemName = (EXControlListViewSubItem)list.SubItems[(int)ListColumns.ItemName];
			LinkLabel lnk = (LinkLabel)objItemName.MyControl;
			lnk.Text = item.ItemName;
			objItemName.Text = lnk.Text + " ";

			EXControlListViewSubItem objChk = (EXControlListViewSubItem)list.SubItems[(int)ListColumns.Watched];
			CheckBox chk = (CheckBox)objChk.MyControl;
			if(chk.Checked != item.Watched)
			{
				chk.Checked = item.Watched;
			}
			list.SubItems[(int)ListColumns.Hanbai].Text = item.HanbaiStatus;
			list.SubItems[(int)ListColumns.Zaiko].Text = item.Rest;
			list.SubItems[(int)ListColumns.TimeSale].Text = item.TimeSale;
			list.SubItems[(int)ListColumns.LastAccess].Text = item.LastAccess.ToString("H:mm:ss");
		}

		private void mnuHelpAbout_Click(object sender, System.EventArgs e)
		{
			FormAbout frm = new FormAbout();
			frm.ShowDialog(this);
		}

		/// <summary>
		/// Text that does not parse, or a value of zero or less, reverts to the last accepted value
		/// kept in Tag. For example "abc" becomes 0 and reverts, while "5" is stored. MaxLength 3
		/// keeps the value at 999 or below.
		/// </summary>
		private void txtLinkUnits_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			TextBox txtUnits = (TextBox)sender;
			int intUnits = 0;
			try
			{
				intUnits = int.Parse(txtUnits.Text);
			}
			catch(Exception)
			{
			}
			if(intUnits <= 0)
			{
				txtUnits.Text = txtUnits.Tag.ToString();
			}
			else
			{
				txtUnits.Tag = txtUnits.Text;
				RwItem item = App.Document.Root.findItem(txtUnits.Name);
				item.Units = intUnits;
			}
		}

		/// <summary>
		/// Only item nodes can be dragged. The payload is the item key as text, and the drop
		/// handlers recognise it by the "KEY_" prefix.
		/// </summary>
		private void trvMainTree_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			TreeNode item = (TreeNode)e.Item;
			if(isItem(item))
			{
				string key = item.Tag.ToString();
				trvMainTree.DoDragDrop(key,DragDropEffects.Move);
			}
		}

		/// <summary>
		/// Also wired to DragOver, so the effect is recomputed as the pointer moves. An item key
		/// may be moved and a text starting with "http" may be copied, but only onto the root or a
		/// group node; text with neither prefix leaves the effect unchanged.
		/// </summary>
		private void trvMainTree_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			int x = e.X - this.trvMainTree.Left - this.Left - this.splMainContainer.Left - (this.Width - this.ClientSize.Width);
			int y = e.Y - this.trvMainTree.Top - this.Top - this.splMainContainer.Top - (this.Height - this.ClientSize.Height);
			TreeNode node = this.trvMainTree.GetNodeAt(x,y);
			string data = (string)e.Data.GetData(DataFormats.Text);
			if(data == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			
			if(data.IndexOf("KEY_") == 0)
			{
				if(node != null && isItem(node) == false)
				{
					e.Effect = DragDropEffects.Move;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			else if(data.IndexOf("http") == 0)
			{
				if(node != null && isItem(node) == false)
				{
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
		}

		private void lsvMainList_ItemSelectionChanged(object sender, System.Windows.Forms.ListViewItemSelectionChangedEventArgs e)
		{
			changeListFocus((EXListViewItem)e.Item,e.IsSelected);
		}

		private void lsvMainList_Enter(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in lsvMainList.SelectedItems)
			{
				changeListFocus((EXListViewItem)item,true);
			}
		}

		private void lsvMainList_Leave(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in lsvMainList.SelectedItems)
			{
				changeListFocus((EXListViewItem)item,false);
			}
		}

		private void cmlListInterval_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ComboBox cmlInterval = (ComboBox)sender;
			RwItem item = App.Document.Root.findItem(cmlInterval.Name);
			item.IntervalIndex = cmlInterval.SelectedIndex;
		}

		private void cmlListAction_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ComboBox cmlAction = (ComboBox)sender;
			RwItem item = App.Document.Root.findItem(cmlAction.Name);
			item.Action = (Actions)cmlAction.SelectedIndex;
		}

		private void trvMainTree_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			int x = e.X - this.trvMainTree.Left - this.Left - this.splMainContainer.Left  - (this.Width - this.ClientSize.Width);
			int y = e.Y - this.trvMainTree.Top - this.Top - this.splMainContainer.Top    - (this.Height - this.ClientSize.Height);

			TreeNode node = this.trvMainTree.GetNodeAt(x,y);
			RwGroup moveTo = App.Document.Root.findGroup(node.Tag);
			string data = (string)e.Data.GetData(DataFormats.Text);

			// A dropped URL only records a pending request, and the timer opens the new-item
			// dialog.
			if(data.IndexOf("http") == 0)
			{
				newNodeItem(node,data);
			}
			else if(data.IndexOf("KEY_") == 0)
			{
				RwItem moveItem = App.Document.Root.findItem(data);
				if(moveItem == null)
					return;

				TreeNode moveItemNode = findNode(trvMainTree.Nodes[0],data);
				TreeNode moveItemParentNode = moveItemNode.Parent;
				RwGroup moveItemParent = App.Document.Root.findGroup(moveItemParentNode.Tag);
				// Dropping onto the item's own group is refused with a message, and nothing
				// changes.
				if(moveItemParent.Equals(moveTo))
				{
					MessageBox.Show(moveItemNode.Text + " を移動できません。","楽天Watcher",MessageBoxButtons.OK,MessageBoxIcon.Stop);
					return;
				}
				
				// The document and the tree are updated in the same order. A group that just
				// received its first child is expanded.
				moveItemParent.Items.Remove(moveItem);
				moveTo.Items.Add(moveItem);
			
				moveItemParentNode.Nodes.Remove(moveItemNode);
				node.Nodes.Add(moveItemNode);
				if(node.Nodes.Count == 1)
				{
					node.Expand();
				}

				refreshTree();
				treeSort();
				refreshList();
			}

		}

		/// <summary>
		/// Same enable rules as the tree context menu, applied to the selected node. With no
		/// selection, every item that needs a node is disabled.
		/// </summary>
		private void mnuFile_DropDownOpening(object sender, System.EventArgs e)
		{
			TreeNode node = trvMainTree.SelectedNode;
			if(node == null)
			{
				mnuFileNew.Enabled = false;
				mnuFileDelete.Enabled = false;
				mnuFileName.Enabled = false;
				mnuFileProperty.Enabled = false;
			}
			else if(isRoot(node))
			{
				mnuFileNew.Enabled = true;
				mnuFileNewGroup.Enabled = true;
				mnuFileNewItem.Enabled = true;
				mnuFileDelete.Enabled = false;
				mnuFileName.Enabled = false;
				mnuFileProperty.Enabled = false;
			}
			else if(isGroup(node))
			{
				mnuFileNew.Enabled = true;
				mnuFileNewGroup.Enabled = false;
				mnuFileNewItem.Enabled = true;
				mnuFileDelete.Enabled = true;
				mnuFileName.Enabled = true;
				mnuFileProperty.Enabled = false;
			}
			else if(isItem(node))
			{
				mnuFileNew.Enabled = false;
				mnuFileDelete.Enabled = true;
				mnuFileName.Enabled = false;
				mnuFileProperty.Enabled = false;
			}

		}

		private void mnuFileClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void mnuFileDelete_Click(object sender, System.EventArgs e)
		{
			removeNode(this.trvMainTree.SelectedNode);
		}

		private void trvMainTree_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// The root cannot be collapsed, which keeps every node reachable.
			if(isRoot(e.Node))
			{
				e.Cancel = true;
			}
		}

		private void mnuFileName_Click(object sender, System.EventArgs e)
		{
			this.trvMainTree.SelectedNode.BeginEdit();
		}

		private void mnuFileNewGroup_Click(object sender, System.EventArgs e)
		{
			newNodeGroup(this.trvMainTree.SelectedNode);
		}

		private void mnuFileNewItem_Click(object sender, System.EventArgs e)
		{
			newNodeItem(this.trvMainTree.SelectedNode,null);
			newNodeItemEx();
		}

		/// <summary>
		/// The list accepts only dropped text starting with "http", as a copy.
		/// </summary>
		private void lsvMainList_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string data = (string)e.Data.GetData(DataFormats.Text);
			if(data != null && data.IndexOf("http") == 0)
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void lsvMainList_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string data = (string)e.Data.GetData(DataFormats.Text);
			// The new item goes under the active group's node through the pending-request path.
			if(data.IndexOf("http") == 0)
			{
				TreeNode activeNode = this.findNode(trvMainTree.Nodes[0],ActiveGroup.Key);
				newNodeItem(activeNode,data);
			}
		}

		/// <summary>
		/// Hiding the result pane also clears the saved setting and the View menu check.
		/// </summary>
		private void btnInfoClose_Click(object sender, System.EventArgs e)
		{
			App.Window.InfoBar = false;
			mnuViewInfoBar.Checked = false;
			splRightContainer.Panel2Collapsed = true;
		}

		private void mnuViewInfoBar_Click(object sender, System.EventArgs e)
		{
			App.Window.InfoBar = !App.Window.InfoBar;
			mnuViewInfoBar.Checked = App.Window.InfoBar;
			splRightContainer.Panel2Collapsed = !App.Window.InfoBar;
		}

		private void mnuViewStatusBar_Click(object sender, System.EventArgs e)
		{
			App.Window.StatusBar = !App.Window.StatusBar;
			this.stsStatus.Visible = App.Window.StatusBar;
			this.mnuViewStatusBar.Checked = App.Window.StatusBar;
		}

		private void FormMain_Leave(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Deactivate and Activated remove and restore the selected rows' highlight colors.
		/// </summary>
		private void FormMain_Deactivate(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in lsvMainList.SelectedItems)
			{
				changeListFocus((EXListViewItem)item,false);
			}
		}

		private void FormMain_Activated(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in lsvMainList.SelectedItems)
			{
				changeListFocus((EXListViewItem)item,true);
			}
		}

		private void FormMain_Shown(object sender, System.EventArgs e)
		{
			// In self mode the group label is replaced before anything else happens.
			if(App.SelfMode == true)
			{
				this.tlbLabelGroup.Text = "Self Mode";
			}
			RegistryKey regKey;
			

			// Reads SyncMode5 under the current user's Internet Settings key, with -1 when it is
			// missing. When the value is not 3 the user is asked, and only on Yes is 3 written as
			// a DWORD.
			regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings");

			int syncMode = (int)regKey.GetValue("SyncMode5",-1);
			if(syncMode != 3)
			{
				DialogResult result = MessageBox.Show(this,"保存しているページの新しいバージョンの確認方法を\n「ページを表示するごとに確認する」に変更しても良いですか？"
													       ,"楽天Watcher"
													       ,MessageBoxButtons.YesNo
													       ,MessageBoxIcon.Question
													       ,MessageBoxDefaultButton.Button1);
				if(result == DialogResult.Yes)
				{
					regKey.SetValue("SyncMode5",3,RegistryValueKind.DWord);
				}

			}
			regKey.Close();
		}

		/// <summary>
		/// Starts the item at once if it is enabled, idle and a client is free. This skips the
		/// one-second spacing and does not update App.LastStart.
		/// </summary>
		private void mnuListReload_Click(object sender, System.EventArgs e)
		{
			EXListViewItem list = this.ContextList;
			WatchItem item = (WatchItem)App.Document.Root.findItem(list.Tag);
			if(isEnabled(item) == true)
			{
				if(item.Watching == false)
				{
					ItemGetClient client = getClient();
					if(client != null)
					{
						item.start(client);
						updateListItem(list,item);
					}
				}
			}
		}

		/// <summary>
		/// Cancels the menu over empty space. Check now and auto-order are enabled only for an
		/// enabled, idle item.
		/// </summary>
		private void mnuListContext_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			EXListViewItem list = this.ContextList;
			if(list == null)
			{
				e.Cancel = true;
				return;
			}
			
			WatchItem item = (WatchItem)App.Document.Root.findItem(list.Tag);
			if(isEnabled(item) == true)
			{
				if(item.Watching == false)
				{
					mnuListReload.Enabled = true;
					mnuListOrder.Enabled = true;
					return;
				}
			}
			
			mnuListReload.Enabled = false;
			mnuListOrder.Enabled = false;
			
		}

		private void mnuListDelete_Click(object sender, System.EventArgs e)
		{
			EXListViewItem list = this.ContextList;
			// Deletes through the tree node so the document, the tree and the list stay
			// consistent.
			TreeNode node = findNode(trvMainTree.Nodes[0],list.Tag);

			removeNode(node);
		}

		/// <summary>
		/// Same conditions as check now, but starts the order path with startOrder.
		/// </summary>
		private void mnuListOrder_Click(object sender, System.EventArgs e)
		{
			EXListViewItem list = this.ContextList;
			WatchItem item = (WatchItem)App.Document.Root.findItem(list.Tag);
			if(isEnabled(item) == true)
			{
				if(item.Watching == false)
				{
					ItemGetClient client = getClient();
					if(client != null)
					{
						item.startOrder(client);
						updateListItem(list,item);
					}
				}
			}
		}

		/// <summary>
		/// Opens the help page with the system's default handler.
		/// </summary>
		private void mnuHelpHelp_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("http://help.example/rw/");
		}

		private void lsvMainList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Shows the search form, or brings it forward when it is open, then searches for the
		/// keyword. The form uses closeSearch to uncheck the button.
		/// </summary>
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			ToolStripButton btn = (ToolStripButton)sender;
			if(m_frmSearch.Visible == true)
			{
				m_frmSearch.Activate();
			}
			else
			{
				m_frmSearch.Show(this);
			}
			m_frmSearch.search(this.txtSearchKeyword.Text);
		}

		private void toolStripTextBox1_Click(object sender, System.EventArgs e)
		{
			
		}

		private void txtSearchKeyword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter triggers the same search as the button. Handled stops the carriage return from
			// reaching the text box.
			if(e.KeyChar == '\r')
			{
				if(m_frmSearch.Visible == true)
				{
					m_frmSearch.Activate();
				}
				else
				{
					m_frmSearch.Show(this);
				}
				m_frmSearch.search(this.txtSearchKeyword.Text);
				e.Handled = true;
			}
		}
		/// <summary>
		/// Takes the first pooled client, or returns null when all clients are out. In that case
		/// callers skip starting the item.
		/// </summary>
		private ItemGetClient getClient()
		{
			ItemGetClient result;
			lock(m_Client)
			{
				if(m_Client.Count > 0)
				{
					ItemGetClient client = m_Client[0];
					m_Client.Remove(client);
					result = client;
				}
				else
				{
					result = null;
				}
			}
			return result;
		}

		/// <summary>
		/// Hides the client's browser window and ignores any failure while doing so, so the client
		/// always returns to the pool with its watch target cleared.
		/// </summary>
		public void releaseClient(ItemGetClient client)
		{
			lock(m_Client)
			{
				try
				{
					client.IE.Visible = false;
				}
				catch(Exception)
				{}
				client.WatchTarget = null;
				m_Client.Add(client);
			}
		}
	}
}
