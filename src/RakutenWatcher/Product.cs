namespace RakutenWatcher
{
	/// <summary>
	/// 商品検索で取得した商品情報
	/// </summary>
	public class Product : Item
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Product()
		{
		}
	}
}
