using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MailClient;
using RakutenWatcher;
using Xunit;

namespace RakutenWatcher.Tests
{
	public class AppConfigTests
	{
		[Fact]
		public void OptionsAndWatchListSurviveSaveThenLoad()
		{
			AppConfig config = AppConfig.GetInstance();
			config.Initialize();
			config.Options.Account.UserId = "rwuser";
			config.Options.Account.Password = "ぱすword";
			config.Options.General.Interval = 600;
			config.Window.StatusBar = false;
			Group group = new Group();
			group.Name = "グループ";
			ItemMonitor item = new ItemMonitor();
			item.ItemName = "商品";
			item.URL = "http://item.rakuten.co.jp/shop/x/";
			group.ItemList.AddItem(item);
			config.Document.Root.GroupList.Add(group);
			config.Logs.PrependLog(new Log { Type = LogTypes.Information, Message = "ログ" });
			config.ShopInfo.AddShop(new Shop { ShopCode = "shop" });
			config.Save();

			config.Initialize();
			config.Load();
			Assert.Equal("rwuser", config.Options.Account.UserId);
			Assert.Equal("ぱすword", config.Options.Account.Password);
			Assert.Equal(600, config.Options.General.Interval);
			Assert.False(config.Window.StatusBar);
			Group loaded = config.Document.Root.GroupList[0];
			Assert.Equal("グループ", loaded.Name);
			ItemMonitor loadedItem = Assert.IsType<ItemMonitor>(loaded.ItemList[0]);
			Assert.Equal("商品", loadedItem.ItemName);
			Assert.Equal("http://item.rakuten.co.jp/shop/x/", loadedItem.URL);
			Assert.Equal("ログ", config.Logs[0].Message);
			Assert.NotNull(config.ShopInfo.FindShop("shop"));
		}

		[Fact]
		public void StoredPasswordRoundTripsAndForeignBytesGiveEmpty()
		{
			Assert.Equal("secret", AppConfig.Decrypt(AppConfig.Encrypt("secret")));
			Assert.Empty(AppConfig.Encrypt(""));
			Assert.Equal("", AppConfig.Decrypt(new byte[0]));
			Assert.NotNull(AppConfig.Decrypt(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 }));
		}

		[Fact]
		public void PopServerThatRefusesThePasswordGivesUserNameNotOK()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Thread server = new Thread(() =>
			{
				using (TcpClient client = listener.AcceptTcpClient())
				{
					StreamReader reader = new StreamReader(client.GetStream());
					StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
					writer.WriteLine("+OK ready");
					reader.ReadLine();
					writer.WriteLine("+OK user");
					reader.ReadLine();
					writer.WriteLine("-ERR bad password");
				}
			});
			server.Start();
			Level result = new Pop3Client("127.0.0.1", port).Login("rwuser", "wrong");
			server.Join();
			listener.Stop();
			Assert.Equal(Level.UserNameNotOK, result);
		}
	}
}
