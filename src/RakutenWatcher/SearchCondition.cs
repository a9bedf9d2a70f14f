namespace RakutenWatcher
{
	/// <summary>
	/// WebService用検索条件
	/// </summary>
	public class SearchCondition
	{
		/// <summary>
		/// キーワード
		/// </summary>
		private string m_Keyword = "" ;

		/// <summary>
		/// ソート
		/// </summary>
		private string m_Sort = "+reviewCount";

		/// <summary>
		/// 最低価格
		/// </summary>
		private string m_MinPrice = "";

		/// <summary>
		/// 最高価格
		/// </summary>
		private string m_MaxPrice = "";
		
		/// <summary>
		/// NGｷｰﾜｰﾄﾞ
		/// </summary>
		private string m_NgKeyword = "";

		/// <summary>
		/// 最高検索件数格納用変数
		/// </summary>
		private int m_Count = 0;

		/// <summary>
		/// 最高検索ページ数格納用変数
		/// </summary>
		private int m_PageCount = 0;
		
		/// <summary>
		/// 検索ページ
		/// </summary>
		private int m_Page = 0;

		/// <summary>
		/// ジャンルリスト
		/// </summary>
		private GenreList m_Genres = new GenreList();

		/// <summary>
		/// 指定検索条件時の絞込み項目
		/// </summary>
		private string m_GenreId = "0";

		/// <summary>
		/// OR検索
		/// </summary>
		private bool m_OrSearch = false;

		/// <summary>
		/// 検索対象フィールドの絞込み
		/// </summary>
		private bool m_TitleOnly = false;
		/// <summary>
		/// 指定した検索条件
		/// </summary>
		public string Keyword
		{
			get { return m_Keyword; }
			set { m_Keyword = value; }
		}

		/// <summary>
		/// ソート値
		/// </summary>
		public string Sort
		{
			// Passed into the request URL without encoding, so a leading '+' reaches the server as
			// the query-string form of a space unless the server treats it otherwise.
			get { return m_Sort; }
			set { m_Sort = value; }
		}

		/// <summary>
		/// 絞込み開始価格
		/// </summary>
		public string MinPrice
		{
			// Empty string means no lower bound; any other value is appended as minPrice exactly
			// as typed, with no numeric check.
			get { return m_MinPrice; }
			set { m_MinPrice = value; }
		}
	
		/// <summary>
		/// 絞込み終了価格
		/// </summary>
		public string MaxPrice
		{
			// Empty string means no upper bound; sent unvalidated like MinPrice.
			get { return m_MaxPrice; }
			set { m_MaxPrice = value; }
		}
	
		/// <summary>
		/// NG検索条件
		/// </summary>
		public string NgKeyword
		{
			get { return m_NgKeyword; }
			set { m_NgKeyword = value; }
		}

		/// <summary>
		/// 総件数
		/// </summary>
		public int Count
		{
			get { return ( m_Count ); }
			set { m_Count = value; }
		}

		/// <summary>
		/// 総ページ数
		/// </summary>
		public int PageCount
		{
			// Filled from the response's pageCount after each successful search; stays at its
			// previous value when the response has no ItemSearch element.
			get { return ( m_PageCount ); }
			set { m_PageCount = value; }
		}

		/// <summary>
		/// 検索ページ
		/// </summary>
		public int Page
		{
			// Sent as the page parameter; starts at 0 and is not range-checked against PageCount.
			get { return m_Page; }
			set { m_Page = value; }
		}

		/// <summary>
		/// 指定検索条件時の絞込み
		/// </summary>
		public string GenreId
		{
			// "0" is the root genre; this id is placed into the search URL as genreId.
			get { return ( m_GenreId ); }
			set { m_GenreId = value; }
		}
		/// <summary>
		/// ジャンルリスト
		/// </summary>
		public GenreList Genres
		{
			// Read-only reference, but the list is rebuilt in place by every search, so callers
			// holding it see the new contents.
			get {return (m_Genres); }
		}
	
		/// <summary>
		/// OR検索
		/// </summary>
		public bool OrSearch
		{
			get { return ( m_OrSearch ); }
			set { m_OrSearch = value; }
		}

		/// <summary>
		/// 検索対象フィールドの絞込み
		/// </summary>
		public bool TitleOnly
		{
			get { return ( m_TitleOnly ); }
			set{ m_TitleOnly = value; }
		}
		
		/// <summary>
		/// OR検索の指定値
		/// </summary>
		public string OrSearchValue
		{
			// Maps the flag to the "1"/"0" form the orFlag query parameter takes.
			get 
			{
				if ( this.m_OrSearch )
				{
					return ( "1" ); 
				}
				return ( "0" );
			}
		}

		/// <summary>
		/// 検索対象フィールドの指定値
		/// </summary>
		public string FieldValue
		{
			// Maps TitleOnly to the "1"/"0" form of the field query parameter.
			get 
			{
				if ( m_TitleOnly )
				{	return ( "1" );
				}
				return ( "0" );
			}
		}
	}
}
