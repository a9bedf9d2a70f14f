using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using RakutenWatcher;
using Xunit;

namespace RakutenWatcher.Tests
{
	/// <summary>
	/// SearchForm (as MainForm creates it) against the stand-in web service that tests/run starts; keyword 限定
	/// matches 7 items over 2 pages.
	/// </summary>
	public class SearchFormTests
	{
		private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		private static object Get(object target, string name)
		{
			return target.GetType().GetField(name, Private).GetValue(target);
		}

		/// <summary>Opens the form from the main window, searches 限定 with its own button and waits for its timer to list both pages.</summary>
		private static void Search(MainForm main, Action<SearchForm, DataGridView> test)
		{
			AppConfig core = AppConfig.GetInstance();
			main.Show();
			Application.DoEvents();
			string developerId = core.Options.Account.DeveloperId;
			core.Options.Account.DeveloperId = "stubdev0001";
			try
			{
				SearchForm form = (SearchForm)Get(main, "searchForm");
				DataGridView grid = (DataGridView)Get(form, "dgvItem");
				typeof(MainForm).GetMethod("tlbSearchButtonSearch_Click", Private).Invoke(main, new object[] { null, EventArgs.Empty });
				((TextBox)Get(form, "txtKeyword")).Text = "限定";
				typeof(SearchForm).GetMethod("btnSearch_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });
				core.LastTime = DateTime.MinValue;
				for (DateTime end = DateTime.Now.AddSeconds(20); grid.Rows.Count < 7 && DateTime.Now < end; )
				{
					Application.DoEvents();
				}
				test(form, grid);
			}
			finally
			{
				core.Options.Account.DeveloperId = developerId;
				main.Close();
			}
		}

		[Fact]
		public void SearchListsTheMatchingItemsAndAddingOnePutsItInTheWatchList()
		{
			Search(new MainForm(), (form, grid) =>
			{
				Assert.Equal(7, grid.Rows.Count);
				Assert.Equal("ブレンドコーヒー豆 500g 限定焙煎", grid.Rows[0].Cells[1].Value);
				RwItems watched = AppConfig.GetInstance().Document.AllItems;
				DataGridViewRow row = null;
				foreach (DataGridViewRow r in grid.Rows)
				{
					if (row == null && !watched.ContainsItem((Product)r.Tag))
					{
						row = r;
					}
				}
				Product product = (Product)row.Tag;
				row.Cells[1].Selected = true;
				typeof(SearchForm).GetMethod("lnkAdd_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });
				watched = AppConfig.GetInstance().Document.AllItems;
				Assert.True(watched.ContainsItem(product));
				for (int i = 0; i < watched.Count; i++)
				{
					Item item = watched[i];
					if (item.ShopCode == product.ShopCode && item.ItemId == product.ItemId)
					{
						Assert.Equal(product.ItemName, item.ItemName);
						AppConfig.GetInstance().Document.Root.ItemList.RemoveItem(item);
					}
				}
			});
		}

		[Fact]
		public void PriceColumnSortsByNumberNotByText()
		{
			Search(new MainForm(), (form, grid) =>
			{
				grid.Sort(grid.Columns[2], ListSortDirection.Ascending);
				Assert.Equal("980円", grid.Rows[0].Cells[2].Value);
				Assert.Equal("12,800円", grid.Rows[6].Cells[2].Value);
			});
		}
	}
}
