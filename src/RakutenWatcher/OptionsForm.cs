/*
 * Shows a tabbed settings dialog that copies an RwOptions object into its controls on load and
 * writes the controls back on OK or Apply. Most inputs are wired to OnSettingChanged, which only
 * enables the Apply button; Load and Apply disable it again, so an enabled Apply marks edits not
 * yet written. Besides editing, the dialog runs four tests from the current control values rather
 * than the saved ones: a test mail with an optional POP login first, an alarm sound, a Rakuten
 * login and a developer ID search. The login test is asynchronous: it starts a LoginSession tied
 * to a BrowserForm and polls it from a 500 ms timer until it finishes or times out.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Media;
using System.Net;
using System.Net.Mail;
using System.Windows.Forms;

namespace RakutenWatcher
{
    public class OptionsForm : Form
    {
        /// <summary>
        /// Owns the test timer, so Dispose releases it together with the form.
        /// </summary>
        private IContainer components;
        private GroupBox grpSmtp;
        private Label lblSmtpPort;
        private Label lblSmtpName;
        private TextBox txtSmtpName;
        private TextBox txtSmtpPort;
        private Button btnTestSend;
        private Label lblFromAddress;
        private GroupBox grpPop;
        private TextBox txtFromAddress;
        private Label lblFromName;
        private CheckBox chkPopBeforeSmtp;
        private TextBox txtFromName;
        private Label lblPopName;
        private TextBox txtPopPass;
        private TextBox txtPopUser;
        private Label lblPopUser;
        private TextBox txtPopPort;
        private Label lblPopPort;
        private TextBox txtPopName;
        private Label lblPopPass;
        private TabControl tabOptions;
        private TabPage tpgGeneral;
        private TabPage tpgMailServer;
        private GroupBox grpAlarm;
        private TabPage tpgAddress;
        private ListView lsvAddressList;
        private ColumnHeader colName;
        private ColumnHeader colAddress;
        private GroupBox grpAddressAdd;
        private Label lblSendMailName;
        private TextBox txtSendMailName;
        private TextBox txtSendMailAddress;
        private Label lblSendMailAddress;
        private Button btnAddressDel;
        private Label lblAlarmFile;
        private TextBox txtAlarmFile;
        private Button btnAlarm;
        private Button btnAlarmFile;
        private Button btnAddressAddBcc;
        private Button btnAddressAddCc;
        private Button btnAddressAddTo;
        private ColumnHeader colType;
        private GroupBox grpAction;
        private CheckBox chkSendMail;
        private Label lblSendMail;
        private Label lblSpeed;
        private Label lblAction;
        private ComboBox cmbAction;
        private ComboBox cmbSpeed;
        private TabPage tpgAccount;
        private TabPage tpgOrder;
        private Button btnOK;
        private Button btnCancel;
        private Button btnApply;
        private Label lblActionDescription;
        private CheckBox chkAutoStart;
        private Label lblAutoStart;
        private Label lblAlarmDescription;
        private GroupBox grpAccount;
        private TextBox txtAccountPass;
        private Label lblAccountUserId;
        private TextBox txtAccountUserId;
        private Label lblAccountPass;
        private GroupBox grpPayment;
        private ComboBox cmbPayment1;
        private Label lblPayment1;
        private Label lblPayment3;
        private Label lblPayment2;
        private ComboBox cmbPayment3;
        private ComboBox cmbPayment2;
        private Label lblPaymentDescription;
        private GroupBox grpPoint;
        private CheckBox chkUsePoint;
        private Label lblPointDescription;
        private Button btnLoginTest;
        private Label lblAccountDescription;
        private Timer tmrTest;
        private GroupBox grpWebService;
        private TextBox txtDeveloperId;
        private Label lblDeveloperId;
        private Button btnSearchTest;
        private ComboBox cmbPointPriority;
        private CheckBox chkSmtpAuth;
        private Label lblSmtpPass;
        private TextBox txtSmtpPass;
        private TextBox txtSmtpUser;
        private Label lblSmtpUser;
        private GroupBox grpOrder;
        private CheckBox chkQuickOrder;
        /// <summary>
        /// Settings being edited; OptionsForm_Load reads it into the controls and SaveSettings
        /// writes the controls back into it field by field.
        /// </summary>
        private RwOptions options;
        /// <summary>
        /// Login session bound to browserForm's browser; used by the login test, polled by
        /// tmrTest_Tick, and given new credentials in SaveSettings when the account fields change.
        /// </summary>
        private LoginSession session;
        /// <summary>
        /// Window holding the browser the session drives; shown during the login test only in debug
        /// mode, and hidden when that test ends.
        /// </summary>
        private BrowserForm browserForm;
        /// <summary>
        /// Owner form, passed on to LoginSession and to the RakutenClient used by the search test.
        /// </summary>
        private MainForm mainForm;
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the five tab pages and their controls. Every input that SaveSettings reads is
        /// hooked to OnSettingChanged, except chkPopBeforeSmtp, whose own handler also enables
        /// Apply; the two address-entry boxes have no handler. chkSendMail and chkAutoStart use
        /// Click, which fires for user clicks but not when Load sets Checked. grpPop starts
        /// disabled, and tmrTest ticks every 500 ms once enabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionsForm));
            this.grpSmtp = new GroupBox();
            this.chkSmtpAuth = new CheckBox();
            this.lblSmtpPass = new Label();
            this.txtSmtpPass = new TextBox();
            this.txtSmtpUser = new TextBox();
            this.lblSmtpUser = new Label();
            this.chkPopBeforeSmtp = new CheckBox();
            this.txtFromName = new TextBox();
            this.lblFromName = new Label();
            this.txtFromAddress = new TextBox();
            this.lblFromAddress = new Label();
            this.txtSmtpPort = new TextBox();
            this.lblSmtpPort = new Label();
            this.lblSmtpName = new Label();
            this.txtSmtpName = new TextBox();
            this.btnTestSend = new Button();
            this.grpPop = new GroupBox();
            this.lblPopPass = new Label();
            this.txtPopPass = new TextBox();
            this.txtPopUser = new TextBox();
            this.lblPopUser = new Label();
            this.txtPopPort = new TextBox();
            this.lblPopPort = new Label();
            this.txtPopName = new TextBox();
            this.lblPopName = new Label();
            this.tabOptions = new TabControl();
            this.tpgGeneral = new TabPage();
            this.grpAction = new GroupBox();
            this.chkAutoStart = new CheckBox();
            this.lblAutoStart = new Label();
            this.lblActionDescription = new Label();
            this.chkSendMail = new CheckBox();
            this.lblSendMail = new Label();
            this.lblSpeed = new Label();
            this.lblAction = new Label();
            this.cmbAction = new ComboBox();
            this.cmbSpeed = new ComboBox();
            this.grpAlarm = new GroupBox();
            this.lblAlarmDescription = new Label();
            this.btnAlarmFile = new Button();
            this.btnAlarm = new Button();
            this.lblAlarmFile = new Label();
            this.txtAlarmFile = new TextBox();
            this.tpgAddress = new TabPage();
            this.btnAddressDel = new Button();
            this.grpAddressAdd = new GroupBox();
            this.btnAddressAddBcc = new Button();
            this.btnAddressAddCc = new Button();
            this.btnAddressAddTo = new Button();
            this.txtSendMailAddress = new TextBox();
            this.lblSendMailAddress = new Label();
            this.lblSendMailName = new Label();
            this.txtSendMailName = new TextBox();
            this.lsvAddressList = new ListView();
            this.colType = new ColumnHeader();
            this.colName = new ColumnHeader();
            this.colAddress = new ColumnHeader();
            this.tpgMailServer = new TabPage();
            this.tpgAccount = new TabPage();
            this.grpWebService = new GroupBox();
            this.btnSearchTest = new Button();
            this.txtDeveloperId = new TextBox();
            this.lblDeveloperId = new Label();
            this.grpAccount = new GroupBox();
            this.btnLoginTest = new Button();
            this.lblAccountDescription = new Label();
            this.lblAccountPass = new Label();
            this.txtAccountPass = new TextBox();
            this.lblAccountUserId = new Label();
            this.txtAccountUserId = new TextBox();
            this.tpgOrder = new TabPage();
            this.grpOrder = new GroupBox();
            this.chkQuickOrder = new CheckBox();
            this.grpPoint = new GroupBox();
            this.cmbPointPriority = new ComboBox();
            this.chkUsePoint = new CheckBox();
            this.lblPointDescription = new Label();
            this.grpPayment = new GroupBox();
            this.lblPaymentDescription = new Label();
            this.lblPayment3 = new Label();
            this.lblPayment2 = new Label();
            this.cmbPayment3 = new ComboBox();
            this.cmbPayment2 = new ComboBox();
            this.cmbPayment1 = new ComboBox();
            this.lblPayment1 = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.btnApply = new Button();
            this.tmrTest = new Timer(this.components);
            this.grpSmtp.SuspendLayout();
            this.grpPop.SuspendLayout();
            this.tabOptions.SuspendLayout();
            this.tpgGeneral.SuspendLayout();
            this.grpAction.SuspendLayout();
            this.grpAlarm.SuspendLayout();
            this.tpgAddress.SuspendLayout();
            this.grpAddressAdd.SuspendLayout();
            this.tpgMailServer.SuspendLayout();
            this.tpgAccount.SuspendLayout();
            this.grpWebService.SuspendLayout();
            this.grpAccount.SuspendLayout();
            this.tpgOrder.SuspendLayout();
            this.grpOrder.SuspendLayout();
            this.grpPoint.SuspendLayout();
            this.grpPayment.SuspendLayout();
            this.SuspendLayout();
            this.grpSmtp.Controls.Add(this.chkSmtpAuth);
            this.grpSmtp.Controls.Add(this.lblSmtpPass);
            this.grpSmtp.Controls.Add(this.txtSmtpPass);
            this.grpSmtp.Controls.Add(this.txtSmtpUser);
            this.grpSmtp.Controls.Add(this.lblSmtpUser);
            this.grpSmtp.Controls.Add(this.chkPopBeforeSmtp);
            this.grpSmtp.Controls.Add(this.txtFromName);
            this.grpSmtp.Controls.Add(this.lblFromName);
            this.grpSmtp.Controls.Add(this.txtFromAddress);
            this.grpSmtp.Controls.Add(this.lblFromAddress);
            this.grpSmtp.Controls.Add(this.txtSmtpPort);
            this.grpSmtp.Controls.Add(this.lblSmtpPort);
            this.grpSmtp.Controls.Add(this.lblSmtpName);
            this.grpSmtp.Controls.Add(this.txtSmtpName);
            this.grpSmtp.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.grpSmtp.Location = new Point(6, 6);
            this.grpSmtp.Name = "grpSmtp";
            this.grpSmtp.Size = new Size(448, 199);
            this.grpSmtp.TabIndex = 0;
            this.grpSmtp.TabStop = false;
            this.grpSmtp.Text = "送信(SMTP)サーバの設定";
            this.chkSmtpAuth.AutoSize = true;
            this.chkSmtpAuth.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.chkSmtpAuth.Location = new Point(102, 148);
            this.chkSmtpAuth.Name = "chkSmtpAuth";
            this.chkSmtpAuth.Size = new Size(111, 16);
            this.chkSmtpAuth.TabIndex = 6;
            this.chkSmtpAuth.Text = "SMTP認証を使用";
            this.chkSmtpAuth.UseVisualStyleBackColor = true;
            this.chkSmtpAuth.CheckedChanged += this.OnSettingChanged;
            this.lblSmtpPass.AutoSize = true;
            this.lblSmtpPass.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.lblSmtpPass.Location = new Point(260, 55);
            this.lblSmtpPass.Name = "label21";
            this.lblSmtpPass.Size = new Size(52, 12);
            this.lblSmtpPass.TabIndex = 13;
            this.lblSmtpPass.Text = "パスワード";
            this.txtSmtpPass.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.txtSmtpPass.Location = new Point(318, 52);
            this.txtSmtpPass.Name = "txtSmtpPass";
            this.txtSmtpPass.PasswordChar = '*';
            this.txtSmtpPass.Size = new Size(112, 19);
            this.txtSmtpPass.TabIndex = 3;
            this.txtSmtpPass.TextChanged += this.OnSettingChanged;
            this.txtSmtpUser.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.txtSmtpUser.Location = new Point(101, 52);
            this.txtSmtpUser.Name = "txtSmtpUser";
            this.txtSmtpUser.Size = new Size(112, 19);
            this.txtSmtpUser.TabIndex = 2;
            this.txtSmtpUser.TextChanged += this.OnSettingChanged;
            this.lblSmtpUser.AutoSize = true;
            this.lblSmtpUser.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.lblSmtpUser.Location = new Point(18, 55);
            this.lblSmtpUser.Name = "label22";
            this.lblSmtpUser.Size = new Size(47, 12);
            this.lblSmtpUser.TabIndex = 12;
            this.lblSmtpUser.Text = "ユーザ名";
            this.chkPopBeforeSmtp.AutoSize = true;
            this.chkPopBeforeSmtp.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.chkPopBeforeSmtp.Location = new Point(102, 170);
            this.chkPopBeforeSmtp.Name = "chkPopBeforeSmtp";
            this.chkPopBeforeSmtp.Size = new Size(103, 16);
            this.chkPopBeforeSmtp.TabIndex = 7;
            this.chkPopBeforeSmtp.Text = "POP認証を使用";
            this.chkPopBeforeSmtp.UseVisualStyleBackColor = true;
            this.chkPopBeforeSmtp.CheckedChanged += new System.EventHandler(this.chkPopBeforeSmtp_CheckedChanged);
            this.txtFromName.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.txtFromName.Location = new Point(101, 110);
            this.txtFromName.Name = "txtFromName";
            this.txtFromName.Size = new Size(306, 19);
            this.txtFromName.TabIndex = 5;
            this.txtFromName.TextChanged += this.OnSettingChanged;
            this.lblFromName.AutoSize = true;
            this.lblFromName.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.lblFromName.Location = new Point(18, 113);
            this.lblFromName.Name = "lblFromName";
            this.lblFromName.Size = new Size(53, 12);
            this.lblFromName.TabIndex = 9;
            this.lblFromName.Text = "送信者名";
            this.txtFromAddress.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.txtFromAddress.Location = new Point(101, 83);
            this.txtFromAddress.Name = "txtFromAddress";
            this.txtFromAddress.Size = new Size(306, 19);
            this.txtFromAddress.TabIndex = 4;
            this.txtFromAddress.TextChanged += this.OnSettingChanged;
            this.lblFromAddress.AutoSize = true;
            this.lblFromAddress.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.lblFromAddress.Location = new Point(18, 86);
            this.lblFromAddress.Name = "lblFromAddress";
            this.lblFromAddress.Size = new Size(77, 12);
            this.lblFromAddress.TabIndex = 7;
            this.lblFromAddress.Text = "送信元アドレス";
            this.txtSmtpPort.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.txtSmtpPort.Location = new Point(385, 18);
            this.txtSmtpPort.MaxLength = 5;
            this.txtSmtpPort.Name = "txtSmtpPort";
            this.txtSmtpPort.Size = new Size(45, 19);
            this.txtSmtpPort.TabIndex = 1;
            this.txtSmtpPort.TextChanged += this.OnSettingChanged;
            this.lblSmtpPort.AutoSize = true;
            this.lblSmtpPort.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.lblSmtpPort.Location = new Point(346, 21);
            this.lblSmtpPort.Name = "label2";
            this.lblSmtpPort.Size = new Size(33, 12);
            this.lblSmtpPort.TabIndex = 2;
            this.lblSmtpPort.Text = "ポート";
            this.lblSmtpName.AutoSize = true;
            this.lblSmtpName.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.lblSmtpName.Location = new Point(18, 21);
            this.lblSmtpName.Name = "lblSmtpName";
            this.lblSmtpName.Size = new Size(47, 12);
            this.lblSmtpName.TabIndex = 1;
            this.lblSmtpName.Text = "サーバ名";
            this.txtSmtpName.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.txtSmtpName.Location = new Point(101, 18);
            this.txtSmtpName.MaxLength = 300;
            this.txtSmtpName.Name = "txtSmtpName";
            this.txtSmtpName.Size = new Size(186, 19);
            this.txtSmtpName.TabIndex = 0;
            this.txtSmtpName.TextChanged += this.OnSettingChanged;
            this.btnTestSend.Location = new Point(201, 339);
            this.btnTestSend.Name = "btnTextSend";
            this.btnTestSend.Size = new Size(75, 23);
            this.btnTestSend.TabIndex = 4;
            this.btnTestSend.Text = "送信テスト";
            this.btnTestSend.UseVisualStyleBackColor = true;
            this.btnTestSend.Click += this.btnTestSend_Click;
            this.grpPop.Controls.Add(this.lblPopPass);
            this.grpPop.Controls.Add(this.txtPopPass);
            this.grpPop.Controls.Add(this.txtPopUser);
            this.grpPop.Controls.Add(this.lblPopUser);
            this.grpPop.Controls.Add(this.txtPopPort);
            this.grpPop.Controls.Add(this.lblPopPort);
            this.grpPop.Controls.Add(this.txtPopName);
            this.grpPop.Controls.Add(this.lblPopName);
            this.grpPop.Enabled = false;
            this.grpPop.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.grpPop.Location = new Point(6, 222);
            this.grpPop.Name = "grpPop";
            this.grpPop.Size = new Size(448, 92);
            this.grpPop.TabIndex = 1;
            this.grpPop.TabStop = false;
            this.grpPop.Text = "受信(POP)サーバの設定";
            this.lblPopPass.AutoSize = true;
            this.lblPopPass.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.lblPopPass.Location = new Point(260, 62);
            this.lblPopPass.Name = "lblPopPass";
            this.lblPopPass.Size = new Size(52, 12);
            this.lblPopPass.TabIndex = 9;
            this.lblPopPass.Text = "パスワード";
            this.txtPopPass.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.txtPopPass.Location = new Point(318, 59);
            this.txtPopPass.Name = "txtPopPass";
            this.txtPopPass.PasswordChar = '*';
            this.txtPopPass.Size = new Size(112, 19);
            this.txtPopPass.TabIndex = 3;
            this.txtPopPass.TextChanged += this.OnSettingChanged;
            this.txtPopUser.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.txtPopUser.Location = new Point(101, 59);
            this.txtPopUser.Name = "txtPopUser";
            this.txtPopUser.Size = new Size(112, 19);
            this.txtPopUser.TabIndex = 2;
            this.txtPopUser.TextChanged += this.OnSettingChanged;
            this.lblPopUser.AutoSize = true;
            this.lblPopUser.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.lblPopUser.Location = new Point(18, 62);
            this.lblPopUser.Name = "lblPopUser";
            this.lblPopUser.Size = new Size(47, 12);
            this.lblPopUser.TabIndex = 6;
            this.lblPopUser.Text = "ユーザ名";
            this.txtPopPort.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.txtPopPort.Location = new Point(385, 24);
            this.txtPopPort.MaxLength = 5;
            this.txtPopPort.Name = "txtPopPort";
            this.txtPopPort.Size = new Size(45, 19);
            this.txtPopPort.TabIndex = 1;
            this.txtPopPort.TextChanged += this.OnSettingChanged;
            this.lblPopPort.AutoSize = true;
            this.lblPopPort.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.lblPopPort.Location = new Point(346, 27);
            this.lblPopPort.Name = "label1";
            this.lblPopPort.Size = new Size(33, 12);
            this.lblPopPort.TabIndex = 4;
            this.lblPopPort.Text = "ポート";
            this.txtPopName.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.txtPopName.Location = new Point(101, 24);
            this.txtPopName.MaxLength = 300;
            this.txtPopName.Name = "txtPopName";
            this.txtPopName.Size = new Size(177, 19);
            this.txtPopName.TabIndex = 0;
            this.txtPopName.TextChanged += this.OnSettingChanged;
            this.lblPopName.AutoSize = true;
            this.lblPopName.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.lblPopName.Location = new Point(16, 27);
            this.lblPopName.Name = "lblPopName";
            this.lblPopName.Size = new Size(47, 12);
            this.lblPopName.TabIndex = 0;
            this.lblPopName.Text = "サーバ名";
            this.tabOptions.Controls.Add(this.tpgGeneral);
            this.tabOptions.Controls.Add(this.tpgAddress);
            this.tabOptions.Controls.Add(this.tpgMailServer);
            this.tabOptions.Controls.Add(this.tpgAccount);
            this.tabOptions.Controls.Add(this.tpgOrder);
            this.tabOptions.Location = new Point(3, 3);
            this.tabOptions.Name = "tabControl1";
            this.tabOptions.SelectedIndex = 0;
            this.tabOptions.Size = new Size(470, 404);
            this.tabOptions.TabIndex = 0;
            this.tpgGeneral.Controls.Add(this.grpAction);
            this.tpgGeneral.Controls.Add(this.grpAlarm);
            this.tpgGeneral.Location = new Point(4, 22);
            this.tpgGeneral.Name = "tpgGeneral";
            this.tpgGeneral.Padding = new Padding(3);
            this.tpgGeneral.Size = new Size(462, 378);
            this.tpgGeneral.TabIndex = 0;
            this.tpgGeneral.Text = "全般";
            this.tpgGeneral.UseVisualStyleBackColor = true;
            this.grpAction.Controls.Add(this.chkAutoStart);
            this.grpAction.Controls.Add(this.lblAutoStart);
            this.grpAction.Controls.Add(this.lblActionDescription);
            this.grpAction.Controls.Add(this.chkSendMail);
            this.grpAction.Controls.Add(this.lblSendMail);
            this.grpAction.Controls.Add(this.lblSpeed);
            this.grpAction.Controls.Add(this.lblAction);
            this.grpAction.Controls.Add(this.cmbAction);
            this.grpAction.Controls.Add(this.cmbSpeed);
            this.grpAction.Location = new Point(6, 6);
            this.grpAction.Name = "grpAction";
            this.grpAction.Size = new Size(448, 186);
            this.grpAction.TabIndex = 0;
            this.grpAction.TabStop = false;
            this.grpAction.Text = "デフォルト動作";
            this.chkAutoStart.AutoSize = true;
            this.chkAutoStart.Location = new Point(94, 132);
            this.chkAutoStart.Name = "chkAutoStart";
            this.chkAutoStart.Size = new Size(117, 16);
            this.chkAutoStart.TabIndex = 3;
            this.chkAutoStart.Text = "追加時に監視開始";
            this.chkAutoStart.UseVisualStyleBackColor = true;
            this.chkAutoStart.Click += this.OnSettingChanged;
            this.lblAutoStart.AutoSize = true;
            this.lblAutoStart.Location = new Point(31, 133);
            this.lblAutoStart.Name = "label10";
            this.lblAutoStart.Size = new Size(53, 12);
            this.lblAutoStart.TabIndex = 14;
            this.lblAutoStart.Text = "実行状態";
            this.lblActionDescription.AutoSize = true;
            this.lblActionDescription.Location = new Point(15, 28);
            this.lblActionDescription.Name = "label3";
            this.lblActionDescription.Size = new Size(256, 12);
            this.lblActionDescription.TabIndex = 13;
            this.lblActionDescription.Text = "商品の追加時のデフォルト動作内容を設定できます。";
            this.chkSendMail.AutoSize = true;
            this.chkSendMail.Location = new Point(94, 107);
            this.chkSendMail.Name = "chkSendMail";
            this.chkSendMail.Size = new Size(140, 16);
            this.chkSendMail.TabIndex = 2;
            this.chkSendMail.Text = "注文可メールを送信する";
            this.chkSendMail.UseVisualStyleBackColor = true;
            this.chkSendMail.Click += this.OnSettingChanged;
            this.lblSendMail.AutoSize = true;
            this.lblSendMail.Location = new Point(31, 108);
            this.lblSendMail.Name = "label7";
            this.lblSendMail.Size = new Size(57, 12);
            this.lblSendMail.TabIndex = 12;
            this.lblSendMail.Text = "メール通知";
            this.lblSpeed.AutoSize = true;
            this.lblSpeed.Location = new Point(31, 58);
            this.lblSpeed.Name = "label8";
            this.lblSpeed.Size = new Size(53, 12);
            this.lblSpeed.TabIndex = 8;
            this.lblSpeed.Text = "監視速度";
            this.lblAction.AutoSize = true;
            this.lblAction.Location = new Point(31, 84);
            this.lblAction.Name = "label9";
            this.lblAction.Size = new Size(29, 12);
            this.lblAction.TabIndex = 9;
            this.lblAction.Text = "動作";
            this.cmbAction.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAction.FormattingEnabled = true;
            this.cmbAction.Location = new Point(94, 81);
            this.cmbAction.Name = "cmbAction";
            this.cmbAction.Size = new Size(134, 20);
            this.cmbAction.TabIndex = 1;
            this.cmbAction.SelectedIndexChanged += this.OnSettingChanged;
            this.cmbSpeed.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSpeed.FormattingEnabled = true;
            this.cmbSpeed.Location = new Point(94, 55);
            this.cmbSpeed.Name = "cmbSpeed";
            this.cmbSpeed.Size = new Size(90, 20);
            this.cmbSpeed.TabIndex = 0;
            this.cmbSpeed.SelectedIndexChanged += this.OnSettingChanged;
            this.grpAlarm.Controls.Add(this.lblAlarmDescription);
            this.grpAlarm.Controls.Add(this.btnAlarmFile);
            this.grpAlarm.Controls.Add(this.btnAlarm);
            this.grpAlarm.Controls.Add(this.lblAlarmFile);
            this.grpAlarm.Controls.Add(this.txtAlarmFile);
            this.grpAlarm.Location = new Point(6, 198);
            this.grpAlarm.Name = "groupBox2";
            this.grpAlarm.Size = new Size(448, 116);
            this.grpAlarm.TabIndex = 1;
            this.grpAlarm.TabStop = false;
            this.grpAlarm.Text = "注文可能時の動作";
            this.lblAlarmDescription.AutoSize = true;
            this.lblAlarmDescription.Location = new Point(16, 25);
            this.lblAlarmDescription.Name = "label11";
            this.lblAlarmDescription.Size = new Size(264, 12);
            this.lblAlarmDescription.TabIndex = 16;
            this.lblAlarmDescription.Text = "注文可能時に鳴らすアラームのファイルを指定できます。";
            this.btnAlarmFile.Location = new Point(413, 47);
            this.btnAlarmFile.Name = "btmAlarmFile";
            this.btnAlarmFile.Size = new Size(22, 23);
            this.btnAlarmFile.TabIndex = 1;
            this.btnAlarmFile.Text = "...";
            this.btnAlarmFile.UseVisualStyleBackColor = true;
            this.btnAlarmFile.Click += this.btnAlarmFile_Click;
            this.btnAlarm.Location = new Point(167, 78);
            this.btnAlarm.Name = "btnAlarm";
            this.btnAlarm.Size = new Size(105, 25);
            this.btnAlarm.TabIndex = 2;
            this.btnAlarm.Text = "動作テスト";
            this.btnAlarm.UseVisualStyleBackColor = true;
            this.btnAlarm.Click += this.btnAlarm_Click;
            this.lblAlarmFile.AutoSize = true;
            this.lblAlarmFile.Location = new Point(32, 52);
            this.lblAlarmFile.Name = "label6";
            this.lblAlarmFile.Size = new Size(81, 12);
            this.lblAlarmFile.TabIndex = 2;
            this.lblAlarmFile.Text = "ファイル(.wav)名";
            this.txtAlarmFile.Location = new Point(119, 49);
            this.txtAlarmFile.Name = "txtAlarmFile";
            this.txtAlarmFile.Size = new Size(288, 19);
            this.txtAlarmFile.TabIndex = 0;
            this.txtAlarmFile.TextChanged += this.OnSettingChanged;
            this.tpgAddress.Controls.Add(this.btnAddressDel);
            this.tpgAddress.Controls.Add(this.grpAddressAdd);
            this.tpgAddress.Controls.Add(this.lsvAddressList);
            this.tpgAddress.Location = new Point(4, 22);
            this.tpgAddress.Name = "tpbAddress";
            this.tpgAddress.Padding = new Padding(3);
            this.tpgAddress.Size = new Size(462, 378);
            this.tpgAddress.TabIndex = 2;
            this.tpgAddress.Text = "メール送信先";
            this.tpgAddress.UseVisualStyleBackColor = true;
            this.btnAddressDel.Location = new Point(190, 243);
            this.btnAddressDel.Name = "btnAddressDel";
            this.btnAddressDel.Size = new Size(81, 22);
            this.btnAddressDel.TabIndex = 1;
            this.btnAddressDel.Text = "削除";
            this.btnAddressDel.UseVisualStyleBackColor = true;
            this.btnAddressDel.Click += this.btnAddressDel_Click;
            this.grpAddressAdd.Controls.Add(this.btnAddressAddBcc);
            this.grpAddressAdd.Controls.Add(this.btnAddressAddCc);
            this.grpAddressAdd.Controls.Add(this.btnAddressAddTo);
            this.grpAddressAdd.Controls.Add(this.txtSendMailAddress);
            this.grpAddressAdd.Controls.Add(this.lblSendMailAddress);
            this.grpAddressAdd.Controls.Add(this.lblSendMailName);
            this.grpAddressAdd.Controls.Add(this.txtSendMailName);
            this.grpAddressAdd.Location = new Point(7, 271);
            this.grpAddressAdd.Name = "groupBox4";
            this.grpAddressAdd.Size = new Size(450, 102);
            this.grpAddressAdd.TabIndex = 2;
            this.grpAddressAdd.TabStop = false;
            this.grpAddressAdd.Text = "追加登録";
            this.btnAddressAddBcc.Location = new Point(270, 70);
            this.btnAddressAddBcc.Name = "btnAddressAddBcc";
            this.btnAddressAddBcc.Size = new Size(81, 24);
            this.btnAddressAddBcc.TabIndex = 4;
            this.btnAddressAddBcc.Text = "Bccに追加";
            this.btnAddressAddBcc.UseVisualStyleBackColor = true;
            this.btnAddressAddBcc.Click += this.btnAddressAddBcc_Click;
            this.btnAddressAddCc.Location = new Point(183, 70);
            this.btnAddressAddCc.Name = "btnAddressAddCc";
            this.btnAddressAddCc.Size = new Size(81, 24);
            this.btnAddressAddCc.TabIndex = 3;
            this.btnAddressAddCc.Text = "Ccに追加";
            this.btnAddressAddCc.UseVisualStyleBackColor = true;
            this.btnAddressAddCc.Click += this.btnAddressAddCc_Click;
            this.btnAddressAddTo.Location = new Point(96, 70);
            this.btnAddressAddTo.Name = "btnAddressAddTo";
            this.btnAddressAddTo.Size = new Size(81, 24);
            this.btnAddressAddTo.TabIndex = 2;
            this.btnAddressAddTo.Text = "宛先に追加";
            this.btnAddressAddTo.UseVisualStyleBackColor = true;
            this.btnAddressAddTo.Click += this.btnAddressAddTo_Click;
            this.txtSendMailAddress.Location = new Point(81, 45);
            this.txtSendMailAddress.Name = "txtSendMailAddress";
            this.txtSendMailAddress.Size = new Size(341, 19);
            this.txtSendMailAddress.TabIndex = 1;
            this.lblSendMailAddress.AutoSize = true;
            this.lblSendMailAddress.Location = new Point(6, 52);
            this.lblSendMailAddress.Name = "label5";
            this.lblSendMailAddress.Size = new Size(69, 12);
            this.lblSendMailAddress.TabIndex = 4;
            this.lblSendMailAddress.Text = "メールアドレス";
            this.lblSendMailName.AutoSize = true;
            this.lblSendMailName.Location = new Point(6, 21);
            this.lblSendMailName.Name = "label4";
            this.lblSendMailName.Size = new Size(29, 12);
            this.lblSendMailName.TabIndex = 3;
            this.lblSendMailName.Text = "名前";
            this.txtSendMailName.Location = new Point(81, 18);
            this.txtSendMailName.Name = "txtSendMailName";
            this.txtSendMailName.Size = new Size(341, 19);
            this.txtSendMailName.TabIndex = 0;
            this.lsvAddressList.Columns.AddRange(new ColumnHeader[]
			{
				this.colType,
				this.colName,
				this.colAddress
			});
            this.lsvAddressList.FullRowSelect = true;
            this.lsvAddressList.GridLines = true;
            this.lsvAddressList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lsvAddressList.Location = new Point(7, 6);
            this.lsvAddressList.Name = "lsvAddressList";
            this.lsvAddressList.Size = new Size(448, 231);
            this.lsvAddressList.TabIndex = 0;
            this.lsvAddressList.UseCompatibleStateImageBehavior = false;
            this.lsvAddressList.View = System.Windows.Forms.View.Details;
            this.colType.Text = "";
            this.colType.Width = 32;
            this.colName.Text = "名前";
            this.colName.Width = 156;
            this.colAddress.Text = "メールアドレス";
            this.colAddress.Width = 248;
            this.tpgMailServer.Controls.Add(this.grpSmtp);
            this.tpgMailServer.Controls.Add(this.btnTestSend);
            this.tpgMailServer.Controls.Add(this.grpPop);
            this.tpgMailServer.Location = new Point(4, 22);
            this.tpgMailServer.Name = "tpgMailServer";
            this.tpgMailServer.Padding = new Padding(3);
            this.tpgMailServer.Size = new Size(462, 378);
            this.tpgMailServer.TabIndex = 1;
            this.tpgMailServer.Text = "メールサーバ設定";
            this.tpgMailServer.UseVisualStyleBackColor = true;
            this.tpgAccount.Controls.Add(this.grpWebService);
            this.tpgAccount.Controls.Add(this.grpAccount);
            this.tpgAccount.Location = new Point(4, 22);
            this.tpgAccount.Name = "tbpAccount";
            this.tpgAccount.Padding = new Padding(3);
            this.tpgAccount.Size = new Size(462, 378);
            this.tpgAccount.TabIndex = 3;
            this.tpgAccount.Text = "アカウント設定";
            this.tpgAccount.UseVisualStyleBackColor = true;
            this.grpWebService.Controls.Add(this.btnSearchTest);
            this.grpWebService.Controls.Add(this.txtDeveloperId);
            this.grpWebService.Controls.Add(this.lblDeveloperId);
            this.grpWebService.Location = new Point(8, 148);
            this.grpWebService.Name = "groupBox6";
            this.grpWebService.Size = new Size(448, 103);
            this.grpWebService.TabIndex = 1;
            this.grpWebService.TabStop = false;
            this.grpWebService.Text = "楽天ウェブサービス";
            this.btnSearchTest.Location = new Point(172, 58);
            this.btnSearchTest.Name = "btnSearchTest";
            this.btnSearchTest.Size = new Size(90, 23);
            this.btnSearchTest.TabIndex = 6;
            this.btnSearchTest.Text = "検索テスト";
            this.btnSearchTest.UseVisualStyleBackColor = true;
            this.btnSearchTest.Click += this.btnSearchTest_Click;
            this.txtDeveloperId.Location = new Point(102, 33);
            this.txtDeveloperId.Name = "txtDeveloperId";
            this.txtDeveloperId.Size = new Size(267, 19);
            this.txtDeveloperId.TabIndex = 3;
            this.txtDeveloperId.TextChanged += this.OnSettingChanged;
            this.lblDeveloperId.AutoSize = true;
            this.lblDeveloperId.Location = new Point(24, 36);
            this.lblDeveloperId.Name = "label20";
            this.lblDeveloperId.Size = new Size(72, 12);
            this.lblDeveloperId.TabIndex = 2;
            this.lblDeveloperId.Text = "デベロッパーID";
            this.grpAccount.Controls.Add(this.btnLoginTest);
            this.grpAccount.Controls.Add(this.lblAccountDescription);
            this.grpAccount.Controls.Add(this.lblAccountPass);
            this.grpAccount.Controls.Add(this.txtAccountPass);
            this.grpAccount.Controls.Add(this.lblAccountUserId);
            this.grpAccount.Controls.Add(this.txtAccountUserId);
            this.grpAccount.Location = new Point(6, 6);
            this.grpAccount.Name = "groupBox1";
            this.grpAccount.Size = new Size(448, 136);
            this.grpAccount.TabIndex = 0;
            this.grpAccount.TabStop = false;
            this.grpAccount.Text = "楽天アカウント";
            this.btnLoginTest.Location = new Point(174, 100);
            this.btnLoginTest.Name = "btnLoginTest";
            this.btnLoginTest.Size = new Size(90, 23);
            this.btnLoginTest.TabIndex = 5;
            this.btnLoginTest.Text = "ログインテスト";
            this.btnLoginTest.UseVisualStyleBackColor = true;
            this.btnLoginTest.Click += this.btnLoginTest_Click;
            this.lblAccountDescription.AutoSize = true;
            this.lblAccountDescription.Location = new Point(25, 25);
            this.lblAccountDescription.Name = "label19";
            this.lblAccountDescription.Size = new Size(360, 12);
            this.lblAccountDescription.TabIndex = 10;
            this.lblAccountDescription.Text = "自動注文機能を使用する場合、アカウント情報を設定する必要があります。";
            this.lblAccountPass.AutoSize = true;
            this.lblAccountPass.Location = new Point(46, 78);
            this.lblAccountPass.Name = "label13";
            this.lblAccountPass.Size = new Size(52, 12);
            this.lblAccountPass.TabIndex = 3;
            this.lblAccountPass.Text = "パスワード";
            this.txtAccountPass.Location = new Point(104, 75);
            this.txtAccountPass.Name = "txtAccountPass";
            this.txtAccountPass.PasswordChar = '*';
            this.txtAccountPass.Size = new Size(267, 19);
            this.txtAccountPass.TabIndex = 2;
            this.txtAccountPass.TextChanged += this.OnSettingChanged;
            this.lblAccountUserId.AutoSize = true;
            this.lblAccountUserId.Location = new Point(46, 53);
            this.lblAccountUserId.Name = "label12";
            this.lblAccountUserId.Size = new Size(46, 12);
            this.lblAccountUserId.TabIndex = 1;
            this.lblAccountUserId.Text = "ユーザID";
            this.txtAccountUserId.Location = new Point(104, 50);
            this.txtAccountUserId.Name = "txtAccountUserId";
            this.txtAccountUserId.Size = new Size(267, 19);
            this.txtAccountUserId.TabIndex = 0;
            this.txtAccountUserId.TextChanged += this.OnSettingChanged;
            this.tpgOrder.Controls.Add(this.grpOrder);
            this.tpgOrder.Controls.Add(this.grpPoint);
            this.tpgOrder.Controls.Add(this.grpPayment);
            this.tpgOrder.Location = new Point(4, 22);
            this.tpgOrder.Name = "tbpOrder";
            this.tpgOrder.Padding = new Padding(3);
            this.tpgOrder.Size = new Size(462, 378);
            this.tpgOrder.TabIndex = 4;
            this.tpgOrder.Text = "注文設定";
            this.tpgOrder.UseVisualStyleBackColor = true;
            this.grpOrder.Controls.Add(this.chkQuickOrder);
            this.grpOrder.Location = new Point(7, 6);
            this.grpOrder.Name = "grpOrder";
            this.grpOrder.Size = new Size(448, 58);
            this.grpOrder.TabIndex = 12;
            this.grpOrder.TabStop = false;
            this.grpOrder.Text = "注文方法";
            this.chkQuickOrder.AutoSize = true;
            this.chkQuickOrder.Location = new Point(30, 28);
            this.chkQuickOrder.Name = "chkQuickOrder";
            this.chkQuickOrder.Size = new Size(132, 16);
            this.chkQuickOrder.TabIndex = 10;
            this.chkQuickOrder.Text = "クイック注文を優先する";
            this.chkQuickOrder.UseVisualStyleBackColor = true;
            this.chkQuickOrder.CheckedChanged += this.OnSettingChanged;
            this.grpPoint.Controls.Add(this.cmbPointPriority);
            this.grpPoint.Controls.Add(this.chkUsePoint);
            this.grpPoint.Controls.Add(this.lblPointDescription);
            this.grpPoint.Location = new Point(7, 211);
            this.grpPoint.Name = "grpPoint";
            this.grpPoint.Size = new Size(448, 109);
            this.grpPoint.TabIndex = 10;
            this.grpPoint.TabStop = false;
            this.grpPoint.Text = "ポイントの利用";
            this.cmbPointPriority.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPointPriority.FormattingEnabled = true;
            this.cmbPointPriority.Items.AddRange(new object[]
			{
				"楽天キャッシュから優先して使う",
				"楽天スーパーポイントから優先して使う"
			});
            this.cmbPointPriority.Location = new Point(68, 72);
            this.cmbPointPriority.Name = "cmbPointPriority";
            this.cmbPointPriority.Size = new Size(220, 20);
            this.cmbPointPriority.TabIndex = 11;
            this.cmbPointPriority.SelectedIndexChanged += this.OnSettingChanged;
            this.chkUsePoint.AutoSize = true;
            this.chkUsePoint.Location = new Point(51, 50);
            this.chkUsePoint.Name = "chkUsePoint";
            this.chkUsePoint.Size = new Size(151, 16);
            this.chkUsePoint.TabIndex = 10;
            this.chkUsePoint.Text = "スーパーポイントを利用する";
            this.chkUsePoint.UseVisualStyleBackColor = true;
            this.chkUsePoint.CheckedChanged += this.OnSettingChanged;
            this.lblPointDescription.AutoSize = true;
            this.lblPointDescription.Location = new Point(25, 25);
            this.lblPointDescription.Name = "label18";
            this.lblPointDescription.Size = new Size(251, 12);
            this.lblPointDescription.TabIndex = 9;
            this.lblPointDescription.Text = "楽天スーパーポイントの利用の有無を指定できます。";
            this.grpPayment.Controls.Add(this.lblPaymentDescription);
            this.grpPayment.Controls.Add(this.lblPayment3);
            this.grpPayment.Controls.Add(this.lblPayment2);
            this.grpPayment.Controls.Add(this.cmbPayment3);
            this.grpPayment.Controls.Add(this.cmbPayment2);
            this.grpPayment.Controls.Add(this.cmbPayment1);
            this.grpPayment.Controls.Add(this.lblPayment1);
            this.grpPayment.Location = new Point(7, 70);
            this.grpPayment.Name = "grpPayment";
            this.grpPayment.Size = new Size(448, 135);
            this.grpPayment.TabIndex = 1;
            this.grpPayment.TabStop = false;
            this.grpPayment.Text = "支払い方法";
            this.lblPaymentDescription.AutoSize = true;
            this.lblPaymentDescription.Location = new Point(25, 25);
            this.lblPaymentDescription.Name = "label17";
            this.lblPaymentDescription.Size = new Size(220, 12);
            this.lblPaymentDescription.TabIndex = 9;
            this.lblPaymentDescription.Text = "優先的に使用する支払方法を指定できます。";
            this.lblPayment3.AutoSize = true;
            this.lblPayment3.Location = new Point(49, 105);
            this.lblPayment3.Name = "label16";
            this.lblPayment3.Size = new Size(49, 12);
            this.lblPayment3.TabIndex = 8;
            this.lblPayment3.Text = "第３候補";
            this.lblPayment2.AutoSize = true;
            this.lblPayment2.Location = new Point(49, 79);
            this.lblPayment2.Name = "label14";
            this.lblPayment2.Size = new Size(49, 12);
            this.lblPayment2.TabIndex = 7;
            this.lblPayment2.Text = "第２候補";
            this.cmbPayment3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPayment3.FormattingEnabled = true;
            this.cmbPayment3.Location = new Point(104, 102);
            this.cmbPayment3.Name = "cmbPayment3";
            this.cmbPayment3.Size = new Size(160, 20);
            this.cmbPayment3.TabIndex = 6;
            this.cmbPayment3.SelectedIndexChanged += this.OnSettingChanged;
            this.cmbPayment2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPayment2.FormattingEnabled = true;
            this.cmbPayment2.Location = new Point(104, 76);
            this.cmbPayment2.Name = "cmbPayment2";
            this.cmbPayment2.Size = new Size(160, 20);
            this.cmbPayment2.TabIndex = 5;
            this.cmbPayment2.SelectedIndexChanged += this.OnSettingChanged;
            this.cmbPayment1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPayment1.FormattingEnabled = true;
            this.cmbPayment1.Location = new Point(104, 50);
            this.cmbPayment1.Name = "cmbPayment1";
            this.cmbPayment1.Size = new Size(160, 20);
            this.cmbPayment1.TabIndex = 4;
            this.cmbPayment1.SelectedIndexChanged += this.OnSettingChanged;
            this.lblPayment1.AutoSize = true;
            this.lblPayment1.Location = new Point(49, 53);
            this.lblPayment1.Name = "label15";
            this.lblPayment1.Size = new Size(49, 12);
            this.lblPayment1.TabIndex = 1;
            this.lblPayment1.Text = "第１候補";
            this.btnOK.Location = new Point(208, 411);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(83, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += this.btnOK_Click;
            this.btnCancel.Location = new Point(297, 411);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(83, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += this.btnCancel_Click;
            this.btnApply.Location = new Point(386, 411);
            this.btnApply.Name = "btnApplie";
            this.btnApply.Size = new Size(83, 25);
            this.btnApply.TabIndex = 3;
            this.btnApply.Text = "適用(&A)";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += this.btnApply_Click;
            this.tmrTest.Interval = 500;
            this.tmrTest.Tick += this.tmrTest_Tick;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(474, 444);
            base.Controls.Add(this.btnApply);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.tabOptions);
            base.Controls.Add(this.btnCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmOption";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "「楽天Watcher」の設定";
            base.Load += new EventHandler(this.OptionsForm_Load);
            base.FormClosed += new FormClosedEventHandler(this.OptionsForm_FormClosed);
            this.grpSmtp.ResumeLayout(false);
            this.grpSmtp.PerformLayout();
            this.grpPop.ResumeLayout(false);
            this.grpPop.PerformLayout();
            this.tabOptions.ResumeLayout(false);
            this.tpgGeneral.ResumeLayout(false);
            this.grpAction.ResumeLayout(false);
            this.grpAction.PerformLayout();
            this.grpAlarm.ResumeLayout(false);
            this.grpAlarm.PerformLayout();
            this.tpgAddress.ResumeLayout(false);
            this.grpAddressAdd.ResumeLayout(false);
            this.grpAddressAdd.PerformLayout();
            this.tpgMailServer.ResumeLayout(false);
            this.tpgAccount.ResumeLayout(false);
            this.grpWebService.ResumeLayout(false);
            this.grpWebService.PerformLayout();
            this.grpAccount.ResumeLayout(false);
            this.grpAccount.PerformLayout();
            this.tpgOrder.ResumeLayout(false);
            this.grpOrder.ResumeLayout(false);
            this.grpOrder.PerformLayout();
            this.grpPoint.ResumeLayout(false);
            this.grpPoint.PerformLayout();
            this.grpPayment.ResumeLayout(false);
            this.grpPayment.PerformLayout();
            base.ResumeLayout(false);
        }
        /// <summary>
        /// InitializeComponent must run first so the payment combo boxes exist before their items
        /// are added. All three payment lists get the same labels, while the speed and action lists
        /// are filled later in OptionsForm_Load. One session is created per dialog and shares
        /// browserForm's webBrowser1.
        /// </summary>
        public OptionsForm(MainForm owner, RwOptions options)
        {
            this.InitializeComponent();
            this.options = options;
            this.cmbPayment1.Items.AddRange(AppConstants.PaymentMethodLabels);
            this.cmbPayment2.Items.AddRange(AppConstants.PaymentMethodLabels);
            this.cmbPayment3.Items.AddRange(AppConstants.PaymentMethodLabels);
            this.mainForm = owner;
            this.browserForm = new BrowserForm();
            this.session = new LoginSession(owner, this.browserForm.webBrowser1);
        }
        /// <summary>
        /// Shared handler for edits: it only enables Apply, and only the end of Load and a click on
        /// Apply disable it again.
        /// </summary>
        private void OnSettingChanged(object sender, EventArgs e)
        {
            this.btnApply.Enabled = true;
        }
        /// <summary>
        /// Clears the session field. SaveSettings when the account changes, btnLoginTest_Click and
        /// tmrTest_Tick all read this field, so they rely on it still being set.
        /// </summary>
        public void ReleaseSession()
        {
            this.session = null;
        }
        /// <summary>
        /// Sends one test message using the values currently in the controls, not the saved
        /// settings. When POP-before-SMTP is checked, a POP login must return Success first; three
        /// failure levels get their own message, and any other non-Success level ends the test
        /// silently. Recipients come from the address list, where each item's Tag holds its
        /// MailTypes and sub-items 1 and 2 hold name and address.
        /// </summary>
        private void btnTestSend_Click(object sender, EventArgs e)
        {
            if (this.chkPopBeforeSmtp.Checked)
            {
                // A port that does not parse is reported like a server that cannot be reached.
                int popPort;
                if (!int.TryParse(this.txtPopPort.Text, out popPort))
                {
                    MessageBox.Show(this, "POPサーバーに接続できませんでした。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                MailClient.Pop3Client popClient = new MailClient.Pop3Client(this.txtPopName.Text, popPort);
                MailClient.Level result = popClient.Login(this.txtPopUser.Text, this.txtPopPass.Text);
                switch (result)
                {
                    case MailClient.Level.TCPConnectioonClosed:
                        MessageBox.Show(this, "POPサーバーに接続できませんでした。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    case MailClient.Level.ServerStatusNotOK:
                        MessageBox.Show(this, "POPサーバーから応答がありません。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    case MailClient.Level.UserNameNotOK:
                        MessageBox.Show(this, "ユーザー名またはパスワードが違います。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                }
                // Catches Level values that the switch above does not name.
                if (result != MailClient.Level.Success)
                {
                    return;
                }
            }
            string text = this.txtSmtpName.Text;
            int port;
            // A port that does not parse is reported as a failed send.
            if (!int.TryParse(this.txtSmtpPort.Text, out port))
            {
                MessageBox.Show(this, "メール送信に失敗しました。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            ZenvaRa.SmtpUtil smtp = new ZenvaRa.SmtpUtil(text, port);
            try
            {
                // MailAddress throws for an empty or malformed address, so that case is reported
                // here instead of reaching the send.
                smtp.From = new MailAddress(this.txtFromAddress.Text, this.txtFromName.Text);
            }
            catch (Exception)
            {
                MessageBox.Show(this, "送信元メールアドレスが不正です。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            smtp.Subject = "メール送信テスト【楽天Watcher】";
            smtp.Body = "メール送信テスト【楽天Watcher】\n";
            foreach (ListViewItem listViewItem in this.lsvAddressList.Items)
            {
                // Tag was set to a MailTypes value both in AddAddress and in OptionsForm_Load, so
                // this cast matches either source.
                MailTypes mailTypes = (MailTypes)listViewItem.Tag;
                MailAddress mailAddress = null;
                try
                {
                    // One invalid entry aborts the whole test, and nothing is sent to the
                    // remaining recipients.
                    mailAddress = new MailAddress(listViewItem.SubItems[2].Text, listViewItem.SubItems[1].Text);
                }
                catch (Exception)
                {
                    MessageBox.Show(this, "送信先メールアドレスが不正です。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                switch (mailTypes)
                {
                    case MailTypes.To:
                        smtp.To.Add(mailAddress);
                        break;
                    case MailTypes.Cc:
                        smtp.CC.Add(mailAddress);
                        break;
                    case MailTypes.Bcc:
                        smtp.Bcc.Add(mailAddress);
                        break;
                }
            }
            // Credentials are attached only when SMTP authentication is checked; otherwise the
            // user and password fields are ignored.
            if (this.chkSmtpAuth.Checked)
            {
                smtp.Credentials = new NetworkCredential(this.txtSmtpUser.Text, this.txtSmtpPass.Text);
            }
            try
            {
                // Any exception from the send gives the same failure message, with no detail
                // shown.
                smtp.Send();
            }
            catch (Exception)
            {
                MessageBox.Show(this, "メール送信に失敗しました。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            MessageBox.Show(this, "メール送信テスト成功！", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        /// <summary>
        /// Runs both for clicks and when OptionsForm_Load sets Checked, so the POP group follows
        /// the saved setting when the dialog opens; Load then resets Apply afterwards.
        /// </summary>
        private void chkPopBeforeSmtp_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            this.grpPop.Enabled = checkBox.Checked;
            this.btnApply.Enabled = true;
        }
        /// <summary>
        /// Copies every setting into the controls. Setting Text, Checked or SelectedIndex raises
        /// the change handlers and enables Apply, which is why Apply is disabled as the last step.
        /// If any step throws, the message and the stack trace are shown, the controls after that
        /// step keep their designer values, and Apply stays as the handlers left it.
        /// </summary>
        private void OptionsForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Clearing first keeps the list to exactly the IntervalLabels entries.
                this.cmbSpeed.Items.Clear();
                this.cmbSpeed.Items.AddRange(AppConstants.IntervalLabels);
                this.cmbAction.Items.Clear();
                this.cmbAction.Items.AddRange(AppConstants.ActionLabels);
                // The stored index must fall within the label array; an out-of-range value throws
                // and ends up in the catch below.
                this.cmbSpeed.SelectedIndex = this.options.General.IntervalIndex;
                this.cmbAction.SelectedIndex = (int)this.options.General.Action;
                this.chkSendMail.Checked = this.options.General.SendMail;
                this.chkAutoStart.Checked = this.options.General.AutoStart;
                this.txtAlarmFile.Text = this.options.General.AlartFile;
                this.lsvAddressList.Items.Clear();
                int num = this.options.Mail.AddressBook.Length;
                int i = 0;
                while (i < num)
                {
                    MailAddressInfo mailAddressInfo = this.options.Mail.AddressBook[i];
                    ListViewItem listViewItem = new ListViewItem();
                    // Tag keeps the enum for sending and saving; the first column only shows its
                    // name.
                    listViewItem.Tag = mailAddressInfo.Type;
                    listViewItem.SubItems[0].Text = mailAddressInfo.Type.ToString();
                    listViewItem.SubItems.Add(mailAddressInfo.Name);
                    listViewItem.SubItems.Add(mailAddressInfo.Address);
                    this.lsvAddressList.Items.Add(listViewItem);
                    i++;
                }
                MailSetting setting = this.options.Mail.Setting;
                this.txtFromAddress.Text = setting.FromAddress;
                this.txtFromName.Text = setting.FromName;
                this.txtSmtpName.Text = setting.SMTP.Name;
                this.txtSmtpPort.Text = setting.SMTP.Port.ToString();
                this.txtSmtpUser.Text = setting.SMTP.User;
                this.txtSmtpPass.Text = setting.SMTP.Password;
                this.chkSmtpAuth.Checked = setting.SMTP.SmtpAuth;
                this.chkPopBeforeSmtp.Checked = setting.SMTP.PopBeforeSmtp;
                this.txtPopName.Text = setting.POP.Name;
                this.txtPopPort.Text = setting.POP.Port.ToString();
                this.txtPopUser.Text = setting.POP.User;
                this.txtPopPass.Text = setting.POP.Password;
                this.txtAccountUserId.Text = this.options.Account.UserId;
                this.txtAccountPass.Text = this.options.Account.Password;
                this.txtDeveloperId.Text = this.options.Account.DeveloperId;
                this.chkQuickOrder.Checked = this.options.Account.QuickOrder;
                // The combo index is the Payments value plus one, so value -1 sits at index 0. For
                // example, a stored Payment1 of 2 selects index 3, and SaveSettings subtracts 1 to
                // get 2 back.
                this.cmbPayment1.SelectedIndex = (int)(this.options.Account.Payment1 + 1);
                this.cmbPayment2.SelectedIndex = (int)(this.options.Account.Payment2 + 1);
                this.cmbPayment3.SelectedIndex = (int)(this.options.Account.Payment3 + 1);
                this.chkUsePoint.Checked = this.options.Account.PointUse;
                // The value maps straight to the two designer items: 0 selects the first, 1 the
                // second.
                this.cmbPointPriority.SelectedIndex = (int)this.options.Account.PointPriority;
                // Must stay last, after every assignment above has fired its change handler.
                this.btnApply.Enabled = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message);
                MessageBox.Show(this, ex.StackTrace);
            }
        }
        /// <summary>
        /// Writes every control back into options. OK and Apply call it; Cancel skips it, though
        /// anything already applied stays written. Port text that does not parse as an int is
        /// ignored, and the previously stored port is kept.
        /// </summary>
        private void SaveSettings()
        {
            this.options.General.IntervalIndex = this.cmbSpeed.SelectedIndex;
            this.options.General.Action = (Actions)this.cmbAction.SelectedIndex;
            this.options.General.SendMail = this.chkSendMail.Checked;
            this.options.General.AutoStart = this.chkAutoStart.Checked;
            this.options.General.AlartFile = this.txtAlarmFile.Text;
            // The address book is rebuilt from the list view in display order, so both additions
            // and deletions take effect.
            this.options.Mail.AddressBook.Clear();
            foreach (ListViewItem listViewItem in this.lsvAddressList.Items)
            {
                MailAddressInfo mailAddressInfo = new MailAddressInfo();
                mailAddressInfo.Type = (MailTypes)listViewItem.Tag;
                mailAddressInfo.Name = listViewItem.SubItems[1].Text;
                mailAddressInfo.Address = listViewItem.SubItems[2].Text;
                this.options.Mail.AddressBook.Add(mailAddressInfo);
            }
            MailSetting setting = this.options.Mail.Setting;
            setting.FromAddress = this.txtFromAddress.Text;
            setting.FromName = this.txtFromName.Text;
            setting.SMTP.Name = this.txtSmtpName.Text;
            try
            {
                // For example, "25a" throws here and SMTP.Port keeps its old value, while "99999"
                // parses and is stored, since MaxLength only limits the box to five characters.
                setting.SMTP.Port = int.Parse(this.txtSmtpPort.Text);
            }
            catch (Exception)
            {
            }
            setting.SMTP.User = this.txtSmtpUser.Text;
            setting.SMTP.Password = this.txtSmtpPass.Text;
            setting.SMTP.SmtpAuth = this.chkSmtpAuth.Checked;
            setting.SMTP.PopBeforeSmtp = this.chkPopBeforeSmtp.Checked;
            setting.POP.Name = this.txtPopName.Text;
            try
            {
                setting.POP.Port = int.Parse(this.txtPopPort.Text);
            }
            catch (Exception)
            {
            }
            setting.POP.User = this.txtPopUser.Text;
            setting.POP.Password = this.txtPopPass.Text;
            // Compares against the stored values before they are overwritten below; after those
            // assignments the comparison would always find them equal. Example: stored user "a"
            // and text box "b" means the session gets the new user and password and is logged out,
            // while unchanged fields leave the session alone.
            if (!this.options.Account.UserId.Equals(this.txtAccountUserId.Text) || !this.options.Account.Password.Equals(this.txtAccountPass.Text))
            {
                this.session.UserId = this.txtAccountUserId.Text;
                this.session.Password = this.txtAccountPass.Text;
                this.session.Logout();
            }
            this.options.Account.UserId = this.txtAccountUserId.Text;
            this.options.Account.Password = this.txtAccountPass.Text;
            this.options.Account.DeveloperId = this.txtDeveloperId.Text;
            this.options.Account.QuickOrder = this.chkQuickOrder.Checked;
            this.options.Account.Payment1 = (Payments)(this.cmbPayment1.SelectedIndex - 1);
            this.options.Account.Payment2 = (Payments)(this.cmbPayment2.SelectedIndex - 1);
            this.options.Account.Payment3 = (Payments)(this.cmbPayment3.SelectedIndex - 1);
            this.options.Account.PointUse = this.chkUsePoint.Checked;
            this.options.Account.PointPriority = (PointPriority)this.cmbPointPriority.SelectedIndex;
        }
        /// <summary>
        /// Puts the form back in its idle state and stops the timer, so a login test still running
        /// is no longer polled after the dialog closes.
        /// </summary>
        private void OptionsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.tabOptions.Enabled = true;
            base.UseWaitCursor = false;
            this.tmrTest.Enabled = false;
        }
        /// <summary>
        /// Appends one row to the address list from the entry boxes. A blank or whitespace-only
        /// address adds nothing, but the name may be empty and duplicates are accepted. The address
        /// is stored untrimmed and is not validated here; the send test reports invalid ones.
        /// </summary>
        private void AddAddress(MailTypes type)
        {
            if (this.txtSendMailAddress.Text.Trim().Equals(""))
            {
                return;
            }
            ListViewItem listViewItem = new ListViewItem(type.ToString());
            listViewItem.Tag = type;
            listViewItem.SubItems.Add(this.txtSendMailName.Text);
            listViewItem.SubItems.Add(this.txtSendMailAddress.Text);
            this.lsvAddressList.Items.Add(listViewItem);
            this.txtSendMailName.Text = "";
            this.txtSendMailAddress.Text = "";
            this.btnApply.Enabled = true;
        }
        private void btnAddressDel_Click(object sender, EventArgs e)
        {
            // Walks from the last item down so that removing one does not shift the indices still
            // to be visited. With three items and items 1 and 2 selected, index 2 goes first and
            // then index 1, which leaves item 0.
            int i = this.lsvAddressList.Items.Count - 1;
            while (i >= 0)
            {
                if (this.lsvAddressList.Items[i].Selected)
                {
                    this.lsvAddressList.Items[i].Remove();
                    // Apply is enabled only if something was actually removed.
                    this.btnApply.Enabled = true;
                }
                i--;
            }
        }
        private void btnAlarm_Click(object sender, EventArgs e)
        {
            // An empty path plays the system exclamation sound instead of a file.
            if (this.txtAlarmFile.Text.Equals(""))
            {
                SystemSounds.Exclamation.Play();
                return;
            }
            // Play returns immediately and the sound plays asynchronously. The file is loaded first,
            // so one that is missing or unreadable falls back to the system sound, as PlayAlert
            // does for an item.
            try
            {
                SoundPlayer player = new SoundPlayer(this.txtAlarmFile.Text);
                player.Load();
                player.Play();
            }
            catch (Exception)
            {
                SystemSounds.Exclamation.Play();
            }
        }
        /// <summary>
        /// Setting the text box raises TextChanged, which enables Apply; a cancelled dialog leaves
        /// the path unchanged.
        /// </summary>
        private void btnAlarmFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "サウンド (*.wav)|*.wav";
            if (DialogResult.OK == openFileDialog.ShowDialog(this))
            {
                this.txtAlarmFile.Text = openFileDialog.FileName;
            }
        }
        /// <summary>
        /// Saves and closes even when nothing changed, since the state of Apply is not checked.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.SaveSettings();
            base.Close();
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }
        /// <summary>
        /// Saves and keeps the dialog open, with Apply disabled until the next edit.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            this.SaveSettings();
            this.btnApply.Enabled = false;
        }
        private void btnAddressAddTo_Click(object sender, EventArgs e)
        {
            this.AddAddress(MailTypes.To);
        }
        private void btnAddressAddCc_Click(object sender, EventArgs e)
        {
            this.AddAddress(MailTypes.Cc);
        }
        private void btnAddressAddBcc_Click(object sender, EventArgs e)
        {
            this.AddAddress(MailTypes.Bcc);
        }
        /// <summary>
        /// Starts an asynchronous login with the unsaved text-box credentials, which are also
        /// written into the session. The tabs stay disabled and the wait cursor stays on until
        /// tmrTest_Tick sees the session finish or time out.
        /// </summary>
        private void btnLoginTest_Click(object sender, EventArgs e)
        {
            // The browser window is shown only when AppConfig.IsDebug is set.
            if (AppConfig.IsDebug)
            {
                this.browserForm.Visible = true;
            }
            this.session.UserId = this.txtAccountUserId.Text;
            this.session.Password = this.txtAccountPass.Text;
            this.session.StartLogin();
            this.tabOptions.Enabled = false;
            this.tmrTest.Enabled = true;
            base.UseWaitCursor = true;
        }
        private void tmrTest_Tick(object sender, EventArgs e)
        {
            // Only the Login and Search states are handled; in any other state the tick does
            // nothing and the timer keeps running.
            LoginSession.LoginState state = this.session.State;
            if (state == LoginSession.LoginState.Login)
            {
                // While the session is busy and has not timed out, the tick returns and the next
                // one checks again 500 ms later. A timeout is reported ahead of the success flag.
                if (!this.session.IsBusy || this.session.IsTimeout)
                {
                    this.tmrTest.Enabled = false;
                    base.UseWaitCursor = false;
                    if (this.session.IsTimeout)
                    {
                        MessageBox.Show(this, "ログイン処理がタイムアウトしました。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        if (this.session.IsSuccess)
                        {
                            MessageBox.Show(this, "ログインテストに成功しました。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            MessageBox.Show(this, "ログインに失敗しました。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    // Hides the browser window even when debug mode never showed it.
                    this.browserForm.Visible = false;
                    this.tabOptions.Enabled = true;
                    return;
                }
            }
            else
            {
                // Same completion rule as the login branch, but this branch leaves the browser
                // window as it is.
                if (state == LoginSession.LoginState.Search && (!this.session.IsBusy || this.session.IsTimeout))
                {
                    this.tmrTest.Enabled = false;
                    base.UseWaitCursor = false;
                    if (this.session.IsTimeout)
                    {
                        MessageBox.Show(this, "検索テストがタイムアウトしました。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        if (this.session.IsSuccess)
                        {
                            MessageBox.Show(this, "検索テストに成功しました。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            MessageBox.Show(this, "検索テストに失敗しました。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    this.tabOptions.Enabled = true;
                }
            }
        }
        /// <summary>
        /// Checks the developer ID from the text box, not the saved one, through a new
        /// RakutenClient. VerifyDeveloperId runs on the UI thread, so the dialog does not respond
        /// until it returns. The tabs and cursor are restored before the result is shown.
        /// </summary>
        private void btnSearchTest_Click(object sender, EventArgs e)
        {
            RakutenClient client = new RakutenClient(this.mainForm);
            client.DeveloperId = this.txtDeveloperId.Text;
            this.tabOptions.Enabled = false;
            base.UseWaitCursor = true;
            bool verified = client.VerifyDeveloperId();
            base.UseWaitCursor = false;
            this.tabOptions.Enabled = true;
            if (verified)
            {
                MessageBox.Show(this, "検索テストに成功しました。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            MessageBox.Show(this, "検索テストに失敗しました。", "楽天Watcher", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }
}
