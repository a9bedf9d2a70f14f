/*
 * Watches one item through repeated polling and, when it goes on sale, carries out the configured
 * reaction: an alert, a mail, opening its page, putting it in the basket, or running an automatic
 * order through the checkout pages. start gets fresh item data in one of two ways: it loads the
 * item page in a browser client, or, while the web service setting is usable, it runs a background
 * lookup. Page loads arrive through OnDocumentComplete and periodic calls to check, and both
 * branch on m_WatchStatus. checkAction compares the old and new sale status and launches the
 * follow-up step, while the order steps advance m_OrderStatus one page at a time based on each
 * page's title. The browser client is held in m_Client only while work is in progress and is
 * handed back to the form by release.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using ZenvaRa;

namespace RakutenWatcher {
    /// <summary>
    /// One instance covers one item and adds watching state to the inherited item fields such as
    /// URL, ItemId, Interval, Action and Basket. Form must be set before start, WaitSeccond or any
    /// logging, since all of them reach options and logs through Form.App.
    /// </summary>
    public class WatchItem:RwItem {
        /// <summary>
        /// Log and mail templates for String.Format. In most of them {0} is the item name and {1}
        /// the shop name. MSG_STATUS_CHANGE instead puts the new sale status first, MSG_TIMEOUT
        /// takes the operation label as {2}, and MAIL_HANBAI_BODY takes the page link as {0}.
        /// </summary>
        public const string MSG_STATUS_CHANGE = "{0}になりました。「{1}：{2}」";
        public const string MSG_TIMEOUT = "{2}処理がタイムアウトしました。「{0}：{1}」";
        public const string MSG_ORDER_BEGIN = "注文処理を開始します。「{0}：{1}」";
        public const string MSG_ORDER_ERR = "注文処理が失敗しました。「{0}：{1}」";
        public const string MSG_ORDER_COMPLETE = "注文処理が完了しました。「{0}：{1}」";
        public const string MSG_IN_BASKET = "買い物かごに入れました。「{0}：{1}」";
        public const string MSG_ITEM_CODE_ERR = "商品情報の取得処理が失敗しました。「{0}」";
        public const string MSG_DEV_ID_ERR = "デベロッパーIDが無効です。楽天ウェブサービスの設定を確認してください。";
        public const string MSG_DISABLE_SERVICE = "楽天ウェブサービスの設定が無効のため、最小「1分間隔」で監視します。";
        public const string MAIL_HANBAI_SUB = "販売中「{0}」【楽天Watcher】";
        public const string MAIL_HANBAI_BODY = "{0}\n【楽天Watcher】\n■商品名「{1}」\n■ショップ名「{2}」\n";
        public const string MAIL_HANBAI_ZAIKO = "■在庫状態「{0}」\n";
        public const string MAIL_HANBAI_TIME = "{0}\n";
        public const string MAIL_COMPLETE_SUB = "注文完了「{0}」【楽天Watcher】";
        public const string MAIL_COMPLETE_BODY = "注文完了【楽天Watcher】\n■商品名「{0}」\n■ショップ名「{1}」\n";

        /// <summary>
        /// Browser client owned by this item while a fetch, basket or order step runs. release
        /// stops it, unhooks it and returns it to the form, so it is null whenever nothing is in
        /// progress.
        /// </summary>
        private ItemGetClient m_Client=null;//商品ページ取得クライアント
        /// <summary>
        /// True from start until the current fetch or action finishes. checkEx does nothing while
        /// it is false.
        /// </summary>
        private bool m_Watching = false;//監視中フラグ
        /// <summary>
        /// Time of the last sale mail, or of an event that should hold mail back. sendHanbaiMail
        /// skips sending within 300 seconds of it.
        /// </summary>
        private DateTime m_LastSend = DateTime.MinValue;//最終メール送信日時
        /// <summary>
        /// Time a page was last opened for a basket, an order or a page view. Only when more than
        /// 15 minutes have passed since then is the affiliate form of the URL used.
        /// </summary>
        private DateTime m_LastAffiliate = DateTime.MinValue;//最終アフィリエイト日時
        /// <summary>
        /// Set 60 seconds ahead after a basket or order attempt. Until that time passes,
        /// WaitSeccond reports -1 so the item is not polled.
        /// </summary>
        private DateTime m_LastWaitTime = DateTime.MinValue;//次回終了アクセス可能時間（調整用）
        private FormMain m_Form = null;//メインフォーム

        /// <summary>
        /// Which job the attached client is doing. It decides how checkEx and OnDocumentComplete
        /// treat a finished load, and Service means the background lookup owns the item.
        /// </summary>
        private WatchStatus m_WatchStatus = WatchStatus.Watch;
        /// <summary>
        /// Position in the basket and checkout page sequence. It is only meaningful while
        /// m_WatchStatus is Basket or Order.
        /// </summary>
        private OrderStatus m_OrderStatus = OrderStatus.Begin;
        /// <summary>
        /// Set whenever displayed data or state changed. check returns it and clears it.
        /// </summary>
        private bool m_Refresh = false;
        /// <summary>
        /// One-shot flag raised when a sale begins. Reading OnAffiliate consumes it.
        /// </summary>
        private bool m_OnAffiliate = false;
        /// <summary>
        /// Suppresses repeated warnings in watch mode. After the first timeout or lookup failure it
        /// stays true until a successful fetch clears it, so a run of failures logs only once.
        /// </summary>
        private bool m_IsError = false;

        public WatchItem() :base(){
        }
        public WatchItem(RwItem item):base(item) {
        }
        ~WatchItem() {
            // Only clears the flag. The client is not released here, so free must be called for
            // that.
            m_Watching = false;
        }

        //監視中チェック
        public bool Watching {
            get {
                // Read without locking. checkEx reads it again under the lock before acting.
                return m_Watching;
            }
        }

        //待機時間
        public long WaitSeccond {
            get {
                // After a basket or order attempt, -1 is returned until m_LastWaitTime passes,
                // whatever the interval.
                if(m_LastWaitTime>DateTime.Now)return -1;
                // Both branches below overwrite this, so MaxValue is never used as the due time.
                DateTime sec=DateTime.MaxValue;
                // While the web service is flagged as failed, polling falls back to page loads,
                // and any interval under 60 seconds is raised to 60. The warning is logged once,
                // guarded by the account's IsErrorMsg flag.
                if(Form.App.Options.Account.WebServiceError && this.Interval<60) {
                    sec = LastAccess.AddSeconds(60);
                    if(!Form.App.Options.Account.IsErrorMsg) {
                        Form.App.Options.Account.IsErrorMsg = true;
                        RwLog log=new RwLog();
                        log.Type=LogTypes.Warning;
                        log.Message=MSG_DISABLE_SERVICE;
                        addLog(log);
                    }
                }else {
                    sec=LastAccess.AddSeconds(Interval);
                }
                // The result is seconds elapsed since the due time: negative means not yet due,
                // zero or more means due. For example, with LastAccess at 10:00:00, an Interval of
                // 30 and the time now 10:00:20, the due time is 10:00:30 and the result is -10.
                // The cast truncates toward zero, so -10.7 becomes -10.
                TimeSpan ts=DateTime.Now-sec;
                long n=(long)ts.TotalSeconds;
                return n;
            }
        }

        //メインフォーム
        public FormMain Form {
            get {
                return m_Form;
            }
            set {
                m_Form=value;
            }
        }
        
        //アフィリエイト開始チェック
        public bool OnAffiliate {
            get {
                // Reading this property has a side effect. It returns true once after a sale
                // begins and false afterwards until checkAction raises the flag again.
                if(m_OnAffiliate) {
                    m_OnAffiliate=false;
                    return true;
                }
                return false;
            }
        }

        //ブラウザ解放
        private void release() {
            // Locks the same monitor as start, stop and checkEx, so a client cannot be handed back
            // while one of them is using it. The lock is reentrant, so calls from inside those
            // methods do not block.
            lock(this) {
                if(m_Client!=null) {
                    try {
                        // Stopping the browser may throw if it is already gone. That is ignored so
                        // that the client is still unhooked and returned.
                        m_Client.IE.Stop();
                    }catch(Exception) {
                    }
                    // Unhooking WatchTarget before returning the client keeps later page events
                    // from reaching this item.
                    m_Client.WatchTarget=null;
                    Form.releaseClient(m_Client);
                    m_Client=null;
                }
            }
        }

        //商品情報の取得
        private static void ItemCodeSearch(Object obj) {
            // Runs on a thread-pool thread, queued by start when the web service is usable. It
            // does not take the item's lock.
            WatchItem item=(WatchItem)obj;
            WebServiceClient client=new WebServiceClient();
            client.DeveloperId=item.Form.App.Options.Account.DeveloperId;
            // The lookup needs a shop code. Without one, only the release check at the end runs.
            if (item.ShopCode!=null) {
                RwItem res=client.itemCodeSearch(item.ShopCode, item.ItemId);
                if(res!=null) {
                    // The sale status is captured before the fields change, so checkAction can
                    // tell whether the lookup moved the item onto or off sale.
                    string old=item.HanbaiStatus;
                    item.Basket=res.Basket;
                    // The lookup result carries no stock text, so any remaining-stock line from an
                    // earlier page fetch is cleared. This also keeps it out of the sale mail.
                    item.Rest="";
                    item.TimeSale=res.TimeSale;
                    item.LastAccess=DateTime.Now;
                    item.ItemName=res.ItemName;
                    // m_Watching is cleared before checkAction so that a basket or order step
                    // started there can set it again and keep the client. If nothing claims the
                    // client, the release at the end hands it back.
                    item.m_Watching=false;
                    item.m_WatchStatus=WatchStatus.Watch;
                    item.m_Refresh=true;
                    item.checkAction(old);
                }else {
                    item.m_Watching=false;
                    item.m_WatchStatus=WatchStatus.Watch;
                    item.LastAccess=DateTime.Now;
                    item.m_Refresh=true;
                }
                if(client.IsError) {
                    // A general lookup failure is logged only on the first of a run. m_IsError is
                    // cleared again by the first lookup that succeeds.
                    if(!item.m_IsError) {
                        RwLog log=new RwLog();
                        log.Type=LogTypes.Warning;
                        log.Message=String.Format(MSG_ITEM_CODE_ERR, client.ErrorMsg);
                        item.addLog(log);
                        item.m_IsError=true;
                    }
                    // A developer ID error is logged every time it happens. It switches the
                    // account into web-service-error mode, so from then on start loads pages in
                    // the browser, and WaitSeccond raises short intervals to 60 seconds.
                    if(client.DevIdErr) {
                        item.Form.App.Options.Account.WebServiceError=true;
                        RwLog log=new RwLog();
                        log.Type=LogTypes.Error;
                        log.Message=MSG_DEV_ID_ERR;
                        item.addLog(log);
                    }
                }else {
                    item.m_IsError=false;
                }
            }
            if(!item.m_Watching)item.release();
        }

        //監視開始
        public void start(ItemGetClient client) {
            lock(this) {
                // Any client still held from an earlier run is returned first, so one item never
                // holds two clients.
                release();
                m_Client=client;
                m_Client.WatchTarget=this;
                // Page mode: the client is pointed at the item URL and told to wait for it. The
                // result is handled later by OnDocumentComplete or check.
                if(Form.App.Options.Account.WebServiceError) {
                    m_Client.WaitUrl=URL;
                    try {
                        m_Client.Go(URL);
                    }catch(Exception) {
                        // If navigation throws, the client is returned at once and the item is
                        // left not watching, so it is simply tried again on a later cycle.
                        release();
                        m_Watching=false;
                        return;
                    }
                    m_Client.WaitStart();
                    m_WatchStatus=WatchStatus.Watch;
                    m_Watching=true;
                }else {
                    // In service mode the lookup runs in the background. The Service status has no
                    // case in checkEx, so page events are ignored while it runs. Both are set
                    // before the lookup is queued, so a lookup that ends first is not undone.
                    m_WatchStatus=WatchStatus.Service;
                    m_Watching=true;
                    WaitCallback code=new WaitCallback(ItemCodeSearch);
                    System.Threading.ThreadPool.QueueUserWorkItem(code, this);
                }
            }
        }

        //重表示チェック
        public bool check() {
            // Meant for periodic calls. It advances a client that finished or timed out without a
            // matching page event, then reports and clears the refresh flag. Example: if the page
            // load times out, checkEx runs checkWatch, which sets m_Refresh, so this returns true
            // once and false on the next call.
            if(Watching)checkEx();
            bool f=m_Refresh;
            m_Refresh=false;
            return f;
        }

        //デリゲート確認処理
        private delegate void CheckDeligate(WatchItem item);
        //商品情報変更チェック
        private void checkAction(string oldHanbai) {
            if(oldHanbai.Equals(HanbaiStatus)) {
                if(HanbaiStatus.Equals(WatchItem.HANBAI_OK)&&Action.Equals(Actions.Order)) {
                    startOrder();
                }
            }else {
                //販売状況が変更
                //認識処理
                RwLog log=new RwLog();
                log.Type=LogTypes.Information;
                log.Message=String.Format(MSG_STATUS_CHANGE, HanbaiStatus, ItemName, ShopName);
                addLog(log);
                if(HanbaiStatus.Equals(WatchItem.HANBAI_OK)) {
                    //販売開始
                    m_OnAffiliate=true;
                    //音を鳴らす
                    playAlert();
                    //メールを送信する
                    if(SendMail) sendHanbaiMail();
                    //ブラウザアクション
                    switch(Action) {
                        case Actions.Popup://商品Pageを開く
                            showItemPage();
                            break;
                        case Actions.Basket://買い物かごに入れる
                            startBasket();
                            break;
                        case Actions.Order://自動注文開始
                            startOrder();
                            break;
                    }
                }
            }
        }
        //商品情報取得チェック
        private void checkWatch() {
            // Handles a finished or timed-out page fetch in watch mode. A timeout only records the
            // access time and logs once, and it keeps the client and m_Watching as they are.
            if(m_Client.isTimeout) {
                //タイムアウト
                LastAccess=DateTime.Now;
                m_Refresh=true;
                addTimeoutMsg();
            }else {
                //通常
                m_IsError=false;
                //前回販売状況
                string oldHanbai=HanbaiStatus;
                //商品情報変更
                updateItemInfo();
                // m_Watching is cleared before checkAction, as in ItemCodeSearch, so that
                // startBasket or startOrder can reclaim the client. Otherwise it is released just
                // below.
                m_Watching=false;
                checkAction(oldHanbai);
            }
            if(!m_Watching)release();
        }
        //買い物かご通常完了確認
        private void checkBasket() {
            // Called only for a wait that ended. While no timeout is reported, the basket flow
            // continues through page events instead.
            if(m_Client.isTimeout) {
                //タイムアウト
                m_Client.check();
                if(m_Client.isTimeout) {
                    addTimeoutMsg();
                    release();
                    m_Watching=false;
                    m_WatchStatus=WatchStatus.Watch;
                }
            }
        }
        //自動注文タイムアウト完了確認
        private void checkOrder() {
            // Any order run still active when checkEx finds the client idle or timed out is ended
            // here. A timeout is logged only if it persists after m_Client.check(). Normal
            // progress happens in OnDocumentComplete, where each step calls WaitStart again.
            if(m_Client.isTimeout) {
                m_Client.check();
                if(m_Client.isTimeout) {
                    addTimeoutMsg();
                }
            }
            release();
            m_Watching=false;
            m_WatchStatus=WatchStatus.Watch;
        }
        //巡回処理
        private void checkEx() {
            // The dispatch runs only when the client is no longer waiting or has timed out, so a
            // poll during a load in progress does nothing. Service mode has no case here because
            // ItemCodeSearch finishes that work itself.
            lock(this) {
                if(Watching && m_Client!=null) {
                    if(!m_Client.isWait || m_Client.isTimeout) {
                        switch(m_WatchStatus) {
                            case WatchStatus.Watch:
                                checkWatch();
                                break;
                            case WatchStatus.Basket:
                                checkBasket();
                                break;
                            case WatchStatus.Order:
                                checkOrder();
                                break;
                        }
                    }
                }
            }
        }
        //アラートをならす
        private void playAlert() {
            // An empty sound setting plays the system exclamation. A file that cannot be loaded or
            // played falls back to the same sound.
            if(Form.App.Options.General.AlartFile.Equals("")) {
                System.Media.SystemSounds.Exclamation.Play();
            }else {
                try {
                    System.Media.SoundPlayer sound=new System.Media.SoundPlayer(Form.App.Options.General.AlartFile);
                    sound.Play();
                }catch(Exception) {
                    System.Media.SystemSounds.Exclamation.Play();
                }
            }
        }
        //商品ページを開く
        private void showItemPage() {
            string url=URL;
            //アフィリエイト開始から15分以上の場合、アフィリエイトリンクに変更
            if(m_LastAffiliate.AddSeconds(60*15)<DateTime.Now) {
                url=Form.App.getAffiliateUrl(URL);
            }
            m_LastAffiliate=DateTime.Now;
            // Opens the page in the system's default handler for URLs. No client is kept, so
            // checkWatch releases m_Client afterwards.
            System.Diagnostics.Process.Start(url);
        }

        //自動注文開始
        public void startOrder(ItemGetClient client) {
            // Public entry point for an order started from outside. The given client replaces any
            // held client, and the flow then continues like an automatic order, with a refresh
            // requested so the new state is shown.
            lock(this) {
                release();
                m_Client=client;
                m_Client.WatchTarget=this;
                m_Watching=true;
                startOrder();
                m_Refresh=true;
            }
        }
        //自動注文開始
        private void startOrder() {
            // Every order starts from Begin, so the next finished load runs onBasket1, which reads
            // stock and puts the item in the basket.
            m_WatchStatus=WatchStatus.Order;
            m_OrderStatus=OrderStatus.Begin;
            string url=URL;
            //アフィリエイト開始から15分以上の場合、アフィリエイトリンクに変更
            if(m_LastAffiliate.AddSeconds(60*15)<DateTime.Now) {
                url=Form.App.getAffiliateUrl(URL);
            }
            m_LastAffiliate=DateTime.Now;
            // The browser is made visible so the checkout pages can be followed on screen.
            m_Client.IE.Visible=true;
            m_Watching=true;
            // WaitUrl is the plain item URL even when navigation uses the affiliate form of the
            // URL.
            m_Client.WaitUrl=URL;
            m_Client.Go(url);
            m_Client.WaitStart();
            RwLog log=new RwLog();
            log.Type=LogTypes.Information;
            log.Message=String.Format(MSG_ORDER_BEGIN, ItemName, ShopName);
            addLog(log);
        }

        //買い物かごに商品を入れる
        private void startBasket() {
            // Same start as an order except for the Basket status. At Begin, onBasket1 puts the
            // item in the basket and then hands the browser over to the user.
            m_WatchStatus=WatchStatus.Basket;
            m_OrderStatus=OrderStatus.Begin;
            string url=URL;
            //アフィリエイト開始から15分以上の場合、アフィリエイトリンクに変更
            if(m_LastAffiliate.AddSeconds(60*15)<DateTime.Now) {
                url=Form.App.getAffiliateUrl(url);
            }
            m_LastAffiliate=DateTime.Now;
            m_Watching=true;
            m_Client.WaitUrl=URL;
            m_Client.Go(url);
            m_Client.WaitStart();
        }

        //ログに表示
        private void addLog(RwLog log) {
            // Each entry goes both to the application's log list and to the form's display.
            Form.App.Logs.Add(log);
            Form.addLog(log);
        }

        //注文完了メールを送信する
        private static void sendCompleteMailEx(Object obj) {
            // Runs on a thread-pool thread, queued by sendCompleteMail. Any failure, including
            // failed POP authentication, is logged as one error and nothing is retried.
            WatchItem item=(WatchItem)obj;
            RwMail mail=item.Form.App.Options.Mail;
            // With POP-before-SMTP enabled, a POP login must succeed before the SMTP send is
            // attempted.
            if(mail.Setting.SMTP.PopBeforeSmtp) {
                PopClient pop=new PopClient(mail.Setting.POP.Name, mail.Setting.POP.Port);
                PopResult r=pop.test(mail.Setting.POP.User, mail.Setting.POP.Pass);
                if(r!=PopResult.Success) {
                    RwLog e=new RwLog();
                    e.Type=LogTypes.Error;
                    e.Message="注文完了メール送信に失敗しました。";
                    item.addLog(e);
                    return;
                }
            }
            try {
                SmtpUtil smtp=new SmtpUtil(mail.Setting.SMTP.Name, mail.Setting.SMTP.Port);
                smtp.From=new System.Net.Mail.MailAddress(mail.Setting.FromAddress, mail.Setting.FromName);
                smtp.Subject=String.Format(MAIL_COMPLETE_SUB, item.ItemName);
                smtp.Body=String.Format(MAIL_COMPLETE_BODY, item.ItemName, item.ShopName);
                // The body ends with the last access time in year/month/day and 24-hour time
                // format.
                smtp.Body+=String.Format(item.LastAccess.ToString("yyyy/MM/dd H:mm:ss"));
                // Each configured address is placed as To, Cc or Bcc according to its type.
                // Addresses of any other type are skipped.
                for(int i=0;i<mail.Address.Length;i++) {
                    RwMailAddress addr=mail.Address[i];
                    MailTypes atype=addr.Type;
                    System.Net.Mail.MailAddress a=new System.Net.Mail.MailAddress(addr.Address, addr.Name);
                    switch(atype) {
                        case MailTypes.To:
                            smtp.To.Add(a);
                            break;
                        case MailTypes.Cc:
                            smtp.CC.Add(a);
                            break;
                        case MailTypes.Bcc:
                            smtp.Bcc.Add(a);
                            break;
                    }
                }
                smtp.Send();
            }catch(Exception) {
                RwLog e=new RwLog();
                e.Type=LogTypes.Error;
                e.Message="注文完了メール送信に失敗しました。";
                item.addLog(e);
            }
        }

        //販売通知メール送信
        private static void sendHanbaiMailEx(Object obj) {
            // Same sending path as sendCompleteMailEx, but with the sale subject and body. The
            // body carries the affiliate link to the item page.
            WatchItem item=(WatchItem)obj;
            RwMail mail=item.Form.App.Options.Mail;
            if(mail.Setting.SMTP.PopBeforeSmtp) {
                PopClient pop=new PopClient(mail.Setting.POP.Name, mail.Setting.POP.Port);
                PopResult r=pop.test(mail.Setting.POP.User, mail.Setting.POP.Pass);
                if(r!=PopResult.Success) {
                    RwLog e=new RwLog();
                    e.Type=LogTypes.Error;
                    e.Message="販売中メール送信に失敗しました。";
                    item.addLog(e);
                    return;
                }
            }
            try {
                SmtpUtil smtp=new SmtpUtil(mail.Setting.SMTP.Name, mail.Setting.SMTP.Port);
                smtp.From=new System.Net.Mail.MailAddress(mail.Setting.FromAddress, mail.Setting.FromName);
                smtp.Subject=String.Format(MAIL_HANBAI_SUB, item.ItemName);
                smtp.Body=String.Format(MAIL_HANBAI_BODY, item.Form.App.getAffiliateUrl(item.URL), item.ItemName, item.ShopName);
                // The stock line is added only when Rest holds text. Rest is empty after a web
                // service lookup, since ItemCodeSearch clears it.
                if(!item.Rest.Equals("")) {
                    smtp.Body+=String.Format(MAIL_HANBAI_ZAIKO, item.Rest);
                }
                smtp.Body+=String.Format(item.LastAccess.ToString("yyyy/MM/dd H:mm:ss"));
                for(int i=0;i<mail.Address.Length;i++) {
                    RwMailAddress addr=mail.Address[i];
                    MailTypes atype=addr.Type;
                    System.Net.Mail.MailAddress a=new System.Net.Mail.MailAddress(addr.Address, addr.Name);
                    switch(atype) {
                        case MailTypes.To:
                            smtp.To.Add(a);
                            break;
                        case MailTypes.Cc:
                            smtp.CC.Add(a);
                            break;
                        case MailTypes.Bcc:
                            smtp.Bcc.Add(a);
                            break;
                    }
                }
                smtp.Send();
            }catch(Exception) {
                RwLog e=new RwLog();
                e.Type=LogTypes.Error;
                e.Message="販売中メール送信に失敗しました。";
                item.addLog(e);
            }
        }

        //販売通知メール送信
        private void sendHanbaiMail() {
            // Throttle: nothing is sent within 300 seconds of m_LastSend. Example: after a mail at
            // 10:00:00, a sale change at 10:03 sends nothing, and one at 10:05:01 sends. OnError
            // and onBasket1 also move m_LastSend forward to hold mail back.
            if((DateTime.Now-m_LastSend).TotalSeconds<60*5) return;
            m_LastSend=DateTime.Now;
            WaitCallback cb=new WaitCallback(sendHanbaiMailEx);
            System.Threading.ThreadPool.QueueUserWorkItem(cb, this);
        }

        //注文完了メール送信
        private void sendCompleteMail() {
            // The completion mail is not throttled: each completed order queues one.
            WaitCallback cb=new WaitCallback(sendCompleteMailEx);
            System.Threading.ThreadPool.QueueUserWorkItem(cb, this);
        }

        //解放
        public void free() {
            // stop and release run before the form reference is dropped, because both can reach
            // Form. Nothing that uses Form may be called on this item afterwards.
            stop();
            release();
            m_Form=null;
        }

        //監視停止
        public void stop() {
            lock(this) {
                // Only an item that is watching changes state. Calling stop on an idle item leaves
                // its state and the refresh flag as they are.
                if(m_Watching) {
                    m_Watching=false;
                    m_WatchStatus=WatchStatus.Watch;
                    m_OrderStatus=OrderStatus.Begin;
                    m_Refresh=true;
                    release();
                }
            }
        }

        //現在の処理状態
        public string getRunStatus(bool isEnable) {
            // Returns one of four labels: a checking label while watching in Watch or Service
            // mode, a running label during a basket or order run, and, when not watching, a
            // waiting or a stopped label depending on isEnable.
            if(Watching) {
                if(m_WatchStatus==WatchStatus.Watch || m_WatchStatus==WatchStatus.Service) {
                    return "確認中";
                }else {
                    return "実行中";
                }
            }else {
                if(isEnable) {
                    return "待機中";
                }else {
                    return "停止中";
                }
            }
        }

        /***** WebBrowser関連 *****/

        //ドキュメント読み込み完了
        public void OnDocumentComplete(Object sender, ref Object s) {
            // Browser load event, with s carrying the loaded URL. In watch mode, only the item URL
            // itself triggers checkEx. During basket and order runs, the Begin stage goes to
            // onBasket1, and each later order stage reacts only to checkout-path URLs, choosing
            // its step by page title.
            lock(this) {
                switch(m_WatchStatus) {
                    case WatchStatus.Watch:
                        if(URL.Equals(s.ToString()))checkEx();
                        break;
                    case WatchStatus.Basket:
                        switch(m_OrderStatus) {
                            case OrderStatus.Begin:
                                onBasket1(sender, ref s);
                                break;
                        }
                        break;
                    case WatchStatus.Order:
                        switch(m_OrderStatus) {
                            case OrderStatus.Begin:
                                onBasket1(sender, ref s);
                                break;
                            case OrderStatus.ItemPage:
                                if(isOrderStep(s))OnStepSelect(sender, ref s);
                                break;
                            case OrderStatus.Basket:
                                if(isOrderStep(s))OnStepSelect(sender, ref s);
                                break;
                            case OrderStatus.Step1:
                                if(isOrderStep(s))OnStepSelect(sender, ref s);
                                break;
                            case OrderStatus.Step2:
                                if(isOrderStep(s))OnStepSelect(sender, ref s);
                                break;
                            case OrderStatus.Step3:
                                if(isOrderStep(s))OnStepSelect(sender, ref s);
                                break;
                            case OrderStatus.Step3point:
                                if(isOrderStep(s))OnStepSelect(sender, ref s);
                                break;
                            case OrderStatus.Step4:
                                if(isOrderStep(s))OnStepSelect(sender, ref s);
                                break;
                        }
                        break;
                }
            }
        }
        //タイトルチェック
        private void OnStepSelect(Object sender, ref Object s) {
            // Chooses the next order step from the document title, combined with the stage that
            // should come before it. A checkout title reached from the wrong stage ends the order
            // through OnError. A basket-page title reached from the wrong stage, and any
            // unrecognised title, are ignored, so the order waits for the next load.
            SHDocVw.IWebBrowserApp web=(SHDocVw.IWebBrowserApp)sender;
            Object doc=web.Document;
            string title=(string)ZenvaRa.THTML.getProperty(doc, "title");
            if("買い物かご".Equals(title)) {
                if(m_OrderStatus==OrderStatus.ItemPage) {
                    OnBasketNext(web);
                }
            }else if("注文者情報入力".Equals(title)) {
                if(m_OrderStatus==OrderStatus.Basket) {
                    OnOrderStep1(web);
                }else {
                    OnError();
                }
            }else if("送付先情報入力".Equals(title)) {
                if(m_OrderStatus==OrderStatus.Step1) {
                    OnOrderStep2(web);
                }else {
                    OnError();
                }
            }else if("支払い／配送方法選択他".Equals(title)) {
                // The payment page may follow either the login step or the shipping-address step,
                // because the address page may not appear.
                if(m_OrderStatus==OrderStatus.Step1 || m_OrderStatus==OrderStatus.Step2) {
                    OnOrderStep3(web);
                }else {
                    OnError();
                }
            }else if("ポイント利用方法の選択".Equals(title)) {
                if(m_OrderStatus==OrderStatus.Step3) {
                    OnOrderStep3Point(web);
                }else {
                    OnError();
                }
            }else if("入力情報の確認".Equals(title)) {
                // The confirmation page may follow the payment step directly, or come after the
                // point selection page.
                if(m_OrderStatus==OrderStatus.Step3 || m_OrderStatus==OrderStatus.Step3point) {
                    OnOrderStep4(web);
                }else {
                    OnError();
                }
            }else if("注文受付".Equals(title)) {
                if(m_OrderStatus==OrderStatus.Step4) {
                    OnOrderStep5(web);
                }else {
                    OnError();
                }
            }else if("エラー".Equals(title)) {
                // The error page and the site's top page both mean the checkout flow broke off.
                OnError();
            }else if(" 楽天市場／Shopping is Entertainment! ".Equals(title)) {
                OnError();
            }
        }
        //失敗
        private void OnError() {
            // Has effect only during an order run. Basket runs and watch mode are left as they
            // are. Moving m_LastSend forward holds back sale mail for the next 5 minutes.
            if(m_WatchStatus==WatchStatus.Order) {
                m_Watching=false;
                m_WatchStatus=WatchStatus.Watch;
                m_OrderStatus=OrderStatus.Begin;
                RwLog log=new RwLog();
                log.Type=LogTypes.Warning;
                log.Message=String.Format(MSG_ORDER_ERR, ItemName, ShopName);
                addLog(log);
                m_LastSend=DateTime.Now;
                release();
                m_Refresh=true;
            }
        }
        //買い物かごへ　Step1
        private void OnBasketNext(SHDocVw.IWebBrowserApp web) {
            Object doc=web.Document;
            // The first element named submit on the basket page is clicked to go on to checkout.
            Object items=ZenvaRa.THTML.getElementsByName(doc, "submit");
            if(ZenvaRa.THTML.length(items)>0) {
                Object item=ZenvaRa.THTML.getItem(items, 0);
                ZenvaRa.THTML.callFunction(item, "click");
                m_OrderStatus=OrderStatus.Basket;
                m_Client.WaitStart();
            }
        }
        //ログイン　Step1
        private void OnOrderStep1(SHDocVw.IWebBrowserApp web) {
            Object doc=web.Document;
            //ユーザ名
            Object us=ZenvaRa.THTML.getElementsByName(doc, "u");
            //パスワード
            Object ps=ZenvaRa.THTML.getElementsByName(doc, "p");
            if(ZenvaRa.THTML.length(us)>0 && ZenvaRa.THTML.length(ps)>0) {
                Object u=ZenvaRa.THTML.getItem(us, 0);
                Object p=ZenvaRa.THTML.getItem(ps, 0);
                ZenvaRa.THTML.setProperty(u, "value", Form.App.Options.Account.UserId);
                ZenvaRa.THTML.setProperty(p, "value", Form.App.Options.Account.Pass);
            }else {
                OnError();
                return;
            }
            Object submit=ZenvaRa.THTML.getElementsByName(doc, "submit");
            // The button is found by its trimmed value matching the next-step label. If no button
            // matches, the order ends through OnError.
            for(int i=0;i<ZenvaRa.THTML.length(submit);i++) {
                Object item=ZenvaRa.THTML.getItem(submit, i);
                string v=(string)ZenvaRa.THTML.getProperty(item, "value");
                if(v!=null)v=v.Trim();
                if("次へ".Equals(v)) {
                    ZenvaRa.THTML.callFunction(item, "click");
                    m_OrderStatus=OrderStatus.Step1;
                    m_Client.WaitStart();
                    return;
                }
            }
            OnError();
        }
        //支払方法選択　Step2
        private void OnOrderStep2(SHDocVw.IWebBrowserApp web) {
            Object doc=web.Document;
            Object submit=ZenvaRa.THTML.getElementsByName(doc, "submit");
            for(int i=0;i<ZenvaRa.THTML.length(submit);i++) {
                Object item=ZenvaRa.THTML.getItem(submit, i);
                string v=(string)ZenvaRa.THTML.getProperty(item, "value");
                if(v!=null)v=v.Trim();
                if("次へ".Equals(v)) {
                    ZenvaRa.THTML.callFunction(item, "click");
                    m_OrderStatus=OrderStatus.Step2;
                    m_Client.WaitStart();
                    return;
                }
            }
            OnError();
        }
        //支払条件情報入力　Step3
        private void OnOrderStep3(SHDocVw.IWebBrowserApp web) {
            Object doc=web.Document;
            // If point use is enabled, every use_point radio whose value is "true" is checked.
            if(Form.App.Options.Account.UsePoint) {
                Object points=ZenvaRa.THTML.getElementsByName(doc, "use_point");
                for(int i=0;i<ZenvaRa.THTML.length(points);i++) {
                    Object point=ZenvaRa.THTML.getItem(points, i);
                    if("true".Equals(ZenvaRa.THTML.getProperty(point, "value"))) {
                        ZenvaRa.THTML.setProperty(point, "checked", true);
                    }
                }
            }
            // Payment choice falls through in order: Payment1, Payment2, Payment3, matched by
            // their numeric enum value against each radio's value, then the first radio. Example:
            // if Payment1 is not offered and Payment2 is, the Payment2 radio is checked.
            Object payments=ZenvaRa.THTML.getElementsByName(doc, "payment");
            bool f=false;
            for(int i=0;i<ZenvaRa.THTML.length(payments);i++) {
                Object payment=ZenvaRa.THTML.getItem(payments, i);
                string v=(string)ZenvaRa.THTML.getProperty(payment, "value");
                string v2=((int)Form.App.Options.Account.Payment1).ToString();
                if(v2.Equals(v)) {
                    ZenvaRa.THTML.setProperty(payment, "checked", true);
                    f=true;
                    break;
                }
            }
            if(!f) {
                for(int i=0;i<ZenvaRa.THTML.length(payments);i++) {
                    Object payment=ZenvaRa.THTML.getItem(payments, i);
                    string v=(string)ZenvaRa.THTML.getProperty(payment, "value");
                    string v2=((int)Form.App.Options.Account.Payment2).ToString();
                    if(v2.Equals(v)) {
                        ZenvaRa.THTML.setProperty(payment, "checked", true);
                        f=true;
                        break;
                    }
                }
            }
            if(!f) {
                for(int i=0;i<ZenvaRa.THTML.length(payments);i++) {
                    Object payment=ZenvaRa.THTML.getItem(payments, i);
                    string v=(string)ZenvaRa.THTML.getProperty(payment, "value");
                    string v2=((int)Form.App.Options.Account.Payment3).ToString();
                    if(v2.Equals(v)) {
                        ZenvaRa.THTML.setProperty(payment, "checked", true);
                        f=true;
                        break;
                    }
                }
            }
            if(!f) {
                if(ZenvaRa.THTML.length(payments)>0) {
                    Object payment=ZenvaRa.THTML.getItem(payments, 0);
                    ZenvaRa.THTML.setProperty(payment, "checked", true);
                    f=true;
                }else {
                    // With no payment radios, the method returns without clicking, so
                    // m_OrderStatus stays at its earlier stage.
                    return;
                }
            }
            // The first delivery option is always chosen. With none, the method returns with the
            // stage unchanged, as for payments.
            Object delivertys=ZenvaRa.THTML.getElementsByName(doc, "delivery");
            if(ZenvaRa.THTML.length(delivertys)>0) {
                Object delivery=ZenvaRa.THTML.getItem(delivertys, 0);
                ZenvaRa.THTML.setProperty(delivery, "checked", true);
            }else {
                return;
            }
            // Note fields are numbered note_0, note_1 and so on, and each group is cleared until a
            // number has no elements. Example: if note_0 and note_1 exist and note_2 does not, two
            // groups are cleared.
            int index=0;
            Object notes=ZenvaRa.THTML.getElementsByName(doc, "note_"+index);
            while(ZenvaRa.THTML.length(notes)>0) {
                for(int i=0;i<ZenvaRa.THTML.length(notes);i++) {
                    Object note=ZenvaRa.THTML.getItem(notes, i);
                    ZenvaRa.THTML.setProperty(note, "value", "");
                }
                ++index;
                notes=ZenvaRa.THTML.getElementsByName(doc, "note_"+index);
            }
            // The page is submitted through the element named B004. Without it, the order ends
            // through OnError.
            Object submit=ZenvaRa.THTML.getElementsByName(doc, "B004");
            if(ZenvaRa.THTML.length(submit)>0) {
                Object item=ZenvaRa.THTML.getItem(submit, 0);
                ZenvaRa.THTML.callFunction(item, "click");
                m_OrderStatus=OrderStatus.Step3;
                m_Client.WaitStart();
                return;
            }
            OnError();
        }
        //楽天ポイント利用方法選択　Step3point
        private void OnOrderStep3Point(SHDocVw.IWebBrowserApp web) {
            Object doc=web.Document;
            // The use_way radio with value "all" is chosen if present. Otherwise the page default
            // is kept.
            Object uses=ZenvaRa.THTML.getElementsByName(doc, "use_way");
            for(int i=0;i<ZenvaRa.THTML.length(uses);i++) {
                Object use=ZenvaRa.THTML.getItem(uses, i);
                Object v=ZenvaRa.THTML.getProperty(use, "value");
                if("all".Equals(v)) {
                    ZenvaRa.THTML.setProperty(use, "checked", true);
                    break;
                }
            }
            Object items=ZenvaRa.THTML.getElementsByName(doc, "submit");
            if(ZenvaRa.THTML.length(items)>0) {
                Object item=ZenvaRa.THTML.getItem(items, 0);
                ZenvaRa.THTML.callFunction(item, "click");
                m_OrderStatus=OrderStatus.Step3point;
                m_Client.WaitStart();
                return;
            }
            OnError();
        }
        //注文内容の確認　Step4
        private void OnOrderStep4(SHDocVw.IWebBrowserApp web) {
            Object doc=web.Document;
            // Every checkbox input is scanned, and those whose names contain one of the three
            // markers are unchecked before the order is confirmed.
            Object inputs=ZenvaRa.THTML.getElementsByTagName(doc, "input");
            for(int i=0;i<ZenvaRa.THTML.length(inputs);i++) {
                Object input=ZenvaRa.THTML.getItem(inputs, i);
                Object v=ZenvaRa.THTML.getProperty(input, "type");
                if("checkbox".Equals(v)) {
                    string n=(string)ZenvaRa.THTML.getProperty(input, "name");
                    if(n!=null) {
                        if(n.IndexOf("rmail_check")>=0 || n.IndexOf("shop_rating_check")>=0 || n.IndexOf("newscheck_")>=0) {//楽天市場、ショップからのメールマガジンを受け取る
                            ZenvaRa.THTML.setProperty(input, "checked", false);
                        }
                    }
                }
            }
            // The order is confirmed with B001; the order-accepted page then completes it.
            Object items=ZenvaRa.THTML.getElementsByName(doc, "B001");
            if(ZenvaRa.THTML.length(items)>0) {
                Object item=ZenvaRa.THTML.getItem(items, 0);
                ZenvaRa.THTML.callFunction(item, "click");
                m_OrderStatus=OrderStatus.Step4;
                m_Client.WaitStart();
                return;
            }
            OnError();

        }
        //注文完了　Step5
        private void OnOrderStep5(SHDocVw.IWebBrowserApp web) {
            // Completion is logged and the completion mail is queued before the browser is handed
            // over.
            RwLog log=new RwLog();
            log.Type=LogTypes.Information;
            log.Message=String.Format(MSG_ORDER_COMPLETE, ItemName, ShopName);
            addLog(log);
            if(SendMail)sendCompleteMail();
            //IE設定初期化
            m_Client.WatchTarget=null;
            m_Client.WaitUrl=null;
            m_Client.IE.Visible=true;
            m_Client.IE.Silent=false;
            m_Client.releaseIE();
            //ブラウザ初期化
            m_Client=new ItemGetClient();
            m_OrderStatus=OrderStatus.Begin;
            m_WatchStatus=WatchStatus.Watch;
            m_Watching=false;
            release();
            // After a completed order, the item stops being watched. If its parent group has
            // AutoStop set, the whole group stops too.
            Watched=false;
            //処理停止
            RwGroup g=Form.App.Document.Root.findGroup(ParentKey);
            if(g.AutoStop)g.Watched=false;
            m_Refresh=true;
        }
        //Step　URLチェック
        private bool isOrderStep(Object s) {
            // Only URLs containing the checkout basket path count as order-step pages. A null URL
            // never does.
            if(s==null)return false;
            if(s.ToString().IndexOf("order.step.rakuten.co.jp/rms/mall/basket/vc")>=0) {
                return true;
            }
            return false;
        }

        //タイムアウトメッセージ
        private void addTimeoutMsg() {
            // In watch mode, only the first timeout of a run is logged, until a successful fetch
            // clears m_IsError. Basket and order timeouts are always logged, and they clear the
            // flag.
            if(m_WatchStatus==WatchStatus.Watch) {
                if(m_IsError) return;
                m_IsError=true;
            }else {
                m_IsError=false;
            }
            // The operation label filled in as {2} of MSG_TIMEOUT depends on the current job. The
            // first label covers watch mode.
            string wtype="確認";
            if(m_WatchStatus==WatchStatus.Basket)wtype="買い物かごに入れる";
            if(m_WatchStatus==WatchStatus.Order)wtype="自動注文";
            RwLog log=new RwLog();
            log.Type=LogTypes.Warning;
            log.Message=String.Format(MSG_TIMEOUT, ItemName, ShopName, wtype);
            addLog(log);
        }

        //商品情報を更新
        private void updateItemInfo() {
            bool f=false;
            // Data is read only from a fetch that neither timed out nor failed. Each page entry
            // with the same ItemId is copied, so if several entries match, the last one wins.
            if(!m_Client.isTimeout && m_Client.isSuccess) {
                for(int i=0;i<m_Client.Page.Length;i++) {
                    RwItem item=m_Client.Page[i];
                    if(ItemId.Equals(item.ItemId)) {
                        f=true;
                        Basket=item.Basket;
                        Rest=item.Rest;
                        TimeSale=item.TimeSale;
                    }
                }
            }
            // The access time and refresh flag are updated even after a failed fetch. If no
            // matching entry was found, Basket is set to false while Rest and TimeSale keep their
            // earlier values.
            m_Refresh=true;
            LastAccess=DateTime.Now;
            if(!f)Basket=false;
        }

        //買い物かご　未ログインチェック
        private void onBasket1(Object sender, ref Object s) {
            // Acts once the client has stopped waiting or has timed out. A timeout is logged, but
            // the page data is still read, and it counts as not in stock because updateItemInfo
            // finds no data.
            if(!m_Client.isWait || m_Client.isTimeout) {
                if(m_Client.isTimeout) {
                    addTimeoutMsg();
                }
                string oldHanbai=HanbaiStatus;
                updateItemInfo();
                if(!oldHanbai.Equals(HanbaiStatus)) {
                    RwLog log=new RwLog();
                    log.Type=LogTypes.Information;
                    log.Message=String.Format(MSG_STATUS_CHANGE, HanbaiStatus, ItemName, ShopName);
                    addLog(log);
                }
                // An item that can be put in the basket goes to inBasket. Otherwise an order run
                // ends through OnError. A basket run only returns the client.
                if(Basket) {
                    inBasket();
                }else {
                    if(m_WatchStatus==WatchStatus.Order) {
                        OnError();
                    }else {
                        release();
                    }
                }
                // Whatever the outcome, polling pauses for 60 seconds (through WaitSeccond) and
                // sale mail for 5 minutes (through m_LastSend).
                m_LastWaitTime=DateTime.Now.AddSeconds(60);
                m_LastSend=DateTime.Now;//メールを送信済み
            }
        }
        //買い物かご投入
        private void inBasket() {
            SHDocVw.IWebBrowserApp web=m_Client.WebBrowser;
            Object doc=web.Document;
            Object body=ZenvaRa.THTML.getProperty(doc, "body");
            // Looks for a form that posts to the checkout basket path and holds both a submit
            // input and an item_id input equal to this item's ItemId. The units control is found
            // in the same pass.
            Object forms=THTML.getElementsByTagName(body, "form");
            for(int i=0;i<ZenvaRa.THTML.length(forms);i++) {
                Object form=ZenvaRa.THTML.getItem(forms, i);
                if(THTML.getProperty(form, "action")!=null && THTML.getProperty(form, "action").ToString().
                    IndexOf("order.step.rakuten.co.jp/rms/mall/basket/vc")>=0) {
                    Object inputs=ZenvaRa.THTML.getElementsByTagName(form, "input");
                    bool f1=false;
                    bool f2=false;
                    Object units=null;
                    for(int j=0;j<ZenvaRa.THTML.length(inputs);j++) {
                        Object input=ZenvaRa.THTML.getItem(inputs, j);
                        if("submit".Equals(ZenvaRa.THTML.getProperty(input, "type")))f2=true;
                        if("item_id".Equals(ZenvaRa.THTML.getProperty(input, "name")) && ItemId.Equals(ZenvaRa.THTML.getProperty(input, "value")))f1=true;
                        if("units".Equals(ZenvaRa.THTML.getProperty(input, "name")))units=input;
                    }
                    if(f1 && f2) {
                        //商品個数調整
                        if(units!=null) {
                            ZenvaRa.THTML.setProperty(units, "value", this.Units.ToString());
                        }else {
                            Object selects=ZenvaRa.THTML.getElementsByTagName(form, "select");
                            Object unitSelect=null;
                            for(int j=0;j<ZenvaRa.THTML.length(selects);j++) {
                                Object unit=ZenvaRa.THTML.getItem(selects, j);
                                if("units".Equals(ZenvaRa.THTML.getProperty(unit, "name")))unitSelect=unit;
                            }
                            if(unitSelect!=null) {
                                Object options=ZenvaRa.THTML.getElementsByTagName(unitSelect, "option");
                                for(int j=0;j<ZenvaRa.THTML.length(options);j++) {
                                    Object option=ZenvaRa.THTML.getItem(options, j);
                                    if(this.Units.ToString().Equals(ZenvaRa.THTML.getProperty(option, "value"))) {
                                        ZenvaRa.THTML.setProperty(unitSelect, "selectedIndex", j);
                                    }
                                }
                            }
                        }

                        // A basket run submits the form, then hands the visible browser to the
                        // user and ends the run. An order run submits the form and waits, so the
                        // basket page that loads next moves it to OnBasketNext.
                        if(m_WatchStatus==WatchStatus.Basket) {
                            ZenvaRa.THTML.callFunction(form, "submit", null);
                            m_Client.WaitUrl=null;
                            m_Client.IE.Visible=true;
                            m_Client.IE.Silent=false;
                            m_Client.WatchTarget=null;
                            m_Client.releaseIE();
                            m_Client=null;
                            //ログに表示
                            RwLog log=new RwLog();
                            log.Type=LogTypes.Information;
                            log.Message=String.Format(MSG_IN_BASKET, ItemName, ShopName);
                            addLog(log);
                            //ブラウザ初期化
                            m_Client=new ItemGetClient();
                            m_OrderStatus=OrderStatus.Begin;
                            m_WatchStatus=WatchStatus.Watch;
                            m_Watching=false;
                            release();
                        }else if(m_WatchStatus==WatchStatus.Order) {
                            ZenvaRa.THTML.callFunction(form, "submit", null);
                            m_OrderStatus=OrderStatus.ItemPage;
                            m_Client.WaitStart();
                        }
                        return;
                    }
                }
            }
            // No matching form was found. This ends an order run, but it has no effect during a
            // basket run, because OnError acts only in Order status.
            OnError();
        }
    }
}
