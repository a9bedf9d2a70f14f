using Microsoft.Win32;

namespace RakutenWatcher
{
	public class RwGroup
	{
		private string    m_Name;
		private bool      m_Watched;
		private RwGroups  m_Groups;
		private RwItems   m_Items;
		private bool      m_AutoStop;
		private string    m_Key;
		private string    m_ParentKey;	// 他のグループの key として使用される

		public RwGroup()
		{
			m_Name = "";
			m_Watched = false;
			m_Key = RwDocument.createKey();
			m_Groups = new RwGroups(this);
			m_Items = new RwItems(this);
			m_AutoStop = true;
		}

		public string Name
		{
			get {return m_Name;}
			set {m_Name = value;}
		}
		public bool Watched
		{
			get {return m_Watched;}
			set {m_Watched = value;}
		}
		public RwGroups Groups
		{
			get {return m_Groups;}
		}
		public RwItems Items
		{
			get {return m_Items;}
		}
		public string Key
		{
			get {return m_Key;}
		}
		public bool AutoStop
		{
			get {return m_AutoStop;}
			set {m_AutoStop = value;}
		}
		public string ParentKey
		{
			get {return m_ParentKey;}
			set {m_ParentKey = value;}
		}

		public void load()
		{
			load(null);
		}

		public void load(RegistryKey reg)
		{
			bool root = false;
			if(reg == null)
			{
				root = true;
				RegistryKey keyApp = Registry.CurrentUser.OpenSubKey(@"Software\RakutenWatcher", false);
				if(keyApp != null)
				{
					reg = keyApp.OpenSubKey("Document");
				}
			}

			if(!root)
			{
				Name = (string)reg.GetValue("Name", "");
			}

			int watched = (int)reg.GetValue("Watched");
			Watched = (watched == 0) ? false : true;

			int autostop = (int)reg.GetValue("AutoStop");
			AutoStop = (autostop == 0) ? false : true;
			m_Items.load(reg);
			m_Groups.load(reg);
		}

		public void save()
		{
			save(null);
		}

		public void save(RegistryKey reg)
		{
			bool root = false;
			if(reg == null)
			{
				root = true;
				RegistryKey keyApp = Registry.CurrentUser.CreateSubKey(@"Software\RakutenWatcher");
				if(keyApp != null)
				{
					reg = keyApp.CreateSubKey("Document");
				}
			}

			if(!root)
			{
				reg.SetValue("Name", Name);
			}

			reg.SetValue("Watched", Watched, RegistryValueKind.DWord);

			reg.SetValue("AutoStop", AutoStop, RegistryValueKind.DWord);
			m_Items.save(reg);
			m_Groups.save(reg);
		}

		public RwGroup findGroup(object key)
		{
			if(m_Key.Equals(key.ToString()))
			{
				return this;
			}

			return Groups.findGroup(key);
		}

		public RwItem findItem(object key)
		{
			RwItem ret = Items.findItem(key);
			if(ret == null)
			{
				ret = Groups.findItem(key);
			}
			return ret;
		}
	}
}
