/*
 * Holds the SMTP server settings: host name, port (25 by default), a POP-before-SMTP flag, an SMTP
 * authentication flag, a user and an encrypted password, all serialised as XML attributes. Only
 * the name, port and POP-before-SMTP flag are read from and written to
 * Software\RakutenWatcher\Options\Mail\Settings\Smtp. SmtpAuth, User and Pass are not part of that
 * registry form.
 */
using System;

using Microsoft.Win32;

namespace RakutenWatcher
{
	[System.Serializable]
	[System.Reflection.Obfuscation(StripAfterObfuscation=false)]
	public class Smtp
	{
		public const string	REG_KEY_SMTP = "Options\\Mail\\Settings\\Smtp";
		public const string	REG_KEY_NAME = "Name";
		public const string	REG_KEY_PORT = "Port";
		public const string	REG_KEY_POP_BEFORE_SMTP = "POP before SMTP";

		private string m_Name = "";
		private int m_Port = 25;
		private bool m_PopBeforeSmtp;
		private bool m_SmtpAuth;
		private string m_User = "";
		/// <summary>
		/// Starts as an empty array, not null, so Password has an array to pass to
		/// AppConfig.Decrypt before any password is set.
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
		public bool PopBeforeSmtp
		{
			get
			{
				return m_PopBeforeSmtp;
			}
			set
			{
				m_PopBeforeSmtp = value;
			}
		}

		[System.Xml.Serialization.XmlAttribute]
		public bool SmtpAuth
		{
			get
			{
				return m_SmtpAuth;
			}
			set
			{
				m_SmtpAuth = value;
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

		/// <summary>
		/// A plain-text view of Pass. Every set runs through AppConfig.Encrypt, and every get
		/// through AppConfig.Decrypt.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string Password
		{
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
			regKey = regKey.OpenSubKey( REG_KEY_SMTP );
			if( regKey == null )
				return;
			// Missing values keep the current settings, so port 25 stays when Port is absent.
			Name = (string) regKey.GetValue( REG_KEY_NAME, Name );
			Port = (int) regKey.GetValue( REG_KEY_PORT, Port );
			// The flag is stored as a DWORD and any nonzero value reads as true. Unlike name and
			// port, a missing value resets it to false instead of keeping the current one.
			PopBeforeSmtp = ((int) regKey.GetValue( REG_KEY_POP_BEFORE_SMTP, 0 )) != 0;
		}

		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void SaveToRegistry()
		{
			// Both keys are created if missing, so saving works even when nothing was stored
			// before.
			RegistryKey regKey = Registry.CurrentUser.CreateSubKey( "Software\\RakutenWatcher" );
			RegistryKey key = regKey.CreateSubKey( REG_KEY_SMTP );
			key.SetValue( REG_KEY_NAME, Name );
			key.SetValue( REG_KEY_PORT, Port, RegistryValueKind.DWord );
			// The bool is written as DWORD 1 or 0, which the nonzero test in LoadFromRegistry
			// reads back.
			key.SetValue( REG_KEY_POP_BEFORE_SMTP, PopBeforeSmtp, RegistryValueKind.DWord );
		}
	}
}
