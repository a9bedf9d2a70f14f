/*
 * Lets the user edit one watched item's settings in a tabbed dialog: watch options, timed order
 * schedules, order-form field operations, and payment, delivery, point and note choices. ShowItem
 * fills every control from CurrentItem and starts itemPageBrowser loading the item page.
 * pageLoadTimer then polls that page until ExtractOrderForm finds the item's order form and copies
 * it alone into formBrowser, whose DocumentCompleted handler applies the saved operations to it.
 * Schedule, operation and note edits go to working copies; btnOK_Click writes them back into the
 * item, while Cancel just closes. A user close only hides a modeless form, so the same instance is
 * shown again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Windows.Forms;
using WebBrowser = SHDocVw.WebBrowser;
using MailClient;
namespace RakutenWatcher
{
    /// <summary>
    /// Holds one item at a time. CurrentItem must be assigned before ShowItem, since its setter
    /// builds the working lists that ShowItem and the handlers read.
    /// </summary>
    public class OperationSettingsForm : Form
    {
        /// <summary>
        /// Item being edited; ShowItem reads it and only btnOK_Click writes to it.
        /// </summary>
        private Item currentItem;

        /// <summary>
        /// Must be set before ShowItem, which uses MainForm.Core.ShopInfo to look up the item's
        /// shop.
        /// </summary>
        public MainForm MainForm;

        /// <summary>
        /// Working schedule list. Index i matches entry i of cmbTimer because every change rebuilds
        /// cmbTimer from this list in order.
        /// </summary>
        private RwScheduleList scheduleList;

        /// <summary>
        /// Working field operations. Index i matches row i of lsvOperation;
        /// btnDeleteOperation_Click relies on this when it removes both at the same index.
        /// </summary>
        private RwOperations operations;

        /// <summary>
        /// Editable copy of the notes shown in the payment tab, indexed like cmbNote's items. Null
        /// when neither the item nor its shop has notes.
        /// </summary>
        private Note[] notes;

        /// <summary>
        /// Used to URL-decode operation values for display only; the stored values stay encoded.
        /// </summary>
        private Encoding eucJp = Encoding.GetEncoding("EUC-JP");

        private IContainer components;

        private Button btnDeleteOperation;

        private Button btnAddOperation;

        private Button btnSetOperation;

        /// <summary>
        /// Polls itemPageBrowser every 10 ms until an order form is found. Its Enabled flag also
        /// tells formBrowser_DocumentCompleted whether extraction is still pending.
        /// </summary>
        private Timer pageLoadTimer;

        /// <summary>
        /// Loads the live item page, kept at 48 by 36 under formBrowser in the same panel; only its
        /// text and DOM are read.
        /// </summary>
        private WebBrowser itemPageBrowser;

        private Panel browserPanel;

        /// <summary>
        /// Shows the extracted order form on its own; operations are read from and applied to its
        /// first form.
        /// </summary>
        private WebBrowser formBrowser;

        private ListView lsvOperation;

        private ColumnHeader colOperationName;

        private ColumnHeader colOperationValue;

        private GroupBox grpManual;

        private TextBox txtOperationValue;

        private Label lblOperationValue;

        private Label lblOperationName;

        private TextBox txtOperationName;

        private Button btnOK;

        private Button btnCancel;

        private TabControl tabControl;

        private TabPage tabItemDetail;

        private TabPage tabTask;

        private CheckBox chkAutoOperation;

        private GroupBox grpOther;

        private Button btnDeleteTimer;

        private GroupBox grpSchedule;

        private Button btnAddTimer;

        private TextBox txtTimerTime;

        private Label lblTimerTime;

        private Label lblTimerDate;

        private TextBox txtTimerDate;

        private Label lblScheduleTitle;

        private ComboBox cmbTimerRepeat;

        private ComboBox cmbTimer;

        private TabPage tabGeneral;

        private Label lblItemName;

        private Label lblShopName;

        private TextBox txtShopName;

        private TextBox txtItemName;

        private GroupBox grpAction;

        private CheckBox chkSendMail;

        private Label lblMail;

        private Label lblSpeed;

        private TextBox txtUnits;

        private Label lblAction;

        private Label lblUnits;

        private ComboBox cmbAction;

        private ComboBox cmbSpeed;

        private GroupBox grpItem;

        private TextBox txtTimeSale;

        private Label lblTimeSale;

        private TextBox txtItemNumber;

        private Label lblItemNumber;

        private TextBox txtZaiko;

        private Label lblZaiko;

        private TextBox txtHanbai;

        private Label lblHanbai;

        private TextBox txtURL;

        private Label lblURL;

        private ComboBox cmbTimerAction;

        private TabPage tabPayment;

        private ComboBox cmbPayment;

        private GroupBox grpPoint;

        private GroupBox grpOrder;

        private ComboBox cmbDelivery;

        private Label lblPointNum;

        private TextBox txtPointNum;

        private GroupBox grpNote;

        private TextBox txtNote;

        private ComboBox cmbNote;

        private ComboBox cmbPointPriority;

        private ComboBox cmbPointUse;

        private Label lblDelivery;

        private Label lblPayment;

        private CheckBox chkQuickOrder;

        private TextBox txtPrice;

        private Label lblPrice;

        private TextBox txtTaxFlag;

        private Label lblPriceLimitUnit;

        private TextBox txtPriceLimit;

        private Label lblPriceLimit;

        public Item CurrentItem
        {
            get
            {
                return this.currentItem;
            }
            set
            {
                this.currentItem = value;
                // Assigning an item rebuilds both working lists from that item's lists, so unsaved
                // edits from a previous item are dropped here.
                this.scheduleList = new RwScheduleList(this.currentItem.ScheduleList);
                this.operations = new RwOperations(this.currentItem.OperationList);
            }
        }

        public OperationSettingsForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Loads CurrentItem into every tab and starts loading its page. CurrentItem and MainForm must
        /// be set first.
        /// </summary>
        public void ShowItem()
        {
            // The label lists are refilled on each call, so the item's stored indexes are applied
            // to the current label arrays.
            this.cmbSpeed.Items.Clear();
            this.cmbSpeed.Items.AddRange(AppConstants.IntervalLabels);
            this.cmbAction.Items.Clear();
            this.cmbAction.Items.AddRange(AppConstants.ActionLabels);
            this.tabControl.SelectedIndex = 0;
            // Clearing the previous page first keeps the last item's form from staying on screen
            // or being read before the new page arrives.
            if (this.itemPageBrowser.Document != null)
            {
                this.itemPageBrowser.Document.OpenNew(true);
                this.itemPageBrowser.Refresh();
            }
            if (this.formBrowser.Document != null)
            {
                this.formBrowser.Document.OpenNew(true);
                this.formBrowser.Refresh();
            }
            this.itemPageBrowser.Navigate(this.CurrentItem.URL);
            // Navigation is allowed again for the new form; formBrowser_DocumentCompleted turns it
            // off once the timer has stopped.
            this.formBrowser.AllowNavigation = true;
            // Starts polling; pageLoadTimer_Tick stops the timer when the order form is found.
            this.pageLoadTimer.Enabled = true;
            base.Text = this.CurrentItem.ItemName + "のプロパティ";
            this.txtURL.Text = this.CurrentItem.URL;
            this.txtItemName.Text = this.CurrentItem.ItemName;
            this.txtShopName.Text = this.CurrentItem.ShopName;
            this.cmbSpeed.SelectedIndex = this.CurrentItem.IntervalIndex;
            this.cmbAction.SelectedIndex = (int)this.CurrentItem.Action;
            this.txtUnits.Text = this.CurrentItem.Units.ToString();
            // Tag keeps the last accepted units text so txtUnits_Validating can put it back.
            this.txtUnits.Tag = this.txtUnits.Text;
            this.txtPriceLimit.Text = this.CurrentItem.PriceLimit;
            this.chkSendMail.Checked = this.CurrentItem.SendMail;
            this.txtHanbai.Text = this.CurrentItem.HanbaiStatus;
            this.txtZaiko.Text = this.CurrentItem.Rest;
            this.txtTimeSale.Text = this.CurrentItem.TimeSale;
            this.txtItemNumber.Text = this.CurrentItem.ItemNumber;
            this.txtPrice.Text = this.CurrentItem.Price;
            // With no price, the tax text is blanked so no tax label sits next to an empty price
            // box.
            if (this.txtPrice.Text == "")
            {
                this.txtTaxFlag.Text = "";
            }
            else
            {
                this.txtTaxFlag.Text = this.CurrentItem.TaxText;
            }
            // Only Order and Basket are offered for schedules, at indexes 0 and 1.
            // UpdateScheduleControls and cmbTimerAction_SelectedIndexChanged both assume this
            // mapping.
            this.cmbTimerAction.Items.Clear();
            this.cmbTimerAction.Items.Add(AppConstants.ActionLabels[(int)Actions.Order]);
            this.cmbTimerAction.Items.Add(AppConstants.ActionLabels[(int)Actions.Basket]);
            this.cmbTimer.Items.Clear();
            // Labels are numbered from 1, so schedule 0 is shown as "1: ...".
            for (int i = 0; i < this.scheduleList.Count; i++)
            {
                this.cmbTimer.Items.Add(this.FormatSchedule(i, this.scheduleList[i]));
            }
            this.UpdateScheduleControls();
            this.chkAutoOperation.Checked = this.currentItem.AutoSelect;
            // Both operation buttons start disabled. Delete waits for a row selection, and set
            // waits for pageLoadTimer_Tick to find the form.
            this.btnDeleteOperation.Enabled = false;
            this.btnSetOperation.Enabled = false;
            this.lsvOperation.Items.Clear();
            for (int i = 0; i < this.operations.Count; i++)
            {
                ListViewItem listViewItem = new ListViewItem(this.operations[i].Name);
                // Operation values are stored URL-encoded and shown decoded as EUC-JP text.
                listViewItem.SubItems.Add(HttpUtility.UrlDecode(this.operations[i].Value, this.eucJp));
                this.lsvOperation.Items.Add(listViewItem);
            }
            this.txtOperationName.Text = "";
            this.txtOperationValue.Text = "";
            this.chkQuickOrder.Checked = this.CurrentItem.QuickOrder;
            this.notes = this.CurrentItem.Notes;
            // FindShop may return null. In that case payment and delivery keep only their blank
            // entry, and notes come only from the item.
            Shop shop = this.MainForm.Core.ShopInfo.FindShop(this.CurrentItem.ShopCode);
            this.cmbPayment.Text = "";
            this.cmbPayment.Items.Clear();
            // The blank first entry lets the user save no choice; the shop's own entries therefore
            // start at index 1.
            this.cmbPayment.Items.Add("");
            this.cmbDelivery.Text = "";
            this.cmbDelivery.Items.Clear();
            this.cmbDelivery.Items.Add("");
            this.cmbNote.Items.Clear();
            if (shop != null)
            {
                if (shop.Payment != null)
                {
                    this.cmbPayment.Items.AddRange(shop.Payment);
                }
                if (shop.Delivery != null)
                {
                    this.cmbDelivery.Items.AddRange(shop.Delivery);
                }
                if (this.notes == null)
                {
                    // When the item has no notes of its own, the shop's notes are shown.
                    this.notes = shop.Notes;
                }
            }
            if (this.notes != null)
            {
                // Edits made through txtNote_TextChanged go to a copy, so Cancel leaves the item's
                // and the shop's notes as they were; btnOK_Click saves the copy to the item.
                this.notes = this.notes.Select(n => new Note { Name = n.Name, Label = n.Label, Value = n.Value }).ToArray();
                foreach (Note note in this.notes)
                {
                    this.cmbNote.Items.Add(note.Label);
                }
            }
            // A count of 1 means only the blank entry exists, so the control is disabled.
            // Otherwise the list becomes drop-down only, and the saved payment is selected by
            // matching text. If that text no longer appears, the combo keeps the blank text set
            // above, and OK saves "".
            if (this.cmbPayment.Items.Count == 1)
            {
                this.cmbPayment.Enabled = false;
                this.lblPayment.Enabled = false;
            }
            else
            {
                this.cmbPayment.DropDownStyle = ComboBoxStyle.DropDownList;
                this.cmbPayment.Enabled = true;
                this.lblPayment.Enabled = true;
                // Starts at 1 to skip the blank entry. If the same text appears twice, the later
                // index wins because the loop does not stop at a match.
                for (int i = 1; i < this.cmbPayment.Items.Count; i++)
                {
                    if (this.cmbPayment.Items[i].ToString() == this.CurrentItem.Payment)
                    {
                        this.cmbPayment.SelectedIndex = i;
                    }
                }
            }
            // Same rule as payment: the control is disabled when the shop lists no delivery
            // methods; otherwise the saved one is matched by text.
            if (this.cmbDelivery.Items.Count == 1)
            {
                this.cmbDelivery.Enabled = false;
                this.lblDelivery.Enabled = false;
            }
            else
            {
                this.cmbDelivery.Enabled = true;
                this.cmbDelivery.DropDownStyle = ComboBoxStyle.DropDownList;
                this.lblDelivery.Enabled = true;
                for (int i = 1; i < this.cmbDelivery.Items.Count; i++)
                {
                    if (this.cmbDelivery.Items[i].ToString() == this.CurrentItem.Delivery)
                    {
                        this.cmbDelivery.SelectedIndex = i;
                    }
                }
            }
            // A changed index raises cmbPointUse_SelectedIndexChanged, which enables or disables
            // the point count and priority controls to match.
            this.cmbPointUse.SelectedIndex = (int)this.CurrentItem.PointUseType;
            this.cmbPointPriority.SelectedIndex = (int)this.CurrentItem.PointPriority;
            this.txtPointNum.Text = this.CurrentItem.PointNum;
            // With no notes the group is disabled and blanked. Otherwise, selecting the first note
            // raises cmbNote_SelectedIndexChanged, which fills txtNote.
            if (this.cmbNote.Items.Count == 0)
            {
                this.grpNote.Enabled = false;
                this.txtNote.Text = "";
                return;
            }
            this.grpNote.Enabled = true;
            this.cmbNote.SelectedIndex = 0;
        }

        /// <summary>
        /// Builds a cmbTimer label from a 1-based number, the time, the repeat word and the action
        /// label. Example: i = 2 for a daily schedule at 09:05 gives "3: 09:05, 毎日, " followed by
        /// the action's label. A one-time schedule shows the full date as well as the time.
        /// </summary>
        private string FormatSchedule(int i, Schedule schedule)
        {
            string text;
            if (schedule.Repeat == Repeats.Once)
            {
                text = string.Format("{0}: {1}, 一回", i + 1, schedule.ActionTime.ToString("yyyy/MM/dd HH:mm"));
            }
            else
            {
                text = string.Format("{0}: {1}, 毎日", i + 1, schedule.ActionTime.ToString("HH:mm"));
            }
            text = text + ", " + AppConstants.ActionLabels[(int)schedule.Action];
            return text;
        }

        /// <summary>
        /// Syncs the editing controls with the selected schedule, or clears and disables them all
        /// when there are no schedules. If schedules exist but none is selected, the first one is
        /// selected. That raises cmbTimer_SelectedIndexChanged, which re-enters this method once
        /// before this call carries on.
        /// </summary>
        private void UpdateScheduleControls()
        {
            if (this.scheduleList.Count == 0)
            {
                this.cmbTimer.Enabled = false;
                this.btnDeleteTimer.Enabled = false;
                this.txtTimerDate.Text = "";
                this.txtTimerDate.Enabled = false;
                this.txtTimerTime.Text = "";
                this.txtTimerTime.Enabled = false;
                // Setting -1 raises the repeat and action handlers, but they return early because
                // cmbTimer has no selection when the list is empty.
                this.cmbTimerRepeat.SelectedIndex = -1;
                this.cmbTimerRepeat.Enabled = false;
                this.cmbTimerAction.SelectedIndex = -1;
                this.cmbTimerAction.Enabled = false;
            }
            else
            {
                if (this.cmbTimer.SelectedIndex == -1)
                {
                    this.cmbTimer.SelectedIndex = 0;
                }
                int selectedIndex = this.cmbTimer.SelectedIndex;
                this.cmbTimer.Enabled = true;
                this.btnDeleteTimer.Enabled = true;
                this.txtTimerDate.Text = this.scheduleList[selectedIndex].ActionTime.ToString("yyyy/MM/dd");
                this.txtTimerDate.Enabled = true;
                this.txtTimerTime.Text = this.scheduleList[selectedIndex].ActionTime.ToString("HH:mm:ss");
                this.txtTimerTime.Enabled = true;
                // When a value differs from the combo's current one, the repeat or action handler
                // runs. It writes the same value back into this schedule and rebuilds cmbTimer at
                // the same index.
                this.cmbTimerRepeat.SelectedIndex = (int)this.scheduleList[selectedIndex].Repeat;
                this.cmbTimerRepeat.Enabled = true;
                // Any action other than Order is shown as Basket, index 1.
                if (this.scheduleList[selectedIndex].Action == Actions.Order)
                {
                    this.cmbTimerAction.SelectedIndex = 0;
                }
                else
                {
                    this.cmbTimerAction.SelectedIndex = 1;
                }
                this.cmbTimerAction.Enabled = true;
            }
            // Caps the list at 100 schedules: at a count of 99 the add button stays enabled, and
            // at 100 it is disabled.
            if (this.scheduleList.Count < 100)
            {
                this.btnAddTimer.Enabled = true;
                return;
            }
            this.btnAddTimer.Enabled = false;
        }

        public void DoNothing()
        {
        }

        /// <summary>
        /// Completion handler for a string download. Sender is cast to OperationSettingsForm, so
        /// the form itself must be the sender. Cancelled or failed downloads are ignored.
        /// </summary>
        public static void OnDownloadCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (!e.Cancelled && e.Error == null)
            {
                string result = e.Result;
                OperationSettingsForm form = (OperationSettingsForm)sender;
                form.ShowFormHtml(result);
            }
        }

        /// <summary>
        /// Replaces formBrowser's content with the given HTML. It is written into the existing
        /// document if there is one; otherwise it is set through DocumentText.
        /// </summary>
        private void ShowFormHtml(string text)
        {
            if (this.formBrowser.Document != null)
            {
                this.formBrowser.Document.OpenNew(true);
                this.formBrowser.Document.Write(text);
                this.formBrowser.Refresh();
                return;
            }
            this.formBrowser.DocumentText = text;
        }

        private void OperationSettingsForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Walks from the end so that RemoveAt does not shift rows still to be checked. Removing
        /// from lsvOperation and operations at the same index keeps the two aligned. Example: with
        /// rows 1 and 3 selected, row 3 is removed first, then row 1.
        /// </summary>
        private void btnDeleteOperation_Click(object sender, EventArgs e)
        {
            for (int i = this.lsvOperation.Items.Count - 1; i >= 0; i--)
            {
                if (this.lsvOperation.Items[i].Selected)
                {
                    this.lsvOperation.Items.RemoveAt(i);
                    this.operations.RemoveOperationAt(i);
                }
            }
        }

        private void OperationSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing by the user only hides the dialog, so the same instance and its browsers are
            // reused by the next ShowItem. A modal dialog is only hidden by Close anyway.
            if (e.CloseReason == CloseReason.UserClosing && !this.Modal)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        /// <summary>
        /// Both name and value must be non-blank after trimming, or nothing is added. The value is
        /// stored and shown exactly as typed, without URL-encoding.
        /// </summary>
        private void btnAddOperation_Click(object sender, EventArgs e)
        {
            if (!(this.txtOperationName.Text.Trim() != "") || !(this.txtOperationValue.Text.Trim() != ""))
            {
                return;
            }
            Operation operation = new Operation();
            operation.Name = this.txtOperationName.Text.Trim();
            operation.Value = this.txtOperationValue.Text.Trim();
            this.operations.AddOperation(operation);
            ListViewItem listViewItem = new ListViewItem(operation.Name);
            listViewItem.SubItems.Add(operation.Value);
            this.lsvOperation.Items.Add(listViewItem);
        }

        /// <summary>
        /// Finds the first form that meets three tests: its action passes
        /// RakutenUrlChecker.IsRakutenMallUrl, it has a submit input, and it has an item_id input
        /// whose value equals CurrentItem.ItemId. It then loads a page made of the source page's
        /// head plus that one form into formBrowser. Returns false and leaves formBrowser untouched
        /// when no form matches.
        /// </summary>
        private bool ExtractOrderForm(object htmlDom)
        {
            object body = ZenvaRa.THTML.getProperty(htmlDom, "body");
            object forms = ZenvaRa.THTML.getElementsByTagName(body, "form");
            string formHtml = "";
            object heads = ZenvaRa.THTML.getElementsByTagName(htmlDom, "head");
            object head = ZenvaRa.THTML.getItem(heads, 0);
            string headHtml = (string)ZenvaRa.THTML.getProperty(head, "outerHTML");
            int formIndex = 0;
            while (formIndex < ZenvaRa.THTML.length(forms))
            {
                object form = ZenvaRa.THTML.getItem(forms, formIndex);
                if (RakutenUrlChecker.IsRakutenMallUrl(ZenvaRa.THTML.getProperty(form, "action")))
                {
                    object inputs = ZenvaRa.THTML.getElementsByTagName(form, "input");
                    bool hasItemId = false;
                    bool hasSubmit = false;
                    // Every input is scanned, so the two flags may be set by different inputs in
                    // any order.
                    for (int i = 0; i < ZenvaRa.THTML.length(inputs); i++)
                    {
                        object input = ZenvaRa.THTML.getItem(inputs, i);
                        if ("submit".Equals(ZenvaRa.THTML.getProperty(input, "type")))
                        {
                            hasSubmit = true;
                        }
                        if ("item_id".Equals(ZenvaRa.THTML.getProperty(input, "name")) && this.CurrentItem.ItemId.Equals(ZenvaRa.THTML.getProperty(input, "value")))
                        {
                            hasItemId = true;
                        }
                    }
                    if (hasItemId && hasSubmit)
                    {
                        formHtml = string.Concat(new string[]
                        {
                            "<html>\n",
                            headHtml,
                            "\n<body>\n",
                            (string)ZenvaRa.THTML.getProperty(form, "outerHTML"),
                            "</body>\n</html>\n"
                        });
                    }
                }
                // Stops at the first matching form; later forms are never looked at.
                if (formHtml != "")
                {
                    break;
                }
                formIndex++;
            }
            if (formHtml.Equals(""))
            {
                return false;
            }
            if (this.formBrowser.Document != null)
            {
                this.formBrowser.Document.OpenNew(true);
                this.formBrowser.Document.Write(formHtml);
                this.formBrowser.Refresh();
            }
            else
            {
                this.formBrowser.DocumentText = formHtml;
            }
            return true;
        }

        /// <summary>
        /// Replaces the operation list with the current state of formBrowser's first form: the
        /// value of every select, and of every input whose checked property reads "True". Fields
        /// named units are skipped. If the DOM lookups throw, for example while formBrowser has no
        /// document, the method returns before anything is cleared.
        /// </summary>
        private void btnSetOperation_Click(object sender, EventArgs e)
        {
            object document;
            object forms;
            object form;
            object selects;
            try
            {
                document = this.formBrowser.Document.DomDocument;
                forms = ZenvaRa.THTML.getElementsByTagName(document, "form");
                form = ZenvaRa.THTML.getItem(forms, 0);
                selects = ZenvaRa.THTML.getElementsByTagName(form, "select");
            }
            catch (Exception)
            {
                return;
            }
            int count = ZenvaRa.THTML.length(selects);
            // Both lists are cleared together, and only after the lookups above succeeded, so they
            // stay the same length.
            this.lsvOperation.Items.Clear();
            this.operations.ClearOperations();
            for (int i = 0; i < count; i++)
            {
                object select = ZenvaRa.THTML.getItem(selects, i);
                // The raw value goes into the Operation; only the list row shows the
                // EUC-JP-decoded text.
                string value = ZenvaRa.THTML.getProperty(select, "value").ToString();
                string name = ZenvaRa.THTML.getProperty(select, "name").ToString();
                if (!name.Equals("units"))
                {
                    string decodedValue = HttpUtility.UrlDecode(value, this.eucJp);
                    ListViewItem listViewItem = new ListViewItem(name);
                    listViewItem.SubItems.Add(decodedValue);
                    this.lsvOperation.Items.Add(listViewItem);
                    Operation operation = new Operation();
                    operation.Name = name;
                    operation.Value = value;
                    this.operations.AddOperation(operation);
                }
            }
            object inputs = ZenvaRa.THTML.getElementsByTagName(form, "input");
            count = ZenvaRa.THTML.length(inputs);
            for (int i = 0; i < count; i++)
            {
                object input = ZenvaRa.THTML.getItem(inputs, i);
                object inputName = ZenvaRa.THTML.getProperty(input, "name");
                if (inputName != null)
                {
                    // units is skipped here, as in the select loop.
                    if (!"units".Equals(inputName))
                    {
                        // Any input whose checked property does not print as "True" is skipped,
                        // whatever its value.
                        string checkedText = ZenvaRa.THTML.getProperty(input, "checked").ToString();
                        if (checkedText.Equals("True"))
                        {
                            string value = ZenvaRa.THTML.getProperty(input, "value").ToString();
                            string decodedValue = HttpUtility.UrlDecode(value, this.eucJp);
                            ListViewItem listViewItem = new ListViewItem(inputName.ToString());
                            listViewItem.SubItems.Add(decodedValue);
                            this.lsvOperation.Items.Add(listViewItem);
                            Operation operation = new Operation();
                            operation.Name = (string)inputName;
                            operation.Value = value;
                            this.operations.AddOperation(operation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each tick makes two quick text checks before the DOM search: the page text must contain
        /// "form" after position 0 and must end with "&lt;/html&gt;" once trimmed. When
        /// ExtractOrderForm succeeds, the timer stops, the item page load is halted and the set
        /// button is enabled. Until then, polling goes on every 10 ms.
        /// </summary>
        private void pageLoadTimer_Tick(object sender, EventArgs e)
        {
            string documentText = this.itemPageBrowser.DocumentText;
            if (documentText.IndexOf("form") > 0 && documentText.TrimEnd().EndsWith("</html>") && this.ExtractOrderForm(this.itemPageBrowser.Document.DomDocument))
            {
                this.pageLoadTimer.Enabled = false;
                this.itemPageBrowser.Stop();
                this.btnSetOperation.Enabled = true;
            }
        }

        /// <summary>
        /// Applies all saved operations to formBrowser's first form through RwOperations.ApplyAll
        /// and returns its result. Needs formBrowser to have a document, since Document is
        /// dereferenced directly.
        /// </summary>
        private bool ApplyOperations()
        {
            object document = this.formBrowser.Document.DomDocument;
            object forms = ZenvaRa.THTML.getElementsByTagName(document, "form");
            object form = ZenvaRa.THTML.getItem(forms, 0);
            return this.operations.ApplyAll(form);
        }

        private void itemPageBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Each load of formBrowser reapplies the operations, so the shown form reflects the saved
        /// choices. Once extraction is finished and the timer is off, navigation is switched off,
        /// so the form cannot move formBrowser to another page.
        /// </summary>
        private void formBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            this.ApplyOperations();
            if (!this.pageLoadTimer.Enabled)
            {
                this.formBrowser.AllowNavigation = false;
            }
        }

        /// <summary>
        /// Copies the controls back into CurrentItem, then closes. Units is left unchanged when its
        /// text is not an integer. PriceLimit is saved only for a positive integer; non-numeric
        /// text clears it, and 0 or a negative number keeps the old value. Example: "500" saves
        /// "500", "abc" saves "", and "0" keeps the previous limit.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.CurrentItem.IntervalIndex = this.cmbSpeed.SelectedIndex;
            this.CurrentItem.Action = (Actions)this.cmbAction.SelectedIndex;
            this.CurrentItem.SendMail = this.chkSendMail.Checked;
            try
            {
                this.CurrentItem.Units = int.Parse(this.txtUnits.Text);
            }
            catch (Exception)
            {
            }
            try
            {
                int num = int.Parse(this.txtPriceLimit.Text);
                if (num > 0)
                {
                    this.CurrentItem.PriceLimit = this.txtPriceLimit.Text;
                }
            }
            catch (Exception)
            {
                this.CurrentItem.PriceLimit = "";
            }
            // The item's schedules and operations are replaced wholesale by the working lists,
            // keeping their order.
            this.currentItem.ScheduleList.ClearSchedules();
            for (int i = 0; i < this.scheduleList.Count; i++)
            {
                this.currentItem.ScheduleList.AddSchedule(this.scheduleList[i]);
            }
            this.currentItem.AutoSelect = this.chkAutoOperation.Checked;
            this.currentItem.OperationList.ClearOperations();
            for (int i = 0; i < this.operations.Count; i++)
            {
                this.currentItem.OperationList.AddOperation(this.operations[i]);
            }
            this.currentItem.QuickOrder = this.chkQuickOrder.Checked;
            this.currentItem.Payment = this.cmbPayment.Text;
            this.currentItem.Delivery = this.cmbDelivery.Text;
            this.currentItem.PointUseType = (PointUse)this.cmbPointUse.SelectedIndex;
            this.currentItem.PointPriority = (PointPriority)this.cmbPointPriority.SelectedIndex;
            // The point count is saved only when its box is enabled, which
            // cmbPointUse_SelectedIndexChanged allows only for index 2; any other choice saves
            // null.
            if (this.txtPointNum.Enabled)
            {
                this.currentItem.PointNum = this.txtPointNum.Text;
            }
            else
            {
                this.currentItem.PointNum = null;
            }
            // The edited note copy becomes the item's own notes, even when it started from the
            // shop's notes.
            this.currentItem.Notes = this.notes;
            // The timer is stopped before closing so it does not keep polling while the dialog is
            // hidden.
            this.pageLoadTimer.Enabled = false;
            base.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The working lists and the note copy are dropped without saving; the next CurrentItem
            // assignment and ShowItem rebuild them.
            this.pageLoadTimer.Enabled = false;
            base.Close();
        }

        private void tabItemDetail_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds a default-constructed Schedule at the end and selects it. The label index is the
        /// old count, which is the new schedule's index. Example: with 2 schedules, the new one is
        /// index 2 and is labelled "3: ...".
        /// </summary>
        private void btnAddTimer_Click(object sender, EventArgs e)
        {
            Schedule schedule = new Schedule();
            this.scheduleList.AddSchedule(schedule);
            this.cmbTimer.Items.Add(this.FormatSchedule(this.cmbTimer.Items.Count, schedule));
            this.cmbTimer.SelectedIndex = this.cmbTimer.Items.Count - 1;
            this.UpdateScheduleControls();
        }

        /// <summary>
        /// Removes the selected schedule and rebuilds the labels. The selection stays at the same
        /// position, or moves to the new last entry when the last one was removed. Example:
        /// deleting index 2 of 3 selects index 1. Deleting the only schedule leaves -1, and
        /// UpdateScheduleControls clears the controls.
        /// </summary>
        private void btnDeleteTimer_Click(object sender, EventArgs e)
        {
            int selectedIndex = this.cmbTimer.SelectedIndex;
            this.scheduleList.RemoveScheduleAt(selectedIndex);
            this.cmbTimer.Items.Clear();
            for (int i = 0; i < this.scheduleList.Count; i++)
            {
                this.cmbTimer.Items.Add(this.FormatSchedule(i, this.scheduleList[i]));
            }
            if (this.scheduleList.Count > selectedIndex)
            {
                this.cmbTimer.SelectedIndex = selectedIndex;
            }
            else
            {
                this.cmbTimer.SelectedIndex = this.scheduleList.Count - 1;
            }
            this.UpdateScheduleControls();
        }

        private void cmbTimer_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateScheduleControls();
        }

        private void txtTimerDate_Validated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shared by the date and time boxes. When either loses focus, both texts are parsed
        /// together with "yyyy/M/d H:m:s", so the time needs seconds: "9:05:00" parses, "9:05" does
        /// not. On success, the schedule time and labels are updated. On failure, the schedule is
        /// unchanged, and UpdateScheduleControls writes its stored values back into both boxes.
        /// e.Cancel is never set, so focus always moves on.
        /// </summary>
        private void txtTimer_Validating(object sender, CancelEventArgs e)
        {
            int selectedIndex = this.cmbTimer.SelectedIndex;
            if (selectedIndex < 0)
            {
                return;
            }
            Schedule schedule = this.scheduleList[selectedIndex];
            try
            {
                schedule.ActionTime = DateTime.ParseExact(this.txtTimerDate.Text + " " + this.txtTimerTime.Text, "yyyy/M/d H:m:s", null);
                // Labels are rebuilt because the changed time appears in this schedule's text;
                // clearing the items drops the selection, so it is restored afterwards.
                this.cmbTimer.Items.Clear();
                for (int i = 0; i < this.scheduleList.Count; i++)
                {
                    this.cmbTimer.Items.Add(this.FormatSchedule(i, this.scheduleList[i]));
                }
                this.cmbTimer.SelectedIndex = selectedIndex;
            }
            catch (Exception)
            {
            }
            this.UpdateScheduleControls();
        }

        /// <summary>
        /// Stores the combo index as this schedule's Repeats value, then rebuilds the labels and
        /// keeps the same entry selected.
        /// </summary>
        private void cmbTimerRepeat_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selectedIndex = this.cmbTimer.SelectedIndex;
            if (selectedIndex < 0)
            {
                return;
            }
            Schedule schedule = this.scheduleList[selectedIndex];
            schedule.Repeat = (Repeats)this.cmbTimerRepeat.SelectedIndex;
            this.cmbTimer.Items.Clear();
            for (int i = 0; i < this.scheduleList.Count; i++)
            {
                this.cmbTimer.Items.Add(this.FormatSchedule(i, this.scheduleList[i]));
            }
            this.cmbTimer.SelectedIndex = selectedIndex;
            this.UpdateScheduleControls();
        }

        /// <summary>
        /// Delete is enabled only while at least one row is selected.
        /// </summary>
        private void lsvOperation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.lsvOperation.SelectedItems.Count == 0)
            {
                this.btnDeleteOperation.Enabled = false;
                return;
            }
            this.btnDeleteOperation.Enabled = true;
        }

        private void formBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
        }

        private void grpItem_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Accepts only a positive integer; at most three digits fit. Anything else, including 0 or
        /// non-numeric text, restores the last accepted value kept in Tag. Example: with Tag "2",
        /// typing "0" reverts to "2", and typing "5" makes "5" the new Tag.
        /// </summary>
        private void txtUnits_Validating(object sender, CancelEventArgs e)
        {
            int num = 0;
            try
            {
                num = int.Parse(this.txtUnits.Text);
            }
            catch (Exception)
            {
            }
            if (num <= 0)
            {
                this.txtUnits.Text = this.txtUnits.Tag.ToString();
                return;
            }
            this.txtUnits.Tag = this.txtUnits.Text;
        }

        /// <summary>
        /// Index 0 maps to Order and any other index to Basket, matching the two entries ShowItem
        /// adds.
        /// </summary>
        private void cmbTimerAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selectedIndex = this.cmbTimer.SelectedIndex;
            if (selectedIndex < 0)
            {
                return;
            }
            Schedule schedule = this.scheduleList[selectedIndex];
            if (this.cmbTimerAction.SelectedIndex == 0)
            {
                schedule.Action = Actions.Order;
            }
            else
            {
                schedule.Action = Actions.Basket;
            }
            this.cmbTimer.Items.Clear();
            for (int i = 0; i < this.scheduleList.Count; i++)
            {
                this.cmbTimer.Items.Add(this.FormatSchedule(i, this.scheduleList[i]));
            }
            this.cmbTimer.SelectedIndex = selectedIndex;
            this.UpdateScheduleControls();
        }

        /// <summary>
        /// Index 0 disables both controls; 1 enables only the priority; 2 enables the count and the
        /// priority. Any other index, such as -1, disables both.
        /// </summary>
        private void cmbPointUse_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            bool countEnabled;
            bool priorityEnabled;
            switch (comboBox.SelectedIndex)
            {
            case 0:
                countEnabled = false;
                priorityEnabled = false;
                break;
            case 1:
                countEnabled = false;
                priorityEnabled = true;
                break;
            case 2:
                countEnabled = true;
                priorityEnabled = true;
                break;
            default:
                countEnabled = false;
                priorityEnabled = false;
                break;
            }
            this.lblPointNum.Enabled = countEnabled;
            this.txtPointNum.Enabled = countEnabled;
            this.cmbPointPriority.Enabled = priorityEnabled;
        }

        /// <summary>
        /// Shows the selected note with "\n" turned into "\r\n" for the multiline box. If anything
        /// throws, such as notes being null or the index out of range, the box is blanked instead.
        /// </summary>
        private void cmbNote_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            try
            {
                string text = this.notes[comboBox.SelectedIndex].Value;
                text = text.Replace("\n", "\r\n");
                // Setting Text raises txtNote_TextChanged, which stores the "\r\n" form back into
                // the same note.
                this.txtNote.Text = text;
            }
            catch (Exception)
            {
                this.txtNote.Text = "";
            }
        }

        /// <summary>
        /// Writes each change straight into the note copy at cmbNote's current index, so switching
        /// between notes keeps earlier edits until OK or Cancel.
        /// </summary>
        private void txtNote_TextChanged(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (this.notes != null)
            {
                this.notes[this.cmbNote.SelectedIndex].Value = textBox.Text;
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns pageLoadTimer, before the base form disposes
        /// itself and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the four tabs and wires every event handler. The small itemPageBrowser sits in
        /// browserPanel, with formBrowser docked over it, and pageLoadTimer is set to a 10 ms
        /// interval. cmbPayment is left as an editable drop-down here; ShowItem switches it to a
        /// fixed list when the shop supplies payment methods.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.btnDeleteOperation = new Button();
            this.btnAddOperation = new Button();
            this.btnSetOperation = new Button();
            this.pageLoadTimer = new Timer(this.components);
            this.browserPanel = new Panel();
            this.formBrowser = new WebBrowser();
            this.itemPageBrowser = new WebBrowser();
            this.lsvOperation = new ListView();
            this.colOperationName = new ColumnHeader();
            this.colOperationValue = new ColumnHeader();
            this.grpManual = new GroupBox();
            this.txtOperationValue = new TextBox();
            this.lblOperationValue = new Label();
            this.lblOperationName = new Label();
            this.txtOperationName = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.tabControl = new TabControl();
            this.tabGeneral = new TabPage();
            this.txtURL = new TextBox();
            this.lblURL = new Label();
            this.grpItem = new GroupBox();
            this.txtTaxFlag = new TextBox();
            this.txtPrice = new TextBox();
            this.lblPrice = new Label();
            this.txtTimeSale = new TextBox();
            this.lblTimeSale = new Label();
            this.txtItemNumber = new TextBox();
            this.lblItemNumber = new Label();
            this.txtZaiko = new TextBox();
            this.lblZaiko = new Label();
            this.txtHanbai = new TextBox();
            this.lblHanbai = new Label();
            this.grpAction = new GroupBox();
            this.lblPriceLimitUnit = new Label();
            this.txtPriceLimit = new TextBox();
            this.lblPriceLimit = new Label();
            this.chkSendMail = new CheckBox();
            this.lblMail = new Label();
            this.lblSpeed = new Label();
            this.txtUnits = new TextBox();
            this.lblAction = new Label();
            this.lblUnits = new Label();
            this.cmbAction = new ComboBox();
            this.cmbSpeed = new ComboBox();
            this.txtShopName = new TextBox();
            this.txtItemName = new TextBox();
            this.lblShopName = new Label();
            this.lblItemName = new Label();
            this.tabTask = new TabPage();
            this.cmbTimer = new ComboBox();
            this.lblScheduleTitle = new Label();
            this.btnAddTimer = new Button();
            this.grpSchedule = new GroupBox();
            this.cmbTimerAction = new ComboBox();
            this.cmbTimerRepeat = new ComboBox();
            this.txtTimerTime = new TextBox();
            this.lblTimerTime = new Label();
            this.lblTimerDate = new Label();
            this.txtTimerDate = new TextBox();
            this.btnDeleteTimer = new Button();
            this.tabItemDetail = new TabPage();
            this.grpOther = new GroupBox();
            this.chkAutoOperation = new CheckBox();
            this.tabPayment = new TabPage();
            this.grpNote = new GroupBox();
            this.txtNote = new TextBox();
            this.cmbNote = new ComboBox();
            this.grpPoint = new GroupBox();
            this.cmbPointPriority = new ComboBox();
            this.cmbPointUse = new ComboBox();
            this.lblPointNum = new Label();
            this.txtPointNum = new TextBox();
            this.grpOrder = new GroupBox();
            this.chkQuickOrder = new CheckBox();
            this.lblDelivery = new Label();
            this.lblPayment = new Label();
            this.cmbPayment = new ComboBox();
            this.cmbDelivery = new ComboBox();
            this.browserPanel.SuspendLayout();
            this.grpManual.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.grpItem.SuspendLayout();
            this.grpAction.SuspendLayout();
            this.tabTask.SuspendLayout();
            this.grpSchedule.SuspendLayout();
            this.tabItemDetail.SuspendLayout();
            this.grpOther.SuspendLayout();
            this.tabPayment.SuspendLayout();
            this.grpNote.SuspendLayout();
            this.grpPoint.SuspendLayout();
            this.grpOrder.SuspendLayout();
            base.SuspendLayout();
            this.btnDeleteOperation.Location = new Point(310, 113);
            this.btnDeleteOperation.Name = "btnDeleteOperation";
            this.btnDeleteOperation.Size = new Size(67, 29);
            this.btnDeleteOperation.TabIndex = 2;
            this.btnDeleteOperation.Text = "削除";
            this.btnDeleteOperation.UseVisualStyleBackColor = true;
            this.btnDeleteOperation.Click += new EventHandler(this.btnDeleteOperation_Click);
            this.btnAddOperation.Location = new Point(544, 242);
            this.btnAddOperation.Name = "btnAddOperation";
            this.btnAddOperation.Size = new Size(61, 25);
            this.btnAddOperation.TabIndex = 6;
            this.btnAddOperation.Text = "追加";
            this.btnAddOperation.UseVisualStyleBackColor = true;
            this.btnAddOperation.Click += new EventHandler(this.btnAddOperation_Click);
            this.btnSetOperation.Location = new Point(310, 67);
            this.btnSetOperation.Name = "btnSetOperation";
            this.btnSetOperation.Size = new Size(67, 28);
            this.btnSetOperation.TabIndex = 1;
            this.btnSetOperation.Text = "設定 >>";
            this.btnSetOperation.UseVisualStyleBackColor = true;
            this.btnSetOperation.Click += new EventHandler(this.btnSetOperation_Click);
            this.pageLoadTimer.Interval = 10;
            this.pageLoadTimer.Tick += new EventHandler(this.pageLoadTimer_Tick);
            this.browserPanel.BorderStyle = BorderStyle.FixedSingle;
            this.browserPanel.Controls.Add(this.formBrowser);
            this.browserPanel.Controls.Add(this.itemPageBrowser);
            this.browserPanel.Location = new Point(6, 18);
            this.browserPanel.Name = "panel1";
            this.browserPanel.Size = new Size(296, 212);
            this.browserPanel.TabIndex = 0;
            this.formBrowser.AllowWebBrowserDrop = false;
            this.formBrowser.Dock = DockStyle.Fill;
            this.formBrowser.Location = new Point(0, 0);
            this.formBrowser.MinimumSize = new Size(20, 20);
            this.formBrowser.Name = "webBrowser2";
            this.formBrowser.ScriptErrorsSuppressed = true;
            this.formBrowser.Size = new Size(294, 210);
            this.formBrowser.TabIndex = 0;
            this.formBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.formBrowser_DocumentCompleted);
            this.formBrowser.Navigated += new WebBrowserNavigatedEventHandler(this.formBrowser_Navigated);
            this.itemPageBrowser.AllowWebBrowserDrop = false;
            this.itemPageBrowser.Location = new Point(177, 94);
            this.itemPageBrowser.MinimumSize = new Size(20, 20);
            this.itemPageBrowser.Name = "webBrowser1";
            this.itemPageBrowser.ScriptErrorsSuppressed = true;
            this.itemPageBrowser.Size = new Size(48, 36);
            this.itemPageBrowser.TabIndex = 5;
            this.itemPageBrowser.TabStop = false;
            this.itemPageBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.itemPageBrowser_DocumentCompleted);
            this.lsvOperation.Columns.AddRange(new ColumnHeader[]
            {
                this.colOperationName,
                this.colOperationValue
            });
            this.lsvOperation.FullRowSelect = true;
            this.lsvOperation.GridLines = true;
            this.lsvOperation.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lsvOperation.Location = new Point(383, 16);
            this.lsvOperation.Name = "lsvOperation";
            this.lsvOperation.ShowItemToolTips = true;
            this.lsvOperation.Size = new Size(222, 214);
            this.lsvOperation.TabIndex = 3;
            this.lsvOperation.UseCompatibleStateImageBehavior = false;
            this.lsvOperation.View = View.Details;
            this.lsvOperation.SelectedIndexChanged += new EventHandler(this.lsvOperation_SelectedIndexChanged);
            this.colOperationName.Text = "項目";
            this.colOperationName.Width = 80;
            this.colOperationValue.Text = "値";
            this.colOperationValue.Width = 120;
            this.grpManual.Controls.Add(this.txtOperationValue);
            this.grpManual.Controls.Add(this.lblOperationValue);
            this.grpManual.Controls.Add(this.lsvOperation);
            this.grpManual.Controls.Add(this.btnDeleteOperation);
            this.grpManual.Controls.Add(this.btnSetOperation);
            this.grpManual.Controls.Add(this.browserPanel);
            this.grpManual.Controls.Add(this.lblOperationName);
            this.grpManual.Controls.Add(this.txtOperationName);
            this.grpManual.Controls.Add(this.btnAddOperation);
            this.grpManual.Location = new Point(3, 6);
            this.grpManual.Name = "groupBox1";
            this.grpManual.Size = new Size(611, 280);
            this.grpManual.TabIndex = 0;
            this.grpManual.TabStop = false;
            this.grpManual.Text = "手動設定";
            this.txtOperationValue.Location = new Point(404, 245);
            this.txtOperationValue.Name = "txtOperationValue";
            this.txtOperationValue.Size = new Size(134, 19);
            this.txtOperationValue.TabIndex = 5;
            this.lblOperationValue.AutoSize = true;
            this.lblOperationValue.Location = new Point(381, 249);
            this.lblOperationValue.Name = "label2";
            this.lblOperationValue.Size = new Size(17, 12);
            this.lblOperationValue.TabIndex = 5;
            this.lblOperationValue.Text = "値";
            this.lblOperationName.AutoSize = true;
            this.lblOperationName.Location = new Point(250, 249);
            this.lblOperationName.Name = "label1";
            this.lblOperationName.Size = new Size(29, 12);
            this.lblOperationName.TabIndex = 4;
            this.lblOperationName.Text = "項目";
            this.txtOperationName.Location = new Point(285, 246);
            this.txtOperationName.Name = "txtOperationName";
            this.txtOperationName.Size = new Size(89, 19);
            this.txtOperationName.TabIndex = 4;
            this.btnOK.Location = new Point(450, 376);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(83, 25);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new Point(539, 376);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(83, 25);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.tabControl.Controls.Add(this.tabGeneral);
            this.tabControl.Controls.Add(this.tabTask);
            this.tabControl.Controls.Add(this.tabItemDetail);
            this.tabControl.Controls.Add(this.tabPayment);
            this.tabControl.Location = new Point(3, 3);
            this.tabControl.Name = "tabControl1";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(628, 367);
            this.tabControl.TabIndex = 14;
            this.tabGeneral.Controls.Add(this.txtURL);
            this.tabGeneral.Controls.Add(this.lblURL);
            this.tabGeneral.Controls.Add(this.grpItem);
            this.tabGeneral.Controls.Add(this.grpAction);
            this.tabGeneral.Controls.Add(this.txtShopName);
            this.tabGeneral.Controls.Add(this.txtItemName);
            this.tabGeneral.Controls.Add(this.lblShopName);
            this.tabGeneral.Controls.Add(this.lblItemName);
            this.tabGeneral.Location = new Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new Padding(3);
            this.tabGeneral.Size = new Size(620, 341);
            this.tabGeneral.TabIndex = 2;
            this.tabGeneral.Text = "全般";
            this.tabGeneral.UseVisualStyleBackColor = true;
            this.txtURL.Location = new Point(84, 11);
            this.txtURL.Name = "txtURL";
            this.txtURL.ReadOnly = true;
            this.txtURL.Size = new Size(531, 19);
            this.txtURL.TabIndex = 2;
            this.txtURL.TabStop = false;
            this.lblURL.AutoSize = true;
            this.lblURL.Location = new Point(6, 15);
            this.lblURL.Name = "label15";
            this.lblURL.Size = new Size(29, 12);
            this.lblURL.TabIndex = 1;
            this.lblURL.Text = "URL:";
            this.grpItem.BackColor = Color.Transparent;
            this.grpItem.Controls.Add(this.txtTaxFlag);
            this.grpItem.Controls.Add(this.txtPrice);
            this.grpItem.Controls.Add(this.lblPrice);
            this.grpItem.Controls.Add(this.txtTimeSale);
            this.grpItem.Controls.Add(this.lblTimeSale);
            this.grpItem.Controls.Add(this.txtItemNumber);
            this.grpItem.Controls.Add(this.lblItemNumber);
            this.grpItem.Controls.Add(this.txtZaiko);
            this.grpItem.Controls.Add(this.lblZaiko);
            this.grpItem.Controls.Add(this.txtHanbai);
            this.grpItem.Controls.Add(this.lblHanbai);
            this.grpItem.Location = new Point(226, 86);
            this.grpItem.Name = "grpItem";
            this.grpItem.Size = new Size(388, 144);
            this.grpItem.TabIndex = 8;
            this.grpItem.TabStop = false;
            this.grpItem.Text = "商品詳細";
            this.grpItem.Enter += new EventHandler(this.grpItem_Enter);
            this.txtTaxFlag.Location = new Point(132, 43);
            this.txtTaxFlag.Name = "txtTaxFlag";
            this.txtTaxFlag.ReadOnly = true;
            this.txtTaxFlag.Size = new Size(35, 19);
            this.txtTaxFlag.TabIndex = 2;
            this.txtTaxFlag.TabStop = false;
            this.txtPrice.Location = new Point(65, 43);
            this.txtPrice.Name = "txtPrice";
            this.txtPrice.ReadOnly = true;
            this.txtPrice.Size = new Size(61, 19);
            this.txtPrice.TabIndex = 1;
            this.txtPrice.TabStop = false;
            this.txtPrice.TextAlign = HorizontalAlignment.Right;
            this.lblPrice.AutoSize = true;
            this.lblPrice.Location = new Point(6, 46);
            this.lblPrice.Name = "label16";
            this.lblPrice.Size = new Size(29, 12);
            this.lblPrice.TabIndex = 7;
            this.lblPrice.Text = "価格";
            this.txtTimeSale.Location = new Point(65, 92);
            this.txtTimeSale.Name = "txtTimeSale";
            this.txtTimeSale.ReadOnly = true;
            this.txtTimeSale.Size = new Size(317, 19);
            this.txtTimeSale.TabIndex = 4;
            this.txtTimeSale.TabStop = false;
            this.lblTimeSale.AutoSize = true;
            this.lblTimeSale.Location = new Point(6, 95);
            this.lblTimeSale.Name = "label7";
            this.lblTimeSale.Size = new Size(53, 12);
            this.lblTimeSale.TabIndex = 6;
            this.lblTimeSale.Text = "販売期間";
            this.txtItemNumber.Location = new Point(65, 117);
            this.txtItemNumber.Name = "txtItemNumber";
            this.txtItemNumber.ReadOnly = true;
            this.txtItemNumber.Size = new Size(317, 19);
            this.txtItemNumber.TabIndex = 5;
            this.txtItemNumber.TabStop = false;
            this.lblItemNumber.AutoSize = true;
            this.lblItemNumber.Location = new Point(6, 120);
            this.lblItemNumber.Name = "label10";
            this.lblItemNumber.Size = new Size(53, 12);
            this.lblItemNumber.TabIndex = 4;
            this.lblItemNumber.Text = "商品番号";
            this.txtZaiko.Location = new Point(65, 68);
            this.txtZaiko.Name = "txtZaiko";
            this.txtZaiko.ReadOnly = true;
            this.txtZaiko.Size = new Size(317, 19);
            this.txtZaiko.TabIndex = 3;
            this.txtZaiko.TabStop = false;
            this.lblZaiko.AutoSize = true;
            this.lblZaiko.Location = new Point(6, 72);
            this.lblZaiko.Name = "label9";
            this.lblZaiko.Size = new Size(53, 12);
            this.lblZaiko.TabIndex = 2;
            this.lblZaiko.Text = "在庫状態";
            this.txtHanbai.Location = new Point(65, 19);
            this.txtHanbai.Name = "txtHanbai";
            this.txtHanbai.ReadOnly = true;
            this.txtHanbai.Size = new Size(83, 19);
            this.txtHanbai.TabIndex = 0;
            this.txtHanbai.TabStop = false;
            this.lblHanbai.AutoSize = true;
            this.lblHanbai.Location = new Point(6, 22);
            this.lblHanbai.Name = "label8";
            this.lblHanbai.Size = new Size(53, 12);
            this.lblHanbai.TabIndex = 0;
            this.lblHanbai.Text = "販売状態";
            this.grpAction.Controls.Add(this.lblPriceLimitUnit);
            this.grpAction.Controls.Add(this.txtPriceLimit);
            this.grpAction.Controls.Add(this.lblPriceLimit);
            this.grpAction.Controls.Add(this.chkSendMail);
            this.grpAction.Controls.Add(this.lblMail);
            this.grpAction.Controls.Add(this.lblSpeed);
            this.grpAction.Controls.Add(this.txtUnits);
            this.grpAction.Controls.Add(this.lblAction);
            this.grpAction.Controls.Add(this.lblUnits);
            this.grpAction.Controls.Add(this.cmbAction);
            this.grpAction.Controls.Add(this.cmbSpeed);
            this.grpAction.Location = new Point(8, 85);
            this.grpAction.Name = "grpAction";
            this.grpAction.Size = new Size(212, 145);
            this.grpAction.TabIndex = 7;
            this.grpAction.TabStop = false;
            this.grpAction.Text = "動作内容";
            this.lblPriceLimitUnit.AutoSize = true;
            this.lblPriceLimitUnit.Location = new Point(134, 96);
            this.lblPriceLimitUnit.Name = "label18";
            this.lblPriceLimitUnit.Size = new Size(0, 12);
            this.lblPriceLimitUnit.TabIndex = 15;
            this.txtPriceLimit.Location = new Point(61, 95);
            this.txtPriceLimit.MaxLength = 10;
            this.txtPriceLimit.Name = "txtPriceLimit";
            this.txtPriceLimit.Size = new Size(67, 19);
            this.txtPriceLimit.TabIndex = 3;
            this.txtPriceLimit.Tag = "1";
            this.txtPriceLimit.TextAlign = HorizontalAlignment.Right;
            this.lblPriceLimit.AutoSize = true;
            this.lblPriceLimit.Location = new Point(6, 98);
            this.lblPriceLimit.Name = "label17";
            this.lblPriceLimit.Size = new Size(53, 12);
            this.lblPriceLimit.TabIndex = 14;
            this.lblPriceLimit.Text = "上限価格";
            this.chkSendMail.AutoSize = true;
            this.chkSendMail.Location = new Point(61, 121);
            this.chkSendMail.Name = "chkSendMail";
            this.chkSendMail.Size = new Size(67, 16);
            this.chkSendMail.TabIndex = 4;
            this.chkSendMail.Text = "送信する";
            this.chkSendMail.UseVisualStyleBackColor = true;
            this.lblMail.AutoSize = true;
            this.lblMail.Location = new Point(8, 121);
            this.lblMail.Name = "label11";
            this.lblMail.Size = new Size(33, 12);
            this.lblMail.TabIndex = 12;
            this.lblMail.Text = "メール";
            this.lblSpeed.AutoSize = true;
            this.lblSpeed.Location = new Point(6, 21);
            this.lblSpeed.Name = "label12";
            this.lblSpeed.Size = new Size(29, 12);
            this.lblSpeed.TabIndex = 8;
            this.lblSpeed.Text = "速度";
            this.txtUnits.Location = new Point(61, 70);
            this.txtUnits.MaxLength = 3;
            this.txtUnits.Name = "txtUnits";
            this.txtUnits.Size = new Size(29, 19);
            this.txtUnits.TabIndex = 2;
            this.txtUnits.Tag = "1";
            this.txtUnits.Text = "1";
            this.txtUnits.TextAlign = HorizontalAlignment.Right;
            this.txtUnits.Validating += new CancelEventHandler(this.txtUnits_Validating);
            this.lblAction.AutoSize = true;
            this.lblAction.Location = new Point(6, 47);
            this.lblAction.Name = "label13";
            this.lblAction.Size = new Size(29, 12);
            this.lblAction.TabIndex = 9;
            this.lblAction.Text = "動作";
            this.lblUnits.AutoSize = true;
            this.lblUnits.Location = new Point(6, 74);
            this.lblUnits.Name = "label14";
            this.lblUnits.Size = new Size(29, 12);
            this.lblUnits.TabIndex = 6;
            this.lblUnits.Text = "個数";
            this.cmbAction.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAction.FormattingEnabled = true;
            this.cmbAction.Location = new Point(61, 44);
            this.cmbAction.Name = "cmbAction";
            this.cmbAction.Size = new Size(134, 20);
            this.cmbAction.TabIndex = 1;
            this.cmbSpeed.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSpeed.FormattingEnabled = true;
            this.cmbSpeed.Location = new Point(61, 18);
            this.cmbSpeed.Name = "cmbSpeed";
            this.cmbSpeed.Size = new Size(90, 20);
            this.cmbSpeed.TabIndex = 0;
            this.txtShopName.Location = new Point(83, 61);
            this.txtShopName.Name = "txtShopName";
            this.txtShopName.ReadOnly = true;
            this.txtShopName.Size = new Size(531, 19);
            this.txtShopName.TabIndex = 6;
            this.txtShopName.TabStop = false;
            this.txtItemName.Location = new Point(83, 36);
            this.txtItemName.Name = "txtItemName";
            this.txtItemName.ReadOnly = true;
            this.txtItemName.Size = new Size(531, 19);
            this.txtItemName.TabIndex = 4;
            this.txtItemName.TabStop = false;
            this.lblShopName.AutoSize = true;
            this.lblShopName.Location = new Point(6, 66);
            this.lblShopName.Name = "label6";
            this.lblShopName.Size = new Size(51, 12);
            this.lblShopName.TabIndex = 5;
            this.lblShopName.Text = "ショップ名:";
            this.lblItemName.AutoSize = true;
            this.lblItemName.Location = new Point(6, 39);
            this.lblItemName.Name = "lblItemName";
            this.lblItemName.Size = new Size(43, 12);
            this.lblItemName.TabIndex = 3;
            this.lblItemName.Text = "商品名:";
            this.tabTask.Controls.Add(this.cmbTimer);
            this.tabTask.Controls.Add(this.lblScheduleTitle);
            this.tabTask.Controls.Add(this.btnAddTimer);
            this.tabTask.Controls.Add(this.grpSchedule);
            this.tabTask.Controls.Add(this.btnDeleteTimer);
            this.tabTask.Location = new Point(4, 22);
            this.tabTask.Name = "tabTask";
            this.tabTask.Padding = new Padding(3);
            this.tabTask.Size = new Size(620, 341);
            this.tabTask.TabIndex = 1;
            this.tabTask.Text = "タスク";
            this.tabTask.UseVisualStyleBackColor = true;
            this.cmbTimer.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTimer.FormattingEnabled = true;
            this.cmbTimer.Location = new Point(20, 27);
            this.cmbTimer.Name = "cmbTimer";
            this.cmbTimer.Size = new Size(395, 20);
            this.cmbTimer.TabIndex = 1;
            this.cmbTimer.SelectedIndexChanged += new EventHandler(this.cmbTimer_SelectedIndexChanged);
            this.lblScheduleTitle.AutoSize = true;
            this.lblScheduleTitle.Font = new Font("MS UI Gothic", 9f, FontStyle.Bold, GraphicsUnit.Point, 128);
            this.lblScheduleTitle.Location = new Point(18, 12);
            this.lblScheduleTitle.Name = "label3";
            this.lblScheduleTitle.Size = new Size(119, 12);
            this.lblScheduleTitle.TabIndex = 17;
            this.lblScheduleTitle.Text = "自動注文スケジュール";
            this.btnAddTimer.Location = new Point(105, 53);
            this.btnAddTimer.Name = "btnAddTimer";
            this.btnAddTimer.Size = new Size(81, 24);
            this.btnAddTimer.TabIndex = 2;
            this.btnAddTimer.Text = "新規";
            this.btnAddTimer.UseVisualStyleBackColor = true;
            this.btnAddTimer.Click += new EventHandler(this.btnAddTimer_Click);
            this.grpSchedule.Controls.Add(this.cmbTimerAction);
            this.grpSchedule.Controls.Add(this.cmbTimerRepeat);
            this.grpSchedule.Controls.Add(this.txtTimerTime);
            this.grpSchedule.Controls.Add(this.lblTimerTime);
            this.grpSchedule.Controls.Add(this.lblTimerDate);
            this.grpSchedule.Controls.Add(this.txtTimerDate);
            this.grpSchedule.Location = new Point(20, 84);
            this.grpSchedule.Name = "groupBox4";
            this.grpSchedule.Size = new Size(395, 88);
            this.grpSchedule.TabIndex = 4;
            this.grpSchedule.TabStop = false;
            this.grpSchedule.Text = "スケジュール";
            this.cmbTimerAction.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTimerAction.FormattingEnabled = true;
            this.cmbTimerAction.Location = new Point(237, 51);
            this.cmbTimerAction.Name = "cmbTimerAction";
            this.cmbTimerAction.Size = new Size(121, 20);
            this.cmbTimerAction.TabIndex = 5;
            this.cmbTimerAction.SelectedIndexChanged += new EventHandler(this.cmbTimerAction_SelectedIndexChanged);
            this.cmbTimerRepeat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTimerRepeat.FormattingEnabled = true;
            this.cmbTimerRepeat.Items.AddRange(new object[]
            {
                "一回のみ",
                "毎日"
            });
            this.cmbTimerRepeat.Location = new Point(276, 16);
            this.cmbTimerRepeat.Name = "cmbTimerRepeat";
            this.cmbTimerRepeat.Size = new Size(82, 20);
            this.cmbTimerRepeat.TabIndex = 2;
            this.cmbTimerRepeat.SelectedIndexChanged += new EventHandler(this.cmbTimerRepeat_SelectedIndexChanged);
            this.txtTimerTime.Location = new Point(213, 17);
            this.txtTimerTime.Name = "txtTimerTime";
            this.txtTimerTime.Size = new Size(57, 19);
            this.txtTimerTime.TabIndex = 1;
            this.txtTimerTime.Text = "23:59";
            this.txtTimerTime.Validating += new CancelEventHandler(this.txtTimer_Validating);
            this.lblTimerTime.AutoSize = true;
            this.lblTimerTime.Location = new Point(154, 21);
            this.lblTimerTime.Name = "label5";
            this.lblTimerTime.Size = new Size(53, 12);
            this.lblTimerTime.TabIndex = 4;
            this.lblTimerTime.Text = "開始時刻";
            this.lblTimerDate.AutoSize = true;
            this.lblTimerDate.Location = new Point(6, 21);
            this.lblTimerDate.Name = "label4";
            this.lblTimerDate.Size = new Size(41, 12);
            this.lblTimerDate.TabIndex = 3;
            this.lblTimerDate.Text = "開始日";
            this.txtTimerDate.Location = new Point(53, 18);
            this.txtTimerDate.Name = "txtTimerDate";
            this.txtTimerDate.Size = new Size(76, 19);
            this.txtTimerDate.TabIndex = 0;
            this.txtTimerDate.Text = "2008/12/31";
            this.txtTimerDate.Validated += new EventHandler(this.txtTimerDate_Validated);
            this.txtTimerDate.Validating += new CancelEventHandler(this.txtTimer_Validating);
            this.btnDeleteTimer.Location = new Point(220, 53);
            this.btnDeleteTimer.Name = "btnDeleteTimer";
            this.btnDeleteTimer.Size = new Size(83, 25);
            this.btnDeleteTimer.TabIndex = 3;
            this.btnDeleteTimer.Text = "削除";
            this.btnDeleteTimer.UseVisualStyleBackColor = true;
            this.btnDeleteTimer.Click += new EventHandler(this.btnDeleteTimer_Click);
            this.tabItemDetail.Controls.Add(this.grpOther);
            this.tabItemDetail.Controls.Add(this.grpManual);
            this.tabItemDetail.Location = new Point(4, 22);
            this.tabItemDetail.Name = "tabItemDetail";
            this.tabItemDetail.Padding = new Padding(3);
            this.tabItemDetail.Size = new Size(620, 341);
            this.tabItemDetail.TabIndex = 0;
            this.tabItemDetail.Text = "カスタマイズ";
            this.tabItemDetail.UseVisualStyleBackColor = true;
            this.tabItemDetail.Click += new EventHandler(this.tabItemDetail_Click);
            this.grpOther.Controls.Add(this.chkAutoOperation);
            this.grpOther.Location = new Point(5, 292);
            this.grpOther.Name = "groupBox2";
            this.grpOther.Size = new Size(609, 43);
            this.grpOther.TabIndex = 1;
            this.grpOther.TabStop = false;
            this.grpOther.Text = "その他";
            this.chkAutoOperation.AutoSize = true;
            this.chkAutoOperation.Location = new Point(21, 18);
            this.chkAutoOperation.Name = "chkAutoOperation";
            this.chkAutoOperation.Size = new Size(72, 16);
            this.chkAutoOperation.TabIndex = 7;
            this.chkAutoOperation.Text = "自動選択";
            this.chkAutoOperation.UseVisualStyleBackColor = true;
            this.tabPayment.Controls.Add(this.grpNote);
            this.tabPayment.Controls.Add(this.grpPoint);
            this.tabPayment.Controls.Add(this.grpOrder);
            this.tabPayment.Location = new Point(4, 22);
            this.tabPayment.Name = "tabPayment";
            this.tabPayment.Padding = new Padding(3);
            this.tabPayment.Size = new Size(620, 341);
            this.tabPayment.TabIndex = 3;
            this.tabPayment.Text = "支払い／配送方法他";
            this.tabPayment.UseVisualStyleBackColor = true;
            this.grpNote.Controls.Add(this.txtNote);
            this.grpNote.Controls.Add(this.cmbNote);
            this.grpNote.Location = new Point(3, 116);
            this.grpNote.Name = "grpNote";
            this.grpNote.Size = new Size(611, 219);
            this.grpNote.TabIndex = 3;
            this.grpNote.TabStop = false;
            this.grpNote.Text = "備考欄";
            this.txtNote.Location = new Point(9, 44);
            this.txtNote.Multiline = true;
            this.txtNote.Name = "txtNote";
            this.txtNote.Size = new Size(596, 169);
            this.txtNote.TabIndex = 1;
            this.txtNote.TextChanged += new EventHandler(this.txtNote_TextChanged);
            this.cmbNote.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbNote.FormattingEnabled = true;
            this.cmbNote.Location = new Point(9, 18);
            this.cmbNote.Name = "cmbNote";
            this.cmbNote.Size = new Size(596, 20);
            this.cmbNote.TabIndex = 0;
            this.cmbNote.SelectedIndexChanged += new EventHandler(this.cmbNote_SelectedIndexChanged);
            this.grpPoint.Controls.Add(this.cmbPointPriority);
            this.grpPoint.Controls.Add(this.cmbPointUse);
            this.grpPoint.Controls.Add(this.lblPointNum);
            this.grpPoint.Controls.Add(this.txtPointNum);
            this.grpPoint.Location = new Point(375, 6);
            this.grpPoint.Name = "grpPoint";
            this.grpPoint.Size = new Size(233, 104);
            this.grpPoint.TabIndex = 2;
            this.grpPoint.TabStop = false;
            this.grpPoint.Text = "ポイント利用方法";
            this.cmbPointPriority.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPointPriority.FormattingEnabled = true;
            this.cmbPointPriority.Items.AddRange(new object[]
            {
                "楽天キャッシュから優先して使う",
                "楽天スーパーポイントから優先して使う"
            });
            this.cmbPointPriority.Location = new Point(7, 69);
            this.cmbPointPriority.Name = "cmbPointPriority";
            this.cmbPointPriority.Size = new Size(220, 20);
            this.cmbPointPriority.TabIndex = 2;
            this.cmbPointUse.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPointUse.FormattingEnabled = true;
            this.cmbPointUse.Items.AddRange(new object[]
            {
                "ポイントを利用しない",
                "全てのポイントを使う",
                "一部のポイントを使う",
            });
            this.cmbPointUse.Location = new Point(7, 18);
            this.cmbPointUse.Name = "cmbPointUse";
            this.cmbPointUse.Size = new Size(220, 20);
            this.cmbPointUse.TabIndex = 0;
            this.cmbPointUse.SelectedIndexChanged += new EventHandler(this.cmbPointUse_SelectedIndexChanged);
            this.lblPointNum.AutoSize = true;
            this.lblPointNum.Location = new Point(58, 47);
            this.lblPointNum.Name = "lblPointNum";
            this.lblPointNum.Size = new Size(77, 12);
            this.lblPointNum.TabIndex = 4;
            this.lblPointNum.Text = "利用ポイント数";
            this.txtPointNum.Location = new Point(141, 44);
            this.txtPointNum.MaxLength = 8;
            this.txtPointNum.Name = "txtPointNum";
            this.txtPointNum.Size = new Size(62, 19);
            this.txtPointNum.TabIndex = 1;
            this.txtPointNum.TextAlign = HorizontalAlignment.Right;
            this.grpOrder.Controls.Add(this.chkQuickOrder);
            this.grpOrder.Controls.Add(this.lblDelivery);
            this.grpOrder.Controls.Add(this.lblPayment);
            this.grpOrder.Controls.Add(this.cmbPayment);
            this.grpOrder.Controls.Add(this.cmbDelivery);
            this.grpOrder.Location = new Point(6, 6);
            this.grpOrder.Name = "grpOrder";
            this.grpOrder.Size = new Size(352, 104);
            this.grpOrder.TabIndex = 1;
            this.grpOrder.TabStop = false;
            this.grpOrder.Text = "注文方法";
            this.chkQuickOrder.AutoSize = true;
            this.chkQuickOrder.Location = new Point(75, 18);
            this.chkQuickOrder.Name = "chkQuickOrder";
            this.chkQuickOrder.Size = new Size(108, 16);
            this.chkQuickOrder.TabIndex = 1;
            this.chkQuickOrder.Text = "クイック注文を行う";
            this.chkQuickOrder.UseVisualStyleBackColor = true;
            this.lblDelivery.AutoSize = true;
            this.lblDelivery.Location = new Point(6, 72);
            this.lblDelivery.Name = "lblDelivery";
            this.lblDelivery.Size = new Size(53, 12);
            this.lblDelivery.TabIndex = 6;
            this.lblDelivery.Text = "配送方法";
            this.lblPayment.AutoSize = true;
            this.lblPayment.Location = new Point(4, 44);
            this.lblPayment.Name = "lblPayment";
            this.lblPayment.Size = new Size(63, 12);
            this.lblPayment.TabIndex = 5;
            this.lblPayment.Text = "支払い方法";
            this.cmbPayment.FormattingEnabled = true;
            this.cmbPayment.Location = new Point(75, 40);
            this.cmbPayment.Name = "cmbPayment";
            this.cmbPayment.Size = new Size(271, 20);
            this.cmbPayment.TabIndex = 2;
            this.cmbDelivery.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDelivery.FormattingEnabled = true;
            this.cmbDelivery.Location = new Point(75, 69);
            this.cmbDelivery.Name = "cmbDelivery";
            this.cmbDelivery.Size = new Size(271, 20);
            this.cmbDelivery.TabIndex = 3;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(634, 413);
            base.Controls.Add(this.tabControl);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmOperation";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            this.Text = "frmOperation";
            base.Load += new EventHandler(this.OperationSettingsForm_Load);
            base.FormClosing += new FormClosingEventHandler(this.OperationSettingsForm_FormClosing);
            this.browserPanel.ResumeLayout(false);
            this.grpManual.ResumeLayout(false);
            this.grpManual.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            this.grpItem.ResumeLayout(false);
            this.grpItem.PerformLayout();
            this.grpAction.ResumeLayout(false);
            this.grpAction.PerformLayout();
            this.tabTask.ResumeLayout(false);
            this.tabTask.PerformLayout();
            this.grpSchedule.ResumeLayout(false);
            this.grpSchedule.PerformLayout();
            this.tabItemDetail.ResumeLayout(false);
            this.grpOther.ResumeLayout(false);
            this.grpOther.PerformLayout();
            this.tabPayment.ResumeLayout(false);
            this.grpNote.ResumeLayout(false);
            this.grpNote.PerformLayout();
            this.grpPoint.ResumeLayout(false);
            this.grpPoint.PerformLayout();
            this.grpOrder.ResumeLayout(false);
            this.grpOrder.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
