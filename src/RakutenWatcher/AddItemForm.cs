/*
 * Lets the user load a shop page by URL, pick one of the items found on it and return an
 * ItemMonitor that carries that item plus the chosen speed, action, mail and units settings.
 * Goto_Page starts navigation in a ShopWatcher and turns on a 500 ms timer, and each tick polls
 * the watcher until it stops waiting or times out. When the watcher reports a name mismatch, ticks
 * instead queue ItemCodeSearch on the thread pool, one item at a time, until page_index reaches
 * the item count. The caller reads SelectedItem after the dialog closes; cancelling, or closing
 * after it is shown without pressing OK, leaves it null.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace RakutenWatcher
{
	public class AddItemForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtURL;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cmbItem;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtShop;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtUnits;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox cmbSpeed;
		private System.Windows.Forms.ComboBox cmbAction;
		private System.Windows.Forms.GroupBox grpPage;
		private System.Windows.Forms.GroupBox grpAction;
		private System.Windows.Forms.Button btnPageGet;
		private System.Windows.Forms.CheckBox chkSendMail;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Timer timWatcher;
		private System.Windows.Forms.GroupBox grpItem;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox txtHanbai;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox txtZaiko;
		private System.Windows.Forms.TextBox txtItemNumber;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox txtTimeSale;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Button btnPageCancel;

		/// <summary>
		/// Created in the constructor and set to null by ReleaseFetcher.
		/// </summary>
		private ShopWatcher shopWatcher;
		/// <summary>
		/// Page captured once loading ends; null until then and reset by Goto_Page, so handlers
		/// check it before indexing.
		/// </summary>
		private ItemList m_page;
		private AppConfig appConfig;
		private MainForm mainForm;
		private Item m_item;
		private string m_webUrl;
		/// <summary>
		/// Index of the next item that needs a name lookup, and also the count of items already
		/// handled.
		/// </summary>
		private int page_index;
		/// <summary>
		/// True while a lookup is queued on the thread pool, so later ticks do not queue a second
		/// one for the same index.
		/// </summary>
		private bool page_get;
		/// <summary>
		/// Set while a message box is open, so ticks that fire during the modal box do not stack
		/// another one.
		/// </summary>
		private bool show_mes;

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddItemForm));
			this.label1 = new System.Windows.Forms.Label();
			this.txtURL = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbItem = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtShop = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtUnits = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.cmbSpeed = new System.Windows.Forms.ComboBox();
			this.cmbAction = new System.Windows.Forms.ComboBox();
			this.grpPage = new System.Windows.Forms.GroupBox();
			this.btnPageCancel = new System.Windows.Forms.Button();
			this.btnPageGet = new System.Windows.Forms.Button();
			this.grpAction = new System.Windows.Forms.GroupBox();
			this.chkSendMail = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.timWatcher = new System.Windows.Forms.Timer(this.components);
			this.grpItem = new System.Windows.Forms.GroupBox();
			this.txtTimeSale = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.txtItemNumber = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.txtZaiko = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.txtHanbai = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.grpPage.SuspendLayout();
			this.grpAction.SuspendLayout();
			this.grpItem.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 21);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(27, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "URL";
			// 
			// txtURL
			// 
			this.txtURL.AllowDrop = true;
			this.txtURL.Location = new System.Drawing.Point(61, 18);
			this.txtURL.Name = "txtURL";
			this.txtURL.Size = new System.Drawing.Size(507, 19);
			this.txtURL.TabIndex = 0;
			this.txtURL.DragDrop += new System.Windows.Forms.DragEventHandler(this.txtURL_DragDrop);
			this.txtURL.DragEnter += new System.Windows.Forms.DragEventHandler(this.txtURL_DragEnter);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 46);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(41, 12);
			this.label2.TabIndex = 2;
			this.label2.Text = "商品名";
			// 
			// cmbItem
			// 
			this.cmbItem.AllowDrop = true;
			this.cmbItem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbItem.FormattingEnabled = true;
			this.cmbItem.Location = new System.Drawing.Point(61, 43);
			this.cmbItem.Name = "cmbItem";
			this.cmbItem.Size = new System.Drawing.Size(507, 20);
			this.cmbItem.TabIndex = 1;
			this.cmbItem.SelectedIndexChanged += new System.EventHandler(this.cmbItem_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 72);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(49, 12);
			this.label3.TabIndex = 4;
			this.label3.Text = "ショップ名";
			// 
			// txtShop
			// 
			this.txtShop.Location = new System.Drawing.Point(61, 69);
			this.txtShop.Name = "txtShop";
			this.txtShop.ReadOnly = true;
			this.txtShop.Size = new System.Drawing.Size(507, 19);
			this.txtShop.TabIndex = 2;
			this.txtShop.TabStop = false;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 74);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(29, 12);
			this.label4.TabIndex = 6;
			this.label4.Text = "個数";
			// 
			// txtUnits
			// 
			this.txtUnits.Location = new System.Drawing.Point(61, 70);
			this.txtUnits.MaxLength = 3;
			this.txtUnits.Name = "txtUnits";
			this.txtUnits.Size = new System.Drawing.Size(29, 19);
			this.txtUnits.TabIndex = 2;
			this.txtUnits.Tag = "1";
			this.txtUnits.Text = "1";
			this.txtUnits.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtUnits.Validating += new System.ComponentModel.CancelEventHandler(this.txtUnits_Validating);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 21);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(29, 12);
			this.label5.TabIndex = 8;
			this.label5.Text = "速度";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(6, 47);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(29, 12);
			this.label6.TabIndex = 9;
			this.label6.Text = "動作";
			// 
			// cmbSpeed
			// 
			this.cmbSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSpeed.FormattingEnabled = true;
			this.cmbSpeed.Location = new System.Drawing.Point(61, 18);
			this.cmbSpeed.Name = "cmbSpeed";
			this.cmbSpeed.Size = new System.Drawing.Size(90, 20);
			this.cmbSpeed.TabIndex = 0;
			// 
			// cmbAction
			// 
			this.cmbAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAction.FormattingEnabled = true;
			this.cmbAction.Location = new System.Drawing.Point(61, 44);
			this.cmbAction.Name = "cmbAction";
			this.cmbAction.Size = new System.Drawing.Size(134, 20);
			this.cmbAction.TabIndex = 1;
			// 
			// grpPage
			// 
			this.grpPage.Controls.Add(this.btnPageCancel);
			this.grpPage.Controls.Add(this.btnPageGet);
			this.grpPage.Controls.Add(this.label1);
			this.grpPage.Controls.Add(this.label2);
			this.grpPage.Controls.Add(this.label3);
			this.grpPage.Controls.Add(this.txtURL);
			this.grpPage.Controls.Add(this.cmbItem);
			this.grpPage.Controls.Add(this.txtShop);
			this.grpPage.Location = new System.Drawing.Point(12, 12);
			this.grpPage.Name = "grpPage";
			this.grpPage.Size = new System.Drawing.Size(574, 129);
			this.grpPage.TabIndex = 0;
			this.grpPage.TabStop = false;
			this.grpPage.Text = "ページ情報";
			// 
			// btnPageCancel
			// 
			this.btnPageCancel.Enabled = false;
			this.btnPageCancel.Location = new System.Drawing.Point(325, 98);
			this.btnPageCancel.Name = "btnPageCancel";
			this.btnPageCancel.Size = new System.Drawing.Size(90, 25);
			this.btnPageCancel.TabIndex = 5;
			this.btnPageCancel.Text = "キャンセル";
			this.btnPageCancel.UseVisualStyleBackColor = true;
			this.btnPageCancel.Click += new System.EventHandler(this.btnPageCancel_Click_1);
			// 
			// btnPageGet
			// 
			this.btnPageGet.Location = new System.Drawing.Point(185, 98);
			this.btnPageGet.Name = "btnPageGet";
			this.btnPageGet.Size = new System.Drawing.Size(90, 25);
			this.btnPageGet.TabIndex = 3;
			this.btnPageGet.Text = "ページ取得";
			this.btnPageGet.UseVisualStyleBackColor = true;
			this.btnPageGet.Click += new System.EventHandler(this.btnPageGet_Click);
			// 
			// grpAction
			// 
			this.grpAction.Controls.Add(this.chkSendMail);
			this.grpAction.Controls.Add(this.label7);
			this.grpAction.Controls.Add(this.label5);
			this.grpAction.Controls.Add(this.txtUnits);
			this.grpAction.Controls.Add(this.label6);
			this.grpAction.Controls.Add(this.label4);
			this.grpAction.Controls.Add(this.cmbAction);
			this.grpAction.Controls.Add(this.cmbSpeed);
			this.grpAction.Location = new System.Drawing.Point(12, 147);
			this.grpAction.Name = "grpAction";
			this.grpAction.Size = new System.Drawing.Size(212, 133);
			this.grpAction.TabIndex = 1;
			this.grpAction.TabStop = false;
			this.grpAction.Text = "動作内容";
			// 
			// chkSendMail
			// 
			this.chkSendMail.AutoSize = true;
			this.chkSendMail.Location = new System.Drawing.Point(61, 95);
			this.chkSendMail.Name = "chkSendMail";
			this.chkSendMail.Size = new System.Drawing.Size(67, 16);
			this.chkSendMail.TabIndex = 3;
			this.chkSendMail.Text = "送信する";
			this.chkSendMail.UseVisualStyleBackColor = true;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(6, 96);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(33, 12);
			this.label7.TabIndex = 12;
			this.label7.Text = "メール";
			// 
			// btnOK
			// 
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(197, 299);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(90, 24);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(337, 299);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(90, 24);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// timWatcher
			// 
			this.timWatcher.Interval = 500;
			this.timWatcher.Tick += new System.EventHandler(this.timWatcher_Tick);
			// 
			// grpItem
			// 
			this.grpItem.BackColor = System.Drawing.SystemColors.Control;
			this.grpItem.Controls.Add(this.txtTimeSale);
			this.grpItem.Controls.Add(this.label11);
			this.grpItem.Controls.Add(this.txtItemNumber);
			this.grpItem.Controls.Add(this.label10);
			this.grpItem.Controls.Add(this.txtZaiko);
			this.grpItem.Controls.Add(this.label9);
			this.grpItem.Controls.Add(this.txtHanbai);
			this.grpItem.Controls.Add(this.label8);
			this.grpItem.Location = new System.Drawing.Point(230, 147);
			this.grpItem.Name = "grpItem";
			this.grpItem.Size = new System.Drawing.Size(356, 132);
			this.grpItem.TabIndex = 2;
			this.grpItem.TabStop = false;
			this.grpItem.Text = "商品詳細";
			// 
			// txtTimeSale
			// 
			this.txtTimeSale.Location = new System.Drawing.Point(65, 71);
			this.txtTimeSale.Name = "txtTimeSale";
			this.txtTimeSale.ReadOnly = true;
			this.txtTimeSale.Size = new System.Drawing.Size(285, 19);
			this.txtTimeSale.TabIndex = 2;
			this.txtTimeSale.TabStop = false;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(6, 74);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(53, 12);
			this.label11.TabIndex = 6;
			this.label11.Text = "販売期間";
			// 
			// txtItemNumber
			// 
			this.txtItemNumber.Location = new System.Drawing.Point(65, 96);
			this.txtItemNumber.Name = "txtItemNumber";
			this.txtItemNumber.ReadOnly = true;
			this.txtItemNumber.Size = new System.Drawing.Size(285, 19);
			this.txtItemNumber.TabIndex = 3;
			this.txtItemNumber.TabStop = false;
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(6, 99);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(53, 12);
			this.label10.TabIndex = 4;
			this.label10.Text = "商品番号";
			// 
			// txtZaiko
			// 
			this.txtZaiko.Location = new System.Drawing.Point(65, 44);
			this.txtZaiko.Name = "txtZaiko";
			this.txtZaiko.ReadOnly = true;
			this.txtZaiko.Size = new System.Drawing.Size(285, 19);
			this.txtZaiko.TabIndex = 1;
			this.txtZaiko.TabStop = false;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(6, 47);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(53, 12);
			this.label9.TabIndex = 2;
			this.label9.Text = "在庫状態";
			// 
			// txtHanbai
			// 
			this.txtHanbai.Location = new System.Drawing.Point(65, 19);
			this.txtHanbai.Name = "txtHanbai";
			this.txtHanbai.ReadOnly = true;
			this.txtHanbai.Size = new System.Drawing.Size(83, 19);
			this.txtHanbai.TabIndex = 0;
			this.txtHanbai.TabStop = false;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(6, 22);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(53, 12);
			this.label8.TabIndex = 0;
			this.label8.Text = "販売状態";
			// 
			// AddItemForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(598, 344);
			this.Controls.Add(this.grpItem);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpAction);
			this.Controls.Add(this.grpPage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmNewItem";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "新しい商品の追加";
			this.Load += new System.EventHandler(this.frmNewItem_Load);
			this.Shown += new System.EventHandler(this.NewItemDialog_Shown);
			this.grpPage.ResumeLayout(false);
			this.grpPage.PerformLayout();
			this.grpAction.ResumeLayout(false);
			this.grpAction.PerformLayout();
			this.grpItem.ResumeLayout(false);
			this.grpItem.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		public AddItemForm(AppConfig config, MainForm owner, string url)
		{
			//
			// 必要なコンストラクタ始動時処理をサポートするために、InitializeComponent()の呼び出しを残しました。
			//

			this.InitializeComponent();

			this.appConfig = config;
			this.mainForm = owner;
			this.m_webUrl = url;

			// Only the label lists are filled here; the selections are set in the Shown handler
			// from the general options.
			cmbSpeed.Items.Clear();
			cmbSpeed.Items.AddRange(AppConstants.IntervalLabels);
			cmbAction.Items.Clear();
			cmbAction.Items.AddRange(AppConstants.ActionLabels);
			shopWatcher = new ShopWatcher();
		}

		public Item SelectedItem
		{
			get { return m_item; }
		}
		public string InitialUrl
		{
			get { return m_webUrl; }
			set { m_webUrl =value; }
		}

		public AppConfig Context
		{
			get { return appConfig; }
		}
		public MainForm MainForm
		{
			get { return mainForm; }
		}

		/// <summary>
		/// Call only once the dialog is closed and the timer stopped, because shopWatcher is null
		/// afterwards.
		/// </summary>
		public void ReleaseFetcher()
		{
			shopWatcher.CloseBrowser();
			shopWatcher = null;
		}
	
		private void frmNewItem_Load(object sender, System.EventArgs e)
		{
		}

		private void txtURL_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string str=(string)e.Data.GetData(System.Windows.Forms.DataFormats.Text);
			if(str!=null && str.IndexOf("http")==0)
				e.Effect=System.Windows.Forms.DragDropEffects.Copy;
			else
				e.Effect=System.Windows.Forms.DragDropEffects.None;
		}

		private void txtURL_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string str=(string)e.Data.GetData(System.Windows.Forms.DataFormats.Text);
			if(str.IndexOf("http")==0)
			{
				txtURL.Text=str;
				// Activate brings the dialog to the front before the page starts loading.
				this.Activate();
				Goto_Page();
			}
		}

		private void Goto_Page()
		{
			// Every field from the previous page is cleared and OK is disabled, so an item from
			// the old page cannot be submitted while the new one loads.
			cmbItem.Items.Clear();
			txtShop.Text="";
			this.txtHanbai.Text="";
			this.txtZaiko.Text="";
			this.txtTimeSale.Text="";
			this.txtItemNumber.Text="";
			btnOK.Enabled=false;
			this.m_page=null;
			this.page_index=0;
			this.page_get=false;
			
			string str=AppConfig.NormalizeUrl(this.txtURL.Text);
			// The normalized URL is written back, so the box shows the address that is actually
			// loaded.
			txtURL.Text=str;
			shopWatcher.CurrentUrl=str;
			shopWatcher.Navigate(str);
			if(AppConfig.IsDebug)
				shopWatcher.window.Visible=true;
			shopWatcher.StartWait();
			txtURL.ReadOnly=true;
			btnPageGet.Enabled=false;
			btnPageCancel.Enabled=true;
			// Closing is blocked while loading; the page-cancel button is the way to stop.
			btnCancel.Enabled=false;
			this.show_mes=false;
			timWatcher.Enabled=true;
			this.UseWaitCursor=true;
			this.btnPageCancel.Focus();
		}

		private void btnPageGet_Click(object sender, System.EventArgs e)
		{
			this.Goto_Page();
		}

		private void timWatcher_Tick(object sender, System.EventArgs e)
		{
			// First phase: runs once the watcher has finished or given up.
			if(!shopWatcher.IsWaiting || shopWatcher.IsTimedOut)
			{
				shopWatcher.window.Visible=false;
				if(shopWatcher.IsTimedOut)
				{
					shopWatcher.DoNothing();
					if(!this.show_mes)
					{
						this.show_mes=true;
						MessageBox.Show("商品情報の取得に失敗しました。", "楽天Watcher",
							MessageBoxButtons.OK,MessageBoxIcon.Warning);
						this.show_mes=false;
					}
				}
				else 
				if(shopWatcher.HasItems)
				{
					this.m_page=shopWatcher.CurrentPage;
					txtShop.Text=shopWatcher.CurrentPage.ShopName;
					// Without a mismatch the names on the page are used as they are.
					if(!shopWatcher.HasNameMismatch)
					{
						// A tick that runs while the message box below is open lists the names
						// again, so the list is cleared first.
						cmbItem.Items.Clear();
						for(int i=0;i<shopWatcher.CurrentPage.ItemCount;i++)
							{
							string item_name=shopWatcher.CurrentPage[i].ItemName;
							cmbItem.Items.Add(item_name);
						}
						if(this.m_page.ItemCount>0)
						{
							cmbItem.SelectedIndex=0;
							btnOK.Enabled=true;
						}

						if(this.m_page.ItemCount>1)
						{
							if(!this.show_mes)
							{
								this.show_mes=true;
								MessageBox.Show("ページに複数の商品があります。"+ "\n"+
									"商品名を選択してください。", "楽天Watcher",
									MessageBoxButtons.OK,MessageBoxIcon.Question);
								this.show_mes=false;
							}
						}
					}
				}
				else
				{
					if(!this.show_mes)
					{
						this.show_mes=true;
						MessageBox.Show("商品情報の取得に失敗しました。", "楽天Watcher",
							MessageBoxButtons.OK,MessageBoxIcon.Warning);
						this.show_mes=false;
					}
				}
				
				// The controls are restored here unless lookups are still pending; with a service
				// error no lookups run, so loading ends at this point too.
				if(!shopWatcher.HasNameMismatch || this.appConfig.Options.Account.WebServiceError)
				{
					timWatcher.Enabled=false;
					this.UseWaitCursor=false;
					txtURL.ReadOnly=false;
					btnPageCancel.Enabled=false;
					btnPageGet.Enabled=true;
					btnCancel.Enabled=true;
					if(btnOK.Enabled)
						btnOK.Focus();
					else
						btnCancel.Focus();
				}
			}
			// Second phase: resolves item names one at a time through the web service.
			if(shopWatcher.HasItems && shopWatcher.HasNameMismatch && !this.page_get && this.m_page!=null)
			{
				int i;
				if(this.page_index<m_page.ItemCount)
				{
					// With a service error each item is named "ID:" plus its id and nothing is
					// fetched; for 3 items page_index goes from 0 to 3 in one tick.
					if(this.appConfig.Options.Account.WebServiceError)
					{
						for(i=0;i<shopWatcher.CurrentPage.ItemCount;i++)
						{
							shopWatcher.CurrentPage[i].ItemName="ID:" + shopWatcher.CurrentPage[i].ItemId;
							this.page_index++;
						}
					}
					else 
					if(this.appConfig.LastTime.AddMilliseconds(1000)<=DateTime.Now)
					{
						this.appConfig.LastTime=DateTime.Now;
						// page_get is set before queuing so the next tick cannot queue the same
						// index while the worker runs.
						this.page_get=true;
						WaitCallback callback = new WaitCallback(ItemCodeSearch);
						ThreadPool.QueueUserWorkItem(callback,this);
					}
				}
				
				// All names are resolved, so the list is filled and the controls are restored as
				// in the first phase.
				if(this.page_index>=m_page.ItemCount)
				{
					timWatcher.Enabled=false;
					this.UseWaitCursor=false;
					txtURL.ReadOnly=false;
					btnPageCancel.Enabled=false;
					btnPageGet.Enabled=true;
					btnCancel.Enabled=true;
					for(i=0;i<shopWatcher.CurrentPage.ItemCount;i++)
					{
							string item_name=shopWatcher.CurrentPage[i].ItemName;
							if(item_name==null)
								item_name="";
						cmbItem.Items.Add(item_name);
					}
					if(this.m_page.ItemCount>0)
					{
						cmbItem.SelectedIndex=0;
						btnOK.Enabled=true;
					}
					if(this.m_page.ItemCount>1)
					{
						MessageBox.Show("ページに複数の商品があります。"+ "\n"+
							"商品名を選択してください。", "楽天Watcher",
							MessageBoxButtons.OK,MessageBoxIcon.Question);
					}

					if(btnOK.Enabled)
						btnOK.Focus();
					else
						btnCancel.Focus();
				}
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread. It looks up the item at page_index by shop code and item
		/// id. On success it copies the basket, time-sale and name values and clears Rest; on no
		/// result the name becomes "ID:" plus the id. Advancing page_index and clearing page_get
		/// lets the next eligible tick queue the following item.
		/// </summary>
		private static void ItemCodeSearch(object objCls)
		{
			AddItemForm form=(AddItemForm) objCls;
			OrderItem Webitem=form.shopWatcher.CurrentPage[form.page_index];
			
			RakutenClient client=new RakutenClient(form.MainForm); 
			client.DeveloperId=form.appConfig.Options.Account.DeveloperId;
			string shopCode=Webitem.ExtractShopSlug();

			if(shopCode!=null)
			{
				Item item_info=client.FindItemByCode(shopCode,Webitem.ItemId);

				if(item_info!=null)
				{
					Webitem.Basket=item_info.Basket;
					Webitem.Rest="";
					Webitem.TimeSale=item_info.TimeSale;
					
					Webitem.LastAccess=System.DateTime.Now;
					Webitem.ItemName=item_info.ItemName;
				}
				else
				{
					Webitem.LastAccess=DateTime.Now;
					Webitem.ItemName="ID:"+Webitem.ItemId;
				}
			
				// The flag sits in the shared options, so later ticks switch to naming items by
				// ID.
				if(client.HasServiceError)
					form.appConfig.Options.Account.WebServiceError=true;
				form.page_index++;
				form.page_get=false;
			}
		}

		private void cmbItem_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.m_page!=null)
			{
				// The combo box is filled in page order, so its index maps straight to m_page.
				OrderItem Webitem=m_page[cmbItem.SelectedIndex];
				txtHanbai.Text=Webitem.HanbaiStatus;
				txtItemNumber.Text=Webitem.ItemNumber;
				txtTimeSale.Text=Webitem.TimeSale;
				txtZaiko.Text=Webitem.Rest;
			}
		}

		/// <summary>
		/// Tag holds the last accepted value. For example, "0" or "abc" parses to 0 or fails and
		/// the box reverts to Tag ("1" at first); "5" is accepted and becomes the new Tag.
		/// </summary>
		private void txtUnits_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int units=0;
			try
			{
				units=int.Parse(txtUnits.Text);
			}
			catch (Exception) {}
			
			if(units<=0)
			{
				txtUnits.Text=txtUnits.Tag.ToString();
				return;
			}
			txtUnits.Tag=txtUnits.Text;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			RwItems AllItems=appConfig.Document.AllItems;
			OrderItem Item=m_page[cmbItem.SelectedIndex];
			// Answering anything but Yes keeps the dialog open with no item chosen.
			if(AllItems.ContainsItem(Item))
			{
				DialogResult ret=MessageBox.Show("この商品は登録済みですが追加しますか？", "楽天Watcher",
					MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
				if(ret!=DialogResult.Yes)
				{
					m_item=null;
					return;
				}
			}
			m_item=new ItemMonitor(Item);
			m_item.IntervalIndex=cmbSpeed.SelectedIndex;
			// The combo index is cast to Actions, so the order of ActionLabels must match the
			// enum.
			m_item.Action=(Actions) cmbAction.SelectedIndex;
			m_item.SendMail=chkSendMail.Checked;
			m_item.Units=int.Parse(txtUnits.Text);

			// The account flag maps to either all points or none.
			if(appConfig.Options.Account.PointUse)
				m_item.PointUseType=PointUse.All;
			else
				m_item.PointUseType=PointUse.None;
			m_item.PointPriority=appConfig.Options.Account.PointPriority;
			m_item.QuickOrder=appConfig.Options.Account.QuickOrder;
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			m_item=null;
			this.Close();
		}

		/// <summary>
		/// Restores the idle controls. OK stays disabled because the page was never captured.
		/// Errors from the watcher call are ignored.
		/// </summary>
		private void btnPageCancel_Click_1(object sender, System.EventArgs e)
		{
			timWatcher.Enabled=false;
			this.UseWaitCursor=false;
			txtURL.ReadOnly=false;
			btnPageCancel.Enabled=false;
			btnPageGet.Enabled=true;
			btnCancel.Enabled=true;
			btnPageGet.Focus();
			
			try
			{
				shopWatcher.DoNothing();
			}
			catch (Exception) {}
		}

		private void NewItemDialog_Shown(object sender, System.EventArgs e)
		{
			// Defaults come from the general options each time the dialog is shown, so a reused
			// dialog starts fresh.
			cmbSpeed.SelectedIndex=appConfig.Options.General.IntervalIndex;
			cmbAction.SelectedIndex=(int) appConfig.Options.General.Action;
			this.chkSendMail.Checked=appConfig.Options.General.SendMail;
			// Cleared on every showing, so closing with the title-bar button does not hand back
			// the item added last time.
			m_item=null;

			timWatcher.Enabled=false;
			btnOK.Enabled=false;
			btnCancel.Enabled=true;
			btnPageGet.Enabled=true;
			btnPageCancel.Enabled=false;

			// When a URL was supplied, through the constructor or InitialUrl, loading starts
			// immediately.
			if(this.m_webUrl!=null)
			{
				this.txtURL.Text=this.m_webUrl;
				Goto_Page();
			}
			else
			{
				this.txtURL.Text="";
				cmbItem.Items.Clear();
				this.txtShop.Text="";
				this.txtHanbai.Text="";
				this.txtZaiko.Text="";
				this.txtTimeSale.Text="";
				this.txtItemNumber.Text="";
			}
		}
	}
}
