using System;
using System.Xml.Serialization;
using System.Reflection;
using Microsoft.Win32;

namespace RakutenWatcher
{
    [Obfuscation(StripAfterObfuscation = false)]
    [Serializable]
    [XmlRoot("Window")]
    public class RwWindow
    {
        //==================================================
        // 定数
        //
        // ファイルの書式定義をする定数群
        // そういったことに備え一つにまとめておく
        //==================================================
        #region Registry Keys
        public const string REG_KEY_WINDOW = "Window";
        /// <summary>
        /// These value names are already stored in the registry. Changing the spelling stops
        /// existing values from being read.
        /// </summary>
        public const string REG_KEY_STATUS_BAR = "Status";
        public const string REG_KEY_INFO_BAR = "Infomation";
        #endregion


        //==================================================
        // メンバ変数
        //==================================================
        private bool m_StatusBar = true;    // ステータスバーの表示
        private bool m_InfoBar = true;      // インフォメーションバーの表示


        //==================================================
        // コンストラクタ
        //==================================================
        #region RwWindow()
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RwWindow()
        {
        }
        #endregion


        //==================================================
        // プロパティ
        //==================================================
        #region InfoBar
        [XmlAttribute]
        public bool InfoBar
        {
            get { return this.m_InfoBar; }
            set { this.m_InfoBar = value; }
        }
        #endregion
        #region StatusBar
        [XmlAttribute]
        public bool StatusBar
        {
            get { return this.m_StatusBar; }
            set { this.m_StatusBar = value; }
        }
        #endregion


        //==================================================
        // メソッド
        //==================================================
        #region void LoadFromRegistry()
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void LoadFromRegistry()
        {
            // The key is opened read-only. A missing key keeps both bars at their default of true.
            RegistryKey appKey = Registry.CurrentUser.OpenSubKey(AppConstants.RegistryRootPath, false);

            RegistryKey keyWindow = null;

            if (appKey != null)
            {
                keyWindow = appKey.OpenSubKey(REG_KEY_WINDOW);
            }

            if (keyWindow != null)
            {
                // The stored value is read as a DWORD, and any nonzero value is true.
                this.StatusBar = ((int)keyWindow.GetValue(REG_KEY_STATUS_BAR, this.StatusBar) == 0) ? false : true;

                this.InfoBar = ((int)keyWindow.GetValue(REG_KEY_INFO_BAR, this.InfoBar) == 0) ? false : true;
            }
        }
        #endregion
        #region void SaveToRegistry()
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void SaveToRegistry()
        {
            // CreateSubKey opens the key or creates it, so the first save also works.
            RegistryKey appKey = Registry.CurrentUser.CreateSubKey(AppConstants.RegistryRootPath);

            RegistryKey optionKey = appKey.CreateSubKey(REG_KEY_WINDOW);

            // The bools are stored as 1 or 0 DWORDs, which match the nonzero test in
            // LoadFromRegistry.
            optionKey.SetValue(REG_KEY_STATUS_BAR, this.StatusBar, RegistryValueKind.DWord);

            optionKey.SetValue(REG_KEY_INFO_BAR, this.InfoBar, RegistryValueKind.DWord);
        }
        #endregion
    }
}
