using System.Collections;



namespace RakutenWatcher
{
	/// <summary>
	/// WebServiceの検索条件の大分類を格納する
	/// </summary>
	public class GenreList
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GenreList()
		{
		}

		/// <summary>
		/// WebServiceの検索条件のジャンル情報を格納するリスト
		/// </summary>
		protected ArrayList genres = new ArrayList();

		/// <summary>
		/// インデクサです。引数indexで指定された位置のList要素を取得します。
		/// </summary>
		public Genre this[int index]
		{
			// Elements are stored untyped, so a non-Genre entry added through the protected list
			// fails here with InvalidCastException, not at insertion.
			get { return ( Genre )genres[index]; }
		}

		/// <summary>
		/// 指定したジャンル情報をリストに追加します。
		/// </summary>
		/// <param name="genre">リストに追加するジャンルオブジェクト</param>
		public void AddGenre(Genre genre)
		{
			// No duplicate check: the same genre id can appear twice, and order of insertion is
			// the order shown and searched by ReadConditionWebServices.
			this.genres.Add(genre);
		}

		/// <summary>
		/// リストをクリアする
		/// </summary>
		public void ClearGenres()
		{
			this.genres.Clear();
		}

		/// <summary>
		/// リストの要素数を取得します。
		/// 読み専です。
		/// </summary>
		public int GenreCount
		{
			// Count of stored genres; valid indexer range is 0 to GenreCount - 1.
			get { return this.genres.Count; }
		}

	}

	/// <summary>
	/// WebServiceの検索条件のジャンル情報を格納する
	/// </summary>
	public class Genre
	{
		/// <summary>
		/// ジャンルID
		/// </summary>
		private string m_GenreId = "";

		/// <summary>
		/// ジャンル名
		/// </summary>
		private string m_GenreName = "";

		/// <summary>
		/// アイテム数
		/// </summary>
		private int m_ItemCount = 0;

		/// <summary>
		/// ジャンルレベル
		/// </summary>
		private int m_GenreLevel = 0;

		/// <summary>
		/// ジャンルID
		/// </summary>
		public string GenreId
		{
			get { return m_GenreId; }
			set { m_GenreId = value; }
		}

		/// <summary>
		/// ジャンル名
		/// </summary>
		public string GenreName
		{
			get { return m_GenreName; }
			set { m_GenreName = value; }
		}

		/// <summary>
		/// アイテム数
		/// </summary>
		public int ItemCount
		{
			get { return this.m_ItemCount; }
			set { this.m_ItemCount = value; }
		}
		
		/// <summary>
		/// ジャンルレベル
		/// </summary>
		public int GenreLevel
		{
			// Depth in the genre tree as reported by the service; ReadConditionWebServices keeps
			// only entries with a smaller level than the current genre as ancestors.
			get { return this.m_GenreLevel; }
			set { this.m_GenreLevel = value; }
		}

	}
}
