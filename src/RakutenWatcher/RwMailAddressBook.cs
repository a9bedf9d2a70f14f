/*
 * Keeps an ordered list of MailAddressInfo entries, exposed as an array for XML and by index. In
 * the registry it is stored under Options\Mail\AddressBook as a Count value plus one subkey per
 * entry. Subkey names come from REG_KEY_MAIL_FORMAT in lowercase hex, so entry 0 is Address_0000
 * and entry 26 is Address_001a, and loading walks the same names from 0 to Count-1.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using Microsoft.Win32;

namespace RakutenWatcher
{
	[System.Reflection.Obfuscation(StripAfterObfuscation=false)]
	public class RwMailAddressBook 
	{
		public const string	REG_KEY_MAIL_ADDRESS_BOOK = "Options\\Mail\\AddressBook";
		public const string	REG_KEY_MAIL_FORMAT = "Address_{0:x4}";
		public const string	REG_KEY_COUNT = "Count";

		private List<MailAddressInfo> m_List = new List<MailAddressInfo>();

		#region Public Properties

		[System.Xml.Serialization.XmlIgnore]
		public int Length
		{
			get
			{
				return m_List.Count;
			}
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public MailAddressInfo this[int index]
		{
			get
			{
				return m_List[index];
			}
		}

		public MailAddressInfo[] Addresses
		{
			get
			{
				// Returns a new array holding the same MailAddressInfo objects, so changing an
				// entry changes the book.
				MailAddressInfo[] addresses = new MailAddressInfo[ Length ];
				for( int i=0; i<addresses.Length; i++ )
					addresses[ i ] = m_List[ i ];
				return addresses;
			}
			set
			{
				// Assigning an array replaces the whole list rather than adding to it.
				Clear();
				for( int i=0; i<value.Length; i++ )
					Add( value[ i ] );
			}
		}
		#endregion
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void Add( MailAddressInfo address )
		{
			m_List.Add( address );
		}
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void Clear()
		{
			m_List.Clear();
		}

		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void LoadFromRegistry()
		{
			RegistryKey regKey;
			
			regKey = Registry.CurrentUser.OpenSubKey( "Software\\RakutenWatcher", false );
			if( regKey == null )
				return;
			regKey = regKey.OpenSubKey( REG_KEY_MAIL_ADDRESS_BOOK );
			if( regKey == null )
				return;
			
			// A missing Count means an empty book. Loaded entries are appended to whatever the
			// list already holds, because it isn't cleared first.
			int length = (int) regKey.GetValue( REG_KEY_COUNT, 0 );

			for( int i=0; i<length; i++ )
			{
				string keyname = String.Format( REG_KEY_MAIL_FORMAT, i );
				// Subkeys Address_0000 up to Count-1 are expected to exist, because each opened
				// key is passed straight to MailAddressInfo.LoadFromRegistry.
				RegistryKey key = regKey.OpenSubKey( keyname, false );

				MailAddressInfo address = new MailAddressInfo();
				address.LoadFromRegistry( key );
				Add( address );
			}
		}

		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void SaveToRegistry()
		{
			RegistryKey regKey = Registry.CurrentUser.CreateSubKey( "Software\\RakutenWatcher" );

			try
			{
				// Any exception from deleting the Groups subtree, including the subtree not
				// existing, is swallowed so that saving continues.
				regKey.DeleteSubKeyTree( "Groups" );
			}
			catch( Exception )
			{
				
			}

			RegistryKey key = regKey.CreateSubKey( REG_KEY_MAIL_ADDRESS_BOOK );
			// Count is written before the entries. Subkeys beyond the new count, left from an
			// earlier longer book, stay in place but are never read, since loading stops at Count.
			key.SetValue( REG_KEY_COUNT, Length );

			for( int i=0; i<Length; i++ )
			{
				string keyname = String.Format( REG_KEY_MAIL_FORMAT, i );
				RegistryKey subkey = key.CreateSubKey( keyname );
				this[ i ].SaveToRegistry( subkey );
			}
		}
	}
}
