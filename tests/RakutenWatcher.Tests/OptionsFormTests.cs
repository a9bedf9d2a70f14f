using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RakutenWatcher.Tests
{
	/// <summary>OptionsForm against its own mail stand-in (StandIns: SMTP with AUTH and POP before SMTP, its own folder).</summary>
	public class OptionsFormTests : IClassFixture<StandIns>
	{
		private readonly StandIns stubs;

		public OptionsFormTests(StandIns stubs)
		{
			this.stubs = stubs;
		}

		/// <summary>Runs a handler of the form, then pumps messages while busy() holds; a timer closes the result MessageBox it shows.</summary>
		private static void Run(OptionsForm form, string handler, Func<bool> busy = null)
		{
			System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
			closer.Tick += (s, e) =>
			{
				foreach (Form f in Application.OpenForms)
					if (f.Modal && !(f is OptionsForm)) { f.Close(); break; }
			};
			closer.Start();
			typeof(OptionsForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
			for (int i = 0; i < 3000 && busy != null && busy(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			closer.Dispose();
		}

		private static T Control<T>(OptionsForm form, string name)
		{
			return (T)typeof(OptionsForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		[Fact]
		public void TestMailReachesTheSmtpStandInAfterThePopLoginAndAWrongPopPasswordStopsIt()
		{
			// SMTP refuses MAIL unless a POP login succeeded in the last 600 s
			string folder = Path.Combine(stubs.State, "mail");
			OptionsForm form = null;
			try
			{
				RwOptions options = new RwOptions();
				MailSetting setting = options.Mail.Setting;
				setting.FromAddress = "rw@example.jp";
				setting.SMTP.Name = setting.POP.Name = "127.0.0.1";
				setting.SMTP.Port = stubs.Smtp;
				setting.POP.Port = stubs.Pop;
				setting.SMTP.SmtpAuth = setting.SMTP.PopBeforeSmtp = true;
				setting.SMTP.User = setting.POP.User = "rwuser";
				setting.SMTP.Password = "smtppass";
				setting.POP.Password = "poppass";
				options.Mail.AddressBook.Add(new MailAddressInfo { Type = MailTypes.To, Address = "to@example.jp", Name = "" });
				form = new OptionsForm(null, options);
				form.Show();

				Run(form, "btnTestSend_Click");
				string[] sent = Directory.GetFiles(folder, "*.eml");
				Assert.Single(sent);
				string text = File.ReadAllText(sent[0]);
				Assert.Contains("X-Stub-Envelope-To: <to@example.jp>", text);
				Assert.Contains("X-Stub-Auth: rwuser", text);

				// the POP login of a moment ago would still let SMTP accept: only the handler stops the mail
				Control<TextBox>(form, "txtPopPass").Text = "wrong";
				Run(form, "btnTestSend_Click");
				Assert.Single(Directory.GetFiles(folder, "*.eml"));

				// a port box that does not hold a number is reported, not thrown
				Control<TextBox>(form, "txtPopPort").Text = "";
				Run(form, "btnTestSend_Click");
				Control<TextBox>(form, "txtPopPass").Text = "poppass";
				Control<TextBox>(form, "txtPopPort").Text = stubs.Pop.ToString();
				Control<TextBox>(form, "txtSmtpPort").Text = "25x";
				Run(form, "btnTestSend_Click");
				Assert.Single(Directory.GetFiles(folder, "*.eml"));
			}
			finally
			{
				if (form != null)
					form.Close();
			}
		}

		/// <summary>The login test through LoginSession, against the default shop stand-in (the http_proxy of tests/run).</summary>
		[Fact]
		public void LoginTestSucceedsWithTheMemberAccountAndFailsWithAWrongPassword()
		{
			OptionsForm form = new OptionsForm(null, new RwOptions());
			form.Show();
			try
			{
				// the member account of stubs/data/shop.json
				Assert.True(LoginTest(form, "rwtest", "pass1234"));
				Assert.False(LoginTest(form, "rwtest", "wrong"));
			}
			finally
			{
				form.Close();
			}
		}

		private static bool LoginTest(OptionsForm form, string user, string password)
		{
			Control<TextBox>(form, "txtAccountUserId").Text = user;
			Control<TextBox>(form, "txtAccountPass").Text = password;
			// the form's own timer collects the result and shows it
			System.Windows.Forms.Timer poll = Control<System.Windows.Forms.Timer>(form, "tmrTest");
			Run(form, "btnLoginTest_Click", () => poll.Enabled);
			LoginSession session = Control<LoginSession>(form, "session");
			Assert.False(session.IsTimeout);
			return session.IsSuccess;
		}

		[Fact]
		public void AlarmTestWithAMissingFileFallsBackToTheSystemSound()
		{
			OptionsForm form = new OptionsForm(null, new RwOptions());
			form.Show();
			try
			{
				Control<TextBox>(form, "txtAlarmFile").Text = Path.Combine(stubs.State, "none.wav");
				// Mono plays on a pool thread, where a failed load would end the process
				DateTime end = DateTime.Now.AddSeconds(1);
				Run(form, "btnAlarm_Click", () => DateTime.Now < end);
			}
			finally
			{
				form.Close();
			}
		}

		[Fact]
		public void ApplySavesASmtpAuthChange()
		{
			RwOptions options = new RwOptions();
			OptionsForm form = new OptionsForm(null, options);
			form.Show();
			try
			{
				Control<CheckBox>(form, "chkSmtpAuth").Checked = true;
				Control<Button>(form, "btnApply").PerformClick();
				Assert.True(options.Mail.Setting.SMTP.SmtpAuth);
			}
			finally
			{
				form.Close();
			}
		}
	}
}
