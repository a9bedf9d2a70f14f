/*
 * Holds one watched shop item and maps it to XML through its attribute-marked properties and to a
 * registry key through LoadFromRegistry and SaveToRegistry, which use matching value names. Most
 * state lives in members inherited from ItemBase. The properties here do one of three things: pass
 * values straight through, turn empty strings into null so the serializer leaves them out, or
 * derive values. For example, the TimeSale setter parses a sale window into StartTime and
 * ExpireTime, which HanbaiStatus then tests against LastAccess. Each instance, including each
 * copy, takes a fresh key from RwDocument.NextUniqueKey, and FindByKey and RwItems.FindItem match
 * on that key.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace RakutenWatcher
{
    [Serializable, XmlRoot("Item"), Obfuscation(StripAfterObfuscation = false)]
    public class Item : ItemBase
    {
        /// <summary>
        /// Identity of this instance for the current run only. UniqueKey is XmlIgnore, so the key
        /// is not serialized and a reloaded item gets a new one.
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        string m_UniqueID = null;
        /// <summary>
        /// Key of the owning group, stamped by RwItems.AddItem and RwItems.GroupKey. A copy keeps
        /// the source's group.
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        string m_GroupId = null;

        /////////////////////////////////////////////////////
        // コンストラクタ
        /////////////////////////////////////////////////////
        public Item()
            : base()
        {
            // Keys come from a process-wide locked counter, so no two items created in one run
            // share a key.
            m_UniqueID = RwDocument.NextUniqueKey();
        }
        // コピーコンストラクタ
        public Item(Item item)
        {
            // The copy gets its own key rather than the source's, so FindByKey tells it apart from
            // the item it came from.
            m_UniqueID = RwDocument.NextUniqueKey();
            m_GroupId = item.m_GroupId;

            // Members are copied one by one after the implicit base constructor has run. A member
            // added to ItemBase must also be copied here, or the copy keeps that constructor's
            // default.
            DefaultAction = item.DefaultAction;
            m_AutoSelect = item.m_AutoSelect;
            IsAvailable = item.IsAvailable;
            m_CreditCardFlag = item.m_CreditCardFlag;
            m_Delivery = item.m_Delivery;
            IntervalSeconds = item.IntervalSeconds;
            m_ItemCaption = item.m_ItemCaption;
            m_ItemId = item.m_ItemId;
            m_ItemName = item.m_ItemName;
            m_ItemNumber = item.m_ItemNumber;
            m_LastAccess = item.m_LastAccess;
            m_MediumImageUrl = item.m_MediumImageUrl;
            m_Notes = item.m_Notes;
            // m_Operations and m_Schedules are copied, so changing the copy's operations or
            // schedules leaves the source's lists as they are.
            m_Operations = new RwOperations(item.m_Operations);
            m_QuickOrder = item.m_QuickOrder;
            m_Payment = item.m_Payment;
            m_PointNum = item.m_PointNum;
            PointPriorityMode = item.PointPriorityMode;
            PointUsage = item.PointUsage;
            m_PostageFlag = item.m_PostageFlag;
            m_Price = item.m_Price;
            m_PriceLimit = item.m_PriceLimit;
            m_Rest = item.m_Rest;
            m_ReviewAverage = item.m_ReviewAverage;
            m_ReviewCount = item.m_ReviewCount;
            m_Schedules = new RwScheduleList(item.m_Schedules);
            m_SendMail = item.m_SendMail;
            m_ShopBid = item.m_ShopBid;
            m_ShopCode = item.m_ShopCode;
            m_ShopName = item.m_ShopName;
            m_ShopUrl = item.m_ShopUrl;
            m_SmallImageUrl = item.m_SmallImageUrl;
            m_TaxFlag = item.m_TaxFlag;
            m_TimeSale = item.m_TimeSale;
            StartTime = item.StartTime;
            ExpireTime = item.ExpireTime;
            Url = item.Url;
            UnitCount = item.UnitCount;
            m_Watched = item.m_Watched;
        }

        /////////////////////////////////////////////////////
        // プロパティ
        /////////////////////////////////////////////////////

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        [XmlIgnore]
        public string UniqueKey { get { return m_UniqueID; } }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        [XmlIgnore]
        public string GroupKey { get { return emptyToNull(m_GroupId); } set { m_GroupId = value; } }

        [XmlAttribute]
        public Actions Action
        {
            get { return DefaultAction; }
            set { DefaultAction = value; }
        }

        [XmlAttribute]
        public bool AutoSelect
        {
            get { return m_AutoSelect; }
            set { m_AutoSelect = value; }
        }

        [XmlAttribute]
        public bool Basket
        {
            get { return IsAvailable; }
            set { IsAvailable = value; }
        }

        [XmlAttribute]
        public string Delivery
        {
            get { return emptyToNull(m_Delivery); }
            set { m_Delivery = value; }
        }

        [XmlAttribute]
        public int Interval
        {
            get { return IntervalSeconds; }
            set
            {
                // Snaps value up to the first entry in AppConstants.IntervalSeconds that is at
                // least value. With a list of 30, 60, 120, a value of 45 stores 60, and 500
                // matches nothing and stores the last entry, 120.
                int[] intervals = AppConstants.IntervalSeconds;

                for (int n = 0; n < intervals.Length; n++)
                {
                    if (value <= intervals[n])
                    {
                        IntervalSeconds = intervals[n];
                        return;
                    }
                }
                // 合致するものがない場合、もっとも高い間隔に設定する
                IntervalSeconds = intervals[intervals.Length - 1];
            }
        }

        [XmlAttribute]
        public string ItemId
        {
            get { return m_ItemId; }
            set { m_ItemId = value; }
        }

        [XmlAttribute]
        public string ItemName
        {
            get { return emptyToNull(m_ItemName); }
            set { m_ItemName = value; }
        }

        [XmlAttribute]
        public string ItemNumber
        {
            get { return emptyToNull(m_ItemNumber); }
            set { m_ItemNumber = value; }
        }

        [XmlAttribute]
        public DateTime LastAccess
        {
            get { return m_LastAccess; }
            set { m_LastAccess = value; }
        }

        [XmlAttribute]
        public bool QuickOrder
        {
            get { return m_QuickOrder; }
            set { m_QuickOrder = value; }
        }

        public Note[] Notes
        {
            get
            {
                // Returns the notes only if at least one has a non-empty Value. An array whose
                // values are all null or "" reads as null, so XML output drops it.
                if (m_Notes == null)
                {
                    return null;
                }
                foreach (Note note in m_Notes)
                {
                    if (emptyToNull(note.Value) != null)
                    {
                        return m_Notes;
                    }
                }
                return null;
            }
            set { m_Notes = value; }
        }

        [XmlAttribute]
        public string Payment
        {
            get { return emptyToNull(m_Payment); }
            set { m_Payment = value; }
        }

        [XmlAttribute]
        public string PointNum
        {
            get { return emptyToNull(m_PointNum); }
            set { m_PointNum = value; }
        }
        
        [XmlAttribute]
        public PointPriority PointPriority
        {
            get { return PointPriorityMode; }
            set { PointPriorityMode = value; }
        }

        [XmlAttribute]
        public PointUse PointUseType
        {
            get { return PointUsage; }
            set { PointUsage = value; }
        }

        [XmlAttribute]
        public string Rest
        {
            get { return emptyToNull(m_Rest); }
            set { m_Rest = value; }
        }

        [XmlAttribute]
        public bool SendMail
        {
            get { return m_SendMail; }
            set { m_SendMail = value; }
        }

        [XmlAttribute]
        public string ShopBid
        {
            get { return emptyToNull(m_ShopBid); }
            set { m_ShopBid = value; }
        }

        [XmlAttribute]
        public string ShopCode
        {
            get { return emptyToNull(m_ShopCode); }
            set { m_ShopCode = value; }
        }
        
        [XmlAttribute]
        public string ShopName
        {
            get { return emptyToNull(m_ShopName); }
            set { m_ShopName = value; }
        }

        [XmlAttribute]
        public string ShopUrl
        {
            get { return emptyToNull(m_ShopUrl); }
            set { m_ShopUrl = value; }
        }

        [XmlAttribute]
        public string TimeSale
        {
            get { return emptyToNull(m_TimeSale); }
            set
            {
                m_TimeSale = value;
                // A null sale text is stored as "" so the Split below has a string to work on. The
                // getter still returns null for it.
                if (m_TimeSale == null)
                {
                    m_TimeSale = "";
                }
                try
                {
                    // A window is two times joined by the full-width '～'. Anything else, including
                    // no sale text, leaves the item open from DateTime.MinValue to
                    // DateTime.MaxValue.
                    string[] split = m_TimeSale.Split('～');
                    if (split.Length == 2)
                    {
                        StartTime = ParseDateTime(split[0]);
                        // The end is given to the minute and ParseDateTime sets seconds to zero,
                        // so 59 seconds are added to make that whole minute count. An end of
                        // 12時30分 becomes 12:30:59.
                        ExpireTime = ParseDateTime(split[1]).AddSeconds(59);
                    }
                    else
                    {
                        StartTime = DateTime.MinValue;
                        ExpireTime = DateTime.MaxValue;
                    }
                }
                catch (Exception)
                {
                    // A part that ParseDateTime cannot read also falls back to the open window
                    // instead of letting the setter throw, so XML or registry loading carries on
                    // with such text.
                    StartTime = DateTime.MinValue;
                    ExpireTime = DateTime.MaxValue;
                }
            }
        }

        [XmlAttribute]
        public int Units
        {
            get { return UnitCount; }
            set { UnitCount = value; }
        }

        [XmlAttribute]
        public string URL
        {
            get { return emptyToNull(Url); }
            set { Url = value; }
        }

        [XmlAttribute]
        public bool Watched
        {
            get { return m_Watched; }
            set
            {
                m_Watched = value;
                // 再規準になったら、スケジュールリストを初期化する
                if (!value)
                {
                    ScheduleList.ResetSchedules();
                }
                return;
            }
        }

        public Operation[] Operations
        {
            get
            {
                // m_Operations and m_Schedules are dereferenced without a null check, so the base
                // class must always supply them; an empty list reads as null and is left out of
                // the XML.
                if (m_Operations.Count == 0)
                {
                    return null;
                }

                // A new array is built on each read, so writing into it does not change
                // m_Operations.
                Operation[] array = new Operation[m_Operations.Count];
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = m_Operations[i];
                }
                return array;
            }
            set
            {
                // Assigning replaces the whole list: it is cleared first, and a null value leaves
                // it empty.
                m_Operations.ClearOperations();
                if (value == null)
                {
                    return;
                }
                for (int i = 0; i < value.Length; i++)
                {
                    m_Operations.AddOperation(value[i]);
                }
            }
        }

        public Schedule[] Schedules
        {
            get
            {
                if (m_Schedules.Count == 0)
                {
                    return null;
                }

                Schedule[] array = new Schedule[m_Schedules.Count];
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = m_Schedules[i];
                }
                return array;
            }
            set
            {
                // As with Operations, the list is emptied before the new schedules go in, so null
                // clears it.
                m_Schedules.ClearSchedules();
                if (value == null)
                {
                    return;
                }
                for (int i = 0; i < value.Length; i++)
                {
                    // Adding goes through ScheduleList, which is the same object as the m_Schedules
                    // that was just cleared.
                    ScheduleList.AddSchedule(value[i]);
                }
            }
        }

        [XmlIgnore]
        public DateTime TimeSaleFrom
        {
            get { return StartTime; }
        }

        [XmlIgnore]
        public DateTime TimeSaleTo
        {
            get { return ExpireTime; }
        }

        [XmlIgnore]
        public string HanbaiStatus
        {
            get
            {
                string status;
                if (Basket)
                {
                    // The moment tested is the stored LastAccess, not the current clock. Both ends
                    // of the window are inclusive. With the open window from MinValue to MaxValue,
                    // a purchasable item always reads 販売中.
                    DateTime dtNow = this.LastAccess;
                    if((dtNow.CompareTo(this.TimeSaleFrom) >= 0) && (dtNow.CompareTo(TimeSaleTo) <= 0))
                    {
                        status = "販売中";
                    }
                    else if(dtNow.CompareTo(this.TimeSaleFrom) < 0)
                    {
                        status = "販売期間前";
                    }
                    else
                    {
                        status = "販売終了";
                    }
                }
                else
                {
                    // An item that cannot go into the basket is reported as not purchasable,
                    // whatever its sale window.
                    status = "購入不可";
                }
                return status;
            }
        }

        [XmlIgnore]
        public int IntervalIndex
        {
            get
            {
                // Gives the position of the current interval in AppConstants.IntervalSeconds, or 0
                // if the current value is not one of the entries.
                int[] intervals = AppConstants.IntervalSeconds;
                for (int n = 0; n < intervals.Length; n++)
                {
                    if (IntervalSeconds == intervals[n])
                    {
                        return n;
                    }
                }
                return 0;
            }
            set
            {
                int[] intervals = AppConstants.IntervalSeconds;
                // An index outside the list is ignored and leaves the interval unchanged.
                if (0 <= value && value < intervals.Length)
                {
                    IntervalSeconds = intervals[value];
                }
                return;
            }
        }

        /////////////////////////////////////////////////////
        // reg-db.ini特有の項目
        /////////////////////////////////////////////////////

        // 価格
        [XmlAttribute]
        public string Price
        {
            get { return emptyToNull(m_Price); }
            set { m_Price = value; }
        }

        // 価格上限
        [XmlAttribute]
        public string PriceLimit
        {
            get { return emptyToNull(m_PriceLimit); }
            set { m_PriceLimit = value; }
        }

        [XmlIgnore]
        public string ItemCaption
        {
            get { return emptyToNull(m_ItemCaption); }
            set { m_ItemCaption = value; }
        }

        // 商品画像(小)
        [XmlIgnore]
        public string SmallImageUrl
        {
            get { return emptyToNull(m_SmallImageUrl); }
            set { m_SmallImageUrl = value; }
        }

        // 商品画像(中)
        [XmlIgnore]
        public string MediumImageUrl
        {
            get { return emptyToNull(m_MediumImageUrl); }
            set { m_MediumImageUrl = value; }
        }

        // 消費税
        [XmlAttribute]
        public bool TaxFlag
        {
            get { return m_TaxFlag; }
            set { m_TaxFlag = value; }
        }

        [XmlIgnore]
        public string TaxText
        {
            get
            {
                if (m_TaxFlag)
                {
                    return "税別";
                }
                else
                {
                    return "税込";
                }
            }
        }

        // 送料
        [XmlIgnore]
        public bool PostageFlag
        {
            get { return m_PostageFlag; }
            set { m_PostageFlag = value; }
        }

        [XmlIgnore]
        public string PostageText
        {
            get
            {
                if (m_PostageFlag)
                {
                    return "送料別";
                }
                else
                {
                    return "送料込";
                }
            }
        }

        // クレジットカード
        [XmlIgnore]
        public bool CreditCardFlag
        {
            get { return m_CreditCardFlag; }
            set { m_CreditCardFlag = value; }
        }

        // レビュー数
        [XmlIgnore]
        public string ReviewCount
        {
            get { return emptyToNull(m_ReviewCount); }
            set { m_ReviewCount = value; }
        }

        // レビュー平均
        [XmlIgnore]
        public string ReviewAverage
        {
            get { return emptyToNull(m_ReviewAverage); }
            set { m_ReviewAverage = value; }
        }

        [XmlIgnore]
        public RwScheduleList ScheduleList
        {
            get { return m_Schedules; }
        }

        [XmlIgnore]
        public RwOperations OperationList
        {
            get { return m_Operations; }
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        private string emptyToNull(string str)
        {
            // Only "" is mapped. Null passes through as null and whitespace is kept, so through
            // these properties both "" and null read as null.
            if (str == "")
            {
                return null;
            }
            return str;
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        protected DateTime ParseDateTime(string date)
        {
            string strYear = null, strMonth = null, strDay = null, strHour = null, strMinute = null;
            // The text is cut at each 年, 月, 日, 時 and 分 marker. A value written as
            // year年month月day日hour時minute分 therefore splits into the five numbers plus a trailing
            // empty part. With fewer than five parts the strings stay null and int.Parse throws,
            // which the TimeSale setter catches.
            string[] split = date.Split(new char[] { '年', '月', '日', '時', '分' });
            if (split.Length >= 5)
            {
                strYear = split[0];
                strMonth = split[1];
                strDay = split[2];
                strHour = split[3];
                strMinute = split[4];
            }
            // Numbers out of range for a date or time make the DateTime constructor throw.
            return new DateTime(
                int.Parse(strYear), int.Parse(strMonth), int.Parse(strDay), int.Parse(strHour), int.Parse(strMinute), 0);
        }

        /// <summary>
        /// 特定のアイテムかどうかを取得
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public Item FindByKey(object value)
        {
            // Matches the run-time key against value.ToString(), so a key string or any object
            // whose ToString gives the key will match. value must not be null.
            if (m_UniqueID.Equals(value.ToString()))
            {
                return this;
            }
            else
            {
                return null;
            }
        }
        
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void LoadFromRegistry(RegistryKey key)
        {
            // Each read supplies a default for a missing value. Missing strings come back as ""
            // and then read as null through the properties.
            URL = (string)key.GetValue("URL", "");
            ShopBid = (string)key.GetValue("ShopBid", "");
            ShopName = (string)key.GetValue("ShopName", "");
            ShopCode = (string)key.GetValue("ShopCode", "");
            ItemId = (string)key.GetValue("ItemId", "");
            ItemName = (string)key.GetValue("ItemName", "");
            // Interval and Units default to their current values. Interval goes through its
            // setter, so a stored number is snapped to a listed interval.
            Interval = (int)key.GetValue("Interval", Interval);
            Action = (Actions)key.GetValue("Action", Action);
            // Flags are stored as DWORD numbers, and any non-zero value means true. The (int)
            // casts need the stored values to be DWORDs.
            SendMail = ((int)key.GetValue("SendMail", 0) != 0) ? true : false;
            Units = (int)key.GetValue("Units", Units);
            // Watched must be set before the schedules are loaded. Setting it to false resets the
            // schedule list, so doing this after LoadScheduleList below would discard what was
            // just read.
            Watched = ((int)key.GetValue("Watched", 0) != 0) ? true : false;
            AutoSelect = ((int)key.GetValue("AutoSelect", 0) != 0) ? true : false;
            Basket = ((int)key.GetValue("Basket", 0) != 0) ? true : false;
            // Setting TimeSale also recomputes StartTime and ExpireTime from the stored text.
            TimeSale = (string)key.GetValue("TimeSale", "");
            Rest = (string)key.GetValue("Rest", "");
            // LastAccess is kept as DateTime ticks in a QWORD. A missing value gives tick 0, which
            // is DateTime.MinValue.
            LastAccess = new DateTime((long)key.GetValue("LastAccess", (long)0));
            ItemNumber = (string)key.GetValue("ItemNumber", "");
            // The schedule and operation lists read their own values from this same key.
            ScheduleList.LoadScheduleList(key);
            OperationList.LoadOperationList(key);
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void SaveToRegistry(RegistryKey key)
        {
            // Properties that return null for empty strings are written as "", since SetValue
            // refuses null.
            key.SetValue("URL", URL ?? "");
            key.SetValue("ShopBid", ShopBid ?? "");
            key.SetValue("ShopName", ShopName ?? "");
            key.SetValue("ShopCode", ShopCode ?? "");
            key.SetValue("ItemId", ItemId ?? "");
            key.SetValue("ItemName", ItemName ?? "");
            key.SetValue("Interval", Interval);
            // Action is stored as its integer value, which the (Actions) cast in LoadFromRegistry
            // reads back.
            key.SetValue("Action", (int)Action, RegistryValueKind.DWord);
            key.SetValue("SendMail", SendMail, RegistryValueKind.DWord);
            key.SetValue("Units", Units);
            key.SetValue("AutoSelect", AutoSelect, RegistryValueKind.DWord);
            key.SetValue("Watched", Watched, RegistryValueKind.DWord);
            key.SetValue("Basket", Basket, RegistryValueKind.DWord);
            key.SetValue("TimeSale", TimeSale ?? "");
            key.SetValue("Rest", Rest ?? "");
            // Ticks are written as a QWORD to match the long that LoadFromRegistry reads.
            key.SetValue("LastAccess", LastAccess.Ticks, RegistryValueKind.QWord);
            key.SetValue("ItemNumber", ItemNumber ?? "");
            ScheduleList.SaveScheduleList(key);
            OperationList.SaveOperationList(key);
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public string ExtractShopSlug()
        {
            // An empty URL reads as null, so it is searched as "" and gives "".
            int iTopIndex = (URL ?? "").IndexOf("rakuten.co.jp/");
            if (iTopIndex == -1)
            {
                return "";
            }

            iTopIndex += "rakuten.co.jp/".Length;
            int iEndIndex = URL.IndexOf("/", iTopIndex);
            // A URL with no '/' after the shop part, for example one that ends with the slug,
            // gives "".
            if (iEndIndex == -1)
            {
                return "";
            }
            return URL.Substring(iTopIndex, iEndIndex - iTopIndex);
        }
    }

}
