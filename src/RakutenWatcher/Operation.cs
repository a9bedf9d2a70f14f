using System;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Reflection;

namespace RakutenWatcher
{
    /// <summary>
    /// 注文時にドキュメントに機械的に入力する項目の管理クラス
    /// </summary>
    [Obfuscation(StripAfterObfuscation=false)]
    [Serializable ()]
    public class Operation
    {
        //==================================================
        // 定数
        //
        // regやxmlの書式を定義する定数群
        // そういったことに備え一つにまとめておく
        //==================================================
        #region Registry Keys
        /// <summary>
        /// RegistryKey > Name
        /// <para>Nameプロパティの名前</para>
        /// </summary>
        public const string REG_KEY_NAME = "Name";
        /// <summary>
        /// RegistryKey > Value
        /// <para>Valueプロパティの名前</para>
        /// </summary>
        public const string REG_KEY_VALUE = "Value";
        #endregion


		//==================================================
		// メンバ変数
		//==================================================
        protected string m_Name = "";
        protected string m_Value = "";


        //==================================================
        // コンストラクタ
        //==================================================
        #region public Operation() コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Operation()
        {
        }
        #endregion
        /// <summary>
        /// This copies both strings into a new object, so later edits to either one do not affect
        /// the other. A null item throws.
        /// </summary>
        public Operation(Operation item)
        {
            m_Name = item.m_Name;
            m_Value = item.m_Value;
        }


		//==================================================
		// プロパティ
		//==================================================
        #region Name プロパティ
        [XmlAttribute]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        #endregion
        #region public string Value プロパティ
        [XmlAttribute]
        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
        #endregion


		//==================================================
		// メソッド
		//==================================================
        #region public bool Apply(object doc)
        /// <summary>
        /// ドキュメントに対し商品に関係の無い要素項目に入力する
        /// </summary>
        /// <param name="doc">対象のドキュメント</param>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public bool Apply(object doc)
        {
        //////////////////////////////////////////////////
            // ドロップダウングループボックスの選択
            object selects = ZenvaRa.THTML.getElementsByTagName(doc, "select");

            // Select elements are searched first. A match here returns at once, and the input pass
            // below is skipped.
            for (int i = 0; i < ZenvaRa.THTML.length(selects); i++)
            {
                object select = ZenvaRa.THTML.getItem(selects, i);

                // string.Equals(object) is true only when the property comes back as a string with
                // the same characters. Any other type never matches.
                if (this.Name.Equals(ZenvaRa.THTML.getProperty(select, "name")))
                {
                    object options = ZenvaRa.THTML.getElementsByTagName(select, "option");

                    // A select whose name matches but has no matching option falls through to the
                    // next select.
                    for (int j = 0, jlen = ZenvaRa.THTML.length(options); j < jlen; j++)
                    {
                        object option = ZenvaRa.THTML.getItem(options, j);

                        if (this.Value.Equals(ZenvaRa.THTML.getProperty(option, "value")))
                        {
                            // The option is chosen by its position within this select, not by its
                            // value.
                            ZenvaRa.THTML.setProperty(select, "selectedIndex", j);

                            return true;
                        }
                    }
                }
            }

        //////////////////////////////////////////////////
            // チェックボックスのチェック有無
            object radios = ZenvaRa.THTML.getElementsByTagName(doc, "input");

            // Inputs must match on both name and value. Only the first match is checked, so one
            // radio in a group gets selected.
            for (int i = 0; i < ZenvaRa.THTML.length(radios); i++)
            {
                object check = ZenvaRa.THTML.getItem(radios, i);

                if (this.Name.Equals(ZenvaRa.THTML.getProperty(check, "name")) && this.Value.Equals(ZenvaRa.THTML.getProperty(check, "value")))
                {
                    ZenvaRa.THTML.setProperty(check, "checked", true);

                    return true;
                }
            }


            // False means nothing in the page matched. ApplyAll then reports failure for the whole
            // list.
            return false;
        }
        #endregion
        #region public void LoadFromRegistry(RegistryKey rootKey)
        /// <summary>
        /// レジストリから情報を読み出す
        /// </summary>
        /// <param name="rootKey">Optionキー</param>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void LoadFromRegistry(RegistryKey rootKey)
        {
            // A missing value reads as an empty string. ToString turns a non-string registry value
            // into text.
            this.Name = rootKey.GetValue(REG_KEY_NAME, "").ToString();

            this.Value = rootKey.GetValue(REG_KEY_VALUE, "").ToString();
        }
        #endregion
        #region public void SaveToRegistry(RegistryKey rootKey)
        /// <summary>
        /// レジストリに情報を書き込む
        /// </summary>
        /// <param name="rootKey">Optionキー</param>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void SaveToRegistry(RegistryKey rootKey)
        {
            // Both values are written as strings, matching the ToString read in LoadFromRegistry.
            rootKey.SetValue(REG_KEY_NAME, this.Name);

            rootKey.SetValue(REG_KEY_VALUE, this.Value);
        }
        #endregion
    }
}
