using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;
using Microsoft.Win32;

namespace RakutenWatcher
{
    /// <summary>
    /// 注文時に設定する値のカプセル化クラス
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false)]
    [Serializable]
    public class RwOperations
    {
        //==================================================
        // 定数
        //==================================================
        #region Registry Keys
        /// <summary>
        /// RegistryKey > Operations
        /// <para>Operation を格納するサブキー</para>
        /// </summary>
        public const string REG_KEY_OPERATIONS = "Operations";
        /// <summary>
        /// RegistryKey > Count
        /// <para>格納するオペレーション数</para>
        /// </summary>
        public const string REG_KEY_OPERATION_COUNT = "Count";
        /// <summary>
        /// RegistryKey > Operation_xx
        /// <para>Operation_0000 ～ Operation_00xx までのキー名書式</para>
        /// </summary>
        public const string REG_KEY_OPERATION_FORMAT = "Operation_{0:x4}";
        #endregion

        //==================================================
        // メンバ変数
        //==================================================
        protected List<Operation> m_List = new List<Operation>();


        //==================================================
        // コンストラクタ
        //==================================================
        #region RwOperations() コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RwOperations()
        {
        }
        #endregion
        #region RwOperations(RwOperations list) コンストラクタ
        /// <summary>
        /// This is a deep copy. Every Operation is cloned, so edits to the new list leave the
        /// source unchanged.
        /// </summary>
        public RwOperations(RwOperations list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Operation item = new Operation(list[i]);
                AddOperation(item);
            }
        }
        #endregion


        //==================================================
        // プロパティ
        //==================================================
        #region [インデクサ] Item(int index)
        public Operation this[int index]
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException.
            get { return m_List[index]; }
        }
        #endregion
        #region int Count
        public int Count
        {
            get { return m_List.Count; }
        }
        #endregion


        //==================================================
        // メソッド
        //==================================================
        #region Operation[] ToOperationArray()
        /// <summary>
        /// リストの全アイテムを返す
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public Operation[] ToOperationArray()
        {
            // The array is new, but the elements are the same Operation instances held by the
            // list.
            Operation[] items = new Operation[m_List.Count];

            for (int i = 0; i < items.Length; i++)
            {
                items[i] = m_List[i];
            }

            return items;
        }
        #endregion
        #region void AddOperation(Operation value)
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void AddOperation(Operation value)
        {
            m_List.Add(value);
        }
        #endregion
        #region void RemoveOperationAt(int index)
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void RemoveOperationAt(int index)
        {
            m_List.RemoveAt(index);
        }
        #endregion
        #region void ClearOperations()
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void ClearOperations()
        {
            m_List.Clear();
        }
        #endregion
        #region bool ApplyAll(object doc)
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public bool ApplyAll(object doc)
        {
            // Every operation runs even after one fails. The result is true only if all of them
            // matched, and an empty list gives true.
            bool result = true;

            for (int i = 0; i < Count; i++)
            {
                Operation item = this[i];

                if (!item.Apply(doc))
                    result = false;
            }

            return result;
        }
        #endregion
        #region void LoadOperationList(RegistryKey rootKey)
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void LoadOperationList(RegistryKey rootKey)
        {
            // A missing subkey gives a count of 0. Loaded items are appended to any already in the
            // list.
            RegistryKey optionKey = rootKey.OpenSubKey(REG_KEY_OPERATIONS, false);

            int count = 0;

            if (optionKey != null)
            {
                count = (int)optionKey.GetValue(REG_KEY_OPERATION_COUNT, 0);
            }

            for (int i = 0; i < count; i++)
            {
                // The index is written as four hex digits, so index 10 becomes "Operation_000a".
                // Load and save must use the same format.
                string keyName = string.Format(REG_KEY_OPERATION_FORMAT, i);

                // Count is trusted, so keys 0 to Count-1 are expected to exist with no gaps.
                RegistryKey itemKey = optionKey.OpenSubKey(keyName, false);

                Operation item = new Operation();
                item.LoadFromRegistry(itemKey);

                AddOperation(item);
            }
        }
        #endregion
        #region void SaveOperationList(RegistryKey rootKey)
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void SaveOperationList(RegistryKey rootKey)
        {
            try
            {
                // The whole subtree is removed first so that entries left over from a longer
                // earlier list cannot remain. The exception thrown when the key is missing is
                // ignored.
                rootKey.DeleteSubKeyTree(REG_KEY_OPERATIONS);
            }
            catch (Exception)
            {
            }
            RegistryKey optionKey = rootKey.CreateSubKey(REG_KEY_OPERATIONS);

            // Count is written first, and LoadOperationList reads exactly that many entries.
            optionKey.SetValue(REG_KEY_OPERATION_COUNT, this.Count);

            for (int i = 0; i < Count; i++)
            {
                string keyName = string.Format(REG_KEY_OPERATION_FORMAT, i);

                RegistryKey itemKey = optionKey.CreateSubKey(keyName);

                this[i].SaveToRegistry(itemKey);
            }
        }
        #endregion
    }
}
