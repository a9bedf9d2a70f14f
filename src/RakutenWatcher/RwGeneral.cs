using System;
using System.Xml.Serialization;
using System.Reflection;
using Microsoft.Win32;

namespace RakutenWatcher
{
    [Obfuscation(StripAfterObfuscation = false)]
    public class RwGeneral : GeneralOptions
    {
        //==================================================
        // コンストラクタ
        //==================================================
        #region RwGeneral コンストラクタ
        public RwGeneral()
        {
        }
        #endregion


        //==================================================
        // プロパティ
        //==================================================
        #region Action プロパティ
        [XmlAttribute]
        public Actions Action
        {
            get { return this.action; }
            set { this.action = value; }
        }
        #endregion
        #region AlartFile プロパティ
        [XmlAttribute]
        public string AlartFile
        {
            get { return this.alarmFile; }
            set { this.alarmFile = value; }
        }
        #endregion
        #region AutoStart プロパティ
        [XmlAttribute]
        public bool AutoStart
        {
            get { return this.autoStartEnabled; }
            set { this.autoStartEnabled = value; }
        }
        #endregion
        #region Interval プロパティ
        [XmlAttribute]
        public int Interval
        {
            get { return this.intervalSeconds; }
            set
            {
                // The requested value is rounded up to the table. For example, 45 becomes 60, 0 or
                // a negative becomes 5, and anything above 86400 becomes 86400.
                foreach (int val in AppConstants.IntervalSeconds)
                {
                    if (value <= val)
                    {
                        this.intervalSeconds = val;

                        return;
                    }
                }

                this.intervalSeconds = AppConstants.IntervalSeconds[AppConstants.IntervalSeconds.Length-1];
            }
        }
        #endregion
        #region SendMail プロパティ
        [XmlAttribute]
        public bool SendMail
        {
            get { return this.sendMailEnabled; }
            set { this.sendMailEnabled = value; }
        }
        #endregion


        //==================================================
        // メソッド
        //==================================================
        #region LoadFromRegistry()
        /// <summary>
        /// レジストリからの情報読み込み
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void LoadFromRegistry()
        {
            // The key is opened read-only. A missing key leaves every property at its current
            // value.
            RegistryKey appKey = Registry.CurrentUser.OpenSubKey(AppConstants.RegistryRootPath, false);

            RegistryKey genKey = null;

            if (appKey != null)
            {
                genKey = appKey.OpenSubKey("Options\\General");
            }

            if (genKey != null)
            {
                // The value is assigned through the setter, so a stored number is snapped to the
                // table as well. The cast expects a DWORD.
                this.Interval = (int)genKey.GetValue("Interval", this.Interval);

                this.Action = (Actions)genKey.GetValue("Action", this.Action);

                this.AlartFile = (string)genKey.GetValue("AlarmFile", this.AlartFile);

                int isSendMail = (int)genKey.GetValue("SendMail");

                // Any nonzero DWORD reads as true, which matches the 1/0 written by
                // SaveToRegistry.
                this.SendMail = (isSendMail == 0) ? false : true;

                int isAutoStart = (int)genKey.GetValue("AutoStart");

                this.AutoStart = (isAutoStart == 0) ? false : true;
            }
        }
        #endregion
        #region SaveToRegistry()
        /// <summary>
        /// レジストリへの情報書き込み
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void SaveToRegistry()
        {
            // CreateSubKey opens the key or creates it, so saving also works on the first run.
            RegistryKey appKey = Registry.CurrentUser.CreateSubKey(AppConstants.RegistryRootPath);

            RegistryKey genKey = appKey.CreateSubKey("Options\\General");

            genKey.SetValue("Interval", this.Interval);

            genKey.SetValue("Action", this.Action, RegistryValueKind.DWord);

            genKey.SetValue("AlarmFile", this.AlartFile);

            // With DWord kind, the bools are stored as 1 or 0.
            genKey.SetValue("SendMail", this.SendMail, RegistryValueKind.DWord);

            genKey.SetValue("AutoStart", this.AutoStart, RegistryValueKind.DWord);
        }
        #endregion
    }
}
