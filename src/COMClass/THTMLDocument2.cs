namespace COMClass
{
	/// <summary>
	/// HTML ドキュメント
	/// </summary>
	public class THTMLDocument2 : COMBase
	{
		public THTMLDocument2(object target) : base(target)
		{
		}

		/// <summary>
		/// 文書の本文を保持している body 要素
		/// </summary>
		public object body
		{
			get {return getProperty("body");}
		}

		/// <summary>
		/// 文書のタイトル
		/// </summary>
		public string title
		{
			get {return getProperty("title").ToString();}
		}
	}
}
