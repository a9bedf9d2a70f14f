namespace RakutenWatcher
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// スプラッシュフォームクラス
    /// </summary>
    public class SplashForm : Form
    {

		#region プライベートフィールド

        private System.ComponentModel.IContainer components = null;
        private PictureBox pbIcon;
        private Label lblTitle;
        private Panel panel1;
        private Label lblVersion;
        public ProgressBar LoadProgress;
        private Panel panel2;
        private Label lblMode;

		#endregion
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SplashForm()
        {
            this.InitializeComponent();
        }

		#region プライベートメソッド
		/// <summary>
		/// 再描画時のイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnFormPaint(object sender, PaintEventArgs e)
		{
		}

		/// <summary>
		/// フォームのロード時イベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnLoad(object sender, EventArgs e)
		{
			// The version string goes through AppConfig.FormatVersion before display; the designer default
			// "Version 1.0.0" is replaced on every load.
			this.lblVersion.Text = "Version " + AppConfig.FormatVersion(Application.ProductVersion);
			// lblMode stays empty unless AppConfig.IsDebug is set, so the splash shows no mode text in
			// normal runs.
			if (AppConfig.IsDebug)
			{
				this.lblMode.Text = "[DEBUG_MODE]";
			}
		}

        /// <summary>
        /// 後片付け
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released here; the controls added to Controls are
            // disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		/// <summary>
		/// フォームのコンポーネント初期化メソッド
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
			this.pbIcon = new System.Windows.Forms.PictureBox();
			this.lblTitle = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.LoadProgress = new System.Windows.Forms.ProgressBar();
			this.lblVersion = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.lblMode = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// pbIcon
			// 
			this.pbIcon.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pbIcon.Location = new System.Drawing.Point(10, 11);
			this.pbIcon.Name = "pictureBox1";
			this.pbIcon.Size = new System.Drawing.Size(64, 64);
			this.pbIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbIcon.TabIndex = 0;
			this.pbIcon.TabStop = false;
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitle.Location = new System.Drawing.Point(98, 11);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(148, 24);
			this.lblTitle.TabIndex = 1;
			this.lblTitle.Text = "楽天Watcher";
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.lblMode);
			this.panel1.Controls.Add(this.LoadProgress);
			this.panel1.Controls.Add(this.lblVersion);
			this.panel1.Controls.Add(this.pbIcon);
			this.panel1.Controls.Add(this.lblTitle);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(280, 104);
			this.panel1.TabIndex = 2;
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.OnFormPaint);
			// 
			// LoadProgress
			// 
			this.LoadProgress.Location = new System.Drawing.Point(102, 75);
			this.LoadProgress.Name = "prgProgress";
			this.LoadProgress.Size = new System.Drawing.Size(144, 17);
			this.LoadProgress.TabIndex = 3;
			// 
			// lblVersion
			// 
			this.lblVersion.AutoSize = true;
			this.lblVersion.Location = new System.Drawing.Point(176, 47);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(70, 12);
			this.lblVersion.TabIndex = 2;
			this.lblVersion.Text = "Version 1.0.0";
			// 
			// panel2
			// 
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(282, 106);
			this.panel2.TabIndex = 3;
			// 
			// lblMode
			// 
			this.lblMode.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.lblMode.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblMode.Location = new System.Drawing.Point(102, 60);
			this.lblMode.Name = "lblMode";
			this.lblMode.Size = new System.Drawing.Size(144, 15);
			this.lblMode.TabIndex = 4;
			this.lblMode.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// SplashForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(282, 106);
			this.ControlBox = false;
			this.Controls.Add(this.panel2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmSplash";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "楽天Watcher";
			this.Load += new System.EventHandler(this.OnLoad);
			((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
    }
}
