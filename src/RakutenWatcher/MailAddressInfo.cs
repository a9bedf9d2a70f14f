/*
 * Holds one address-book entry: a MailTypes recipient type, an address and a display name. It is
 * serialised as XML attributes and stored under a registry key chosen by the caller, with the
 * REG_KEY_ constants naming its three values.
 */
using System;

using Microsoft.Win32;

using MailClient;

namespace RakutenWatcher
{
	[System.Reflection.Obfuscation(StripAfterObfuscation=false)]
	public class MailAddressInfo
	{
		public const string	REG_KEY_TYPE = "Type";
		public const string	REG_KEY_ADDRESS = "Address";
		public const string	REG_KEY_NAME = "Name";

		private MailTypes	m_Type;
		private string		m_Address = "";
		private string		m_Name = "";
		#region Public Properties

		[System.Xml.Serialization.XmlAttribute]
		public MailTypes Type
		{
			get
			{
				return m_Type;
			}
			set
			{
				m_Type = value;
			}
		}

		[System.Xml.Serialization.XmlAttribute]
		public string Address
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
		#endregion
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void LoadFromRegistry( RegistryKey key )
		{
			// A missing Type defaults to MailTypes.To. The cast unboxes the stored int straight
			// into MailTypes, so the value must be a DWORD, and a number with no named member
			// still loads.
			Type = (MailTypes) key.GetValue( REG_KEY_TYPE, (int)MailTypes.To );
			Address = (string) key.GetValue( REG_KEY_ADDRESS, "" );
			Name = (string) key.GetValue( REG_KEY_NAME, "" );
		}

		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void SaveToRegistry( RegistryKey key )
		{
			// Type is written as a DWORD so that LoadFromRegistry can unbox it, while Address and
			// Name go in as strings.
			key.SetValue( REG_KEY_TYPE, (int)Type, RegistryValueKind.DWord );
			key.SetValue( REG_KEY_ADDRESS, Address);
			key.SetValue( REG_KEY_NAME, Name );
		}
	}
}
