using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RakutenWatcher.Tests
{
	/// <summary>The watch list through MainForm's and AddItemForm's own handlers (default stand-in via http_proxy).</summary>
	public class WatchListTests : IDisposable
	{
		private const BindingFlags Flags = BindingFlags.NonPublic | BindingFlags.Instance;
		private readonly AppConfig core = AppConfig.GetInstance();
		private MainForm form;

		public WatchListTests()
		{
			core.Initialize();
		}

		public void Dispose()
		{
			if (form != null)
				form.Close();
			core.Initialize();
			core.Save();
		}

		/// <summary>Saves the watch list and starts the main window, which loads it.</summary>
		private void Open()
		{
			core.Save();
			form = new MainForm();
			form.Show();
			Application.DoEvents();
		}

		private static object Get(object target, string name)
		{
			return target.GetType().GetField(name, Flags).GetValue(target);
		}

		private object Call(string name, params object[] args)
		{
			return typeof(MainForm).GetMethod(name, Flags).Invoke(form, args);
		}

		[Fact]
		public void NewItemDialogFetchesThePageAndOkPutsTheItemInTheGroup()
		{
			core.Document.Root.GroupList.Add(new Group { Name = "追加先" });
			Open();
			TreeView tree = (TreeView)Get(form, "trvMainTree");
			Form dialog = (Form)Get(form, "itemForm");
			Button ok = (Button)Get(dialog, "btnOK");
			DateTime end = DateTime.Now.AddSeconds(20);
			System.Windows.Forms.Timer press = new System.Windows.Forms.Timer { Interval = 100 };
			// 取得が終わったら OK、時間切れなら閉じる
			press.Tick += (s, e) =>
			{
				if (ok.Enabled)
					ok.PerformClick();
				else if (DateTime.Now > end)
					dialog.Close();
			};
			dialog.Shown += (s, e) => press.Start();
			// 表示中のルートではなく、右クリックしたグループへ
			Call("OpenItemProp", tree.Nodes[0].Nodes[0], "http://item.rakuten.co.jp/tokyo-cafe/10000002/");
			Call("DoOpenItemProp");
			press.Stop();

			Assert.Equal(0, core.Document.Root.ItemList.Count);
			Item item = core.Document.Root.GroupList[0].ItemList[0];
			Assert.Equal("【数量限定】福袋 コーヒーセット", item.ItemName);
			Assert.Equal("東京カフェ本舗", item.ShopName);
			Assert.Equal("5000", item.Price);
			Assert.Equal("tokyo-cafe", item.ShopCode);
			Assert.Equal(item.UniqueKey, tree.Nodes[0].Nodes[0].Nodes[0].Tag);
		}

		[Fact]
		public void CollapsingAnotherGroupKeepsTheSelectedItemsGroupShown()
		{
			foreach (string name in new[] { "A", "B" })
			{
				Group group = new Group { Name = name };
				core.Document.Root.GroupList.Add(group);
				group.ItemList.AddItem(new ItemMonitor { ItemName = "品" + name, URL = "http://item.rakuten.co.jp/tokyo-cafe/10000001/" });
			}
			Open();
			TreeView tree = (TreeView)Get(form, "trvMainTree");
			tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
			tree.Nodes[0].Nodes[1].Collapse();
			Assert.Equal("A", ((ToolStripItem)Get(form, "tlbLabelGroup")).Text);
		}

		[Fact]
		public void DeletingTheShownExpandedGroupShowsItsParent()
		{
			Group group = new Group { Name = "削除するグループ" };
			core.Document.Root.GroupList.Add(group);
			group.ItemList.AddItem(new ItemMonitor { ItemName = "品", ShopName = "店", URL = "http://item.rakuten.co.jp/tokyo-cafe/10000001/" });
			Open();
			TreeView tree = (TreeView)Get(form, "trvMainTree");
			DataGridView list = (DataGridView)Get(form, "dgvMainList");
			tree.SelectedNode = tree.Nodes[0].Nodes[0];
			tree.SelectedNode.Expand();
			Call("FormReSort");
			Assert.Equal(1, list.Rows.Count);

			Call("mnuFileDelete_Click", null, EventArgs.Empty);
			Call("FormReSort");
			Call("CheckDataGridViewItem");
			Assert.Equal(0, core.Document.Root.GroupList.Length);
			Assert.Empty(tree.Nodes[0].Nodes);
			Assert.Equal(0, list.Rows.Count);
		}

		[Fact]
		public void ItemInAWatchedGroupUnderAnUnwatchedRootIsNotWatchedAlsoAfterARestart()
		{
			using (MainForm main = new MainForm())
			{
				MethodInfo watched = typeof(MainForm).GetMethod("IsExeced", Flags, null, new[] { typeof(Item) }, null);
				Group group = new Group { Name = "子", Watched = true };
				core.Document.Root.Watched = false;
				core.Document.Root.GroupList.Add(group);
				group.ItemList.AddItem(new ItemMonitor { ItemName = "品", Watched = true });
				Assert.False((bool)watched.Invoke(main, new object[] { group.ItemList[0] }));

				core.Save();
				core.Initialize();
				core.Load();
				Assert.False((bool)watched.Invoke(main, new object[] { core.Document.AllItems[0] }));
				core.Document.Root.Watched = true;
				Assert.True((bool)watched.Invoke(main, new object[] { core.Document.AllItems[0] }));
			}
		}

		[Fact]
		public void UnusableWebServiceWarnsAndChecksAtMostOnceAMinute()
		{
			using (MainForm main = new MainForm())
			{
				core.Options.Account.WebServiceError = true;
				ItemMonitor item = new ItemMonitor { Watcher = main, Interval = 5, LastAccess = DateTime.Now.AddSeconds(-10) };
				Assert.InRange(item.SecondsOverdue, -51, -49);
				Assert.Equal("楽天ウェブサービスの設定が無効のため、最小「1分毎」で監視します。", core.Logs[0].Message);
			}
		}

		private static bool Fetch(ShopWatcher watcher, string url)
		{
			watcher.CurrentUrl = url;
			watcher.Navigate(url);
			watcher.StartWait();
			WatchingTests.WaitFor(() => !watcher.IsWaiting, 30);
			return watcher.HasItems;
		}

		[Fact]
		public void PageWithNoItemAfterAFoundPageReportsNoItems()
		{
			ShopWatcher watcher = new ShopWatcher();
			Assert.True(Fetch(watcher, "http://item.rakuten.co.jp/wear-house/20000002/"));
			Assert.False(Fetch(watcher, "http://item.rakuten.co.jp/wear-house/29999999/"));
			watcher.CloseBrowser();
		}

		[Fact]
		public void PropertiesShowTheSavedPointCountAndOkKeepsIt()
		{
			core.Document.Root.ItemList.AddItem(new ItemMonitor { ItemName = "品", URL = "http://item.rakuten.co.jp/tokyo-cafe/10000001/", PointUseType = PointUse.Part, PointNum = "100" });
			Open();
			Item item = core.Document.AllItems[0];
			Form dialog = (Form)Get(form, "operationForm");
			dialog.Shown += (s, e) => ((Button)Get(dialog, "btnOK")).PerformClick();
			Call("OpenItem", item);
			Assert.Equal("100", item.PointNum);
		}

		[Fact]
		public void RightClickOnARowSelectsOnlyThatRowAndOpensTheListMenu()
		{
			core.Document.Root.ItemList.AddItem(new ItemMonitor { ItemName = "品1", URL = "http://item.rakuten.co.jp/tokyo-cafe/10000001/" });
			core.Document.Root.ItemList.AddItem(new ItemMonitor { ItemName = "品2", URL = "http://item.rakuten.co.jp/tokyo-cafe/10000002/" });
			Open();
			DataGridView list = (DataGridView)Get(form, "dgvMainList");
			WatchingTests.WaitFor(() => list.Rows.Count == 2, 5);
			list.Rows[0].Cells[2].Selected = true;
			Rectangle cell = list.GetCellDisplayRectangle(2, 1, false);
			MouseEventArgs click = new MouseEventArgs(MouseButtons.Right, 1, cell.X + 2, cell.Y + 2, 0);
			foreach (string on in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
				typeof(Control).GetMethod(on, Flags).Invoke(list, new object[] { click });
			Assert.Equal(new[] { 1 }, list.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Distinct());
			Assert.Equal(1, list.CurrentRow.Index);
			Assert.True(((ContextMenuStrip)Get(form, "mnuListContext")).Visible);
		}
	}
}
