/*
 * Holds the ordered items of one group and keeps each item's group key in step with the list's
 * key. Items is the array form used for XML. LoadFromRegistry and SaveToRegistry store the list
 * under an Items subkey as a Count value plus one numbered subkey per item, and each item reads or
 * writes its own subkey.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Reflection;

namespace RakutenWatcher
{
    [Serializable, Obfuscation(StripAfterObfuscation = false)]
    public class RwItems
    {
        /// <summary>
        /// Group key stamped onto every item added. It is null for a list that belongs to no group,
        /// as in RwDocument.AllItems.
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        string m_GroupId = null;

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        List<Item> m_List = new List<Item>();

        public RwItems()
        {
        }

        public RwItems(Group group)
        {
            if (group != null)
            {
                m_GroupId = group.Key;
            }
        }

        /////////////////////////////////////////////////////
        // プロパティ
        /////////////////////////////////////////////////////

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        [XmlIgnore]
        public Item this[int index]
        {
            get { return m_List[index]; }
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        [XmlIgnore]
        public int Count
        {
            get { return m_List.Count; }
        }

        [XmlIgnore]
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public string GroupKey
        {
            get { return m_GroupId; }
            set
            {
                m_GroupId = value;
                // Changing the key re-stamps every item already in the list.
                for (int i = 0; i < Count; i++)
                {
                    this[i].GroupKey = GroupKey;
                }
            }
        }

        public Item[] Items
        {
            get
            {
                Item[] array = new Item[Count];
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = this[i];
                }
                return array;
            }
            set
            {
                // Replacing the array goes through AddItem, so each item picks up this list's
                // group key.
                ClearItems();
                for (int i = 0; i < value.Length; i++)
                {
                    AddItem(value[i]);
                }
            }
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void LoadFromRegistry(RegistryKey key)
        {
            RegistryKey subKey = key.OpenSubKey("Items", false); // Itemsキー
            // A key with no Items subkey, such as one saved before any item, loads nothing.
            if (subKey == null)
            {
                return;
            }
            // The (int) cast expects Count to be a DWORD, which SaveToRegistry writes.
            int cnt = (int)subKey.GetValue("Count", 0);
            for (int i = 0; i < cnt; i++)
            {
                string keyName = String.Format("Item_{0:x4}", i);
                RegistryKey subSubKey = subKey.OpenSubKey(keyName, false);
                // Loaded items are created as ItemMonitor. An Item_xxxx subkey must exist for
                // every index below Count.
                Item item = new ItemMonitor();
                item.LoadFromRegistry(subSubKey);
                subSubKey.Close();
                AddItem(item);
            }
            subKey.Close();
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void SaveToRegistry(RegistryKey key)
        {
            try
            {
                // The old Items tree is removed first so subkeys left from a longer earlier list
                // do not remain. When there is no such tree, the exception is ignored.
                key.DeleteSubKeyTree("Items");
            }
            catch (Exception)
            {
            }

            RegistryKey subKey = key.CreateSubKey("Items"); // Itemsキー
            subKey.SetValue("Count", Count);
            for (int i = 0; i < Count; i++)
            {
                // Items are numbered from zero in four hex digits: three items are saved as
                // Item_0000 to Item_0002 with Count 3.
                string keyName = String.Format("Item_{0:x4}", i);
                RegistryKey subSubKey = subKey.CreateSubKey(keyName);
                this[i].SaveToRegistry(subSubKey);
                subSubKey.Close();
            }
            subKey.Close();
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void AddItem(Item item)
        {
            m_List.Add(item);
            // When the list has no group key, the item keeps whatever group it already had.
            if (GroupKey != null)
            {
                item.GroupKey = GroupKey;
            }
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void RemoveItem(Item item)
        {
            m_List.Remove(item);
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void ClearItems()
        {
            m_List.Clear();
        }

        /// <summary>
        /// 特定のアイテムを取得
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public Item FindItem(object value)
        {
            Item item = null;

            for (int i = 0; i < Count; i++)
            {
                // Linear search by unique key. The first match is returned, or null if there is
                // none.
                item = this[i].FindByKey(value);
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public bool ContainsItem(Item item)
        {
            for (int i = 0; i < Count; i++)
            {
                // Two items count as the same when shop code and item id both match. ShopCode
                // turns "" into null, so an empty code and a missing code compare equal, while
                // ItemId compares exactly as stored.
                if (this[i].ShopCode == item.ShopCode && this[i].ItemId == item.ItemId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
