/*
 * Creates the address book and the mail settings together, then loads or saves them as one unit,
 * with the address book handled first in both directions.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace RakutenWatcher
{
	[System.Reflection.Obfuscation(StripAfterObfuscation=false)]
	public class RwMail
	{
		private MailSetting				m_Setting;
		private RwMailAddressBook		m_Address;

		public RwMail()
		{
			m_Setting = new MailSetting();
			m_Address = new RwMailAddressBook();
		}

		#region Public Properties

		public MailSetting Setting
		{
			get
			{
				return m_Setting;
			}
			set
			{
				m_Setting = value;
			}
		}

		public RwMailAddressBook AddressBook
		{
			get
			{
				return m_Address;
			}
			set
			{
				m_Address = value;
			}
		}
		#endregion
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void LoadFromRegistry()
		{
			// Both calls read from the current user's registry under Software\RakutenWatcher.
			m_Address.LoadFromRegistry();
			m_Setting.LoadFromRegistry();
		}
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void SaveToRegistry()
		{
			m_Address.SaveToRegistry();
			m_Setting.SaveToRegistry();
		}
	}
}
