/*
 * Watches one product (this class extends Item) and reacts when it comes on sale. A check runs
 * either as a thread-pool call to the product web service or by loading the item URL in a
 * ShopWatcher browser borrowed from the owning MainForm. EvaluateStatus then compares the old and
 * new status and price, and may play an alert, queue a mail, open the page, or start a basket or
 * order run in the same browser. Those runs advance page by page through OnBrowserNavigated,
 * steered by the phase and slot fields, while TryConsumeUpdate polling catches loads that finished
 * or timed out. The entry points that start or step a browser run take lock(this), and ending a
 * run normally clears running and returns the browser through ReleaseWatcher.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using SHDocVw;

using MailClient;

namespace RakutenWatcher
{
    public class ItemMonitor : Item
    {
        
        /// <summary>
        /// ステータスメッセージデフォルト[{0}になりました。「{1}：{2}」]
        /// </summary>
        public const string StatusChangedMessage = "{0}になりました。「{1}：{2}」";

        /// <summary>
        /// 中止メッセージデフォルト[価格が{0}]
        /// </summary>
        public const string PriceFormat = "価格が{0}";

        /// <summary>
        /// タイムアウトのログ[{2}処理がタイムアウトしました。「{0}：{1}」]
        /// </summary>
        public const string TimeoutMessage = "{2}処理がタイムアウトしました。「{0}：{1}」";

        /// <summary>
        /// 注文開始のログ[注文処理を開始します。「{0}：{1}」]
        /// </summary>
        public const string OrderStartedMessage = "注文処理を開始します。「{0}：{1}」";

        /// <summary>
        /// 注文失敗のログ[注文処理が失敗しました。({2})「{0}：{1}」]
        /// </summary>
        public const string OrderFailedMessage = "注文処理が失敗しました。({2})「{0}：{1}」";

        /// <summary>
        /// かごに入れるの失敗のログ[買い物かごに入れるを中止しました。({2})「{0}：{1}」]
        /// </summary>
        public const string BasketCancelledMessage = "買い物かごに入れるを中止しました。({2})「{0}：{1}」";

        /// <summary>
        /// 注文終了のログ[注文処理が完了しました。「{0}：{1}」]
        /// </summary>
        public const string OrderCompletedMessage = "注文処理が完了しました。「{0}：{1}」";

        /// <summary>
        /// デバッグのログ[デバッグモードのため注文処理を停止します。]
        /// </summary>
        public const string DebugStopMessage = "デバッグモードのため注文処理を停止します。";

        /// <summary>
        /// かごに入れのログ[買い物かごに入れました。「{0}：{1}」]
        /// </summary>
        public const string BasketAddedMessage = "買い物かごに入れました。「{0}：{1}」";

        /// <summary>
        /// 商品詳細を見るの失敗のログ[商品情報の取得処理が失敗しました。「{0}」]
        /// </summary>
        public const string ItemInfoFailedMessage = "商品情報の取得処理が失敗しました。「{0}」";

        /// <summary>
        /// アイテム検索の失敗ログ[商品情報の検索処理が失敗しました。「{0}」]
        /// </summary>
        public const string ItemSearchFailedMessage = "商品情報の検索処理が失敗しました。「{0}」";

        /// <summary>
        /// デベロッパーIDが無効のログ[デベロッパーIDが無効です。楽天ウェブサービスの設定を確認してください。]
        /// </summary>
        public const string InvalidDeveloperIdMessage = "デベロッパーIDが無効です。楽天ウェブサービスの設定を確認してください。";

        /// <summary>
        /// 楽天ウェブサービスの設定が無効のログ[楽天ウェブサービスの設定が無効のため、最小「1分毎」で監視します。]
        /// </summary>
        public const string MinimumIntervalMessage = "楽天ウェブサービスの設定が無効のため、最小「1分毎」で監視します。";

        /// <summary>
        /// 販売中の通知メール件名[販売中「{0}」【楽天Watcher】]
        /// </summary>
        public const string OnSaleSubject = "販売中「{0}」【楽天Watcher】";

        /// <summary>
        /// 販売中の通知メール本文[{0}\n【楽天Watcher】\n■商品名「{1}」\n■ショップ名「{2}」\n]
        /// </summary>
        public const string OnSaleMailBodyFormat = "{0}\n【楽天Watcher】\n■商品名「{1}」\n■ショップ名「{2}」\n";

        /// <summary>
        /// 販売中の通知メール本文[■在庫状態「{0}」\n]
        /// </summary>
        public const string StockStatusLine = "■在庫状態「{0}」\n";

        /// <summary>
        /// 販売中の通知メール本文[{0}\n]
        /// </summary>
        public const string LinkLine = "{0}\n";

        /// <summary>
        /// 注文完了の通知メール件名[注文完了「{0}」【楽天Watcher】]
        /// </summary>
        public const string OrderMailSubject = "注文完了「{0}」【楽天Watcher】";

        /// <summary>
        /// 注文完了の通知メール本文[注文完了【楽天Watcher】\n■商品名「{0}」\n■ショップ名「{1}」\n]
        /// </summary>
        public const string OrderMailBodyFormat = "注文完了【楽天Watcher】\n■商品名「{0}」\n■ショップ名「{1}」\n";

        /// <summary>
        /// デフォルトのタイムアウト時間(秒)[5秒]
        /// </summary>
        public const int RetrySeconds = 5;

        /// <summary>
        /// Browser borrowed from the owner's worker pool. It is non-null from StartWatching,
        /// StartOrderWithSession or AttachBasketSession until ReleaseWatcher hands it back and
        /// clears it. Its PageHandler points back at this monitor while it is held.
        /// </summary>
        ShopWatcher shopWatcher;

        /// <summary>
        /// True from the start of a check, basket or order run until that run ends. ProcessPage and
        /// TryConsumeUpdate only act while it is set, and GetStatusText reports it.
        /// </summary>
        bool running;

        /// <summary>
        /// Time of the last on-sale mail, or of the last failed or unbuyable attempt.
        /// QueueOnSaleMail sends nothing while less than 300 seconds have passed since this time.
        /// Its MinValue start lets the first mail through.
        /// </summary>
        private DateTime lastNotify = DateTime.MinValue;
        
        /// <summary>
        /// While this time lies in the future, SecondsOverdue reports -1, which keeps the item from
        /// being scheduled.
        /// </summary>
        private DateTime holdUntil = DateTime.MinValue;

        /// <summary>
        /// The MainForm exposed as Watcher. It supplies Core options, logs, URL conversion and the
        /// browser pool. Stop sets it to null, after which any member that reaches through Watcher
        /// cannot be used.
        /// </summary>
        MainForm owner;

        /// <summary>
        /// The job the monitor is doing: Check (page read), WebService (thread-pool call), Basket
        /// or Order. ProcessPage and OnBrowserNavigated branch on it, and Abort only acts in Basket
        /// or Order.
        /// </summary>
        Phase phase = Phase.Check;

        /// <summary>
        /// Step inside a basket or order run, naming the page the next navigation is expected to
        /// be. Each run start, each run end and Abort reset it to Item.
        /// </summary>
        Slot slot = Slot.Item;
        
        /// <summary>
        /// Set whenever shown data may have changed. TryConsumeUpdate returns it and clears it, so
        /// the host sees each change once.
        /// </summary>
        bool updated;

        /// <summary>
        /// One-shot flag set when the item turns on sale within the price limit.
        /// ConsumeStatusChange reads and clears it.
        /// </summary>
        bool statusChanged;

        /// <summary>
        /// Suppresses repeated warnings. Check-phase timeouts and web-service failures are logged
        /// only while it is false, and a successful load or call clears it again.
        /// </summary>
        bool errorLogged;

        /// <summary>
        /// Busy-page retries left for the current basket or order run. HandleItemPage sets it just
        /// before the form is submitted, and OnBrowserNavigated counts it down.
        /// </summary>
        int retryCount;

        public ItemMonitor()
        {
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="item">商品情報</param>
        public ItemMonitor(Item item)
            : base(item)
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~ItemMonitor()
        {
            // Only the flag is cleared here; the held browser is not returned by the finalizer.
            running = false;
        }

        /// <summary>
        /// 監視処理中かどうか
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return running;
            }
        }

        /// <summary>
        /// 最終アクセスからの残時間
        /// </summary>
        public long SecondsOverdue
        {
            // Seconds past the next due time: negative means not yet due. With Interval 30 and
            // LastAccess at t=0, a call at t=45 returns 15; with the web service unusable the due
            // time is t=60, so the same call returns -15. The cast truncates toward zero, so 0.7
            // seconds early yields 0.
            get
            {
                if (holdUntil > DateTime.Now)
                {
                    return -1;
                }
                // Initial value is always overwritten by one of the two branches below.
                DateTime next = DateTime.MaxValue;
                bool isError = false;
                // Account-wide flag, shared by every item. CheckByWebService sets it when the
                // developer ID is rejected.
                if (Watcher.Core.Options.Account.WebServiceError)
                {
                    // 楽天ウェブサービスの設定が無効
                    isError = true;
                }
                // Operations that need a size or colour choice cannot be handled by the web
                // service unless AutoSelect is on. StartWatching uses the same test to pick the
                // browser path.
                if (OperationList.Count > 0 && !AutoSelect)
                {
                    // サイズカラー選択
                    isError = true;
                }
                // When the web service is unusable or a manual size/colour choice is required, an
                // Interval below 60 is raised to 60 seconds after LastAccess. Otherwise Interval
                // itself is used.
                if (isError && Interval < 60)
                {
                    next = LastAccess.AddSeconds(60);
                    // IsErrorMsg is also account-wide. The first item to reach this point logs the
                    // warning, and the others skip it while the flag stays set.
                    if (Watcher.Core.Options.Account.WebServiceError && !Watcher.Core.Options.Account.IsErrorMsg)
                    {
                        Watcher.Core.Options.Account.IsErrorMsg = true;
                        Log log = new Log();
                        log.Type = LogTypes.Warning;
                        log.Message = MinimumIntervalMessage;
                        WriteLog(log);
                    }
                }
                else
                {
                    next = this.LastAccess.AddSeconds(this.Interval);
                }
                // Positive when now is past the due time, negative before it. An item accessed at
                // t=0 with Interval 600 gives -600 right after the access.
                TimeSpan span = DateTime.Now - next;
                long time = (long)span.TotalSeconds;
                return time;
            }
        }

        public MainForm Watcher
        {
            get
            {
                return owner;
            }
            set
            {
                owner = value;
            }
        }

        /// <summary>
        /// Read-and-clear: the first read after a change returns true, and later reads return false
        /// until EvaluateStatus sets the flag again. It takes no lock.
        /// </summary>
        public bool ConsumeStatusChange
        {
            get
            {
                // Cleared before returning true, so two callers cannot both see the same change.
                if (statusChanged)
                {
                    statusChanged = false;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the held browser to the pool. Callers already inside lock(this) can call it,
        /// because the lock is re-entrant for the same thread. It does nothing when no browser is
        /// held.
        /// </summary>
        private void ReleaseWatcher()
        {
            lock (this)
            {
                if (shopWatcher != null)
                {
                    try
                    {
                        // Any exception from DoNothing is dropped, so the browser is still
                        // detached and returned even if this call fails.
                        shopWatcher.DoNothing();
                    }
                    catch (Exception)
                    {}
                    // Detached before being returned, so the pooled browser no longer refers to
                    // this monitor.
                    shopWatcher.PageHandler = null;

                    // Needs the owner, which is why Stop clears owner only after releasing.
                    Watcher.ReturnWorker(shopWatcher);
                    shopWatcher = null;
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread with the monitor as state and takes no lock. StartWatching
        /// only queues it when ShopCode is set, and the browser passed to StartWatching stays
        /// attached meanwhile. That lets EvaluateStatus start a basket or order run in it, and the
        /// browser is released at the end only if nothing restarted.
        /// </summary>
        private static void CheckByWebService(Object state)
        {
            ItemMonitor item = (ItemMonitor)state;
            RakutenClient client = new RakutenClient(item.Watcher);
            client.DeveloperId = item.Watcher.Core.Options.Account.DeveloperId;
            // With no shop code nothing is fetched, and the method goes straight to the release
            // check below.
            if (item.ShopCode != null)
            {
                Item rst = client.FindItemByCode(item.ShopCode, item.ItemId);
                if (rst != null)
                {
                    // Old status and price are captured before the item fields are overwritten, so
                    // EvaluateStatus can compare before and after.
                    string before = item.HanbaiStatus;
                    string beforeprice = item.Price;
                    item.Basket = rst.Basket;
                    // Rest is set to an empty string, not null, so an on-sale mail sent after this
                    // path still carries the stock line with an empty value.
                    item.Rest = "";
                    item.TimeSale = rst.TimeSale;
                    item.LastAccess = DateTime.Now;
                    item.ItemName = rst.ItemName;
                    item.URL = rst.URL;
                    item.ShopName = rst.ShopName;
                    item.ShopUrl = rst.ShopUrl;
                    item.Price = rst.Price;
                    // Cleared before EvaluateStatus so that StartBasket or StartOrder inside it
                    // can set running and the phase again. The check at the end then leaves the
                    // browser attached.
                    item.running = false;
                    item.phase = Phase.Check;
                    item.updated = true;

                    item.EvaluateStatus(before, beforeprice);
                }
                else
                {
                    // A failed lookup still stamps LastAccess, so SecondsOverdue does not report
                    // the item as due again at once.
                    item.running = false;
                    item.phase = Phase.Check;
                    item.LastAccess = DateTime.Now;
                    item.updated = true;
                }
                // Service errors are checked even when a result came back, and a null result alone
                // does not trigger the warning.
                if (client.HasServiceError)
                {
                    // The service error is logged only once per run of failures. errorLogged is
                    // reset on the next successful call, and AppConfig.GetInstance().LastTime is set to five
                    // seconds from now at the same point.
                    if (!item.errorLogged)
                    {
                        Log log = new Log();
                        log.Type = LogTypes.Warning;
                        log.Message = string.Format(ItemInfoFailedMessage, client.StatusMessage);
                        item.WriteLog(log);

                        item.errorLogged = true;
                        AppConfig.GetInstance().LastTime = DateTime.Now.AddSeconds(5);
                    }

                    // An invalid developer ID sets the account-wide WebServiceError flag, so from
                    // then on every item falls back to browser checks with the 60-second floor in
                    // SecondsOverdue.
                    if (client.DeveloperIdInvalid)
                    {
                        // デベロッパーIDが無効
                        item.Watcher.Core.Options.Account.WebServiceError = true;
                        Log log = new Log();
                        log.Type = LogTypes.Error;
                        log.Message = InvalidDeveloperIdMessage;
                        item.WriteLog(log);
                    }
                }
                else
                {
                    item.errorLogged = false;
                }
            }
            // True only when EvaluateStatus started no basket or order run; otherwise the run
            // keeps the browser.
            if (!item.running)
            {
                item.ReleaseWatcher();
            }
        }

        /// <summary>
        /// Starts a check with the given browser, dropping any browser already held. The browser
        /// path is used when the web service is unusable, a manual option choice is needed, or the
        /// shop code is unknown; otherwise the web service call is queued. In both cases running
        /// becomes true, and the result arrives later through OnBrowserNavigated, TryConsumeUpdate
        /// or CheckByWebService.
        /// </summary>
        public void StartWatching(ShopWatcher browser)
        {
            lock (this)
            {
                ReleaseWatcher();
                shopWatcher = browser;
                shopWatcher.PageHandler = this;
                bool isError = false;
                if (Watcher.Core.Options.Account.WebServiceError)
                {
                    isError = true;
                }
                if (OperationList.Count > 0 && !AutoSelect)
                {
                    isError = true;
                }
                // The web service lookup needs the shop code, so an item without one can only be
                // read from its page.
                if (ShopCode == null)
                {
                    isError = true;
                }
                if (isError)
                {
                    shopWatcher.SelectedItem = this;
                    // CurrentUrl keeps the unconverted URL while navigation uses the converted
                    // one. OnBrowserNavigated compares the navigated address with this.URL in the
                    // Check phase.
                    shopWatcher.CurrentUrl = this.URL;
                    String url = this.Watcher.Core.ConvertUrl(URL, false);
                    try
                    {
                        // If navigation throws, the browser is returned at once and running stays
                        // false, so the item is simply due again later.
                        shopWatcher.Navigate(url);
                    }
                    catch (Exception)
                    {
                        ReleaseWatcher();
                        running = false;
                        return;
                    }
                    // From here ProcessPage waits until the browser is no longer waiting or has
                    // timed out.
                    shopWatcher.StartWait();
                        
                    phase = Phase.Check;
                    running = true;
                }
                else
                {
                    // ProcessPage has no case for WebService, so polling while the background call
                    // runs touches nothing.
                    phase = Phase.WebService;
                    running = true;
                    WaitCallback callback = new WaitCallback(CheckByWebService);
                    ThreadPool.QueueUserWorkItem(callback, this);
                }
            }
        }

        /// <returns>更新かどうか</returns>
        public bool TryConsumeUpdate()
        {
            // Polling entry for the host. While running, it gives ProcessPage a chance to handle a
            // finished or timed-out load even if no navigation event arrived. It then returns and
            // clears the updated flag.
            if (IsRunning)
            {
                ProcessPage();
            }
            bool result = updated;
            updated = false;
            return result;
        }

        /// <param name="before">前回のステータス</param>
        private void EvaluateStatus(string before, string beforeprice)
        {
            // isafter and isbefore say whether the current and previous prices are within
            // PriceLimit. A price that fails to parse, or a null PriceLimit, counts as within.
            // With limit "1000", old price "1200" and new price "900", isbefore is false and
            // isafter true.
            bool isafter = true;
            bool isbefore = true;
            if (PriceLimit != null)
            {
                try
                {
                    if (int.Parse(Price) > int.Parse(PriceLimit))
                    {
                        isafter = false;
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                    if (int.Parse(beforeprice) > int.Parse(PriceLimit))
                    {
                        isbefore = false;
                    }
                }
                catch (Exception)
                {
                }
            }

            // A change means a different status text, or a price that crossed the limit in either
            // direction. In the example above the status is unchanged but the flags differ, so
            // this branch runs.
            if (!(before.Equals(HanbaiStatus) && isafter == isbefore))
            {
                // ステータスが変わっていたら
                Log log = new Log();
                log.Type = LogTypes.Information;
                log.Message = string.Format(StatusChangedMessage, HanbaiStatus, ItemName, ShopName);
                WriteLog(log);

                // Only a change into the on-sale status within the limit triggers the alert, mail
                // and action; other changes are just logged.
                if (this.HanbaiStatus.Equals("販売中"))
                {
                    if (isafter)
                    {
                        //チェック有/無の変更
                        statusChanged = true;
                        // Plays the alert on whatever thread ran the check, which is a pool thread
                        // for the web service path.
                        PlayAlert();

                        if (this.SendMail)
                        {
                            // Throttled to one mail per 300 seconds by QueueOnSaleMail.
                            QueueOnSaleMail();
                        }

                        switch (this.Action)
                        {
                            case Actions.None:
                                break;
                            case Actions.Popup:
                                OpenInBrowser();
                                break;
                            case Actions.Basket:
                                // Reuses the browser that ran the check, so the caller must still
                                // hold one here.
                                StartBasket();
                                break;
                            case Actions.Order:
                                StartOrder();
                                break;
                        }
                    }
                }
            }
            else if (this.HanbaiStatus.Equals("販売中"))
            {
                // 販売中のままなら自動注文のみ再実行
                if (isafter && this.Action == Actions.Order)
                {
                    StartOrder();
                }
            }
        }

        /// <summary>
        /// Handles a completed or timed-out page load in the Check phase. On timeout it stamps
        /// LastAccess and logs once through LogTimeout. Otherwise it reads the item, clears running
        /// and evaluates, and it releases the browser only if no basket or order run was started.
        /// </summary>
        private void ProcessCheckPage()
        {
            if (shopWatcher.IsTimedOut)
            {
                LastAccess = DateTime.Now;
                
                //チェック有/無の変更
                updated = true;

                LogTimeout();
            }
            else
            {
                // A successful load re-arms the one-time timeout and service-error warnings.
                errorLogged = false;

                String before = HanbaiStatus;
                String beforeprice = Price;
                ReadItemFromPage();
                // Cleared before EvaluateStatus for the same reason as in CheckByWebService: a
                // started run sets it back to true.
                running = false;
                EvaluateStatus(before, beforeprice);
            }
            if (!running)
            {
                ReleaseWatcher();
            }
        }

        /// <summary>
        /// In the Basket phase only timeouts are handled here; page steps come from
        /// OnBrowserNavigated. ProcessIfReady gives the browser one more chance, and only if it
        /// still reports a timeout is the run dropped with a timeout log and no Abort message.
        /// </summary>
        private void ProcessBasketTimeout()
        {
            if (shopWatcher.IsTimedOut)
            {
                this.shopWatcher.ProcessIfReady();
                if (shopWatcher.IsTimedOut)
                {
                    LogTimeout();
                    ReleaseWatcher();
                    this.running = false;
                    phase = Phase.Check;
                }
            }
        }

        /// <summary>
        /// Unlike the basket handler, this ends the order run and releases the browser whenever it
        /// is reached, timed out or not. A timeout is logged only when it persists after
        /// ProcessIfReady.
        /// </summary>
        private void ProcessOrderTimeout()
        {
            if (shopWatcher.IsTimedOut)
            {
                this.shopWatcher.ProcessIfReady();
                if (shopWatcher.IsTimedOut)
                {
                    LogTimeout();
                }
            }
            ReleaseWatcher();
            this.running = false;
            phase = Phase.Check;
        }

        /// <summary>
        /// Common dispatcher for TryConsumeUpdate and Check-phase navigations. It does nothing
        /// unless a browser is held and its load has finished or timed out; the WebService phase
        /// has no case.
        /// </summary>
        private void ProcessPage()
        {
            lock (this)
            {
                if (this.IsRunning && this.shopWatcher != null)
                {
                    if (!this.shopWatcher.IsWaiting || this.shopWatcher.IsTimedOut)
                    {
                        switch (phase)
                        {
                            case Phase.Check:
                                ProcessCheckPage();
                                break;
                            case Phase.Basket:
                                ProcessBasketTimeout();
                                break;
                            case Phase.Order:
                                ProcessOrderTimeout();
                                break;
                        }
                    }
                }
            }
        }

        void PlayAlert()
        {
            // An empty AlartFile selects the system exclamation sound. An unreadable or missing
            // file falls back to the same sound through the catch below.
            if (Watcher.Core.Options.General.AlartFile.Equals(""))
            {
                System.Media.SystemSounds.Exclamation.Play();
            }
            else
            {
                try
                {
                    System.Media.SoundPlayer sp = new System.Media.SoundPlayer(Watcher.Core.Options.General.AlartFile);
                    // Loaded here, so a missing file throws into the catch below and not on the
                    // thread that plays it.
                    sp.Load();
                    sp.Play();
                }
                catch (Exception)
                {
                    System.Media.SystemSounds.Exclamation.Play();
                }
            }
        }

        void OpenInBrowser()
        {
            // The first assignment is overwritten at once, so the opened address always comes from
            // Watcher.Core.ConvertUrl(URL).
            string urlstr = URL;
            urlstr = Watcher.Core.ConvertUrl(URL);
            // Process.Start with an address lets the shell open it in the default handler.
            System.Diagnostics.Process.Start(urlstr);
        }

        /// <summary>
        /// Starts an order in the given browser straight away, with no availability check first.
        /// updated makes the host refresh its display.
        /// </summary>
        public void StartOrderWithSession(ShopWatcher browser)
        {
            lock (this)
            {
                ReleaseWatcher();
                shopWatcher = browser;
                shopWatcher.PageHandler = this;
                running = true;
                StartOrder();
                updated = true;
            }
        }
        
        /// <summary>
        /// Starts a basket run in the given browser without a check first. In debug mode the
        /// browser window is shown.
        /// </summary>
        public void AttachBasketSession(ShopWatcher browser)
        {
            lock (this)
            {
                ReleaseWatcher();
                shopWatcher = browser;
                shopWatcher.PageHandler = this;
                running = true;
                if (AppConfig.IsDebug)
                {
                    shopWatcher.window.Visible = true;
                }

                StartBasket();
                updated = true;
            }
        }

        private void StartOrder()
        {
            // Phase and slot are set before navigation, so the first navigation event goes to
            // HandleItemPage. A browser must already be held.
            phase = Phase.Order;
            slot = Slot.Item;
            string urlstr = URL;
            urlstr = Watcher.Core.ConvertUrl(URL);
            if (AppConfig.IsDebug)
            {
                shopWatcher.window.Visible = true;
            }
            this.running = true;
            shopWatcher.SelectedItem = this;
            shopWatcher.CurrentUrl = URL;
            shopWatcher.Navigate(urlstr);
            shopWatcher.StartWait();
            Log log = new Log();
            log.Type = LogTypes.Information;
            // The start is logged after navigation has begun, so a throwing Navigate leaves no log
            // entry.
            log.Message = string.Format(OrderStartedMessage, this.ItemName, this.ShopName);
            WriteLog(log);
        }

        private void StartBasket()
        {
            // Same setup as StartOrder but silent, and it does not show the browser in debug mode.
            // The difference between the two runs appears later, in the CartAdded step.
            phase = Phase.Basket;
            slot = Slot.Item;
            string urlstr = URL;
            urlstr = Watcher.Core.ConvertUrl(urlstr);
            this.running = true;
            shopWatcher.SelectedItem = this;
            shopWatcher.CurrentUrl = URL;
            shopWatcher.Navigate(urlstr);
            shopWatcher.StartWait();
        }

        private void WriteLog(Log log)
        {
            // Each entry goes to two places: it is prepended to the core log list and queued on
            // the form for display. The mail senders call it from pool threads.
            Watcher.Core.Logs.PrependLog(log);
            Watcher.EnqueueLog(log);
        }

        /// <summary>
        /// Runs on a pool thread. It returns quietly when the address book is empty. With POP
        /// before SMTP, a failed POP login logs the failure and sends nothing. Any exception while
        /// building or sending the message ends up as the single failure log below.
        /// </summary>
        private static void SendOrderMail(Object state)
        {
            ItemMonitor item = (ItemMonitor)state;
            RwMail mail = item.Watcher.Core.Options.Mail;
            if (mail.AddressBook.Length == 0)
            {
                return;
            }
            Pop3Client pop = null;
            
            if (mail.Setting.SMTP.PopBeforeSmtp)
            {
                pop = new Pop3Client(mail.Setting.POP.Name, mail.Setting.POP.Port);
                Level connect = pop.Login(mail.Setting.POP.User, mail.Setting.POP.Password);
                if (connect != Level.Success)
                {
                    Log log1 = new Log();
                    log1.Type = LogTypes.Error;
                    log1.Message = "注文完了メール送信に失敗しました。";
                    item.WriteLog(log1);
                    return;
                }
            }
            try
            {
                    ZenvaRa.SmtpUtil smtp = new ZenvaRa.SmtpUtil(mail.Setting.SMTP.Name, mail.Setting.SMTP.Port);
                    smtp.From = new System.Net.Mail.MailAddress(mail.Setting.FromAddress, mail.Setting.FromName);
                    smtp.Subject = string.Format(OrderMailSubject, item.ItemName);
                    smtp.Body = string.Format(OrderMailBodyFormat, item.ItemName, item.ShopName);
                    // The access time is appended in yyyy/MM/dd H:mm:ss form, with an unpadded
                    // hour.
                    smtp.Body += string.Format("{0}", item.LastAccess.ToString("yyyy/MM/dd H:mm:ss"));
                    for (int ii = 0; ii < mail.AddressBook.Length; ii++)
                    {
                        MailAddressInfo addr = mail.AddressBook[ii];
                        MailTypes type = addr.Type;
                        System.Net.Mail.MailAddress mailaddr = new System.Net.Mail.MailAddress(addr.Address, addr.Name);
                        switch (type)
                        {
                            case MailTypes.To: // To
                                {
                                    smtp.To.Add(mailaddr);
                                }
                                continue;
                            case MailTypes.Cc: // Cc
                                {
                                    continue;
                                }
                            case MailTypes.Bcc: // Bcc
                                {
                                    continue;
                                }
                            default:
                                {
                                    continue;
                                }
                        }
                    }
                    if (mail.Setting.SMTP.SmtpAuth)
                    {
                        smtp.Credentials = new System.Net.NetworkCredential(mail.Setting.SMTP.User, mail.Setting.SMTP.Password);
                    }
                    smtp.Send();
            }
            catch (Exception)
            {
                Log log1 = new Log();
                log1.Type = LogTypes.Error;
                log1.Message = "注文完了メール送信に失敗しました。";
                item.WriteLog(log1);
            }
        }

        /// <summary>
        /// On-sale notice, run on a pool thread. Unlike SendOrderMail it does not check for an
        /// empty address book. Each entry is added as To, Cc or Bcc according to its type.
        /// </summary>
        private static void SendOnSaleMail(Object state)
        {
            ItemMonitor item = (ItemMonitor)state;
            RwMail mail = item.Watcher.Core.Options.Mail;
            Pop3Client pop = null;
            if (mail.Setting.SMTP.PopBeforeSmtp)
            {
                pop = new Pop3Client(mail.Setting.POP.Name, mail.Setting.POP.Port);
                Level connect = pop.Login(mail.Setting.POP.User, mail.Setting.POP.Password);
                if (connect != Level.Success)
                {
                    Log log1 = new Log();
                    log1.Type = LogTypes.Error;
                    log1.Message = "販売中メール送信に失敗しました。";
                    item.WriteLog(log1);
                    return;
                }
            }
            try
            {
                    ZenvaRa.SmtpUtil smtp = new ZenvaRa.SmtpUtil(mail.Setting.SMTP.Name, mail.Setting.SMTP.Port);
                    smtp.From = new System.Net.Mail.MailAddress(mail.Setting.FromAddress, mail.Setting.FromName);
                    smtp.Subject = string.Format(OnSaleSubject, item.ItemName);
                    // The body starts with the converted item address, followed by the item and
                    // shop names.
                    smtp.Body = string.Format(OnSaleMailBodyFormat, item.Watcher.Core.ConvertUrl(item.URL), item.ItemName, item.ShopName);
                    // Rest is non-null after the web service path, which sets it to an empty
                    // string, so the stock line is then present with an empty value.
                    if (item.Rest != null)
                    {
                        smtp.Body += string.Format(StockStatusLine, item.Rest);
                    }
                    smtp.Body += string.Format("{0}", item.LastAccess.ToString("yyyy/MM/dd H:mm:ss"));
                    for (int ii = 0; ii < mail.AddressBook.Length; ii++)
                    {
                        MailAddressInfo addr = mail.AddressBook[ii];
                        MailTypes type = addr.Type;
                        System.Net.Mail.MailAddress mailaddr = new System.Net.Mail.MailAddress(addr.Address, addr.Name);
                        switch (type)
                        {
                            case MailTypes.To: // To
                                {
                                    smtp.To.Add(mailaddr);
                                }
                                continue;
                            case MailTypes.Cc: // Cc
                                {
                                    smtp.CC.Add(mailaddr);
                                }
                                continue;
                            case MailTypes.Bcc: // Bcc
                                {
                                    smtp.Bcc.Add(mailaddr);
                                }
                                continue;
                            default:
                                {
                                    continue;
                                }
                        }
                    }
                    if (mail.Setting.SMTP.SmtpAuth)
                    {
                        smtp.Credentials = new System.Net.NetworkCredential(mail.Setting.SMTP.User, mail.Setting.SMTP.Password);
                    }
                    smtp.Send();
            }
            catch (Exception)
            {
                Log log1 = new Log();
                log1.Type = LogTypes.Error;
                log1.Message = "販売中メール送信に失敗しました。";
                item.WriteLog(log1);
            }
        }

        private void QueueOnSaleMail()
        {
            // Throttle: a mail queued at t=0 blocks further on-sale mails until t=300 seconds.
            // Abort and unbuyable item pages also move lastNotify, which silences mails for the
            // next 300 seconds after a failed attempt.
            if ((DateTime.Now - lastNotify).TotalSeconds < 300)
            {
                return;
            }
            lastNotify = DateTime.Now;
            WaitCallback callback = new WaitCallback(SendOnSaleMail);
            ThreadPool.QueueUserWorkItem(callback, this);
        }

        private void QueueOrderMail()
        {
            // Order-complete mails are not throttled.
            WaitCallback callback = new WaitCallback(SendOrderMail);
            ThreadPool.QueueUserWorkItem(callback, this);
        }

        public void Stop()
        {
            // Order matters: CancelRunning and ReleaseWatcher both need Watcher to return the
            // browser, so owner is cleared last.
            this.CancelRunning();
            ReleaseWatcher();
            owner = null;
        }

        public void CancelRunning()
        {
            // Does nothing when no run is active. Otherwise it resets phase and slot, flags a
            // display update and returns the browser.
            lock (this)
            {
                if (running)
                {
                    running = false;
                    phase = Phase.Check;
                    slot = Slot.Item;
                    updated = true;
                    this.ReleaseWatcher();
                }
            }
        }

        public string GetStatusText(bool enable)
        {
            if (IsRunning)
            {
                // The WebService phase counts as checking, and the Basket and Order phases count
                // as running. When idle, the enable argument picks between the two idle labels.
                if (phase == Phase.Check || phase == Phase.WebService)
                {
                    return "確認中";
                }
                else
                {
                    return "実行中";
                }
            }
            else
            {
                if (enable)
                {
                    return "待機中";
                }
                else
                {
                    return "停止中";
                }
            }
        }

        /// <summary>
        /// Navigation-event entry point and the state machine for basket and order runs. The
        /// parameter URL shadows the item property, so this.URL is the item address and URL is the
        /// address just loaded. Busy pages are retried by going back one step while retryCount
        /// lasts; once it reaches zero a busy page is left alone here.
        /// </summary>
        public void OnBrowserNavigated(object pDisp, ref object URL)
        {
            lock (this)
            {
                switch (phase)
                {
                    case Phase.Check:
                        // データチェック処理中
                        if (this.URL.Equals(URL.ToString()))
                        {
                            ProcessPage();
                        }
                        break;
                    case Phase.Basket:
                        // かごに入れる処理中
                        {
                            switch (slot)
                            {
                                case Slot.Item:
                                    // The first page of a basket or order run is the item page.
                                    // HandleItemPage reads it and submits the cart form, which
                                    // moves the slot to CartAdded.
                                    HandleItemPage(pDisp, ref URL);
                                    break;
                                case Slot.ItemForm:
                                    // Reached after a busy-page retry went back from CartAdded:
                                    // the form is submitted again without re-reading the item.
                                    SubmitItemForm();
                                    break;
                                case Slot.CartAdded:
                                    {
                                        // Pages at addresses that IsMallUrl rejects are ignored,
                                        // and the slot stays as it is.
                                        if (IsMallUrl(URL))
                                        {
                                            if (IsBusyPage(pDisp))
                                            {
                                                if (retryCount > 0)
                                                {
                                                    retryCount--;
                                                    this.slot = Slot.ItemForm;
                                                    this.shopWatcher.GoBack();
                                                    this.shopWatcher.StartWait();
                                                }
                                            }
                                            else if (ClickCartSubmit(pDisp))
                                            {
                                                HandleOrderPage(pDisp, ref URL);
                                            }
                                            else
                                            {
                                                CompleteBasket();
                                            }
                                        }
                                    }
                                    break;
                                case Slot.Cart:
                                    {
                                        if (IsMallUrl(URL))
                                        {
                                            if (IsBusyPage(pDisp))
                                            {
                                                if (retryCount > 0)
                                                {
                                                    retryCount--;
                                                    // A busy cart page goes back to the item-added page
                                                    // and retries from CartAdded.
                                                    this.slot = Slot.CartAdded;
                                                    this.shopWatcher.GoBack();
                                                    this.shopWatcher.StartWait();
                                                }
                                            }
                                            else
                                            {
                                                CompleteBasket();
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                    case Phase.Order:
                        // 自動購入処理中
                        switch (slot)
                        {
                            case Slot.Item:
                                HandleItemPage(pDisp, ref URL);
                                break;
                            case Slot.ItemForm:
                                SubmitItemForm();
                                break;
                            case Slot.CartAdded:
                                {
                                    if (IsMallUrl(URL))
                                    {
                                        if (IsBusyPage(pDisp))
                                        {
                                            if (retryCount > 0)
                                            {
                                                retryCount--;
                                                this.slot = Slot.ItemForm;
                                                this.shopWatcher.GoBack();
                                                this.shopWatcher.StartWait();
                                            }
                                        }
                                        else
                                        {
                                            // In an order run the cart-added page always goes on
                                            // to HandleOrderPage, which expects the cart title in
                                            // this slot.
                                            HandleOrderPage(pDisp, ref URL);
                                        }
                                    }
                                }
                                break;
                            case Slot.Cart:
                            // Purchase is entered from HandleBasketPage when the clicked button
                            // did not lead to the cart. Both slots retry busy pages by going back
                            // to CartAdded.
                            case Slot.Purchase: // 購入内容確認画面
                                {
                                    if (IsMallUrl(URL))
                                    {
                                        if (IsBusyPage(pDisp))
                                        {
                                            if (retryCount > 0)
                                            {
                                                retryCount--;
                                                this.slot = Slot.CartAdded;
                                                this.shopWatcher.GoBack();
                                                this.shopWatcher.StartWait();
                                            }
                                        }
                                        else
                                        {
                                            HandleOrderPage(pDisp, ref URL);
                                        }
                                    }
                                }
                                break;
                            case Slot.Orderer:
                                {
                                    if (IsMallUrl(URL))
                                    {
                                        // The Orderer, Delivery, Points, Confirm and Accepted
                                        // steps all go through the title dispatch in
                                        // HandleOrderPage, which checks that the page fits the
                                        // slot.
                                        HandleOrderPage(pDisp, ref URL);
                                    }
                                }
                                break;
                            case Slot.Delivery:
                                {
                                    if (IsMallUrl(URL))
                                    {
                                        HandleOrderPage(pDisp, ref URL);
                                    }
                                }
                                break;
                            case Slot.Points:
                                {
                                    if (IsMallUrl(URL))
                                    {
                                        HandleOrderPage(pDisp, ref URL);
                                    }
                                }
                                break;
                            case Slot.Confirm:
                                {
                                    if (IsMallUrl(URL))
                                    {
                                        HandleOrderPage(pDisp, ref URL);
                                    }
                                }
                                break;
                            case Slot.Accepted:
                                {
                                    if (IsMallUrl(URL))
                                    {
                                        HandleOrderPage(pDisp, ref URL);
                                    }
                                }
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Identifies each checkout page by its document title and runs the matching step when the
        /// current slot allows it; otherwise the run aborts with the page name. For example, with
        /// slot Purchase a page titled 注文者情報入力 goes to EnterLogin, while the same page with slot
        /// Points aborts. Titles not listed here change nothing, and the run keeps waiting.
        /// </summary>
        private void HandleOrderPage(object pDisp, ref object URL)
        {
            IWebBrowserApp browser = (IWebBrowserApp)pDisp;
            Object disp = browser.Document;
            string id = (string)ZenvaRa.THTML.getProperty(disp, "title");
            // A cart page seen in any other slot is ignored without aborting.
            if ("買い物かご".Equals(id))
            {
                //買い物かご
                if (slot == Slot.CartAdded || slot == Slot.Cart)
                {
                    HandleBasketPage(browser);
                }
            }
            else if ("注文者情報入力".Equals(id))
            {
                //注文者情報入力   
                if (slot == Slot.Purchase || slot == Slot.Orderer)
                {
                    EnterLogin(browser);
                }
                else
                {
                    Abort("注文者情報入力");
                }
            }
            else if ("送付先情報入力".Equals(id))
            {
                //送付先情報入力   
                if (slot == Slot.Orderer)
                {
                    HandleShippingPage(browser);
                }
                else
                {
                    Abort("送付先情報入力");
                }
            }
            else if ("支払い／配送方法選択他".Equals(id))
            {
                //支払い配送選択   
                if (slot == Slot.Purchase || slot == Slot.Orderer || slot == Slot.Delivery)
                {
                    HandlePaymentPage(browser);
                }
                else
                {
                    Abort("支払い／配送方法選択他");
                }
            }
            else if ("ポイント利用方法の選択".Equals(id))
            {
                //ポイント利用   
                if (slot == Slot.Points)
                {
                    SelectPointUsage(browser);
                }
                else
                {
                    Abort("ポイント利用方法の選択");
                }
            }
            else if ("入力情報の確認".Equals(id))
            {
                //入力情報の確認   
                if (slot == Slot.Orderer || slot == Slot.Points || slot == Slot.Confirm)
                {
                    ConfirmOrder(browser);
                }
                else
                {
                    Abort("入力情報の確認");
                }
            }
            else if ("注文受付".Equals(id))
            {
                //注文受付   
                if (slot == Slot.Accepted)
                {
                    CompleteOrder(browser);
                }
                else
                {
                    Abort("注文受付");
                }
            }
            else if ("エラー".Equals(id))
            {
                //エラー
                Abort("エラー");
            }
            else if (" 楽天市場／Shopping is Entertainment! ".Equals(id))
            {
                //エラー（エラーは途中でも出てくる）
                Abort("エラー");
            }
            else if ("楽天会員情報管理".Equals(id))
            {
                //クレジットカードの選択
                Abort("楽天会員情報管理(クレジットカード情報の選択)");
            }
        }

        /// <summary>
        /// Ends a basket or order run with a warning. It does nothing in the Check and WebService
        /// phases. The phase is saved before being reset so the log can name the failed operation.
        /// </summary>
        private void Abort(string error)
        {
            if (phase == Phase.Order || phase == Phase.Basket)
            {
                Phase failedPhase = phase;
                running = false;
                phase = Phase.Check;
                slot = Slot.Item;
                Log log = new Log();
                log.Type = LogTypes.Warning;
                if (failedPhase == Phase.Order)
                {
                    log.Message = string.Format(OrderFailedMessage, ItemName, ShopName, error);
                }
                else
                {
                    log.Message = string.Format(BasketCancelledMessage, ItemName, ShopName, error);
                }
                WriteLog(log);
                // Also delays the next on-sale mail by 300 seconds.
                lastNotify = DateTime.Now;

                // With AppConfig.IsDebug set, the failed browser stays visible for inspection. It is
                // detached from this monitor and swapped for a fresh ShopWatcher before release,
                // so the visible one is never handed back to the worker pool.
                if (AppConfig.IsDebug)
                {
                    shopWatcher.PageHandler = null;
                    shopWatcher.CurrentUrl = null;
                    shopWatcher.window.Visible = true;
                    shopWatcher = new ShopWatcher();
                }
                // In debug mode this releases the fresh ShopWatcher created just above, not the
                // visible one.
                ReleaseWatcher();
                // Flags the reset state for the host display.
                updated = true;
            }
        }

        /// <summary>
        /// Chooses the cart page's proceed button. Buttons named submit are used, or, when there
        /// are none, the normal_step and quick_step sets. The quick button is the first whose label
        /// contains either quick-purchase text; the normal one is the first whose label contains
        /// neither, and it falls back to the first button. With labels [かんたん購入, ご購入手続き] and
        /// QuickOrder off, ご購入手続き is clicked.
        /// </summary>
        private void HandleBasketPage(IWebBrowserApp browser)
        {
            Watcher.Core.ShopInfo.FindShop(ShopCode);

            Object submits = ZenvaRa.THTML.getElementsByName(browser.Document, "submit");
            // When the buttons are named submit, both lists hold the same elements, and only the
            // labels tell quick from normal.
            Object quitesubmits = ZenvaRa.THTML.getElementsByName(browser.Document, "submit");
            if (ZenvaRa.THTML.length(submits) == 0)
            {
                submits = ZenvaRa.THTML.getElementsByName(browser.Document, "normal_step");
                quitesubmits = ZenvaRa.THTML.getElementsByName(browser.Document, "quick_step");
            }

            //クイック購入ボタンが存在
            Object quitesubmit = null;
            for (int i = 0; i < ZenvaRa.THTML.length(quitesubmits); i++)
            {
                Object ob = ZenvaRa.THTML.getItem(quitesubmits, i);
                Object val = ZenvaRa.THTML.getProperty(ob, "value");
                if (val is string)
                {
                    String text = (string)val;
                    if (text.IndexOf("クイック購入手続きへ") >= 0 || text.IndexOf("かんたん購入") >= 0)
                    {
                        quitesubmit = ob;
                        break;
                    }
                }
            }

            // With no proceed button nothing is clicked, the slot stays unchanged and no new wait
            // starts.
            if (ZenvaRa.THTML.length(submits) > 0)
            {
                Object submit = ZenvaRa.THTML.getItem(submits, 0);
                //次へ進む
                Object submit2 = submit;
                for (int i = 0; i < ZenvaRa.THTML.length(submits); i++)
                {
                    Object ob = ZenvaRa.THTML.getItem(submits, i);
                    Object val = ZenvaRa.THTML.getProperty(ob, "value");
                    if (val is string)
                    {
                        String text = (string)val;
                        if (text.IndexOf("クイック購入手続きへ") < 0 && text.IndexOf("かんたん購入") < 0)
                        {
                            submit2 = ob;
                            break;
                        }
                    }
                }
                Object upsubmit;
                if (QuickOrder && quitesubmit != null)
                {
                    upsubmit = quitesubmit;
                }
                else
                {
                    upsubmit = submit2;
                }
                ZenvaRa.THTML.callFunction(upsubmit, "click");

                // ClickCartSubmit clicks the first element named submit as well. Its label sets
                // the next slot: Cart when it reads 買い物かごへすすむ, otherwise Purchase.
                if (ClickCartSubmit(browser))
                {
                    //買い物かごへすすむ
                    slot = Slot.Cart;
                }
                else
                {
                    //ご購入画面へすすむ
                    slot = Slot.Purchase;
                }
                this.shopWatcher.StartWait();

            }
        }

        /// <summary>
        /// Fills the first u and p fields with the account's login ID and password, and aborts when
        /// either field is missing. It then clicks the first button whose trimmed label is 次へ,
        /// looking among login_submit first and submit second, and moves to Orderer. If neither set
        /// has such a button, the run aborts.
        /// </summary>
        private void EnterLogin(IWebBrowserApp browser)
        {
            //ログインIDの入力
            Object ids = ZenvaRa.THTML.getElementsByName(browser.Document, "u");
            Object passwords = ZenvaRa.THTML.getElementsByName(browser.Document, "p");
            if (ZenvaRa.THTML.length(ids) > 0 && ZenvaRa.THTML.length(passwords) > 0)
            {
                Object id = ZenvaRa.THTML.getItem(ids, 0);
                Object password = ZenvaRa.THTML.getItem(passwords, 0);
                ZenvaRa.THTML.setProperty(id, "value", this.Watcher.Core.Options.Account.UserId);
                ZenvaRa.THTML.setProperty(password, "value", this.Watcher.Core.Options.Account.Password);
            }
            else
            {
                Abort("ユーザID,パスワード入力");
                return;
            }
            //「次へ」の選択
            {
                Object goingnext = ZenvaRa.THTML.getElementsByName(browser.Document, "login_submit");
                for (int i = 0; i < ZenvaRa.THTML.length(goingnext); i++)
                {
                    Object gne = ZenvaRa.THTML.getItem(goingnext, i);
                    String val = (String)ZenvaRa.THTML.getProperty(gne, "value");
                    // Labels are trimmed so a padded 次へ still matches; a null label matches
                    // nothing.
                    if (val != null)
                    {
                        val = val.Trim();
                    }
                    if ("次へ".Equals(val))
                    {
                        ZenvaRa.THTML.callFunction(gne, "click");
                        slot = Slot.Orderer;
                        this.shopWatcher.StartWait();
                        return;
                    }
                }
            }
            {
                Object goingnext = ZenvaRa.THTML.getElementsByName(browser.Document, "submit");
                for (int i = 0; i < ZenvaRa.THTML.length(goingnext); i++)
                {
                    Object gne = ZenvaRa.THTML.getItem(goingnext, i);
                    String val = (String)ZenvaRa.THTML.getProperty(gne, "value");
                    if (val != null)
                    {
                        val = val.Trim();
                    }
                    if ("次へ".Equals(val))
                    {
                        ZenvaRa.THTML.callFunction(gne, "click");
                        slot = Slot.Orderer;
                        this.shopWatcher.StartWait();
                        return;
                    }
                }
            }
            Abort("注文者情報入力「次へ」");
        }

        /// <summary>
        /// Clicks the first submit button whose trimmed label is 次へ. The slot stays Orderer, so the
        /// next page may be the shipping, payment or confirmation page, as HandleOrderPage allows.
        /// </summary>
        private void HandleShippingPage(IWebBrowserApp browser)
        {
            //「次へ」の選択
            Object goingnext = ZenvaRa.THTML.getElementsByName(browser.Document, "submit");
            for (int jj = 0; jj < ZenvaRa.THTML.length(goingnext); jj++)
            {
                Object gne = ZenvaRa.THTML.getItem(goingnext, jj);
                String val = (String)ZenvaRa.THTML.getProperty(gne, "value");
                if (val != null)
                {
                    val = val.Trim();
                }
                if ("次へ".Equals(val))
                {
                    ZenvaRa.THTML.callFunction(gne, "click");
                    slot = Slot.Orderer;
                    this.shopWatcher.StartWait();
                    return;
                }
            }
            Abort("送付先情報入力「次へ」");
        }

        /// <summary>
        /// Fills the payment and delivery page, then submits it. Point use is ticked first when any
        /// point use is set. Payment, delivery and note fields follow, and the first B004 button,
        /// or the first submit button, is clicked to move to Points. Only a failure in
        /// SelectPayment stops the steps below; the boolean results of SelectPayment and
        /// SelectDelivery are not used.
        /// </summary>
        private void HandlePaymentPage(IWebBrowserApp browser)
        {
            if (PointUseType != PointUse.None)
            {
                Object use_points = ZenvaRa.THTML.getElementsByName(browser.Document, "use_point");
                for (int jj = 0; jj < ZenvaRa.THTML.length(use_points); jj++)
                {
                    Object gne = ZenvaRa.THTML.getItem(use_points, jj);
                    if ("true".Equals(ZenvaRa.THTML.getProperty(gne, "value")))
                    {
                        ZenvaRa.THTML.setProperty(gne, "checked", true);
                    }
                }
            }

            // A failure while selecting payment aborts the run, and the steps below are skipped.
            try
            {
                SelectPayment(browser);
            }
            catch (Exception ex)
            {
                Abort(ex.Message);
                return;
            }
            SelectDelivery(browser);
            // Runs before the note fields are filled below, so the shop record keeps the page's
            // initial note texts.
            SaveNotes(browser);
            if (this.Notes == null)
            {
                // With no stored notes, every field named note_0, note_1 and so on is emptied. The
                // scan stops at the first index with no element, so note_0 and note_2 without a
                // note_1 clears only note_0.
                int ii = 0;
                Object inputs = ZenvaRa.THTML.getElementsByName(browser.Document, "note_" + ii);
                while (ZenvaRa.THTML.length(inputs) > 0)
                {
                    for (int jj = 0; jj < ZenvaRa.THTML.length(inputs); jj++)
                    {
                        Object inp = ZenvaRa.THTML.getItem(inputs, jj);
                        ZenvaRa.THTML.setProperty(inp, "value", "");
                    }
                    ii++;
                    inputs = ZenvaRa.THTML.getElementsByName(browser.Document, "note_" + ii);
                }
            }
            else
            {
                // Stored notes are written by field name into the first matching element; names
                // missing from the page are skipped.
                foreach (Note note in this.Notes)
                {
                    Object inputs = ZenvaRa.THTML.getElementsByName(browser.Document, note.Name);
                    if (ZenvaRa.THTML.length(inputs) > 0)
                    {
                        Object inp = ZenvaRa.THTML.getItem(inputs, 0);
                        ZenvaRa.THTML.setProperty(inp, "value", note.Value);
                    }
                }
            }
            {
                //ボタン名の取得
                Object buttons = ZenvaRa.THTML.getElementsByName(browser.Document, "B004");
                // B004 is preferred; without it, the first element named submit is clicked.
                if (ZenvaRa.THTML.length(buttons) == 0)
                {
                    buttons = ZenvaRa.THTML.getElementsByName(browser.Document, "submit");
                }
                if (ZenvaRa.THTML.length(buttons) > 0)
                {
                    Object button = ZenvaRa.THTML.getItem(buttons, 0);
                    ZenvaRa.THTML.callFunction(button, "click");
                    // The next expected page is the points page, but HandleOrderPage also accepts
                    // the confirmation page in this slot.
                    slot = Slot.Points; //ポイント利用方法の選択へ
                    this.shopWatcher.StartWait();
                    return;
                }
                else
                {
                    Abort("支払い／発送方法選択他「次へ」");
                }
            }
        }

        /// <summary>
        /// ２ページ目の支払い方法を選択する
        /// </summary>
        /// <param name="browser">-</param>
        /// <returns>-</returns>
        private bool SelectPayment(IWebBrowserApp browser)
        {
            // Radios are named payment or, when none exist, pymntId. Candidates are tried in
            // order: the item's own Payment, then the account's Payment1 to Payment3 labels, each
            // at its enum value plus one in PaymentMethodLabels. The first candidate that matches
            // any radio is checked. Null and empty candidates are skipped.
            Object radioes = ZenvaRa.THTML.getElementsByName(browser.Document, "payment");
            if (ZenvaRa.THTML.length(radioes) == 0)
            {
                radioes = ZenvaRa.THTML.getElementsByName(browser.Document, "pymntId");
            }
            bool ff = false;

            string[] pays = new string[4];
            pays[0] = this.Payment;
            pays[1] = AppConstants.PaymentMethodLabels[(int)Watcher.Core.Options.Account.Payment1 + 1];
            pays[2] = AppConstants.PaymentMethodLabels[(int)Watcher.Core.Options.Account.Payment2 + 1];
            pays[3] = AppConstants.PaymentMethodLabels[(int)Watcher.Core.Options.Account.Payment3 + 1];
            foreach (string pay in pays)
            {
                if (pay != null && pay != "")
                {
                    for (int jj = 0; jj < ZenvaRa.THTML.length(radioes); jj++)
                    {
                        Object radi = ZenvaRa.THTML.getItem(radioes, jj);
                        String val = GetLabelText(browser, radi);
                        // A radio matches when the candidate text starts with the radio's label
                        // text. A radio without a label matches nothing.
                        if (val != null && pay.StartsWith(val))
                        {
                            ZenvaRa.THTML.setProperty(radi, "checked", true);
                            ff = true;
                            break;
                        }
                    }
                }
                if (ff)
                {
                    break;
                }
            }
            //
            //支払い方法の保存
            //
            if (this.ShopCode != null)
            {
                Shop paid = this.Watcher.Core.ShopInfo.FindShop(this.ShopCode);
                if (paid == null)
                {
                    paid = new Shop();
                    paid.ShopCode = this.ShopCode;
                    paid.ShopName = this.ShopName;
                    paid.ShopUrl = this.ShopUrl;
                    this.Watcher.Core.ShopInfo.AddShop(paid);
                }
                paid.Payment = new string[ZenvaRa.THTML.length(radioes)];
                for (int jj = 0; jj < ZenvaRa.THTML.length(radioes); jj++)
                {
                    Object radi = ZenvaRa.THTML.getItem(radioes, jj);
                    String val = GetLabelText(browser, radi);
                    paid.Payment[jj] = val;
                }
            }
            //
            //支払い方法の保存おわり
            //
            if (!ff)
            {
                if (ZenvaRa.THTML.length(radioes) > 0)
                {
                    Object radi = ZenvaRa.THTML.getItem(radioes, 0);
                    String inner = GetLabelText(browser, radi);
                    ZenvaRa.THTML.setProperty(radi, "checked", true);
                    Log log = new Log();
                    log.Type = LogTypes.Debug;
                    log.Message = string.Format(
                        "支払い方法が選択できないので「{0}」を選択", inner);
                    WriteLog(log);
                    ff = true;

                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Radios are named delivery or, when none exist, dlvId. A null Delivery setting picks the
        /// first radio; otherwise the first radio whose label equals it is checked. All labels are
        /// saved to the shop record, which is created if absent, and with no match the first radio
        /// is checked with no log. It returns false only when there are no radios.
        /// </summary>
        private bool SelectDelivery(IWebBrowserApp browser)
        {
            Object radioes = ZenvaRa.THTML.getElementsByName(browser.Document, "delivery");
            if (ZenvaRa.THTML.length(radioes) == 0)
            {
                radioes = ZenvaRa.THTML.getElementsByName(browser.Document, "dlvId");
            }
            bool ff = false;
            for (int jj = 0; jj < ZenvaRa.THTML.length(radioes); jj++)
            {
                Object radi = ZenvaRa.THTML.getItem(radioes, jj);
                String val = GetLabelText(browser, radi);
                if (this.Delivery == val || this.Delivery == null)
                {
                    ZenvaRa.THTML.setProperty(radi, "checked", true);
                    ff = true;
                    break;
                }
            }

            #region 配送方法
            // 配送方法の保存
            Shop del = this.Watcher.Core.ShopInfo.FindShop(this.ShopCode);
            if (del == null)
            {
                del = new Shop();
                del.ShopCode = this.ShopCode;
                del.ShopName = this.ShopName;
                del.ShopUrl = this.ShopUrl;
                this.Watcher.Core.ShopInfo.AddShop(del);
            }
            del.Delivery = new string[ZenvaRa.THTML.length(radioes)];
            for (int jj = 0; jj < ZenvaRa.THTML.length(radioes); jj++)
            {
                Object radi = ZenvaRa.THTML.getItem(radioes, jj);
                String val = GetLabelText(browser, radi);
                del.Delivery[jj] = val;
            }
            // 配送方法の保存おわり
            if (!ff)
            {
                if (ZenvaRa.THTML.length(radioes) > 0)
                {
                    Object radi = ZenvaRa.THTML.getItem(radioes, 0);
                    ZenvaRa.THTML.setProperty(radi, "checked", true);
                }
                else
                {
                    return false;
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Captures the page's note fields into the shop record. A table qualifies when its third
        /// row holds exactly one textarea named note_0. Its rows are then read in pairs: the label
        /// row at jj-1 and the textarea row at jj, for jj = 2, 4, 6 and so on. Rows [header, label
        /// A, note_0, label B, note_1] give two notes, labelled with the texts of A and B.
        /// </summary>
        private void SaveNotes(IWebBrowserApp browser)
        {
            try
            {
                Shop shop = this.Watcher.Core.ShopInfo.FindShop(this.ShopCode);
                if (shop == null)
                {
                    // Nothing is stored for a shop with no record; SelectPayment or SelectDelivery
                    // normally create one just before.
                    return;
                }
                Object tables = ZenvaRa.THTML.getElementsByTagName(browser.Document, "table");
                List<Note> notes = new List<Note>();
                for (int ii = 0; ii < ZenvaRa.THTML.length(tables); ii++)
                {
                    Object table = ZenvaRa.THTML.getItem(tables, ii);
                    Object trs = ZenvaRa.THTML.getElementsByTagName(table, "tr");
                    if (ZenvaRa.THTML.length(trs) >= 3)
                    {
                        Object items = ZenvaRa.THTML.getItem(trs, 2);
                        Object cells = ZenvaRa.THTML.getElementsByTagName(items, "textarea");
                        if (ZenvaRa.THTML.length(cells) == 1)
                        {
                            if ("note_0".Equals(ZenvaRa.THTML.getProperty(ZenvaRa.THTML.getItem(cells, 0), "name")))
                            {
                                for (int jj = 2; jj < ZenvaRa.THTML.length(trs); jj += 2)
                                {
                                    Object labelRow = ZenvaRa.THTML.getItem(trs, jj - 1);
                                    Object items2 = ZenvaRa.THTML.getItem(trs, jj);
                                    Object cells2 = ZenvaRa.THTML.getElementsByTagName(items2, "textarea");
                                    if (ZenvaRa.THTML.length(cells2) == 1)
                                    {
                                        Object item = ZenvaRa.THTML.getItem(cells2, 0);
                                        Note nt = new Note();
                                        nt.Name = (string)ZenvaRa.THTML.getProperty(item, "name");
                                        nt.Value = (string)ZenvaRa.THTML.getProperty(item, "innerText");
                                        nt.Label = (string)ZenvaRa.THTML.getProperty(labelRow, "innerText");
                                        notes.Add(nt);
                                    }
                                }
                            }
                        }
                    }
                }
                // An existing list of notes is replaced only when at least one note was found, so
                // a page without note fields leaves the saved notes as they were.
                if (notes.Count > 0)
                {
                    shop.Notes = new Note[notes.Count];
                    for (int ii = 0; ii < shop.Notes.Length; ii++)
                    {
                        shop.Notes[ii] = notes[ii];
                    }
                }
            }
            catch (Exception ee)
            {
                Log log = new Log();
                log.Type = LogTypes.Debug;
                log.Message = ee.Message + " " + ee.StackTrace;
                // Errors go only to the form's log queue, not to the core log list that WriteLog
                // also fills.
                this.Watcher.EnqueueLog(log);
            }
        }

        /// <summary>
        /// Returns the innerText of the label whose htmlFor equals the element's id, taking the
        /// first such label. It returns null when no label matches or when anything throws, for
        /// example an element without an id.
        /// </summary>
        private String GetLabelText(IWebBrowser browser, Object obj)
        {
            try
            {
                String id = (String)ZenvaRa.THTML.getProperty(obj, "id");
                Object labels = ZenvaRa.THTML.getElementsByTagName(browser.Document, "label");
                for (int jj = 0; jj < ZenvaRa.THTML.length(labels); jj++)
                {
                    Object label = ZenvaRa.THTML.getItem(labels, jj);
                    Object htmlfor = ZenvaRa.THTML.getProperty(label, "htmlFor");
                    if (id.Equals(htmlfor))
                    {
                        String inner = (String)ZenvaRa.THTML.getProperty(label, "innerText");
                        return inner;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }

        private void SelectPointUsage(IWebBrowserApp browser)
        {
            // kk becomes true if either the use_way or the use_type radios had a match. If neither
            // did, the run aborts, with the message chosen by whether PointUseType is All.
            bool kk = false;
            //ポイント利用方法の選択
            Object use_way = ZenvaRa.THTML.getElementsByName(browser.Document, "use_way");
            for (int jj = 0; jj < ZenvaRa.THTML.length(use_way); jj++)
            {
                Object radi = ZenvaRa.THTML.getItem(use_way, jj);        //選択（ラジオの文字列）
                Object val = ZenvaRa.THTML.getProperty(radi, "value");     //保存（valueの値）
                // use_way values all and part, and use_type values 0 and 1, are matched against
                // the point setting.
                if (PointUseType == PointUse.All && "all".Equals(val))
                {
                    ZenvaRa.THTML.setProperty(radi, "checked", true);
                    kk = true;
                    break;
                }
                if (PointUseType == PointUse.Part && "part".Equals(val))
                {
                    ZenvaRa.THTML.setProperty(radi, "checked", true);
                    kk = true;
                    break;
                }
            }
            Object use_type = ZenvaRa.THTML.getElementsByName(browser.Document, "use_type");
            for (int jj = 0; jj < ZenvaRa.THTML.length(use_type); jj++)
            {
                Object radi = ZenvaRa.THTML.getItem(use_type, jj);        //選択（ラジオの文字列）
                Object val = ZenvaRa.THTML.getProperty(radi, "value");     //保存（valueの値）
                if (PointUseType == PointUse.All && "0".Equals(val))
                {
                    ZenvaRa.THTML.setProperty(radi, "checked", true);
                    kk = true;
                    break;
                }
                if (PointUseType == PointUse.Part && "1".Equals(val))
                {
                    ZenvaRa.THTML.setProperty(radi, "checked", true);
                    kk = true;
                    break;
                }
            }
            // A failed choice aborts the run, and the steps below are skipped.
            if (!kk)
            {
                if (PointUseType == PointUse.All)
                {
                    Abort("ポイント利用方法の選択「全てのポイントを使う」");
                }
                else
                {
                    Abort("ポイント利用方法の選択「一部のポイントを使う」");
                }
                return;
            }
            // PointNum is written into the first num_point field only when it is set.
            if (PointNum != null)
            {
                Object num_points = ZenvaRa.THTML.getElementsByName(browser.Document, "num_point");
                if (ZenvaRa.THTML.length(num_points) > 0)
                {
                    Object num_point = ZenvaRa.THTML.getItem(num_points, 0);
                    ZenvaRa.THTML.setProperty(num_point, "value", PointNum);   //保存（valueの値）
                }
            }
            // priority_of_point value 1 is checked for PointPriority.Cash and 2 for
            // PointPriority.Point. No match is not an error.
            Object priority = ZenvaRa.THTML.getElementsByName(browser.Document, "priority_of_point");
            for (int jj = 0; jj < ZenvaRa.THTML.length(priority); jj++)
            {
                Object radi = ZenvaRa.THTML.getItem(priority, jj);        //選択（ラジオの文字列）
                Object val = ZenvaRa.THTML.getProperty(radi, "value");     //保存（valueの値）
                if (PointPriority == PointPriority.Cash && "1".Equals(val))
                {
                    ZenvaRa.THTML.setProperty(radi, "checked", true);
                    break;
                }
                if (PointPriority == PointPriority.Point && "2".Equals(val))
                {
                    ZenvaRa.THTML.setProperty(radi, "checked", true);
                    break;
                }
            }
            //ポイント使用の優先性の次へ
            {
                //ボタン名の取得
                Object buttons = ZenvaRa.THTML.getElementsByName(browser.Document, "submit");
                if (ZenvaRa.THTML.length(buttons) > 0)
                {
                    Object button = ZenvaRa.THTML.getItem(buttons, 0);
                    ZenvaRa.THTML.callFunction(button, "click");
                    // Next expected is the confirmation page.
                    slot = Slot.Confirm;  
                    this.shopWatcher.StartWait(); 
                    return;
                }
                else
                {
                    Abort("ポイント利用方法の選択「次へ」");
                }
            }
        }

        /// <summary>
        /// Unticks every checkbox whose name contains one of the four listed substrings, then
        /// clicks the first commit button. The button is looked up by the names B001, commit_order
        /// and commit in that order, and clicking it moves the slot to Accepted. With no button,
        /// the run aborts.
        /// </summary>
        private void ConfirmOrder(IWebBrowserApp browser)
        {
            Object inputs = ZenvaRa.THTML.getElementsByTagName(browser.Document, "input");
            for (int ii = 0; ii < ZenvaRa.THTML.length(inputs); ii++)
            {
                Object input = ZenvaRa.THTML.getItem(inputs, ii);
                Object type = ZenvaRa.THTML.getProperty(input, "type");
                if ("checkbox".Equals(type))
                {
                    String name = (String)ZenvaRa.THTML.getProperty(input, "name");
                    if (name != null)
                    {
                        if (name.IndexOf("rmail_check") >= 0 ||
                            name.IndexOf("shop_rating_check") >= 0 ||
                            name.IndexOf("newscheck_") >= 0 ||
                            name.IndexOf("news_check") >= 0)
                        {
                            ZenvaRa.THTML.setProperty(input, "checked", false);
                        }
                    }
                }
            }
            //「注文する」の選択
            Object goingorders = ZenvaRa.THTML.getElementsByName(browser.Document, "B001");
            if (ZenvaRa.THTML.length(goingorders) == 0)
            {
                goingorders = ZenvaRa.THTML.getElementsByName(browser.Document, "commit_order");
            }
            if (ZenvaRa.THTML.length(goingorders) == 0)
            {
                goingorders = ZenvaRa.THTML.getElementsByName(browser.Document, "commit");
            }
            if (ZenvaRa.THTML.length(goingorders) > 0)
            {
                // With AppConfig.IsDebug set, the flow stops short of clicking the commit button and
                // goes straight to CompleteOrder, so logging, mail and auto-stop still run without
                // placing an order.
                if (AppConfig.IsDebug)
                {
                    Log log = new Log();
                    log.Type = LogTypes.Debug;
                    log.Message = DebugStopMessage;
                    WriteLog(log);
                    CompleteOrder(browser);
                    return;
                }
                Object gor = ZenvaRa.THTML.getItem(goingorders, 0);
                ZenvaRa.THTML.callFunction(gor, "click");
                slot = Slot.Accepted; 
                this.shopWatcher.StartWait(); 
            }
            else
            {
                Abort("入力情報の確認「この内容で注文する」");
            }
        }

        /// <summary>
        /// Finishes an order: it logs, saves the core data and queues the mail if enabled. The used
        /// browser is detached and left visible, and a new ShopWatcher takes its place before
        /// ReleaseWatcher, so the new one goes to the pool instead. The item then stops being
        /// watched, and so does its group when that group has AutoStop set.
        /// </summary>
        private void CompleteOrder(IWebBrowserApp browser)
        {
            Log log = new Log();
            log.Type = LogTypes.Information;
            log.Message = string.Format(OrderCompletedMessage, this.ItemName, this.ShopName);
            WriteLog(log);

            // Saved before the browser and flags are reset, so the save sees the state at the
            // moment the order completed.
            this.owner.Core.Save();

            if (this.SendMail)
            {
                QueueOrderMail();
            }

            this.shopWatcher.PageHandler = null;
            this.shopWatcher.CurrentUrl = null;
            this.shopWatcher.window.Visible = true;
            this.shopWatcher.ConfigureBrowserOnce();
            this.shopWatcher = new ShopWatcher();
            slot = Slot.Item;
            this.phase = Phase.Check;
            this.running = false;
            this.ReleaseWatcher();
            //停止にする
            this.Watched = false;
            Group group = this.Watcher.Core.Document.Root.FindGroup(GroupKey);
            if (group.AutoStop)
            {
                //当該グループ
                group.Watched = false;
            }
            this.updated = true;
        }

        /// <summary>
        /// A null location counts as outside the mall. Otherwise RakutenUrlChecker decides on its
        /// string form.
        /// </summary>
        private bool IsMallUrl(object loc)
        {
            if (loc == null)
            {
                return false;
            }
            string url = loc.ToString();
            if (RakutenUrlChecker.IsRakutenMallUrl(url))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// In the Check phase a timeout is logged only once until errorLogged is cleared by a
        /// successful load. Basket and order timeouts are logged every time and re-arm the flag, so
        /// the next check timeout is logged again. The operation name in the message follows the
        /// phase.
        /// </summary>
        private void LogTimeout()
        {
            if (phase == Phase.Check)
            {
                if (errorLogged)
                {
                    return;
                }
                errorLogged = true;
            }
            else
            {
                errorLogged = false;
            }
            String op = "確認";
            if (phase == Phase.Basket)
            {
                op = "買い物かごに入れる";
            }
            else if (phase == Phase.Order)
            {
                op = "自動注文";
            }
            Log log = new Log();
            log.Type = LogTypes.Warning;
            log.Message = string.Format(TimeoutMessage, ItemName, ShopName, op);
            WriteLog(log);
        }

        /// <summary>
        /// Copies Basket, Rest, TimeSale and Price from the entry on the loaded page whose ItemId
        /// matches. The loop does not break, so the last match wins. When the page timed out, had
        /// no items or lacked this item, Basket becomes false and the other fields keep their old
        /// values. LastAccess and updated are set in every case.
        /// </summary>
        private void ReadItemFromPage()
        {
            bool isExist = false;
            if (!shopWatcher.IsTimedOut && shopWatcher.HasItems)
            {
                // ちゃんと取れている
                for (int ii = 0; ii < shopWatcher.CurrentPage.ItemCount; ii++)
                {
                    Item item = shopWatcher.CurrentPage[ii];
                    if (ItemId.Equals(item.ItemId))
                    {
                        isExist = true;
                        Basket = item.Basket;
                        Rest = item.Rest;
                        TimeSale = item.TimeSale;
                        Price = item.Price;
                    }
                }
            }
            updated = true;
            LastAccess = DateTime.Now;

            if (!isExist)
            {
                Basket = false;
            }
        }

        /// <summary>
        /// First step of a basket or order run. It acts only once the load has finished or timed
        /// out, re-reads the item and logs any status change. An item priced over the limit aborts
        /// with the price; with limit "5000" and price "5800" the reason reads 価格が5800. Prices that
        /// fail to parse skip the limit check.
        /// </summary>
        private void HandleItemPage(object disp, ref object URL)
        {
            if (!shopWatcher.IsWaiting || shopWatcher.IsTimedOut)
            {
                if (shopWatcher.IsTimedOut)
                {
                    LogTimeout();
                }
                //ステータスのレコードを保存
                string before = HanbaiStatus;
                ReadItemFromPage();
                // Only logged here; unlike EvaluateStatus, no alert or mail is triggered.
                if (!before.Equals(HanbaiStatus))
                {
                    Log log = new Log();
                    log.Type = LogTypes.Information;
                    log.Message = string.Format(StatusChangedMessage, HanbaiStatus, ItemName, ShopName);
                    WriteLog(log);
                }

                if (PriceLimit != null)
                {
                    try
                    {
                        if (int.Parse(PriceLimit) < int.Parse(Price))
                        {
                            Abort(string.Format(PriceFormat, Price));
                            return;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Basket is false when the item was not found on the page (see ReadItemFromPage).
                // In that case an order run aborts, a basket run ends and releases the browser, and
                // holdUntil pauses scheduling for 5 seconds.
                if (Basket)
                {
                    // This retry budget is spent by the busy-page handling in OnBrowserNavigated:
                    // 40 retries when AppConfig.SlimePcMode is set, otherwise 5. Each retry goes back one
                    // page and waits again.
                    if (AppConfig.SlimePcMode)
                    {
                        retryCount = 40;
                    }
                    else
                    {
                        retryCount = AppConstants.MaxRetryCount;
                    }
                    SubmitItemForm();
                }
                else
                {
                    if (phase == Phase.Order)
                    {
                        Abort("購入不可");
                    }
                    else
                    {
                        running = false;
                        ReleaseWatcher();
                    }
                    // Until holdUntil passes, SecondsOverdue returns -1 for this item.
                    holdUntil = DateTime.Now.AddSeconds(5);
                    lastNotify = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Finds the item's cart form in the browser's current document and submits it. A form
        /// qualifies when its action passes the mall URL check and it contains an item_id input
        /// equal to ItemId together with a submit input or button; only the first such form is
        /// used. When none qualifies, the run aborts with 商品情報なし.
        /// </summary>
        private void SubmitItemForm()
        {
            // The document comes from the held browser's control, not from a navigation argument,
            // so this also works after a GoBack retry.
            IWebBrowserApp browser = (IWebBrowserApp)shopWatcher.window.webBrowser1.ActiveXInstance;
            Object document = browser.Document;
            Object body = ZenvaRa.THTML.getProperty(document, "body");
            Object forms = ZenvaRa.THTML.getElementsByTagName(body, "form");
            for (int i = 0; i < ZenvaRa.THTML.length(forms); i++)
            {
                Object form = ZenvaRa.THTML.getItem(forms, i);
                if (RakutenUrlChecker.IsRakutenMallUrl(ZenvaRa.THTML.getProperty(form, "action")))
                {
                    Object inputs = ZenvaRa.THTML.getElementsByTagName(form, "input");
                    bool item_id_found = false;
                    bool type_submit_found = false;
                    Object target_button = null;
                    for (int j = 0; j < ZenvaRa.THTML.length(inputs); j++)
                    {
                        Object input = ZenvaRa.THTML.getItem(inputs, j);
                        if ("submit".Equals(ZenvaRa.THTML.getProperty(input, "type")))
                        {
                            type_submit_found = true;
                        }
                        if ("item_id".Equals(ZenvaRa.THTML.getProperty(input, "name")) && ItemId.Equals(ZenvaRa.THTML.getProperty(input, "value")))
                        {
                            item_id_found = true;
                        }                        
                        if ("units".Equals(ZenvaRa.THTML.getProperty(input, "name")))
                        {
                            target_button = input;
                        }
                    }
                    Object buttons = ZenvaRa.THTML.getElementsByTagName(form, "button");
                    for (int j = 0; j < ZenvaRa.THTML.length(buttons); j++)
                    {
                        Object input = ZenvaRa.THTML.getItem(buttons, j);
                        if ("submit".Equals(ZenvaRa.THTML.getProperty(input, "type")))
                        {
                            type_submit_found = true;
                        }
                    }
                    if (item_id_found)
                    {
                        if (type_submit_found)
                        {
                            // The quantity goes into a units input when there is one. Otherwise
                            // the units select gets its selectedIndex set to the option whose
                            // value equals Units, and with duplicate values the last one wins.
                            if (target_button != null)
                            {
                                ZenvaRa.THTML.setProperty(target_button, "value", Units.ToString());
                            }
                            else
                            {
                                Object selects = ZenvaRa.THTML.getElementsByTagName(form, "select");
                                Object target_select = null;
                                for (int j = 0; j < ZenvaRa.THTML.length(selects); j++)
                                {
                                    Object iSelect = ZenvaRa.THTML.getItem(selects, j);
                                    if ("units".Equals(ZenvaRa.THTML.getProperty(iSelect, "name")))
                                    {
                                        target_select = iSelect;
                                    }
                                }
                                if (target_select != null)
                                {
                                    Object options = ZenvaRa.THTML.getElementsByTagName(target_select, "option");
                                    for (int j = 0; j < ZenvaRa.THTML.length(options); j++)
                                    {
                                        Object opt = ZenvaRa.THTML.getItem(options, j);
                                        if (Units.ToString().Equals(ZenvaRa.THTML.getProperty(opt, "value")))
                                        {
                                            ZenvaRa.THTML.setProperty(target_select, "selectedIndex", j);
                                        }
                                    }
                                }
                            }
                            // AutoSelect ticks the first radio of each group before applying the
                            // stored operations, and ignores whether they all applied. Without it,
                            // any operation that cannot be applied aborts the run.
                            if (AutoSelect)
                            {
                                SelectFirstRadios(inputs);
                                OperationList.ApplyAll(form);
                            }
                            else
                            {
                                if (!OperationList.ApplyAll(form))
                                {
                                    Abort("色／サイズ等選択不可");
                                    return;
                                }
                            }
                            // The basket and order branches do the same thing: the form itself is
                            // submitted, not a button, and the run waits for the cart-added page.
                            // In other phases nothing is submitted.
                            if (phase == Phase.Basket)
                            {
                                //買い物カゴへ入れる
                                ZenvaRa.THTML.callFunction(form, "submit", null);
                                slot = Slot.CartAdded;
                                this.shopWatcher.StartWait();
                            }
                            else if (phase == Phase.Order)
                            {
                                ZenvaRa.THTML.callFunction(form, "submit", null);
                                slot = Slot.CartAdded;
                                this.shopWatcher.StartWait();
                            }
                            return;
                        }
                    }
                }
            }
            Abort("商品情報なし");
        }

        /// <summary>
        /// Ends a successful basket run: it resets the schedule list, saves, logs and returns the
        /// browser to the pool. Unlike CompleteOrder, it leaves the item's Watched setting
        /// unchanged.
        /// </summary>
        private void CompleteBasket()
        {
            ScheduleList.ResetSchedules();

            this.owner.Core.Save();
            // Cleared before release, so the pooled browser keeps no reference to this item's
            // page.
            this.shopWatcher.CurrentUrl = null;

            Log log = new Log();
            log.Type = LogTypes.Information;
            log.Message = string.Format(BasketAddedMessage, ItemName, ShopName);
            WriteLog(log);

            slot = Slot.Item;
            this.phase = Phase.Check;
            this.running = false;
            this.ReleaseWatcher();
        }

        /// <summary>
        /// 同じnameを持つラジオボタンを適当に選択する
        /// </summary>
        /// <param name="arr"></param>
        private void SelectFirstRadios(Object arr)
        {
            // Checks the first radio of each name group among the given inputs. Names already seen
            // are skipped, so later radios of the same group stay as they are.
            System.Collections.ObjectModel.Collection<string> names = new System.Collections.ObjectModel.Collection<string>();
            for (int ii = 0; ii < ZenvaRa.THTML.length(arr); ii++)
            {
                object item = ZenvaRa.THTML.getItem(arr, ii);
                if ("radio".Equals(ZenvaRa.THTML.getProperty(item, "type")))
                {
                    String name = ZenvaRa.THTML.getProperty(item, "name").ToString();
                    if (!names.Contains(name))
                    {
                        names.Add(name);
                        ZenvaRa.THTML.setProperty(item, "checked", true);
                    }
                }
            }
        }

        /// <summary>
        /// アクセス集中フォーマット
        /// </summary>
        private bool IsBusyPage(object arg)
        {
            // True when the body text contains either of the two messages: the heavy-traffic
            // notice or the not-accepting-orders notice. OnBrowserNavigated uses the result to
            // decide on a go-back retry.
            IWebBrowserApp browser = (IWebBrowserApp)arg;
            Object document = browser.Document;
            Object body = ZenvaRa.THTML.getProperty(document, "body");
            string str1 = ZenvaRa.THTML.getProperty(body, "innerText").ToString();
            if (str1.IndexOf("現在、アクセスが集中し、ページを閲覧しにくい状態になっております") >= 0)
            {
                return true;
            }
            if (str1.IndexOf("現在は注文を受付けておりません。") >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clicks the first element named submit, whatever its label. It returns true only when the
        /// label contains 買い物かごへすすむ; a non-string label counts as empty. With no such element,
        /// nothing is clicked and it returns false.
        /// </summary>
        private bool ClickCartSubmit(object arg)
        {
            IWebBrowserApp browser = (IWebBrowserApp)arg;
            Object buttons = ZenvaRa.THTML.getElementsByName(browser.Document, "submit");
            if(ZenvaRa.THTML.length(buttons) > 0)
            {
                Object button = ZenvaRa.THTML.getItem(buttons, 0);
                Object str = ZenvaRa.THTML.getProperty(button, "value");
                ZenvaRa.THTML.callFunction(button, "click");

                String text = "";
                if (str is String)
                {
                    text = (String)str;
                }
                
                if(text.IndexOf("買い物かごへすすむ") >= 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
