using System;
using Microsoft.Win32;

namespace RakutenWatcher
{
	/// <summary>
	/// One watched item and its settings, stored as registry values under the names below. Key
	/// identifies the item; ParentKey links it to its parent entry.
	/// </summary>
	public class RwItem
	{
		public const string REG_KEY_URL = "URL";
		public const string REG_KEY_ITEM_ID = "ItemId";
		public const string REG_KEY_ITEM_NAME = "ItemName";
		public const string REG_KEY_ITEM_NUMBER = "ItemNumber";
		public const string REG_KEY_SHOP_BID = "ShopBid";
		public const string REG_KEY_SHOP_NAME = "ShopName";
		public const string REG_KEY_INTERVAL = "Interval";
		public const string REG_KEY_ACTION = "Action";
		public const string REG_KEY_SEND_MAIL = "SendMail";
		public const string REG_KEY_UNITS = "Units";
		public const string REG_KEY_TIME_SALE = "TimeSale";
		public const string REG_KEY_REST = "Rest";
		public const string REG_KEY_LAST_ACCESS = "LastAccess";
		public const string REG_KEY_BASKET = "Basket";

		protected bool m_Basket = false;
		protected bool m_SendMail = false;
		protected bool m_Watched = false;
		protected string m_URL = "";
		protected string m_ShopBid = "";
		protected string m_ShopName = "";
		protected string m_ShopUrl = "";
		protected string m_ShopCode = "";
		protected string m_ItemId = "";
		protected string m_ItemName = "";
		protected string m_ItemNumber = "";
		protected string m_TimeSale = "";
		protected string m_Rest = "";
		protected DateTime m_TimeSaleFrom = DateTime.MinValue;
		protected DateTime m_TimeSaleTo = DateTime.MaxValue;

		// 調査状況
      public const string HANBAI_OK = "販売中";
      public const string HANBAI_BEF = "販売期間前";
      public const string HANBAI_AFT = "販売終了";
      public const string HANBAI_NG = "購入不可";

		// ユーザー設定項目
		protected DateTime m_LastAccess = DateTime.MinValue;
		protected int m_Interval = 60;
		protected Actions m_Action = Actions.Popup;
		protected int m_Units = 1;

		private string m_Key;
		private string m_ParentKey = null;

		public RwItem()
		{
			m_Key = RwDocument.createKey();
		}
		/// <summary>
		/// The copy keeps the same Key and ParentKey, so findItem treats the copy and the source as
		/// the same item.
		/// </summary>
		public RwItem(RwItem item)
		{
			m_Key = item.m_Key;
			m_ParentKey = item.m_ParentKey;
			m_URL = item.m_URL;
			m_ShopBid = item.m_ShopBid;
			m_ShopName = item.m_ShopName;
			m_ShopUrl = item.m_ShopUrl;
			m_ShopCode = item.m_ShopCode;
			m_ItemId = item.m_ItemId;
			m_ItemName = item.m_ItemName;
			m_ItemNumber = item.m_ItemNumber;
			m_TimeSale = item.m_TimeSale;
			m_Rest = item.m_Rest;
			m_TimeSaleFrom = item.m_TimeSaleFrom;
			m_TimeSaleTo = item.m_TimeSaleTo;
			m_LastAccess = item.m_LastAccess;
			m_Basket = item.m_Basket;
			m_Interval = item.m_Interval;
			m_Action = item.m_Action;
			m_SendMail = item.m_SendMail;
			m_Watched = item.m_Watched;
			m_Units = item.m_Units;
		}

		//-------------------------------------------------
		// プロパティ
		//-------------------------------------------------
		public string URL
		{
			get
			{
				return m_URL;
			}
			set
			{
				m_URL = value;
				// The shop code is derived only while it is still empty. Later URL changes leave
				// it as it was until ShopCode is set directly.
				if (m_ShopCode.Equals(""))
				{
					m_ShopCode = getShopCode();
				}
			}
		}
		public string ShopBid
		{
			get
			{
				return m_ShopBid;
			}
			set
			{
				m_ShopBid = value;
			}
		}
		public string ShopName
		{
			get
			{
				return m_ShopName;
			}
			set
			{
				m_ShopName = value;
			}
		}
		public string ShopUrl
		{
			get
			{
				return m_ShopUrl;
			}
			set
			{
				m_ShopUrl = value;
			}
		}
		public string ItemId
		{
			get
			{
				return m_ItemId;
			}
			set
			{
				m_ItemId = value;
			}
		}
		public string ItemName
		{
			get
			{
				return m_ItemName;
			}
			set
			{
				m_ItemName = value;
			}
		}
		public string ItemNumber
      {
			get
			{
				return m_ItemNumber;
			}
			set
			{
				m_ItemNumber = value;
				if (m_ItemNumber == null)
				{
					m_ItemNumber = "";
				}
			}
		}

