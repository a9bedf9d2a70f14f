namespace ComAutomation
{
	/// <summary>
	/// Bodyタグに対するドキュメントアクセスメソッド郡
	/// </summary>
	public class PageDocument: ComObjectWrapper
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="document"></param>
		public PageDocument(object document): base(document)
		{
		}

		/// <summary>
		/// Body要素取得
		/// </summary>
		public object Body
		{
			get{
				// Returns the raw COM body object for further property access.
				return GetProperty("body");
			}
		}

		/// <summary>
		/// title取得
		/// </summary>
		public string Title
		{
			get{
				// Throws NullReferenceException if the document has no title value.
				return GetProperty("title").ToString();
			}
		}
	}

}
