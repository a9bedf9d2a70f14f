/*
 * Groups the sender address and name with the SMTP and POP server settings, stored under
 * Software\RakutenWatcher\Options\Mail\Settings in the current user's hive. Loading and saving
 * handle the two sender values here and then delegate to the Smtp and Pop objects, which open
 * their own subkeys. The constructor creates both objects, so they stay non-null until a setter
 * replaces them.
 */
using System;

using Microsoft.Win32;

namespace RakutenWatcher
{
	#region Klasse: MailSetting

	[System.Serializable]
	[System.Reflection.Obfuscation(StripAfterObfuscation=false)]
	public class MailSetting
	{
		public const string	REG_KEY_MAIL_SERVER = "Options\\Mail\\Settings";
		public const string	REG_KEY_FROM_ADDRESS = "FromAddress";
		public const string	REG_KEY_FROM_NAME = "FromName";

		// Empty, not null, until set, like the server settings: SaveToRegistry writes them as they
		// are, and SetValue refuses null.
		private string m_FromAddress = "";
		private string m_FromName = "";
		private Smtp m_Smtp;
		private Pop m_Pop;

		public MailSetting()
		{
			m_Smtp = new Smtp();
			m_Pop = new Pop();
		}

		#region Public Properties

		[System.Xml.Serialization.XmlAttribute]
		public string FromAddress
		{
			get
			{
				return m_FromAddress;
			}
			set
			{
				m_FromAddress = value;
			}
		}

		[System.Xml.Serialization.XmlAttribute]
		public string FromName
		{
			get
			{
				return m_FromName;
			}
			set
			{
				m_FromName = value;
			}
		}

		public Smtp SMTP
		{
			get
			{
				return m_Smtp;
			}
			set
			{
				m_Smtp = value;
			}
		}

		public Pop POP
		{
			get
			{
				return m_Pop;
			}
			set
			{
				m_Pop = value;
			}
		}
		#endregion
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void LoadFromRegistry()
		{
			RegistryKey regKey;

			regKey = Registry.CurrentUser.OpenSubKey( "Software\\RakutenWatcher", false );
			if( regKey == null )
				return;
			RegistryKey appKey = regKey;
			regKey = appKey.OpenSubKey( REG_KEY_MAIL_SERVER );
			// The application key is closed as soon as the subkey is open, and the subkey remains
			// usable on its own.
			appKey.Close();
			// If either key is absent, loading stops before Smtp and Pop are read, so every value
			// keeps its current setting.
			if( regKey == null )
				return;
			// Missing values become empty strings, not null.
			FromAddress = (string) regKey.GetValue( REG_KEY_FROM_ADDRESS, "" );
			FromName = (string) regKey.GetValue( REG_KEY_FROM_NAME, "" );
			regKey.Close();

			SMTP.LoadFromRegistry();
			POP.LoadFromRegistry();
		}

		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void SaveToRegistry()
		{
			RegistryKey appKey = Registry.CurrentUser.CreateSubKey( "Software\\RakutenWatcher" );
			// CreateSubKey opens the key when it already exists, so the same path both creates and
			// updates.
			RegistryKey regKey = appKey.CreateSubKey( REG_KEY_MAIL_SERVER );
			appKey.Close();
			regKey.SetValue( REG_KEY_FROM_ADDRESS, FromAddress );
			regKey.SetValue( REG_KEY_FROM_NAME, FromName );
			regKey.Close();
			// Smtp and Pop write after this key is closed, because they open the path again
			// themselves.
			SMTP.SaveToRegistry();
			POP.SaveToRegistry();
		}
	}

	#endregion
}