		public DateTime LastAccess
      {
			get
			{
				return m_LastAccess;
			}
			set
			{
				m_LastAccess = value;
			}
		}
		public bool Basket
		{
			get
			{
				return m_Basket;
			}
			set
			{
				m_Basket = value;
			}
		}
		public string TimeSale
		{
			get
			{
				return m_TimeSale;
			}
			set
			{
				m_TimeSale = value;
				if (m_TimeSale == null)
				{
					m_TimeSale = "";
				}

				// 販売時間を解析
				try
				{
					// The sale window is two times joined by a full-width tilde, each in the form
					// Y年M月D日h時m分. Any other number of parts means no window.
					string[] times = m_TimeSale.Split('～');
					if (times.Length == 2)
					{
						m_TimeSaleFrom = strToTime( times[0] );
						// The end is widened to the last second of its minute, so an end of 12時00分
						// still counts as on sale at 12:00:59.
						m_TimeSaleTo = strToTime( times[1]).AddSeconds(59);
					}
					else
					{
						m_TimeSaleFrom = DateTime.MinValue;
						m_TimeSaleTo = DateTime.MaxValue;
					}
				}
				catch (Exception)
				{
					// On a parse failure the window is unlimited, so HanbaiStatus then reports on
					// sale whenever Basket is set.
					m_TimeSaleFrom = DateTime.MinValue;
					m_TimeSaleTo = DateTime.MaxValue;
				}
			}
		}
		public DateTime TimeSaleFrom
		{
			get
			{
				return m_TimeSaleFrom;
			}
		}
		public DateTime TimeSaleTo
		{
			get
			{
				return m_TimeSaleTo;
			}
		}
		public string Rest
		{
			get
			{
				return m_Rest;
			}
			set
			{
				m_Rest = value;
			}
		}

		/// <summary>
		/// The status is judged at LastAccess, not the current time. Both window ends are
		/// inclusive. Without Basket the item is not buyable, whatever the window says.
		/// </summary>
		public string HanbaiStatus
		{
			get
			{
				string res;

				if (m_Basket)
				{
					DateTime t = LastAccess;
					if ((0 <= t.CompareTo(m_TimeSaleFrom)) && (t.CompareTo(m_TimeSaleTo) <= 0))
                  {
                     res = HANBAI_OK;
                  }
					else if (0 > t.CompareTo(m_TimeSaleFrom))
                  {
                     res = HANBAI_BEF;
                  }
					else
                  {
                     res = HANBAI_AFT;
                  }
				}
				else
				{
					res = HANBAI_NG;
				}
				return res;
			}
		}
		public int Interval
		{
			get
			{
				return m_Interval;
			}
			set
			{
				// Stores the first IntervalType entry that is not less than value. If no entry is
				// that large, it stores the last entry.
				int[] itype = ISymbols.IntervalType;
				for (int i=0; i<itype.Length; i++)
				{
					if (value <= itype[i])
					{
						m_Interval = itype[i];
						return;
					}
				}
				m_Interval = itype[itype.Length-1];
			}
		}
		public int IntervalIndex
		{
			get
			{
				int[] itype = ISymbols.IntervalType;

				for (int i=0; i<itype.Length; i++)
				{
					// Falls back to index 0 when m_Interval matches no entry.
					if (m_Interval == itype[i])  return i;
				}
				return 0;
			}
			set
			{
				int[] itype = ISymbols.IntervalType;
				// An index outside the table is ignored and the interval is left unchanged.
				if ( (0<=value) && (value<itype.Length))  m_Interval = itype[value];
			}
		}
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
		public bool SendMail
		{
			get
			{
				return m_SendMail;
			}
			set
			{
				m_SendMail = value;
			}
		}
		public int Units
		{
			get
			{
				return m_Units;
			}
			set
			{
				m_Units = value;
			}
		}
		public bool Watched
		{
			get
			{
				return m_Watched;
			}
			set
			{
				m_Watched = value;
			}
		}
		public string Key
		{
			get
			{
				return m_Key;
			}
		}
		public string ParentKey
		{
			get
			{
				return m_ParentKey;
			}
			set
			{
				m_ParentKey = value;
			}
		}
		public string ShopCode
		{
			get
			{
				return m_ShopCode;
			}
			set
			{
				m_ShopCode = value;
			}
		}
		//-------------------------------------------------

