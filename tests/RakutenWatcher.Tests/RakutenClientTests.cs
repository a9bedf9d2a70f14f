using System.Net;
using RakutenWatcher;
using Xunit;

namespace RakutenWatcher.Tests
{
	/// <summary>
	/// RakutenClient against the stand-in web service (stubs/shop.py, answers computed from stubs/data/shop.json),
	/// reached through the http_proxy that tests/run sets.
	/// </summary>
	public class RakutenClientTests
	{
		private static RakutenClient NewClient(string developerId)
		{
			new WebClient().DownloadString("http://127.0.0.1:18080/reset");
			RakutenClient client = new RakutenClient(new MainForm());
			client.DeveloperId = developerId;
			return client;
		}

		[Fact]
		public void GenreSearchAcceptsTheDeveloperId()
		{
			Assert.True(NewClient("stubdev0001").VerifyDeveloperId());
		}

		[Fact]
		public void ItemCodeSearchReadsTheItem()
		{
			RakutenClient client = NewClient("stubdev0001");
			Item item = client.FindItemByCode("wear-house", "20000002");
			Assert.Equal("プリントTシャツ 猫柄", item.ItemName);
			Assert.Equal("wear-house", item.ShopCode);
			Assert.Equal("20000002", item.ItemId);
			Assert.Equal("2980", item.Price);
			Assert.True(item.Basket);
			Assert.Equal("2020年01月01日00時00分～2099年12月31日23時59分", item.TimeSale);
			Assert.Equal("http://item.rakuten.co.jp/wear-house/20000002/", item.URL);
			Assert.False(client.FindItemByCode("tokyo-cafe", "10000003").Basket);
			Assert.Null(client.FindItemByCode("tokyo-cafe", "99999999"));
			Assert.False(client.HasServiceError);
		}

		[Fact]
		public void ItemSearchPagesAndCountsGenres()
		{
			RakutenClient client = NewClient("stubdev0001");
			SearchCondition condition = new SearchCondition();
			condition.Keyword = "限定";
			condition.Sort = "%2BitemPrice";
			condition.Page = 1;
			Product[] first = client.SearchItems(condition);
			Assert.Equal(7, condition.Count);
			Assert.Equal(2, condition.PageCount);
			Assert.Equal(4, first.Length);
			Assert.Equal("bag-studio", first[0].ShopCode);
			Assert.Equal("980", first[0].Price);
			Assert.Equal("全体", condition.Genres[0].GenreName);
			Assert.Equal("ファッション", condition.Genres[2].GenreName);
			Assert.Equal(4, condition.Genres[2].ItemCount);
			condition.Page = 2;
			Assert.Equal(3, client.SearchItems(condition).Length);
			condition.Page = 1;
			condition.NgKeyword = "コーヒー";
			condition.MaxPrice = "3000";
			Assert.Equal(2, client.SearchItems(condition).Length);
		}

		[Fact]
		public void AWrongDeveloperIdIsReportedAsInvalid()
		{
			RakutenClient client = NewClient("wrong-id");
			Assert.False(client.VerifyDeveloperId());
			Assert.True(client.DeveloperIdInvalid);
			Assert.True(client.HasServiceError);
			Assert.Null(client.FindItemByCode("wear-house", "20000002"));
		}
	}
}
