/*
 * Holds the timing and form settings for an automated order or cart-in on a web page, each stored
 * in and restored from a registry key. RwSchedule keeps a target time, a repeat mode and an action
 * kind. It is polled through isStartOrder or isStartBasket, which report true once when the time
 * passes and then again at spaced intervals while retries remain, until finishOrder is called.
 * RwOperation pairs a form field name with a value and applies it to a page form by choosing a
 * matching select option or checking a matching input.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Web;

namespace RakutenWatcher
{
    /// <summary>
    /// スケジュール
    /// </summary>
    public class RwSchedule
    {
        /// <summary>
        /// レジストリを扱う ActionTime
        /// </summary>
        public const string REG_KEY_ACTION_TIME = "ActionTime";
        /// <summary>
        /// レジストリを扱う Repeat
        /// </summary>
		public const string REG_KEY_REPEAT = "Repeat";
        /// <summary>
        /// レジストリを扱う Action
        /// </summary>
		public const string REG_KEY_ACTION = "Action";

        /// <summary>
        /// リトライ回数
        /// </summary>
        protected const int RETRY_COUNT = 8;
        /// <summary>
        /// リトライ間隔（秒単位）
        /// </summary>
        protected const int RETRY_INTERVAL = 15;

        /// <summary>
        /// 次の実行時間
        /// </summary>
        protected DateTime m_ActionTime;
        /// <summary>
        /// サイクル
        /// </summary>
		protected Repeats m_repeat;
        /// <summary>
        /// 動作の種類
        /// </summary>
		protected Actions m_Action;

        /// <summary>
        /// リトライカウント
        /// </summary>
        private int m_retryCount = 0;
        /// <summary>
        /// 最後に操作したとき
        /// </summary>
        protected DateTime m_lastTime = DateTime.Now;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RwSchedule()
        {
            // Rounds up to the next full hour, for example 10:37:12.500 becomes 11:37:12.500, then
            // 11:00:12.500, then 11:00:00.500, and finally 11:00:00.000.
            DateTime tmp = DateTime.Now;
            tmp = tmp.AddHours(1);
            tmp = tmp.AddMinutes(-tmp.Minute);
            tmp = tmp.AddSeconds(-tmp.Second);
            tmp = tmp.AddMilliseconds(-tmp.Millisecond);//おまけ

            m_ActionTime = tmp;
            m_repeat = Repeats.Once;
			m_Action = Actions.Order;
		}

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="schedule"></param>
        public RwSchedule(RwSchedule schedule)
        {
            // The retry counter is not copied, so a copy starts with no pending retries.
            m_lastTime = schedule.m_lastTime;
            m_ActionTime = schedule.m_ActionTime;
			m_repeat = schedule.m_repeat;
			m_Action = schedule.m_Action;
		}

        /// <summary>
        /// 次の実行時間のプロパティ
        /// </summary>
		public DateTime ActionTime
        {
            get
            {
                //毎日のリピートの場合
                if (Repeat == Repeats.Day)
                {
                    // Moves back a day at a time while the occurrence one day earlier is still
                    // less than a minute old or in the future. The getter therefore changes the
                    // stored time as a side effect.
                    while (m_ActionTime.AddMinutes(1).AddDays(-1).CompareTo(DateTime.Now) > 0)
                    {
                        m_ActionTime = m_ActionTime.AddDays(-1);
                    }
                    // Moves forward until the time plus one minute is no longer in the past. For
                    // example, with 09:00 three days ago and now at 09:00:30, it stops at today's
                    // 09:00. An occurrence stays current for one minute after it passes, which
                    // gives isStart time to see it.
                    while (m_ActionTime.AddMinutes(1).CompareTo(DateTime.Now) < 0)
                    {
                        m_ActionTime = m_ActionTime.AddDays(1);
                    }
                }
                
                return m_ActionTime;
            }
            set
            {
                m_ActionTime = value;
            }
        }

        /// <summary>
        /// 繰り返しのプロパティ
        /// </summary>
		public Repeats Repeat
        {
            get
            {
                return m_repeat;
            }
            set
            {
                m_repeat = value;
            }
        }

        /// <summary>
        /// 動作の種類のプロパティ
        /// </summary>
		public Actions Action
        {
            get
            {
                return m_Action;
            }
            set
            {
                m_Action = value;
            }
        }

        /// <summary>
        /// レジストリから読み込む
        /// </summary>
        /// <param name="reg"></param>
		public void load(RegistryKey reg)
        {
            // A missing value gives 0 ticks, which is DateTime.MinValue.
            ActionTime = new DateTime((long)reg.GetValue(REG_KEY_ACTION_TIME, 0L));
			Repeat = (Repeats)reg.GetValue(REG_KEY_REPEAT);
			// A missing Action value keeps the current one.
			Action = (Actions)reg.GetValue(REG_KEY_ACTION, Action);
		}

        /// <summary>
        /// レジストリに書き込む
        /// </summary>
        /// <param name="reg"></param>
		public void save(RegistryKey reg)
        {
            // The time is stored as ticks in a QWord and the enums as DWords, matching the casts
            // in load.
            reg.SetValue(REG_KEY_ACTION_TIME, ActionTime.Ticks, RegistryValueKind.QWord);
			reg.SetValue(REG_KEY_REPEAT, Repeat, RegistryValueKind.DWord);
			reg.SetValue(REG_KEY_ACTION, Action, RegistryValueKind.DWord);
		}

        /// <summary>
        /// 時間になったのか判定する関数（予約クリック用）
        /// </summary>
        /// <returns></returns>
        public bool isStartOrder()
        {
            if (Action == Actions.Order)
            {
                return isStart();
            }
            return false;
        }

        /// <summary>
        /// 時間になったのか判定する関数（カートイン用）
        /// </summary>
        /// <returns></returns>
        public bool isStartBasket()
        {
            if (Action == Actions.Basket)
            {
                return isStart();
            }
            return false;
        }
        
        /// <summary>
        /// 時間になったのか判定する関数
        /// </summary>
        /// <returns></returns>
        private bool isStart()
        {
            // Nothing fires before the target time. For Day repeats, reading ActionTime can
            // already have moved it to the next day.
            if (ActionTime.CompareTo(DateTime.Now) < 0) //設定時刻を超えているか
            {
                // The first pass fires because ActionTime is later than the last firing. Setting
                // m_lastTime to now then sends later calls for the same occurrence into the retry
                // branch.
                if (ActionTime.CompareTo(m_lastTime) > 0) //最後に動作した時間を考慮
                {
                    //新規に実行
                    if (AppConfig.SlimePcMode)
                    {
                        // 自分自身をテストする時は、テスト回数を上げる
                        m_retryCount = RETRY_COUNT * 3;
                    }
                    else
                    {
                        // Allows RETRY_COUNT further firings after the first one.
                        m_retryCount = RETRY_COUNT;
                    }
                    m_lastTime = DateTime.Now;
                    return true;
                }
                else
                {
                    //リトライ
                    int tmp;
                    if (AppConfig.SlimePcMode)
                    {
                        // 自分自身をテストする時は、間隔を短くする
                        tmp = 3;
                    }
                    else
                    {
                        tmp = RETRY_INTERVAL;
                    }
                    // Fires again only when retries remain and the interval has passed since the
                    // last firing. For example, with 15 seconds and 8 retries, the repeats come at
                    // about 15 second steps for about 2 minutes. For Day repeats they end early
                    // once the one-minute window moves ActionTime to the next day.
                    if (m_retryCount > 0 && m_lastTime.AddSeconds(tmp).CompareTo(DateTime.Now) < 0)
                    {
                        --m_retryCount;
                        m_lastTime = DateTime.Now;
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// 予約操作を完遂したことによる操作
        /// </summary>
        public void finishOrder()
        {
            // Zeroing the counter stops further retries. Moving m_lastTime to now keeps the same
            // occurrence from firing as new again.
            m_lastTime = DateTime.Now;
            m_retryCount = 0;
        }
    }
    
    /// <summary>
    /// 購入操作
    /// </summary>
    public class RwOperation
    {
        /// <summary>
        /// レジストリを扱う Name
        /// </summary>
        public const string REG_KEY_NAME = "Name";
        /// <summary>
        /// レジストリを扱う Value
        /// </summary>
        public const string REG_KEY_VALUE = "Value";

        /// <summary>
        /// フォーム名
        /// </summary>
        protected string m_Name = "";
        /// <summary>
        /// 設定値
        /// </summary>
        protected string m_Value = "";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RwOperation()
        {
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="item"></param>
        public RwOperation(RwOperation item)
        {
            m_Name = item.m_Name;
            m_Value = item.m_Value;
        }

        /// <summary>
        /// フォーム名を扱うプロパティ
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// 設定値を扱うプロパティ
        /// </summary>
        public string Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }

        /// <summary>
        /// 登録したフォーム名と設定値で、
        /// 設定する関数
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
		public bool SetOperation(object form)
        {
            // Select elements are searched first. The first select whose name matches and that has
            // an option with the stored value gets that option's index as selectedIndex.
            object selects = ZenvaRa.THTML.getElementsByTagName(form, "select");
            for (int c = 0; c < ZenvaRa.THTML.length(selects); c++)
            {
                object select = ZenvaRa.THTML.getItem(selects, c);

                if (Name.Equals(ZenvaRa.THTML.getProperty(select, "name")))
                {
                    object options = ZenvaRa.THTML.getElementsByTagName(select, "option");

                    int len = ZenvaRa.THTML.length(options);
                    for (int cOption = 0; cOption < len; cOption++)
                    {
                        object option = ZenvaRa.THTML.getItem(options, cOption);
                        // string.Equals(object) matches only when the property comes back as a
                        // string with the same text.
                        if (Value.Equals(ZenvaRa.THTML.getProperty(option, "value")))
                        {
                            ZenvaRa.THTML.setProperty(select, "selectedIndex", cOption);
                            return true;
                        }
                    }
                }
            }

            // Input elements are tried only when no select matched. A matching input is checked,
            // which suits radio buttons and checkboxes.
            object inputs = ZenvaRa.THTML.getElementsByTagName(form, "input");
            for (int c = 0; c < ZenvaRa.THTML.length(inputs); c++)
            {
                object input = ZenvaRa.THTML.getItem(inputs, c);

                if (Name.Equals(ZenvaRa.THTML.getProperty(input, "name")))
                {
                    if (Value.Equals(ZenvaRa.THTML.getProperty(input, "value")))
                    {
                        ZenvaRa.THTML.setProperty(input, "checked", true);
                        return true;
                    }
                }
            }

            // No select option or input matched both the name and the value, so the form is left
            // unchanged.
            return false;
        }

        /// <summary>
        /// レジストリから読み込む
        /// </summary>
        /// <param name="reg"></param>
        public void load(RegistryKey reg)
        {
            // Missing values load as empty strings.
            Name = reg.GetValue(REG_KEY_NAME, "").ToString();
            Value = reg.GetValue(REG_KEY_VALUE, "").ToString();
        }

        /// <summary>
        /// レジストリに書き込む
        /// </summary>
        /// <param name="reg"></param>
        public void save(RegistryKey reg)
        {
            reg.SetValue(REG_KEY_NAME, Name);
            reg.SetValue(REG_KEY_VALUE, Value);
        }
    }
}