		//-------------------------------------------------
		// キー検索
		//-------------------------------------------------
		public RwItem findItem(object key)
		{
			// The key is compared by its ToString text. A null key throws.
			if (m_Key.Equals(key.ToString()))
			{
				return this;
			}
			return null;
		}

		//-------------------------------------------------
		// レジストリ読み込み
		//-------------------------------------------------
		public void load(RegistryKey reg)
		{
			// URL comes first so that the shop code is derived from it on a freshly created item.
			URL = (string)reg.GetValue(REG_KEY_URL, "");
			ShopBid = (string)reg.GetValue(REG_KEY_SHOP_BID, "");
			ShopName = (string)reg.GetValue(REG_KEY_SHOP_NAME, "");
			ItemId = (string)reg.GetValue(REG_KEY_ITEM_ID, "");
			ItemName = (string)reg.GetValue(REG_KEY_ITEM_NAME, "");

			//------------------------------------------
			Interval = (int)reg.GetValue(REG_KEY_INTERVAL, Interval);
			Action = (Actions)reg.GetValue(REG_KEY_ACTION, Action);
			// SendMail, Watched and Basket have no default, so these values must exist. A missing
			// one makes the int unboxing throw.
			SendMail = (((int)reg.GetValue(REG_KEY_SEND_MAIL)) != 0 );
			Units = (int)reg.GetValue(REG_KEY_UNITS, Units);
			Watched = (((int)reg.GetValue("Watched")) != 0);
			Basket = (((int)reg.GetValue(REG_KEY_BASKET)) != 0 );
			TimeSale = (string)reg.GetValue(REG_KEY_TIME_SALE, "" );
			Rest = (string)reg.GetValue(REG_KEY_REST, "" );
			// Stored as ticks; a missing value gives tick 0, which is DateTime.MinValue.
			LastAccess = new DateTime( (long)reg.GetValue( REG_KEY_LAST_ACCESS, 0L ) );
			ItemNumber = (string)reg.GetValue( REG_KEY_ITEM_NUMBER, "");
		}
		//-------------------------------------------------
		// レジストリ書き込み
		//-------------------------------------------------
		public void save(RegistryKey reg)
		{
			reg.SetValue(REG_KEY_URL, URL);
			reg.SetValue(REG_KEY_SHOP_BID, ShopBid);
			reg.SetValue(REG_KEY_SHOP_NAME, ShopName);
			reg.SetValue(REG_KEY_ITEM_ID, ItemId);
			reg.SetValue(REG_KEY_ITEM_NAME, ItemName);

			//------------------------------------------
			reg.SetValue(REG_KEY_INTERVAL, Interval);
			// The enum and the bools are written as DWord, so load can unbox them as int.
			reg.SetValue(REG_KEY_ACTION, Action, RegistryValueKind.DWord);
			reg.SetValue(REG_KEY_SEND_MAIL, SendMail, RegistryValueKind.DWord);
			reg.SetValue(REG_KEY_UNITS, Units);
			reg.SetValue("Watched", Watched, RegistryValueKind.DWord);
			reg.SetValue(REG_KEY_BASKET, Basket, RegistryValueKind.DWord);
			reg.SetValue(REG_KEY_TIME_SALE, TimeSale);
			reg.SetValue(REG_KEY_REST, Rest);
			// Written as QWord so that load's long cast reads the ticks back.
			reg.SetValue(REG_KEY_LAST_ACCESS, LastAccess.Ticks, RegistryValueKind.QWord);
			reg.SetValue( REG_KEY_ITEM_NUMBER, ItemNumber);
		}

		protected DateTime strToTime(string src)
		{
			string nen=null, tuki=null, hi=null, iti=null, itis=null;
			// Needs at least five parts. Otherwise the nulls reach Int32.Parse and it throws,
			// which the TimeSale setter catches. Seconds are always 0.
			string[] times = src.Split('年','月','日','時','分');
			if (times.Length >= 5)
			{
				nen = times[0];
				tuki = times[1];
				hi = times[2];
				iti = times[3];
				itis = times[4];
			}

			DateTime t = new DateTime(Int32.Parse(nen), Int32.Parse(tuki), Int32.Parse(hi), Int32.Parse(iti), Int32.Parse(itis), 0);

			return t;
		}

		//-------------------------------------------------
		// ショップコードを抽出する
		//-------------------------------------------------
		public string getShopCode()
		{
			int i;
			i = URL.IndexOf("rakuten.co.jp/");
			if (i == -1)
			{
				return "";
			}
			i = i + "rakuten.co.jp/".Length;
			int j;
			j = URL.IndexOf("/", i);
			if (j == -1)
			{
				return "";
			}

			string shopCode;
			shopCode = URL.Substring(i, (j-i));
			return shopCode;
		}
	}
}
