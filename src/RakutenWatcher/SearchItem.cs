namespace RakutenWatcher
{
	/// <summary>
	/// A search result: an item plus its listing data. Price and the review values are kept as
	/// text, not numbers.
	/// </summary>
	public class SearchItem : RwItem
	{
		public string Price
		{
			get{ return m_Price; }
			set{ m_Price = value; }
		}
		public string ItemCaption
		{
			get{ return m_ItemCaption; }
			set{ m_ItemCaption = value; }
		}
		public string SmallImageUrl
		{
			get{ return m_SmallImageUrl; }
			set{ m_SmallImageUrl = value; }
		}
		public string MediumImageUrl
		{
			get{ return m_MediumImageUrl; }
			set{ m_MediumImageUrl = value; }
		}

		public bool TaxFlag
		{
			get{ return m_TaxFlag; }
			set{ m_TaxFlag = value; }
		}

		public string TaxText
		{
			get
			{
				// TaxFlag true means the price excludes tax; false means it includes tax.
				if (m_TaxFlag)
				{
					return "税別";
				}else
				{
					return "税込";
				}
			}
		}

		public bool PostageFlag
		{
			get{ return m_PostageFlag; }
			set{ m_PostageFlag = value; }
		}

		public string PostageText
		{
			get
			{
				// PostageFlag true means postage is charged separately; false means postage is
				// included.
				if (m_PostageFlag)
				{
					return "送料別";
				}else
				{
					return "送料込";
				}
			}
		}

		public bool CreditCardFlag
		{
			get{ return m_CreditCardFlag; }
			set{ m_CreditCardFlag = value; }
		}

		public string ReviewCount
		{
			get{ return m_ReviewCount; }
			set{ m_ReviewCount = value; }
		}
		public string ReviewAverage
		{
			get{ return m_ReviewAverage; }
			set{ m_ReviewAverage = value; }
		}

		protected string m_Price = "";
		protected string m_ItemCaption = "";
		protected string m_SmallImageUrl = "";
		protected string m_MediumImageUrl = "";
		protected bool m_TaxFlag = false;
		protected bool m_PostageFlag = false;
		protected bool m_CreditCardFlag = false;
		protected string m_ReviewCount = "";
		protected string m_ReviewAverage = "";

		/// <summary>
		/// The base constructor gives each result a fresh key from RwDocument.createKey.
		/// </summary>
		public SearchItem()
		{
		}
	}
}
