using System;
using System.Collections;
using System.Web;

namespace RakutenWatcher
{
	/// <summary>
	/// 商品情報を集約するコレクションクラス
	/// </summary>
	public class ItemList
	{
		#region プロパティ
		/// <summary>
		/// 店名
		/// </summary>
		public string ShopName
		{
			get
			{
				return this.shopName;
			}
			set
			{
				this.shopName = value;
			}
		}

		/// <summary>
		/// 店舗コード
		/// </summary>
		public string ShopCode
		{
			get
			{
				return this.shopCode;
			}
			set
			{
				this.shopCode = value;
			}
		}

		/// <summary>
		/// URL
		/// </summary>
		public string Url
		{
			get
			{
				return this.url;
			}
			set
			{
				this.url = value;
			}
		}

		/// <summary>
		/// インデックサ
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Item")]
		public OrderItem this[int index]
		{
			get
			{
				// Throws ArgumentOutOfRangeException when index is outside 0..ItemCount-1.
				return (OrderItem)this.items[index];
			}
		}

		/// <summary>
		/// アイテム数
		/// </summary>
		public int ItemCount
		{
			get
			{
				// Zero until AddItem is called; callers use zero to skip all field parsing.
				return this.items.Count;
			}
		}

		/// <summary>
		/// 取得日時
		/// </summary>
		public DateTime FetchTime
		{
			get
			{
				return this.fetchTime;
			}
			set
			{
				this.fetchTime = value;
			}
		}
		#endregion

		#region パブリックメソッド

		/// <summary>
		/// アイテム情報の追加
		/// </summary>
		/// <param name="item"></param>
		public void AddItem(OrderItem item)
		{
			// Items are stored without a duplicate check; CollectItems skips repeated item IDs
			// before calling this.
			this.items.Add(item);
		}
		#endregion

		#region フィールド
		/// <summary>
		/// 商品情報のリスト
		/// </summary>
		protected ArrayList items = new ArrayList();

		/// <summary>
		/// 販売サイトのページタイトル
		/// </summary>
		protected string shopName;

		/// <summary>
		/// 店舗コード
		/// </summary>
		protected string shopCode;

		/// <summary>
		/// 販売サイトのURL
		/// </summary>
		protected string url;

		/// <summary>
		/// 取得日時
		/// </summary>
		protected DateTime fetchTime = DateTime.Now;
		#endregion
	}
}
