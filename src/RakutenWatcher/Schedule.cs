using System;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Reflection;

namespace RakutenWatcher
{
    /// <summary>
    /// スケジュール（予約）のカプセル化クラス
    /// </summary>
    [Obfuscation(StripAfterObfuscation=false)]
    [Serializable ()]
    public class Schedule : ScheduleItem
    {
        //==================================================
        // メンバ変数
        //==================================================
        [Obfuscation(Exclude=false, StripAfterObfuscation=false)]
        private int m_ActionCount;   // 実行回数


        //==================================================
        // コンストラクタ
        //==================================================
        #region Schedule コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Schedule()
        {
            // A run needs ActionTime to be later than the last time. Starting at now means a time
            // already in the past does not fire straight away.
            m_LastTime = DateTime.Now;

            // The default time is the next full hour. For example, 14:25:10.300 becomes
            // 15:00:00.000.
            DateTime dt = DateTime.Now;
            dt = dt.AddHours(1);
            dt = dt.AddMinutes(0-dt.Minute);
            dt = dt.AddSeconds(0-dt.Second);
            dt = dt.AddMilliseconds(0 - dt.Millisecond);

            m_ActionTime = dt;

            m_Repeat = Repeats.Once;
            m_Action = Actions.Order;
        }
        #endregion
        #region Schedule(Schedule schedule)
        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        public Schedule(Schedule schedule)
        {
            m_LastTime = schedule.m_LastTime;
            m_ActionTime = schedule.m_ActionTime;
            m_Repeat = schedule.m_Repeat;
            m_Action = schedule.m_Action;
        }
        #endregion


		//==================================================
		// プロパティ
		//==================================================
        #region Action プロパティ
        [XmlAttribute ()]
        public Actions Action
        {
            get { return m_Action; }
            set { m_Action = value; }
        }
        #endregion
        #region ActionTime プロパティ
        [XmlAttribute ()]
        public DateTime ActionTime
        {
            get
            {
                // For daily repeats, the getter moves the stored time by whole days into the
                // window from about one minute ago to about one day ahead. Reading the property
                // changes the field.
                if (Repeat == Repeats.Day)
                {
                    // This steps back while the time is still ahead after subtracting a day. A
                    // stored time several days ahead therefore comes back to the next occurrence.
                    while (m_ActionTime.AddMinutes(1).AddDays(-1) > DateTime.Now)
                    {
                        m_ActionTime = m_ActionTime.AddDays(-1);
                    }
                
                    // The time moves to the next day only once it is more than a minute past. At
                    // 10:00, a time of 09:59:30 stays today, but 09:30 moves to tomorrow.
                    while (m_ActionTime.AddMinutes(1) < DateTime.Now)
                    {
                        m_ActionTime = m_ActionTime.AddDays(1);
                    }
                }

                return m_ActionTime;
            }
            set { m_ActionTime = value; }
        }
        #endregion
        #region Repeat プロパティ
        [XmlAttribute ()]
        public Repeats Repeat
        {
            get { return m_Repeat; }
            set { m_Repeat = value; }
        }
        #endregion


        //==================================================
        // メソッド
        //==================================================
        #region void LoadFromRegistry(RegistryKey rootKey)
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void LoadFromRegistry(RegistryKey rootKey)
        {
            // ActionTime is stored as ticks in a QWORD. A missing value gives 0 ticks, which is
            // DateTime.MinValue.
            ActionTime = new DateTime( (long)rootKey.GetValue("ActionTime", 0L) );
            Repeat = (Repeats)rootKey.GetValue("Repeat");
            Action = (Actions)rootKey.GetValue("Action", this.Action);
        }
        #endregion
        #region void SaveToRegistry(RegistryKey rootKey)
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void SaveToRegistry( RegistryKey rootKey )
        {
            // The time is read through the getter, so a daily schedule is saved at its
            // rolled-forward time.
            rootKey.SetValue("ActionTime", this.ActionTime.Ticks, RegistryValueKind.QWord);
            rootKey.SetValue("Repeat", this.Repeat, RegistryValueKind.DWord);
            rootKey.SetValue("Action", this.Action, RegistryValueKind.DWord);
        }
        #endregion
        #region bool IsOrderDue()
        /// <summary>
        /// 期限が過ぎたかの確認
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public bool IsOrderDue()
        {
            // 動作判定
            if (Action != Actions.Order)
                return false;

            return CanRun();
        }
        #endregion
        #region bool IsBasketDue()
        /// <summary>
        /// 期限が過ぎたかの確認
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public bool IsBasketDue()
        {
            // 動作判定
            if (Action != Actions.Basket)
                return false;
                
            return CanRun();
        }
        #endregion
        #region CanRun()
        /// <summary>
        /// 実行可能かを判定
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        private bool CanRun()
        {
            int actMax;

            // The first check after ActionTime passes fires once and sets a retry budget of 24 or
            // 8. After that, each retry waits more than actMax seconds, which is 3 or 15. In the
            // normal case this gives 1 run plus 8 retries spaced over 15 s apart. A daily schedule
            // rolls to tomorrow about a minute after its time, which ends the retries.
            if (this.ActionTime < DateTime.Now)
            {
                if (this.ActionTime > this.m_LastTime)
                {
                    if (AppConfig.SlimePcMode)
                    {
                        this.m_ActionCount = 24;
                    }
                    else
                    {
                        this.m_ActionCount = 8;
                    }
                    // Setting the last time past ActionTime stops this branch from firing again
                    // for the same time.
                    this.m_LastTime = DateTime.Now;
                    return true;
                }
                else
                {
                    if (AppConfig.SlimePcMode)
                    {
                        actMax = 3;
                    }
                    else
                    {
                        actMax = 15;
                    }
                    if (this.m_ActionCount > 0)
                    {
                        if (this.m_LastTime.AddSeconds(actMax) < DateTime.Now)
                        {
                            this.m_ActionCount--;
                            this.m_LastTime = DateTime.Now;
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion
        #region void ResetDueState()
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void ResetDueState()
        {
            this.m_LastTime = DateTime.Now;
            // Zeroing the count cancels any retries that are still pending.
            this.m_ActionCount = 0;
        }
        #endregion
    }
}
