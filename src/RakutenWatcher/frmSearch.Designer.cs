namespace RakutenWatcher
{
    partial class frmSearch
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSearch));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.timTimer = new System.Windows.Forms.Timer(this.components);
            this.imlGenre = new System.Windows.Forms.ImageList(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.stsLblWebStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.stsLblSelect = new System.Windows.Forms.ToolStripStatusLabel();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.grpGenre = new System.Windows.Forms.GroupBox();
            this.trvGenre = new System.Windows.Forms.TreeView();
            this.grpSearch = new System.Windows.Forms.GroupBox();
            this.chkField = new System.Windows.Forms.CheckBox();
            this.splPrice = new System.Windows.Forms.SplitContainer();
            this.lblMinPrice = new System.Windows.Forms.Label();
            this.txtMinPrice = new System.Windows.Forms.TextBox();
            this.lblMaxPrice = new System.Windows.Forms.Label();
            this.txtMaxPrice = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.cmbSort = new System.Windows.Forms.ComboBox();
            this.lblSort = new System.Windows.Forms.Label();
            this.lblPrice = new System.Windows.Forms.Label();
            this.lblNGKeyword = new System.Windows.Forms.Label();
            this.txtNGKeyword = new System.Windows.Forms.TextBox();
            this.lblKeyword = new System.Windows.Forms.Label();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.cmbOrFlag = new System.Windows.Forms.ComboBox();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tlbItem = new System.Windows.Forms.ToolStrip();
            this.lblCount = new System.Windows.Forms.ToolStripLabel();
            this.lnkAdd = new System.Windows.Forms.ToolStripLabel();
            this.dgvItem = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewLinkColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewLinkColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.wbrItemInfo = new System.Windows.Forms.WebBrowser();
            this.mnuContext = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuHeader0 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHeader1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHeader2 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHeader3 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHeader4 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHeader5 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHeader6 = new System.Windows.Forms.ToolStripMenuItem();
            this.mmnuHeader7 = new System.Windows.Forms.ToolStripMenuItem();
            this.mmnuHeader8 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHeader9 = new System.Windows.Forms.ToolStripMenuItem();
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
            ((System.ComponentModel.ISupportInitialize)(this.dgvItem)).BeginInit();
            this.mnuContext.SuspendLayout();
            this.SuspendLayout();
            // 
            // timTimer
            // 
            this.timTimer.Enabled = true;
            this.timTimer.Interval = 160;
            this.timTimer.Tick += new System.EventHandler(this.timTimer_Tick);
            // 
            // imlGenre
            // 
            this.imlGenre.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlGenre.ImageStream")));
            this.imlGenre.TransparentColor = System.Drawing.Color.Transparent;
            this.imlGenre.Images.SetKeyName(0, "arrow_normal_up_r.ico");
            this.imlGenre.Images.SetKeyName(1, "arrow_normal_right_r.ico");
            this.imlGenre.Images.SetKeyName(2, "arrow_normal_right_w.ico");
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stsLblWebStatus,
            this.stsProgress,
            this.stsLblSelect});
            this.statusStrip1.Location = new System.Drawing.Point(0, 435);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(693, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // stsLblWebStatus
            // 
            this.stsLblWebStatus.AutoSize = false;
            this.stsLblWebStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.stsLblWebStatus.Name = "stsLblWebStatus";
            this.stsLblWebStatus.Size = new System.Drawing.Size(487, 17);
            this.stsLblWebStatus.Spring = true;
            this.stsLblWebStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // stsProgress
            // 
            this.stsProgress.Name = "stsProgress";
            this.stsProgress.Size = new System.Drawing.Size(100, 16);
            this.stsProgress.Step = 1;
            this.stsProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // stsLblSelect
            // 
            this.stsLblSelect.AutoSize = false;
            this.stsLblSelect.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.stsLblSelect.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.stsLblSelect.Name = "stsLblSelect";
            this.stsLblSelect.Size = new System.Drawing.Size(89, 17);
            this.stsLblSelect.Text = "選択商品=9,999";
            // 
            // imgList
            // 
            this.imgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imgList.ImageSize = new System.Drawing.Size(1, 64);
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "写真";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "商品名";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "ショップ名";
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "";
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "写真";
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "商品名";
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "価格";
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "ショップ名";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.grpGenre);
            this.splitContainer1.Panel1.Controls.Add(this.grpSearch);
            this.splitContainer1.Panel1MinSize = 160;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(693, 435);
            this.splitContainer1.SplitterDistance = 160;
            this.splitContainer1.TabIndex = 5;
            // 
            // grpGenre
            // 
            this.grpGenre.Controls.Add(this.trvGenre);
            this.grpGenre.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpGenre.Location = new System.Drawing.Point(0, 256);
            this.grpGenre.Name = "grpGenre";
            this.grpGenre.Size = new System.Drawing.Size(160, 179);
            this.grpGenre.TabIndex = 6;
            this.grpGenre.TabStop = false;
            this.grpGenre.Text = "ジャンルで絞込み";
            // 
            // trvGenre
            // 
            this.trvGenre.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trvGenre.Indent = 14;
            this.trvGenre.Location = new System.Drawing.Point(3, 15);
            this.trvGenre.Name = "trvGenre";
            this.trvGenre.ShowLines = false;
            this.trvGenre.ShowPlusMinus = false;
            this.trvGenre.ShowRootLines = false;
            this.trvGenre.Size = new System.Drawing.Size(154, 161);
            this.trvGenre.StateImageList = this.imlGenre;
            this.trvGenre.TabIndex = 4;
            this.trvGenre.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.trvGenre_BeforeCollapse);
            this.trvGenre.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.trvGenre_KeyPress);
            this.trvGenre.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.trvGenre_NodeMouseClick);
            // 
            // grpSearch
            // 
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
            this.grpSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpSearch.Location = new System.Drawing.Point(0, 0);
            this.grpSearch.Name = "grpSearch";
            this.grpSearch.Size = new System.Drawing.Size(160, 256);
            this.grpSearch.TabIndex = 2;
            this.grpSearch.TabStop = false;
            this.grpSearch.Text = "検索条件";
            // 
            // chkField
            // 
            this.chkField.AutoSize = true;
            this.chkField.Location = new System.Drawing.Point(6, 81);
            this.chkField.Name = "chkField";
            this.chkField.Size = new System.Drawing.Size(148, 16);
            this.chkField.TabIndex = 2;
            this.chkField.Tag = "検索対象を限定する。（同じ検索キーワードでも少ない検索結果が得られる）";
            this.chkField.Text = "商品名、商品番号で探す";
            this.chkField.UseVisualStyleBackColor = true;
            this.chkField.MouseLeave += new System.EventHandler(this.statusLeave);
            this.chkField.MouseEnter += new System.EventHandler(this.statusEnter);
            // 
            // splPrice
            // 
            this.splPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splPrice.IsSplitterFixed = true;
            this.splPrice.Location = new System.Drawing.Point(3, 151);
            this.splPrice.Name = "splPrice";
            // 
            // splPrice.Panel1
            // 
            this.splPrice.Panel1.Controls.Add(this.lblMinPrice);
            this.splPrice.Panel1.Controls.Add(this.txtMinPrice);
            // 
            // splPrice.Panel2
            // 
            this.splPrice.Panel2.Controls.Add(this.lblMaxPrice);
            this.splPrice.Panel2.Controls.Add(this.txtMaxPrice);
            this.splPrice.Size = new System.Drawing.Size(151, 29);
            this.splPrice.SplitterDistance = 81;
            this.splPrice.SplitterWidth = 2;
            this.splPrice.TabIndex = 4;
            // 
            // lblMinPrice
            // 
            this.lblMinPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMinPrice.AutoSize = true;
            this.lblMinPrice.Location = new System.Drawing.Point(46, 8);
            this.lblMinPrice.Name = "lblMinPrice";
            this.lblMinPrice.Size = new System.Drawing.Size(33, 12);
            this.lblMinPrice.TabIndex = 12;
            this.lblMinPrice.Text = "円 ～";
            // 
            // txtMinPrice
            // 
            this.txtMinPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMinPrice.Location = new System.Drawing.Point(3, 5);
            this.txtMinPrice.Name = "txtMinPrice";
            this.txtMinPrice.Size = new System.Drawing.Size(38, 19);
            this.txtMinPrice.TabIndex = 3;
            this.txtMinPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtMinPrice.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtKeyword_KeyPress);
            // 
            // lblMaxPrice
            // 
            this.lblMaxPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMaxPrice.AutoSize = true;
            this.lblMaxPrice.Location = new System.Drawing.Point(48, 8);
            this.lblMaxPrice.Name = "lblMaxPrice";
            this.lblMaxPrice.Size = new System.Drawing.Size(17, 12);
            this.lblMaxPrice.TabIndex = 13;
            this.lblMaxPrice.Text = "円";
            // 
            // txtMaxPrice
            // 
            this.txtMaxPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMaxPrice.Location = new System.Drawing.Point(3, 5);
            this.txtMaxPrice.Name = "txtMaxPrice";
            this.txtMaxPrice.Size = new System.Drawing.Size(42, 19);
            this.txtMaxPrice.TabIndex = 4;
            this.txtMaxPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtMaxPrice.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtKeyword_KeyPress);
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearch.Location = new System.Drawing.Point(41, 224);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(69, 22);
            this.btnSearch.TabIndex = 6;
            this.btnSearch.Tag = "指定された条件で商品を検索する。";
            this.btnSearch.Text = "商品検索";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.MouseLeave += new System.EventHandler(this.statusLeave);
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.btnSearch.MouseEnter += new System.EventHandler(this.statusEnter);
            // 
            // cmbSort
            // 
            this.cmbSort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSort.FormattingEnabled = true;
            this.cmbSort.Items.AddRange(new object[] {
            "レビュー件数が多い",
            "価格が安い",
            "価格が高い",
            "新着順",
            "ランダム"});
            this.cmbSort.Location = new System.Drawing.Point(6, 198);
            this.cmbSort.Name = "cmbSort";
            this.cmbSort.Size = new System.Drawing.Size(142, 20);
            this.cmbSort.TabIndex = 5;
            // 
            // lblSort
            // 
            this.lblSort.AutoSize = true;
            this.lblSort.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblSort.Location = new System.Drawing.Point(6, 183);
            this.lblSort.Name = "lblSort";
            this.lblSort.Size = new System.Drawing.Size(42, 12);
            this.lblSort.TabIndex = 10;
            this.lblSort.Text = "並び順";
            // 
            // lblPrice
            // 
            this.lblPrice.AutoSize = true;
            this.lblPrice.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblPrice.Location = new System.Drawing.Point(6, 136);
            this.lblPrice.Name = "lblPrice";
            this.lblPrice.Size = new System.Drawing.Size(31, 12);
            this.lblPrice.TabIndex = 5;
            this.lblPrice.Text = "価格";
            // 
            // lblNGKeyword
            // 
            this.lblNGKeyword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNGKeyword.AutoSize = true;
            this.lblNGKeyword.Location = new System.Drawing.Point(116, 106);
            this.lblNGKeyword.Name = "lblNGKeyword";
            this.lblNGKeyword.Size = new System.Drawing.Size(32, 12);
            this.lblNGKeyword.TabIndex = 4;
            this.lblNGKeyword.Text = "を除く";
            // 
            // txtNGKeyword
            // 
            this.txtNGKeyword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNGKeyword.Location = new System.Drawing.Point(6, 103);
            this.txtNGKeyword.Name = "txtNGKeyword";
            this.txtNGKeyword.Size = new System.Drawing.Size(104, 19);
            this.txtNGKeyword.TabIndex = 3;
            this.txtNGKeyword.Tag = "記入されたキーワードを含む商品を除いた結果を表示する。";
            this.txtNGKeyword.MouseLeave += new System.EventHandler(this.statusLeave);
            this.txtNGKeyword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtKeyword_KeyPress);
            this.txtNGKeyword.MouseEnter += new System.EventHandler(this.statusEnter);
            // 
            // lblKeyword
            // 
            this.lblKeyword.AutoSize = true;
            this.lblKeyword.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblKeyword.Location = new System.Drawing.Point(3, 15);
            this.lblKeyword.Name = "lblKeyword";
            this.lblKeyword.Size = new System.Drawing.Size(84, 12);
            this.lblKeyword.TabIndex = 0;
            this.lblKeyword.Text = "検索キーワード";
            // 
            // txtKeyword
            // 
            this.txtKeyword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtKeyword.Location = new System.Drawing.Point(6, 30);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(142, 19);
            this.txtKeyword.TabIndex = 0;
            this.txtKeyword.Tag = "商品を検索するキーワード。スペースで区切って複数指定可。";
            this.txtKeyword.TextChanged += new System.EventHandler(this.txtKeyword_TextChanged);
            this.txtKeyword.MouseLeave += new System.EventHandler(this.statusLeave);
            this.txtKeyword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtKeyword_KeyPress);
            this.txtKeyword.MouseEnter += new System.EventHandler(this.statusEnter);
            // 
            // cmbOrFlag
            // 
            this.cmbOrFlag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbOrFlag.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrFlag.FormattingEnabled = true;
            this.cmbOrFlag.Items.AddRange(new object[] {
            "をすべて含む",
            "のいずれかを含む"});
            this.cmbOrFlag.Location = new System.Drawing.Point(28, 55);
            this.cmbOrFlag.Name = "cmbOrFlag";
            this.cmbOrFlag.Size = new System.Drawing.Size(120, 20);
            this.cmbOrFlag.TabIndex = 1;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.panel1);
            this.splitContainer2.Panel1.Controls.Add(this.dgvItem);
            this.splitContainer2.Panel1MinSize = 120;
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.wbrItemInfo);
            this.splitContainer2.Panel2MinSize = 120;
            this.splitContainer2.Size = new System.Drawing.Size(529, 435);
            this.splitContainer2.SplitterDistance = 274;
            this.splitContainer2.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tlbItem);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(274, 28);
            this.panel1.TabIndex = 2;
            // 
            // tlbItem
            // 
            this.tlbItem.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tlbItem.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblCount,
            this.lnkAdd});
            this.tlbItem.Location = new System.Drawing.Point(0, 0);
            this.tlbItem.Name = "tlbItem";
            this.tlbItem.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.tlbItem.Size = new System.Drawing.Size(274, 25);
            this.tlbItem.TabIndex = 2;
            this.tlbItem.Text = "toolStrip1";
            // 
            // lblCount
            // 
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(39, 22);
            this.lblCount.Text = "0/0 件";
            // 
            // lnkAdd
            // 
            this.lnkAdd.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.lnkAdd.IsLink = true;
            this.lnkAdd.Name = "lnkAdd";
            this.lnkAdd.Size = new System.Drawing.Size(62, 22);
            this.lnkAdd.Tag = "選択された商品を監視対象に追加する。";
            this.lnkAdd.Text = "商品を追加";
            this.lnkAdd.MouseEnter += new System.EventHandler(this.statusEnter);
            this.lnkAdd.MouseLeave += new System.EventHandler(this.statusLeave);
            this.lnkAdd.Click += new System.EventHandler(this.lnkAdd_Click);
            // 
            // dgvItem
            // 
            this.dgvItem.AllowUserToAddRows = false;
            this.dgvItem.AllowUserToDeleteRows = false;
            this.dgvItem.AllowUserToOrderColumns = true;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Info;
            this.dgvItem.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvItem.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvItem.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvItem.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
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
            this.dgvItem.Location = new System.Drawing.Point(3, 28);
            this.dgvItem.Name = "dgvItem";
            this.dgvItem.ReadOnly = true;
            this.dgvItem.RowHeadersVisible = false;
            this.dgvItem.RowTemplate.Height = 21;
            this.dgvItem.Size = new System.Drawing.Size(271, 407);
            this.dgvItem.TabIndex = 0;
            this.dgvItem.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.dgvItem_SortCompare);
            this.dgvItem.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvItem_CellMouseLeave);
            this.dgvItem.CellStateChanged += new System.Windows.Forms.DataGridViewCellStateChangedEventHandler(this.dgvItem_CellStateChanged);
            this.dgvItem.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvItem_CellMouseEnter);
            this.dgvItem.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvItem_CellPainting);
            this.dgvItem.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvItem_CellClick);
            this.dgvItem.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.dgvItem_RowStateChanged);
            this.dgvItem.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvItem_CellContentClick);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "写真";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column1.Width = 66;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "商品名";
            this.Column2.MinimumWidth = 80;
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Column2.TrackVisitedState = false;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "価格";
            this.Column3.MinimumWidth = 60;
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "ショップ名";
            this.Column4.MinimumWidth = 80;
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Column4.TrackVisitedState = false;
            // 
            // Column5
            // 
            this.Column5.HeaderText = "消費税";
            this.Column5.MinimumWidth = 30;
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            this.Column5.Visible = false;
            this.Column5.Width = 72;
            // 
            // Column6
            // 
            this.Column6.HeaderText = "送料";
            this.Column6.MinimumWidth = 30;
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            this.Column6.Visible = false;
            this.Column6.Width = 72;
            // 
            // Column7
            // 
            this.Column7.HeaderText = "カード";
            this.Column7.MinimumWidth = 30;
            this.Column7.Name = "Column7";
            this.Column7.ReadOnly = true;
            this.Column7.Visible = false;
            this.Column7.Width = 72;
            // 
            // Column8
            // 
            this.Column8.HeaderText = "販売状態";
            this.Column8.MinimumWidth = 50;
            this.Column8.Name = "Column8";
            this.Column8.ReadOnly = true;
            this.Column8.Visible = false;
            this.Column8.Width = 80;
            // 
            // Column9
            // 
            this.Column9.HeaderText = "レビュー数";
            this.Column9.MinimumWidth = 60;
            this.Column9.Name = "Column9";
            this.Column9.ReadOnly = true;
            this.Column9.Visible = false;
            this.Column9.Width = 80;
            // 
            // Column10
            // 
            this.Column10.HeaderText = "レビュー平均";
            this.Column10.MinimumWidth = 60;
            this.Column10.Name = "Column10";
            this.Column10.ReadOnly = true;
            this.Column10.Visible = false;
            this.Column10.Width = 80;
            // 
            // wbrItemInfo
            // 
            this.wbrItemInfo.AllowNavigation = false;
            this.wbrItemInfo.AllowWebBrowserDrop = false;
            this.wbrItemInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbrItemInfo.Location = new System.Drawing.Point(0, 0);
            this.wbrItemInfo.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbrItemInfo.Name = "wbrItemInfo";
            this.wbrItemInfo.Size = new System.Drawing.Size(251, 435);
            this.wbrItemInfo.TabIndex = 0;
            // 
            // mnuContext
            // 
            this.mnuContext.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHeader0,
            this.mnuHeader1,
            this.mnuHeader2,
            this.mnuHeader3,
            this.mnuHeader4,
            this.mnuHeader5,
            this.mnuHeader6,
            this.mmnuHeader7,
            this.mmnuHeader8,
            this.mnuHeader9});
            this.mnuContext.Name = "mnuContext";
            this.mnuContext.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mnuContext.Size = new System.Drawing.Size(130, 224);
            // 
            // mnuHeader0
            // 
            this.mnuHeader0.Checked = true;
            this.mnuHeader0.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuHeader0.Name = "mnuHeader0";
            this.mnuHeader0.Size = new System.Drawing.Size(129, 22);
            this.mnuHeader0.Tag = "0";
            this.mnuHeader0.Text = "写真";
            this.mnuHeader0.Click += new System.EventHandler(this.mnuHeader_Click);
            // 
            // mnuHeader1
            // 
            this.mnuHeader1.Checked = true;
            this.mnuHeader1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuHeader1.Enabled = false;
            this.mnuHeader1.Name = "mnuHeader1";
            this.mnuHeader1.Size = new System.Drawing.Size(129, 22);
            this.mnuHeader1.Tag = "1";
            this.mnuHeader1.Text = "商品名";
            this.mnuHeader1.Click += new System.EventHandler(this.mnuHeader_Click);
            // 
            // mnuHeader2
            // 
            this.mnuHeader2.Checked = true;
            this.mnuHeader2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuHeader2.Name = "mnuHeader2";
            this.mnuHeader2.Size = new System.Drawing.Size(129, 22);
            this.mnuHeader2.Tag = "2";
            this.mnuHeader2.Text = "価格";
            this.mnuHeader2.Click += new System.EventHandler(this.mnuHeader_Click);
            // 
            // mnuHeader3
            // 
            this.mnuHeader3.Checked = true;
            this.mnuHeader3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuHeader3.Name = "mnuHeader3";
            this.mnuHeader3.Size = new System.Drawing.Size(129, 22);
            this.mnuHeader3.Tag = "3";
            this.mnuHeader3.Text = "ショップ名";
            this.mnuHeader3.Click += new System.EventHandler(this.mnuHeader_Click);
            // 
            // mnuHeader4
            // 
            this.mnuHeader4.Name = "mnuHeader4";
            this.mnuHeader4.Size = new System.Drawing.Size(129, 22);
            this.mnuHeader4.Tag = "4";
            this.mnuHeader4.Text = "消費税";
            this.mnuHeader4.Click += new System.EventHandler(this.mnuHeader_Click);
            // 
            // mnuHeader5
            // 
            this.mnuHeader5.Name = "mnuHeader5";
            this.mnuHeader5.Size = new System.Drawing.Size(129, 22);
            this.mnuHeader5.Tag = "5";
            this.mnuHeader5.Text = "送料";
            this.mnuHeader5.Click += new System.EventHandler(this.mnuHeader_Click);
            // 
            // mnuHeader6
            // 
            this.mnuHeader6.Name = "mnuHeader6";
            this.mnuHeader6.Size = new System.Drawing.Size(129, 22);
            this.mnuHeader6.Tag = "6";
            this.mnuHeader6.Text = "カード";
            this.mnuHeader6.Click += new System.EventHandler(this.mnuHeader_Click);
            // 
            // mmnuHeader7
            // 
            this.mmnuHeader7.Name = "mmnuHeader7";
            this.mmnuHeader7.Size = new System.Drawing.Size(129, 22);
            this.mmnuHeader7.Tag = "7";
            this.mmnuHeader7.Text = "在庫状態";
            this.mmnuHeader7.Click += new System.EventHandler(this.mnuHeader_Click);
            // 
            // mmnuHeader8
            // 
            this.mmnuHeader8.Name = "mmnuHeader8";
            this.mmnuHeader8.Size = new System.Drawing.Size(129, 22);
            this.mmnuHeader8.Tag = "8";
            this.mmnuHeader8.Text = "レビュー数";
            this.mmnuHeader8.Click += new System.EventHandler(this.mnuHeader_Click);
            // 
            // mnuHeader9
            // 
            this.mnuHeader9.Name = "mnuHeader9";
            this.mnuHeader9.Size = new System.Drawing.Size(129, 22);
            this.mnuHeader9.Tag = "9";
            this.mnuHeader9.Text = "レビュー平均";
            this.mnuHeader9.Click += new System.EventHandler(this.mnuHeader_Click);
            // 
            // frmSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(693, 457);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(360, 300);
            this.Name = "frmSearch";
            this.ShowInTaskbar = false;
            this.Text = "検索して商品を追加";
            this.Load += new System.EventHandler(this.frmSearch_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSearch_FormClosing);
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
            ((System.ComponentModel.ISupportInitialize)(this.dgvItem)).EndInit();
            this.mnuContext.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Timer timTimer;
        private System.Windows.Forms.ImageList imlGenre;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ImageList imgList;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox grpGenre;
        private System.Windows.Forms.TreeView trvGenre;
        private System.Windows.Forms.GroupBox grpSearch;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.ComboBox cmbSort;
        private System.Windows.Forms.Label lblSort;
        private System.Windows.Forms.Label lblPrice;
        private System.Windows.Forms.Label lblNGKeyword;
        private System.Windows.Forms.TextBox txtNGKeyword;
        private System.Windows.Forms.Label lblKeyword;
        private System.Windows.Forms.TextBox txtKeyword;
        private System.Windows.Forms.ComboBox cmbOrFlag;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.DataGridView dgvItem;
        private System.Windows.Forms.WebBrowser wbrItemInfo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStrip tlbItem;
        private System.Windows.Forms.ToolStripLabel lblCount;
        private System.Windows.Forms.ToolStripLabel lnkAdd;
        private System.Windows.Forms.SplitContainer splPrice;
        private System.Windows.Forms.Label lblMinPrice;
        private System.Windows.Forms.TextBox txtMinPrice;
        private System.Windows.Forms.Label lblMaxPrice;
        private System.Windows.Forms.TextBox txtMaxPrice;
        private System.Windows.Forms.ContextMenuStrip mnuContext;
        private System.Windows.Forms.ToolStripMenuItem mnuHeader0;
        private System.Windows.Forms.ToolStripMenuItem mnuHeader1;
        private System.Windows.Forms.ToolStripMenuItem mnuHeader2;
        private System.Windows.Forms.ToolStripMenuItem mnuHeader3;
        private System.Windows.Forms.ToolStripMenuItem mnuHeader4;
        private System.Windows.Forms.ToolStripMenuItem mnuHeader5;
        private System.Windows.Forms.ToolStripMenuItem mnuHeader6;
        private System.Windows.Forms.ToolStripMenuItem mmnuHeader7;
        private System.Windows.Forms.ToolStripMenuItem mmnuHeader8;
        private System.Windows.Forms.ToolStripMenuItem mnuHeader9;
        private System.Windows.Forms.DataGridViewImageColumn Column1;
        private System.Windows.Forms.DataGridViewLinkColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewLinkColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column9;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column10;
        private System.Windows.Forms.CheckBox chkField;
        private System.Windows.Forms.ToolStripStatusLabel stsLblWebStatus;
        private System.Windows.Forms.ToolStripProgressBar stsProgress;
        private System.Windows.Forms.ToolStripStatusLabel stsLblSelect;
    }
}
