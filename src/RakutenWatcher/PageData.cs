/*
 * Holds one scraped page: its shop name, URL and an ordered list of PageItems whose indices line
 * up with the positional arrays ItemGetClient pairs against them.
 */
using System;
using System.Collections;

namespace RakutenWatcher
{
	public class PageData
	{
		protected String m_ShopName;
		protected String m_URL;
		protected ArrayList m_Items = new ArrayList();
		/// <summary>
		/// Set at construction, so a new page counts as just accessed until a caller updates it.
		/// </summary>
		protected DateTime m_LastAccess = DateTime.Now;
		
		public PageData()
		{
		}
		
		public String ShopName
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
		
		public String URL
		{
			get
			{
				return m_URL;
			}
			
			set
			{
				m_URL = value;
			}
		}
		
		public PageItem this[int index]
		{
			get
			{
				// An index outside 0..Length-1 throws ArgumentOutOfRangeException from the list.
				PageItem item = (PageItem) m_Items[index];
				return item;
			}
		}
		
		public int Length
		{
			get
			{
				return m_Items.Count;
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
				m_LastAccess=value;
			}
		}
		
		public void add(PageItem item)
		{
			m_Items.Add(item);
		}
	}
}
