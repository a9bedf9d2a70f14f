using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MailClient;
using Xunit;

namespace RakutenWatcher.Tests
{
	/// <summary>Own shop and mail stand-ins (stubs/shop.py, stubs/mail.py) on free ports with their own state folder.</summary>
	public class StandIns : IDisposable
	{
		public readonly string State = Path.Combine(Path.GetTempPath(), "rw-watch-" + Guid.NewGuid().ToString("N"));
		public readonly int Shop = FreePort(), Smtp = FreePort(), Pop = FreePort();
		private readonly Process shop, mail;

		public StandIns()
		{
			string dir = Path.GetDirectoryName(typeof(StandIns).Assembly.Location);
			while (!File.Exists(Path.Combine(dir, "stubs/shop.py")))
				dir = Path.GetDirectoryName(dir);
			ProcessStartInfo si = new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs/shop.py") + "\" " + Shop) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			si.EnvironmentVariables["STUB_STATE"] = State;
			shop = Process.Start(si);
			// SMTP は AUTH と直前の POP ログインを要求する
			mail = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" --smtp {1} --pop {2} --dir \"{3}\" --require-pop 600 --require-auth",
				Path.Combine(dir, "stubs/mail.py"), Smtp, Pop, Path.Combine(State, "mail"))) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
			for (int i = 0; i < 100 && !(Accepts(Shop) && Accepts(Smtp) && Accepts(Pop)); i++)
				Thread.Sleep(100);
		}

		public string Control(string path)
		{
			using (WebClient client = new WebClient { Proxy = null, Encoding = System.Text.Encoding.UTF8 })
				return client.DownloadString("http://127.0.0.1:" + Shop + path);
		}

		public void Dispose()
		{
			shop.Kill();
			mail.Kill();
		}

		private static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		private static bool Accepts(int port)
		{
			try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; }
		}
	}

	/// <summary>Watching, basket, order and schedules through MainForm's timer and menu against the stand-ins.</summary>
	public class WatchingTests : IClassFixture<StandIns>, IDisposable
	{
		private readonly StandIns stubs;
		private readonly AppConfig core = AppConfig.GetInstance();
		private readonly IWebProxy proxy = WebRequest.DefaultWebProxy;
		private MainForm form;

		public WatchingTests(StandIns stubs)
		{
			this.stubs = stubs;
			stubs.Control("/reset");
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + stubs.Shop);
			core.Initialize();
			RwAccount account = core.Options.Account;
			account.UserId = "rwtest";
			account.Password = "pass1234";
			MailSetting mail = core.Options.Mail.Setting;
			mail.SMTP.Name = mail.POP.Name = "127.0.0.1";
			mail.SMTP.Port = stubs.Smtp;
			mail.POP.Port = stubs.Pop;
			mail.SMTP.PopBeforeSmtp = mail.SMTP.SmtpAuth = true;
			mail.SMTP.User = mail.POP.User = "rwuser";
			mail.SMTP.Password = "smtppass";
			mail.POP.Password = "poppass";
			mail.FromAddress = "rw@example.jp";
			core.Options.Mail.AddressBook.Add(new MailAddressInfo { Type = MailTypes.To, Address = "me@example.jp" });
		}

		public void Dispose()
		{
			if (form != null)
				form.Close();
			WebRequest.DefaultWebProxy = proxy;
			core.Initialize();
			core.Save();
		}

		private static ItemMonitor NewItem(string code, Actions action, int interval)
		{
			string[] parts = code.Split('/');
			return new ItemMonitor { ShopCode = parts[0], ItemId = parts[1], ShopName = parts[0], ItemName = code, URL = "http://item.rakuten.co.jp/" + code + "/",
				Action = action, Interval = interval, Watched = true, SendMail = true, AutoSelect = true, Units = 1 };
		}

		/// <summary>Saves the watch list and starts the main window, which loads it and starts its timer.</summary>
		private ItemMonitor Start(Group group, ItemMonitor item)
		{
			(group ?? core.Document.Root).ItemList.AddItem(item);
			if (group != null)
				core.Document.Root.GroupList.Add(group);
			core.Save();
			form = new MainForm();
			form.Show();
			return (ItemMonitor)core.Document.AllItems[0];
		}

		internal static void WaitFor(Func<bool> done, int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			Assert.True(done());
		}

		private bool Logged(string text)
		{
			foreach (Log log in core.Logs.ToArray())
				if (log.Message.StartsWith(text))
					return true;
			return false;
		}

		private string[] Mails()
		{
			string dir = Path.Combine(stubs.State, "mail");
			return Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
		}

		[Fact]
		public void SoldOutItemGoingOnSaleIsLoggedAndMailedThroughTheWebService()
		{
			core.Options.Account.DeveloperId = "stubdev0001";
			// the alarm falls back to the system sound (Mono would load a missing file on a pool thread and end the process)
			core.Options.General.AlartFile = Path.Combine(stubs.State, "none.wav");
			int before = Mails().Length;
			ItemMonitor item = Start(null, NewItem("tokyo-cafe/10000003", Actions.None, 5));
			WaitFor(() => item.LastAccess > DateTime.MinValue && !item.IsRunning, 20);
			Assert.Equal("購入不可", item.HanbaiStatus);
			stubs.Control("/set?item=tokyo-cafe/10000003&stock=5");
			WaitFor(() => Logged("販売中になりました。") && Mails().Length > before, 20);
			Assert.Equal("限定 ベイクドチーズケーキ ホール", item.ItemName);
			string mail = File.ReadAllText(Mails()[Mails().Length - 1]);
			Assert.Contains("X-Stub-Auth: rwuser", mail);
			Assert.Contains("X-Stub-Envelope-To: <me@example.jp>", mail);
		}

		[Fact]
		public void ListMenuPutsTheItemInTheBasket()
		{
			ItemMonitor item = Start(null, NewItem("tokyo-cafe/10000004", Actions.None, 3600));
			WaitFor(() => item.LastAccess > DateTime.MinValue && !item.IsRunning, 20);
			DataGridView list = (DataGridView)typeof(MainForm).GetField("dgvMainList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
			WaitFor(() => list.Rows.Count == 1, 5);
			list.Rows[0].Cells[2].Selected = true;
			typeof(MainForm).GetMethod("mnuListBasket_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
			Assert.True(item.IsRunning);
			WaitFor(() => Logged("買い物かごに入れました。") && !item.IsRunning, 20);
		}

		[Fact]
		public void OnSaleOrderActionOrdersEndToEndAndStopsTheItemAndItsGroup()
		{
			Group group = new Group { Name = "注文", AutoStop = true, Watched = true };
			ItemMonitor item = NewItem("tokyo-cafe/10000001", Actions.Order, 5);
			item.PointUseType = PointUse.All;
			ItemMonitor running = Start(group, item);
			Group loaded = core.Document.Root.GroupList[0];
			int before = Mails().Length;
			WaitFor(() => Logged("注文処理が完了しました。"), 30);
			Assert.False(running.Watched);
			Assert.False(loaded.Watched);
			string orders = stubs.Control("/orders");
			Assert.Contains("\"item\": \"10000001\"", orders);
			Assert.Contains("\"points\": 500", orders);
			Assert.Matches("\"key\": \"tokyo-cafe/10000001\",\\s*\"stock\": 11,", File.ReadAllText(Path.Combine(stubs.State, "shop-state.json")));
			WaitFor(() => Mails().Length >= before + 2, 10);
		}

		[Fact]
		public void MenuOrderAfterAnotherItemsCheckOrdersWithItsOwnOptions()
		{
			// 先に確認される品 (index 0) の後で、手動オプションのある品がブラウザを使う
			core.Document.Root.ItemList.AddItem(NewItem("tokyo-cafe/10000001", Actions.None, 3600));
			ItemMonitor shirt = NewItem("wear-house/20000002", Actions.None, 3600);
			shirt.AutoSelect = false;
			shirt.OperationList.AddOperation(new Operation { Name = "size", Value = "M" });
			shirt.LastAccess = DateTime.Now.AddHours(-2);
			ItemMonitor coffee = Start(null, shirt);
			shirt = (ItemMonitor)core.Document.AllItems[1];
			WaitFor(() => shirt.LastAccess > DateTime.Now.AddMinutes(-1) && !shirt.IsRunning && !coffee.IsRunning, 30);
			DataGridView list = (DataGridView)typeof(MainForm).GetField("dgvMainList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
			foreach (DataGridViewRow row in list.Rows)
				row.Cells[2].Selected = coffee.UniqueKey.Equals(row.Tag);
			typeof(MainForm).GetMethod("mnuListOrder_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
			WaitFor(() => Logged("注文処理が完了しました。"), 30);
			Assert.Contains("\"item\": \"10000001\"", stubs.Control("/orders"));
		}

		[Fact]
		public void DueScheduleAddsTheItemToTheBasketFromTheTimer()
		{
			ItemMonitor item = NewItem("tokyo-cafe/10000004", Actions.None, 3600);
			item.ScheduleList.AddSchedule(new Schedule { Action = Actions.Basket, ActionTime = DateTime.Now.AddSeconds(4) });
			item = Start(null, item);
			WaitFor(() => Logged("買い物かごに入れました。"), 30);
			Assert.False(item.ScheduleList.HasDueBasket());
		}

		[Fact]
		public void DueBasketOnASoldOutItemEndsAndFreesTheItem()
		{
			ItemMonitor item = NewItem("tokyo-cafe/10000003", Actions.None, 3600);
			item.ScheduleList.AddSchedule(new Schedule { Action = Actions.Basket, ActionTime = DateTime.Now.AddSeconds(4) });
			item = Start(null, item);
			// -1 only while the hold set on the unbuyable item page lasts
			WaitFor(() => item.SecondsOverdue == -1, 30);
			Assert.False(item.IsRunning);
		}
	}
}
