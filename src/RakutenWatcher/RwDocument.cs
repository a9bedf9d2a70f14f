/*
 * Holds the tree of groups under one root Group and hands out item keys that are unique within a
 * run. The constructor builds a root that is watched and does not auto-stop. StartWatching and
 * StopWatching pass loading and saving of settings to that root, and AllItems flattens the whole
 * tree into one list.
 */
using System;
using Microsoft.Win32;
using WORD = System.UInt16;
using DWORD = System.UInt32;
using System.Xml.Serialization;
using System.Reflection;

namespace RakutenWatcher
{
    [XmlRoot("Document"), Obfuscation(StripAfterObfuscation = false)]
    public class RwDocument
    {

        /////////////////////////////////////////////////////
        // コンストラクタ
        /////////////////////////////////////////////////////

        public RwDocument()
            : base()
        {
            m_Root = new Group();
            m_Root.Name = "ルート";
            m_Root.Watched = true;
            m_Root.AutoStop = false;
        }

        /////////////////////////////////////////////////////
        // 静的プロパティ
        /////////////////////////////////////////////////////

        private static UInt64 nUniqueId = 0;

        /// <summary>
        /// Guards nUniqueId so concurrent callers never receive the same number.
        /// </summary>
        private static object lockObject = new object();

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public static string NextUniqueKey()
        {
            lock (lockObject)
            {
                // Keys run KEY_0, KEY_1 and so on from zero in every process, so they identify
                // items only within one run.
                string value = "KEY_" + nUniqueId.ToString();
                nUniqueId++;
                return value;
            }
        }

        /////////////////////////////////////////////////////
        // レジストリキー名
        /////////////////////////////////////////////////////

        public const string REG_KEY_DOCUMENT = "Document";
        public const string REG_KEY_NAME = "Name";
        public const string REG_KEY_COUNT = "Count";
        public const string REG_KEY_WATCHED = "Watched";
        public const string REG_KEY_AUTO_STOP = "AutoStop";
        public const string REG_KEY_GROUPS = "Groups";
        /// <summary>
        /// Subkey names carry a four-digit lowercase hex index: index 10 gives Group_000a.
        /// </summary>
        public const string REG_KEY_GROUP_FORMAT = "Group_{0:x4}";
        public const string REG_KEY_ITEMS = "Items";
        public const string REG_KEY_ITEM_FORMAT = "Item_{0:x4}";

        /////////////////////////////////////////////////////
        // プロパティ
        /////////////////////////////////////////////////////

        private Group m_Root;

        /// <summary>
        /// ルートグループ
        /// </summary>
        [XmlElement("Group")]
        public Group Root
        {
            get { return m_Root; }
            set { m_Root = value; }
        }

        [XmlIgnore]
        public RwItems AllItems
        {
            get
            {
                // The list is made with no group, so AddItem leaves each item's GroupKey
                // untouched. It is rebuilt on every read, so adding to or removing from it does
                // not reach the groups.
                RwItems values = new RwItems(null);
                AddItems(Root, values);
                return values;
            }
        }

        /////////////////////////////////////////////////////
        // 独自メソッド
        /////////////////////////////////////////////////////
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void StartWatching()
        {
            m_Root.LoadSettings();
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void StopWatching()
        {
            m_Root.SaveSettings();
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        private void AddItems(Group group, RwItems items)
        {
            // Depth-first: a group's own items come before those of its subgroups, in list order.
            for (int i = 0; i < group.ItemList.Count; i++)
            {
                items.AddItem(group.ItemList[i]);
            }
            for (int i = 0; i < group.GroupList.Length; i++)
            {
                AddItems(group.GroupList[i], items);
            }
        }
    }
}
