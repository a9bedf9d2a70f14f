/*
 * Holds the POP server settings: host name, port (110 by default), user and password, read from
 * and written to Software\RakutenWatcher\Options\Mail\Settings\Pop. The password is kept only as
 * the bytes from AppConfig.Encrypt. Pass exposes those bytes for XML, and Password converts them
 * to and from text through AppConfig.
 */
using System;

using Microsoft.Win32;

namespace RakutenWatcher
{

	[System.Serializable]
	[System.Reflection.Obfuscation(StripAfterObfuscation=false)]
	public class Pop
	{
		public const string	REG_KEY_POP = "Options\\Mail\\Settings\\Pop";
		public const string	REG_KEY_NAME = "Name";
		public const string	REG_KEY_PORT = "Port";
		public const string	REG_KEY_USER = "User";
		public const string	REG_KEY_PASS = "Pass";

		private string m_Name = "";
		private int m_Port = 110;
		private string m_User = "";
		/// <summary>
		/// Starts as an empty array, not null, so Password and SaveToRegistry have an array to pass
		/// to AppConfig before any password is set.
		/// </summary>
		private byte[] m_Pass = new byte[0];

		#region Public Properties

		[System.Xml.Serialization.XmlAttribute]
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		[System.Xml.Serialization.XmlAttribute]
		public int Port
		{
			get
			{
				return m_Port;
			}
			set
			{
				m_Port = value;
			}
		}

		[System.Xml.Serialization.XmlAttribute]
		public string User
		{
			get
			{
				return m_User;
			}
			set
			{
				m_User = value;
			}
		}

		[System.Xml.Serialization.XmlAttribute]
		public byte[] Pass
		{
			get
			{
				return m_Pass;
			}
			set
			{
				m_Pass = value;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public string Password
		{
			// Each read decrypts the stored bytes again, since nothing is cached.
			get
			{
				return AppConfig.Decrypt( m_Pass );
			}
			set
			{
				m_Pass = AppConfig.Encrypt( value );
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
			regKey = regKey.OpenSubKey( REG_KEY_POP );
			if( regKey == null )
				return;
			// Missing values fall back to the current property values, so a default such as port
			// 110 survives an absent entry.
			Name = (string) regKey.GetValue( REG_KEY_NAME, Name );
			Port = (int) regKey.GetValue( REG_KEY_PORT, Port );
			User = (string) regKey.GetValue( REG_KEY_USER, User );
			// The stored bytes are decrypted to text, and the Password setter then encrypts that
			// text back into m_Pass.
			Password = AppConfig.Decrypt( (byte[]) regKey.GetValue( REG_KEY_PASS, new byte[0] ) );
		}

		/// <summary>
		/// レジストリに書き込む。
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void SaveToRegistry()
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey( "Software\\RakutenWatcher" );
			RegistryKey subkey = key.CreateSubKey( REG_KEY_POP );
			subkey.SetValue( REG_KEY_NAME, Name );
			subkey.SetValue( REG_KEY_PORT, Port, RegistryValueKind.DWord );
			subkey.SetValue( REG_KEY_USER, User );
			// Password decrypts m_Pass, and Encrypt turns it back into bytes stored as REG_BINARY.
			// LoadFromRegistry reverses the same pair.
			subkey.SetValue( REG_KEY_PASS, AppConfig.Encrypt( Password ), RegistryValueKind.Binary );
		}
	}
}
