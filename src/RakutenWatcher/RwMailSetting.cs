using Microsoft.Win32;

namespace RakutenWatcher
{
	public class RwMailSetting
	{
		public const string REG_KEY_MAIL_SERVER  = @"Options\Mail\Settings";

		public const string REG_KEY_FROM_ADDRESS = @"FromAddress";
		public const string REG_KEY_FROM_NAME    = @"FromName";

		private RwSmtp m_Smtp;
		private RwPop  m_Pop;

		private string m_FromAddress;
		private string m_FromName;

		public RwMailSetting()
		{
			m_Smtp = new RwSmtp();
			m_Pop  = new RwPop();

			m_FromAddress = null;
			m_FromName    = null;
		}

		public RwSmtp SMTP
		{
			get {return m_Smtp;}
		}
		public RwPop POP
		{
			get {return m_Pop;}
		}

		public string FromAddress
		{
			get {return m_FromAddress;}
			set {m_FromAddress = value;}
		}
		public string FromName
		{
			get {return m_FromName;}
			set {m_FromName = value;}
		}

		public void load()
		{
			RegistryKey main_key = Registry.CurrentUser.OpenSubKey(@"Software\RakutenWatcher", false);
			RegistryKey key = null;
			if(main_key != null)
			{
				key = main_key.OpenSubKey(REG_KEY_MAIL_SERVER);
			}
			if(key == null)
			{
				return;
			}

			FromAddress = (string)key.GetValue(REG_KEY_FROM_ADDRESS, "");
			FromName = (string)key.GetValue(REG_KEY_FROM_NAME, "");

			SMTP.load();
			POP.load();
		}
		public void save()
		{
			RegistryKey main_key = Registry.CurrentUser.CreateSubKey(@"Software\RakutenWatcher");
			RegistryKey key = main_key.CreateSubKey(REG_KEY_MAIL_SERVER);
			key.SetValue(REG_KEY_FROM_ADDRESS, FromAddress);
			key.SetValue(REG_KEY_FROM_NAME, FromName);
			SMTP.save();
			POP.save();
		}
	}

	public class RwSmtp
	{
		public const string REG_KEY_SMTP = @"Options\Mail\Settings\Smtp";

		public const string REG_KEY_NAME = @"Name";
		public const string REG_KEY_PORT = @"Port";
		public const string REG_KEY_POP_BEFORE_SMTP = @"POP before SMTP";

		private string m_Name        = "";
		private int    m_Port        = 25;
		public  bool   m_PopBeforeSmtp;

		public string Name
		{
			get {return m_Name;}
			set {m_Name = value;}
		}
		public int Port
		{
			get {return m_Port;}
			set {m_Port = value;}
		}
		public bool PopBeforeSmtp
		{
			get {return m_PopBeforeSmtp;}
			set {m_PopBeforeSmtp = value;}
		}

		public void load()
		{
			RegistryKey main_key = Registry.CurrentUser.OpenSubKey(@"Software\RakutenWatcher", false);
			RegistryKey key = null;
			if(main_key != null)
			{
				key = main_key.OpenSubKey(REG_KEY_SMTP);
			}
			if(key == null)
			{
				return;
			}

			Name = (string)key.GetValue(REG_KEY_NAME, Name);
			Port = (int)key.GetValue(REG_KEY_PORT, Port);
			PopBeforeSmtp = ((int)key.GetValue(REG_KEY_POP_BEFORE_SMTP, 0) == 0) ? false : true;
		}
		public void save()
		{
			RegistryKey main_key = Registry.CurrentUser.CreateSubKey(@"Software\RakutenWatcher");
			RegistryKey key = main_key.CreateSubKey(REG_KEY_SMTP);
			key.SetValue(REG_KEY_NAME, Name);
			key.SetValue(REG_KEY_PORT, Port, RegistryValueKind.DWord);
			key.SetValue(REG_KEY_POP_BEFORE_SMTP, PopBeforeSmtp, RegistryValueKind.DWord);
		}
	}

	public class RwPop
	{
		public const string REG_KEY_POP = @"Options\Mail\Settings\Pop";

		public const string REG_KEY_NAME = @"Name";
		public const string REG_KEY_PORT = @"Port";
		public const string REG_KEY_USER = @"User";
		public const string REG_KEY_PASS = @"Pass";

		private string m_Name = "";
		private int m_Port = 110;
		private string m_User = "";
		private string m_Pass = "";

		public string Name
		{
			get {return m_Name;}
			set {m_Name = value;}
		}
		public int Port
		{
			get {return m_Port;}
			set {m_Port = value;}
		}
		public string User
		{
			get {return m_User;}
			set {m_User = value;}
		}
		public string Pass
		{
			get {return m_Pass;}
			set {m_Pass = value;}
		}

		public void load()
		{
			RegistryKey main_key = Registry.CurrentUser.OpenSubKey(@"Software\RakutenWatcher", false);
			RegistryKey key = null;
			if(main_key != null)
			{
				key = main_key.OpenSubKey(REG_KEY_POP);
			}
			if(key == null)
			{
				return;
			}

			Name = (string)key.GetValue(REG_KEY_NAME, Name);
			Port = (int)key.GetValue(REG_KEY_PORT, Port);
			User = (string)key.GetValue(REG_KEY_USER, User);
			Pass = AppConfig.Decrypt((byte[])key.GetValue(REG_KEY_PASS, new byte[0]));
		}
		public void save()
		{
			RegistryKey main_key = Registry.CurrentUser.CreateSubKey(@"Software\RakutenWatcher");
			RegistryKey key = main_key.CreateSubKey(REG_KEY_POP);
			key.SetValue(REG_KEY_NAME, Name);
			key.SetValue(REG_KEY_PORT, Port, RegistryValueKind.DWord);
			key.SetValue(REG_KEY_USER, User);
			key.SetValue(REG_KEY_PASS, AppConfig.Encrypt(Pass), RegistryValueKind.Binary);
		}
	}
}
