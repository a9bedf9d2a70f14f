/*
 * Holds general option values, whose registry value names are given as constants. The polling
 * interval is kept in seconds and is exposed as an index into AppConstants.IntervalSeconds.
 */
using System;

namespace RakutenWatcher
{
	public class GeneralOptions 
	{
		public const string GeneralKey = "Options\\General";
		public const string IntervalValueName = "Interval";
		public const string ActionValueName = "Action";
		public const string SendMailValueName = "SendMail";
		public const string AutoStartValueName = "AutoStart";
		public const string AlarmFileValueName = "AlarmFile";

		protected bool		autoStartEnabled;
		protected bool		sendMailEnabled;

		protected int		intervalSeconds = 60;
		protected string	alarmFile = "";
		protected Actions	action = Actions.Popup;

		#region Public Properties
		[System.Xml.Serialization.XmlIgnore]
		public int IntervalIndex
		{
			// Returns the position of intervalSeconds in the table, or 0 when it isn't listed. For
			// example, with a table of {30, 60, 300} and 60 stored, it gives 1.
			get
			{
				int[] intervals = AppConstants.IntervalSeconds;
				for( int i=0; i<intervals.Length; i++ )
				{
					if( intervalSeconds == intervals[ i ] )
						return i;
				}
				return 0;
			}
			set
			{
				int[] intervals = AppConstants.IntervalSeconds;
				// An index outside the table is ignored and leaves intervalSeconds unchanged.
				if( 0 <= value && value < intervals.Length )
					intervalSeconds = intervals[ value ];
			}
		}
		#endregion
	}

}
