/*
 * Represents a node in a tree of groups, each with its own child groups (RwGroups) and items
 * (RwItems), both bound at construction to the node's key from RwDocument.NextUniqueKey. The array
 * properties Groups and Items are the XML-serialised views and are copied to and from the live
 * lists, while Key and the lists themselves are left out of XML. LoadSettings and SaveSettings
 * read and write the Watched and AutoStop flags, then pass the same registry key to the item and
 * group lists. When no key is given, they use Software\RakutenWatcher\Document. FindGroup and
 * FindItem check this node before its lists.
 */
using System;
using System.Xml;
using System.Xml.Serialization;



using Microsoft.Win32;

namespace RakutenWatcher
{
	[System.Serializable]
	[System.Reflection.Obfuscation(StripAfterObfuscation=false)]
	public class Group 
	{
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		private string m_Name;
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		private bool m_Watched;
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		private bool m_AutoStop;
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		private RwGroups m_Groups = new RwGroups();
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		private RwItems m_Items = new RwItems();
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		private string m_Key;
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		private string m_ParentKey;

		public Group()
		{
			m_Name = "";
			m_Watched = false;
			m_AutoStop = true;
			// Each new group gets a fresh key and hands it to both child lists. Key has no setter,
			// so an object built through the default constructor always carries a newly made key.
			m_Key = RwDocument.NextUniqueKey();
			m_Groups.ParentKey = m_Key;
			m_Items.GroupKey = m_Key;
		}

		#region Public Properties
		[System.Xml.Serialization.XmlAttribute( "AutoStop" )]
		public bool AutoStop
		{
			get
			{
				return m_AutoStop;
			}
			set
			{
				m_AutoStop = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute( "Watched" )]
		public bool Watched
		{
			get
			{
				return m_Watched;
			}
			set
			{
				m_Watched = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute( "Name" )]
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

		public Group[] Groups
		{
			get
			{
				// Builds a new array of the same Group references: resizing the array leaves
				// GroupList alone, but the groups themselves are shared.
				Group[] groups = new Group[GroupList.Length];
				for( int i=0; i<groups.Length; i++ )
					groups[ i ] = GroupList[ i ];
				return groups;
			}
			set
			{
				GroupList.Clear();
				for( int i=0; i<value.Length; i++ )
					GroupList.Add( value[ i ] );
			}
		}

		public Item[] Items
		{
			get
			{
				// Each entry is a new Item constructed from the list element, while the setter
				// clears the list and wraps each incoming Item in a new ItemMonitor.
				Item[] items = new Item[ ItemList.Count ];
				for( int i=0; i<items.Length; i++ )
					items[ i ] = new Item( ItemList[ i ] );
				return items;
			}
			set
			{
				ItemList.ClearItems();
				for( int i=0; i<value.Length; i++ )
					ItemList.AddItem( new ItemMonitor( value[ i ] ) );
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public RwGroups GroupList
		{
			get
			{
				return m_Groups;
			}
		}
		[System.Xml.Serialization.XmlIgnore]
		public RwItems ItemList
		{
			get
			{
				return m_Items;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public string Key
		{
			get
			{
				return m_Key;
			}
		}
		[System.Xml.Serialization.XmlIgnore]
		public string ParentKey
		{
			get
			{
				return m_ParentKey;
			}
			set
			{
				m_ParentKey = value;
			}
		}
		#endregion
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void LoadSettings()
		{
			LoadSettings( null );
		}
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void LoadSettings( RegistryKey key )
		{
			// With no key passed, this reads from Software\RakutenWatcher\Document and returns
			// quietly if either key is missing.
			bool internalCall = false;
			if( key == null )
			{
				internalCall = true;
				RegistryKey regKey;
				regKey = Registry.CurrentUser.OpenSubKey( "Software\\RakutenWatcher", false );
				if( regKey != null )
					key = regKey.OpenSubKey( "Document" );
				if( key == null )
					return;
			}
			// Name is read only when a key is passed in; otherwise the object keeps its current
			// Name.
			if( !internalCall )
				Name = (string) key.GetValue( "Name", "" );
			// Both flags must exist as DWORD values, because GetValue without a default returns
			// null for a missing value and the int cast then throws.
			int watched = (int)key.GetValue( "Watched" );
			Watched = watched == 0 ? false : true;
			int autostop = (int)key.GetValue( "AutoStop" );
			AutoStop = autostop == 0 ? false : true;

			ItemList.LoadFromRegistry( key );
			GroupList.LoadFromRegistry( key );
		}
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void SaveSettings()
		{
			SaveSettings( null );
		}
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public void SaveSettings( RegistryKey key )
		{
			bool internalCall = false;
			if( key == null )
			{
				internalCall = true;
				// Unlike loading, saving creates the keys when they are missing.
				RegistryKey regKey = Registry.CurrentUser.CreateSubKey( "Software\\RakutenWatcher" );
				if( regKey != null )
					key = regKey.CreateSubKey( "Document" );
			}
			if( !internalCall )
				key.SetValue( "Name", Name );
			// The booleans are stored as DWORD 1 or 0, which the nonzero test in LoadSettings
			// reads back.
			key.SetValue( "Watched", Watched, RegistryValueKind.DWord );
			key.SetValue( "AutoStop", AutoStop, RegistryValueKind.DWord );

			ItemList.SaveToRegistry( key );
			GroupList.SaveToRegistry( key );
		}

		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public Group FindGroup( object key )
		{
			// Keys are compared as strings, so any object whose ToString gives the key will match.
			// A null key throws here.
			if( m_Key.Equals( key.ToString() ) )
				return this;
			return GroupList.FindGroup( key );
		}
		[System.Reflection.Obfuscation(Exclude=false, StripAfterObfuscation=false)]
		public Item FindItem( object key )
		{
			// Items held directly by this group take priority over those in child groups, and null
			// comes back when neither list finds the key.
			Item item = ItemList.FindItem( key );
			if( item == null )
				item = GroupList.FindItem( key );
			return item;
		}
	}
}
