using Microsoft.Win32;

namespace RakutenWatcher
{
	public class RwMailAddress
	{
		public const string REG_KEY_TYPE    = @"Type";
		public const string REG_KEY_ADDRESS = @"Address";
		public const string REG_KEY_NAME    = @"Name";

		private MailTypes m_Type;
		private string m_Address = "";
		private string m_Name = "";
		
		public MailTypes Type
		{
			get {return m_Type;}
			set {m_Type = value;}
		}

		public string Address
		{
			get {return m_Address;}
			set {m_Address = value;}
		}

		public string Name
		{
			get {return m_Name;}
			set {m_Name = value;}
		}

		public void load(RegistryKey reg)
		{
			Type     = (MailTypes)reg.GetValue(REG_KEY_TYPE, 0);
			Address  = (string)reg.GetValue(REG_KEY_ADDRESS, "");
			Name     = (string)reg.GetValue(REG_KEY_NAME, "");
		}

		public void save(RegistryKey reg)
		{
			reg.SetValue(REG_KEY_TYPE,    (int)Type, RegistryValueKind.DWord);
			reg.SetValue(REG_KEY_ADDRESS, Address);
			reg.SetValue(REG_KEY_NAME,    Name);
		}
	}
}
