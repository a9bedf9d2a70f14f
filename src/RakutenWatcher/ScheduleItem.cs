using System;

namespace RakutenWatcher
{
	/// <summary>
	/// 監視スケジュール情報
	/// </summary>
	public class ScheduleItem
	{
		#region 定数
		/// <summary>
		/// スケジュール情報の「動作時刻」の要素名
		/// </summary>
		public const string ActionTimeColumn = "ActionTime";

		/// <summary>
		/// スケジュール情報の「繰り返し」の要素名
		/// </summary>
		public const string RepeatColumn = "Repeat";

		/// <summary>
		/// スケジュール情報の「動作」の要素名
		/// </summary>
		public const string ActionColumn = "Action";

		/// <summary>
		/// Default hour range used for schedule times, from 8 to 15.
		/// </summary>
		protected const int StartHour = 8;

		protected const int EndHour = 15;
		#endregion

		#region フィールド
		/// <summary>
		/// 0:00からの経過時間
		/// </summary>
		protected DateTime m_LastTime;

		/// <summary>
		/// 0:00からの経過時間
		/// </summary>
		protected DateTime m_ActionTime;

		/// <summary>
		/// 繰り返し
		/// </summary>
		protected Repeats m_Repeat;

		/// <summary>
		/// 動作
		/// </summary>
		protected Actions m_Action;
		#endregion
	}
}
