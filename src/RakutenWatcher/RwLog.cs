/*
 * A single log entry (time, type, message) that round-trips through a registry key as three named
 * values: time as ticks in a QWORD, type as its int value, and message as a string.
 */
using System;

namespace RakutenWatcher
{
	public class RwLog
	{
		private DateTime m_Time = DateTime.Now;
		private LogTypes m_Type;
		private String m_Message = "";
		public const int MAX_LOGS=1000;
		public const String REG_KEY_TIME = "Time";
		public const String REG_KEY_TYPE = "Type";
		public const String REG_KEY_MESSAGE = "Message";
		
		public const String TYPE_INFORMATION="情報";	//\u60c5\u5831
		public const String TYPE_WARNIG     ="警告";	//\u8b66\u544a
		public const String TYPE_ERROR      ="エラー";	//\u30a8\u30e9\u30fc
		
		public const String ICON_INFORMATION="ICO_INFORMATION";
		public const String ICON_WARNING="ICO_WARNING";
		public const String ICON_ERROR="ICO_ERROR";
		
		public RwLog()
		{
		}
		
		public DateTime Time
		{
			get
			{
				return m_Time;
			}
			set
			{
				m_Time = value;
			}
		}
		
		public LogTypes Type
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
		
		public String Message
		{
			get
			{
				return m_Message;
			}
			set
			{
				m_Message = value;
			}
		}
		
		public void load(Microsoft.Win32.RegistryKey reg)
		{
			// Each read falls back to the current property value, so a missing registry value
			// keeps the default. The time comes back as a boxed long from the QWORD written by
			// save.
			this.Time = new DateTime((long)reg.GetValue(REG_KEY_TIME, this.Time.Ticks));
			// save stores the type as a DWORD, which reads back as a boxed int and unboxes before
			// the enum conversion.
			this.Type = (LogTypes)reg.GetValue(REG_KEY_TYPE, (int)this.Type);
			this.Message = (string)reg.GetValue(REG_KEY_MESSAGE, this.Message);
		}
		
		public void save(Microsoft.Win32.RegistryKey reg)
		{
			reg.SetValue(REG_KEY_TIME, this.Time.Ticks, Microsoft.Win32.RegistryValueKind.QWord);
			reg.SetValue(REG_KEY_TYPE, (int)this.Type);
			reg.SetValue(REG_KEY_MESSAGE, this.Message);
		}
	}
}
