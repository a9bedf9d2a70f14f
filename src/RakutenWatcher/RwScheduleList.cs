using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace RakutenWatcher
{
    /// <summary>
    /// スケジュールリストのカプセル化クラス
    /// Scheduleを格納する
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false)]
    [Serializable]
    public class RwScheduleList
    {
        //==================================================
        // 定数
        //
        // regやxmlの書式を定義する定数群
        // そういったことに備え一つにまとめておく
        //==================================================
        #region Registry Keys
        /// <summary>
        /// RegistryKey > Schedules
        /// <para>Schedule を格納するサブキー</para>
        /// </summary>
        public const string REG_KEY_SCHEDULES = "Schedules";
        /// <summary>
        /// RegistryKey > Count
        /// <para>格納するスケジュール数</para>
        /// </summary>
        public const string REG_KEY_SCHEDULE_COUNT = "Count";
        /// <summary>
        /// RegistryKey > Schedule_xx
        /// <para>Schedule_0000 ～ Schedule_00xx までのキー名書式</para>
        /// </summary>
        public const string REG_KEY_SCHEDULE_FORMAT = "Schedule_{0:x4}";
        /// <summary>
        /// リストに格納できる最大アイテム数
        /// </summary>
        public const int MAX_COUNT = 100;
        #endregion


        //==================================================
        // メンバ変数
        //==================================================
        private List<Schedule> m_List = new List<Schedule>();

        
        //==================================================
        // コンストラクタ
        //==================================================
        #region RwScheduleList()
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RwScheduleList()
        {
        }
        #endregion
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RwScheduleList(RwScheduleList list)
        {
            // This is a deep copy through Schedule's copy constructor, so the two lists share no
            // Schedule objects.
            for (int i = 0; i < list.Count; i++)
            {
                Schedule item = new Schedule(list[i]);
                AddSchedule(item);
            }
        }


		//==================================================
		// プロパティ
		//==================================================
        #region [インデクサ] Schedule this[int index]
        public Schedule this[int index]
        {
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
        #region Schedule[] ToScheduleArray()
        /// <summary>
        /// リストの全アイテムを返す
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public Schedule[] ToScheduleArray()
        {
            // The array is new, but the elements are the same Schedule instances held by the list.
            Schedule[] items = new Schedule[m_List.Count];

            for (int i = 0; i < items.Length; i++)
            {
                items[i] = m_List[i];
            }

            return items;
        }
        #endregion
        #region void AddSchedule(Schedule value)
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void AddSchedule(Schedule value)
        {
            m_List.Add(value);
        }
        #endregion
        #region void RemoveScheduleAt(int index)
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void RemoveScheduleAt(int index)
        {
            m_List.RemoveAt(index);
        }
        #endregion
        #region void ClearSchedules()
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void ClearSchedules()
        {
            m_List.Clear();
        }
        #endregion
        #region bool HasDueOrder()
        /// <summary>
        /// 期限が過ぎたスケジュールがあるかの確認
        /// ※商品購入ページに移行
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public bool HasDueOrder()
        {
            // IsOrderDue goes through CanRun, which updates that schedule's last time and retry
            // count. Each call therefore uses up a run. The loop stops at the first due schedule,
            // so later schedules are not checked on that pass.
            for (int i = 0; i < Count; i++)
            {
                Schedule item = this[i];

                if (item.IsOrderDue())
                    return true;
            }

            return false;
        }
        #endregion
        #region bool HasDueBasket()
        /// <summary>
        /// 期限が過ぎたスケジュールがあるかの確認
        /// ※買い物かごに入れる
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public bool HasDueBasket()
        {
            // The same rule applies as in HasDueOrder. Checking uses up a run, and the loop stops
            // at the first due schedule.
            for (int i = 0; i < Count; i++)
            {
                Schedule item = this[i];

                if (item.IsBasketDue())
                    return true;
            }

            return false;
        }
        #endregion
        #region void ResetSchedules()
        /// <summary>
        /// スケジュールの実行回数の再設定
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void ResetSchedules()
        {
            for (int i = 0; i < Count; i++)
            {
                // After a reset, a time that has already passed no longer counts as new, because
                // it is not later than the last time. Pending retries are also dropped.
                this[i].ResetDueState();
            }
        }
        #endregion
        #region void LoadScheduleList(RegistryKey rootKey)
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void LoadScheduleList( RegistryKey rootKey )
        {
		    RegistryKey scheduleKey = rootKey.OpenSubKey( REG_KEY_SCHEDULES, false );
		   
		    int count = 0;
		    
		    if( scheduleKey != null )
		    {
		        // A missing subkey gives a count of 0. Loaded schedules are appended to any
		        // already in the list.
		        count = (int)scheduleKey.GetValue(REG_KEY_SCHEDULE_COUNT, 0);
		    }

		    for( int i = 0; i < count; i++ )
		    {
			    // The index is written as four hex digits, so index 10 becomes "Schedule_000a".
			    // This must match SaveScheduleList.
			    string keyName = string.Format( REG_KEY_SCHEDULE_FORMAT, i );

			    // Count is trusted, so keys 0 to Count-1 are expected to exist with no gaps.
			    RegistryKey itemKey = scheduleKey.OpenSubKey( keyName, false );

                Schedule item = new Schedule();
                item.LoadFromRegistry(itemKey);

			    AddSchedule( item );
		    }
        }
        #endregion
        #region void SaveScheduleList(RegistryKey rootKey)
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void SaveScheduleList( RegistryKey rootKey )
        {
            try
            {
                // The old subtree is removed first so that a shorter list leaves no stale
                // Schedule_xxxx keys. The exception thrown when the key is missing is ignored.
                rootKey.DeleteSubKeyTree(REG_KEY_SCHEDULES);
            }
            catch (Exception)
            {
            }
            RegistryKey scheduleKey = rootKey.CreateSubKey(REG_KEY_SCHEDULES);
            
            // Count is written before the items, and LoadScheduleList reads exactly that many.
            scheduleKey.SetValue(REG_KEY_SCHEDULE_COUNT, this.Count);

		    for( int i = 0; i < Count; i++ )
		    {
			    string keyName = string.Format( REG_KEY_SCHEDULE_FORMAT, i );
			
			    RegistryKey itemKey = scheduleKey.CreateSubKey( keyName );
			
                this[i].SaveToRegistry(itemKey);
		    }
        }
        #endregion
    }
}
