using System;
using System.Windows.Forms;

namespace RakutenWatcher
{
	/// <summary>
	/// プログラムの開始点です。
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
