using System.Reflection;
using System.Windows.Forms;
using RakutenWatcher;
using Xunit;

// フォームは 1 本のスレッドで順に作る
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RakutenWatcher.Tests
{
	public class StartupTests
	{
		[Fact]
		public void MainFormLoadsClosesAndShowsWhatItSavedOnTheNextLoad()
		{
			AppConfig core = AppConfig.GetInstance();
			core.Initialize();
			core.Save();
			MainForm form = new MainForm();
			form.Show();
			Application.DoEvents();
			Group group = new Group();
			group.Name = "保存したグループ";
			core.Document.Root.GroupList.Add(group);
			core.Window.InfoBar = false;
			form.Close();

			core.Initialize();
			form = new MainForm();
			form.Show();
			Application.DoEvents();
			TreeView tree = (TreeView)typeof(MainForm).GetField("trvMainTree", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
			Assert.Equal("保存したグループ", tree.Nodes[0].Nodes[0].Text);
			Assert.False(core.Window.InfoBar);
			form.Close();
		}
	}
}
