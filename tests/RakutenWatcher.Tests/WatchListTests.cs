using System;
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
			Call("OpenItemProp", tree.Nodes[0], "http://item.rakuten.co.jp/tokyo-cafe/10000002/");
			Call("DoOpenItemProp");
			press.Stop();

			Item item = core.Sets.Root.ItemList[0];
			Assert.Equal("【数量限定】福袋 コーヒーセット", item.ItemName);
			Assert.Equal("東京カフェ本舗", item.ShopName);
			Assert.Equal("5000", item.Price);
			Assert.Equal(item.UniqueKey, tree.Nodes[0].Nodes[0].Tag);
		}

		[Fact]
		public void DeletingTheShownExpandedGroupShowsItsParent()
		{
			Group group = new Group { Name = "削除するグループ" };
			core.Sets.Root.GroupList.Add(group);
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
			Assert.Equal(0, core.Sets.Root.GroupList.Length);
			Assert.Empty(tree.Nodes[0].Nodes);
			Assert.Equal(0, list.Rows.Count);
		}

	}
}
