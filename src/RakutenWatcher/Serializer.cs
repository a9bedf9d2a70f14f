/*
 * Defines the log record, the option containers and the log list, and stores them under the
 * current user's Software\\RakutenWatcher registry key, while XML attributes shape the same types
 * for XmlSerializer. RwOptions holds the account, general and mail settings and loads or saves
 * each in turn; RwAccount keeps its values under Options\\Account and converts the password
 * through AppConfig encryption. RwLogList keeps logs newest first, capped at Log.MAX_LOGS, and
 * saves them as numbered subkeys under Log, each written by Log.ExportRegistry and read back by
 * Log.ImportRegistry. Setting RwAccount.UserId or DeveloperId has side effects on AppConfig and on
 * the account's error flags.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Win32;
using System.Xml;
using System.Xml.Serialization;





namespace RakutenWatcher
{
    /// <summary>
    /// ログのレコード
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false)]
    [Serializable]
    public class Log
    {
		/// <summary>
		/// ログ最大保存数
		/// </summary>
		public const int MAX_LOGS = 1000;

		/// <summary>
		/// レジストリに保存するログキー情報 : ログ取得時間
		/// </summary>
		public const string REG_KEY_TIME = "Time";

		/// <summary>
		/// レジストリに保存するログキー情報 : ログ取得種類
		/// </summary>
		public const string REG_KEY_TYPE = "Type";

		/// <summary>
		/// レジストリに保存するログキー情報 : ログメッセージ
		/// </summary>
		public const string REG_KEY_MESSAGE = "Message";

        /// <summary>
        /// 情報
        /// </summary>
        public const string TYPE_INFORMATION = "情報";

        /// <summary>
        /// 警告
        /// </summary>
        public const string TYPE_WARNIG = "警告";

        /// <summary>
        /// エラー
        /// </summary>
        public const string TYPE_ERROR = "エラー";

        /// <summary>
        /// デバッグ
        /// </summary>
        public const string TYPE_DEBUG = "デバッグ";

        /// <summary>
        /// 情報アイコン
        /// </summary>
        public const string ICON_INFORMATION = "ICO_INFORMATION";

        /// <summary>
        /// 警告アイコン
        /// </summary>
        public const string ICON_WARNING = "ICO_WARNING";

        /// <summary>
        /// エラーアイコン
        /// </summary>
        public const string ICON_ERROR = "ICO_ERROR";

		/// <summary>
		/// タイプ
		/// </summary>
		private LogTypes m_Type;

        /// <summary>
        /// タイムスタンプ
        /// </summary>
        [XmlAttribute]
        public DateTime Time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        /// <summary>
        /// タイプ
        /// </summary>
        [XmlAttribute]
        public LogTypes Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>
        /// メッセージ
        /// </summary>
        [XmlText]
        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        /// <summary>
        /// タイムスタンプ
        /// </summary>
        private DateTime m_Time = DateTime.Now;

        /// <summary>
        /// メッセージ
        /// </summary>
        private String m_Message = "";

		/// <summary>
		/// レジストリからログ情報を読み込む
		/// </summary>
		/// <param name="key"></param>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
		public void ImportRegistry( RegistryKey key )
		{
			// Each GetValue falls back to the current property value, so a missing name keeps the
			// constructor defaults; Time must be stored as QWORD, as ExportRegistry writes it, for
			// the cast to long to succeed.
			Time = new DateTime( 
				( long )key.GetValue( REG_KEY_TIME, Time.Ticks )
				);
			// The DWORD written from the int is unboxed straight to LogTypes, which works because
			// the enum's stored value is an int.
			Type = ( LogTypes )key.GetValue( 
				REG_KEY_TYPE, 
				( int )Type );
			Message = ( string )key.GetValue( 
				REG_KEY_MESSAGE, 
				Message );
		}

		/// <summary>
		/// レジストリにログ情報を書き込む
		/// </summary>
		/// <param name="key"></param>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
		public void ExportRegistry( RegistryKey key )
		{
			// Ticks go out as QWORD and Type as an int, matching the casts in ImportRegistry so
			// the record round-trips.
			key.SetValue( REG_KEY_TIME, Time.Ticks, 
				RegistryValueKind.QWord );
			key.SetValue( REG_KEY_TYPE, ( int )Type );
			key.SetValue( REG_KEY_MESSAGE, Message );
		}
    }




	/// <summary>
	/// オプション情報
	/// </summary>
	[XmlRoot ( "Options" )]
    [Obfuscation(StripAfterObfuscation = false)]
	public class RwOptions
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RwOptions()
		{
            // All three parts are created here, so LoadSettings and SaveSettings have objects to
            // call unless a setter later assigns null.
            m_General = new RwGeneral();
            m_Mail = new RwMail();
            m_Account = new RwAccount();
		}

		/// <summary>
		/// RwOptionのアカウント
		/// </summary>
		private RwAccount m_Account;

		/// <summary>
		/// RwOptionのジェネラル
		/// </summary>
		private RwGeneral m_General;

		/// <summary>
		/// RwOptionメール
		/// </summary>
		private RwMail m_Mail;
		
		/// <summary>
		/// RwOptionアカウント情報
		/// </summary>
		public RwAccount Account
		{
			get{ return m_Account; }
			set{ m_Account = value; }
		}

		/// <summary>
		/// RwOptionのジェネラル情報getter/setter
		/// </summary>
		public RwGeneral General
		{
			get { return m_General; }
			set { m_General = value; }
		}

		/// <summary>
		/// RwOptionのメール情報
		/// </summary>
		public RwMail Mail
		{
			get { return m_Mail; }
			set { m_Mail = value; }
		}

		/// <summary>
		/// Rwオプションをレジストリから読み込む
		/// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void LoadSettings()
        {
			// Each part opens its own registry subkey; this only sequences them and catches
			// nothing.
			m_General.LoadFromRegistry();
			m_Mail.LoadFromRegistry();
			m_Account.LoadFromRegistry();
        }

		/// <summary>
		/// Rwオプションをレジストリに書き込む
		/// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void SaveSettings()
        {
			m_General.SaveToRegistry();
			m_Mail.SaveToRegistry();
			m_Account.SaveToRegistry();
        }
	}

    /// <summary>
    /// アカウント情報
    /// </summary>
    [XmlRoot ( "Account" )]
    [Obfuscation(StripAfterObfuscation = false)]
    public class RwAccount
    {
        /// <summary>
        /// レジストリ用のアカウントキー
        /// </summary>
        public const string REG_KEY_ACCOUNT = "Options\\Account";

        /// <summary>
        /// レジストリ用のユーザーID保存用キー
        /// </summary>
        public const string REG_KEY_USER_ID = "UserId";

        /// <summary>
        /// レジストリ用のパスワード保存用キー
        /// </summary>
        public const string REG_KEY_PASS = "Pass";

        /// <summary>
        /// レジストリ用のポイントの使用をするか選択するためのキー :  true= 1 / false = 0  
        /// </summary>
        public const string REG_KEY_USE_POINT = "UsePoint";

        /// <summary>
        /// レジストリ用の支払方法１を保存するキー
        /// </summary>
        public const string REG_KEY_PAYMENT1 = "Payment1";

        /// <summary>
        /// レジストリ用の支払方法２を保存するキー
        /// </summary>
        public const string REG_KEY_PAYMENT2 = "Payment2";

        /// <summary>
        /// レジストリ用の支払方法３を保存するキー
        /// </summary>
        public const string REG_KEY_PAYMENT3 = "Payment3";

		/// <summary>
		/// レジストリ用デベロッパーID保存用キー:0.20080201リリースより追加
		/// </summary>
		public const string REG_KEY_DEVELOPER_ID = "DeveloperId";

        /// <summary>
        /// ユーザーID
        /// </summary>
        private string m_UserId = "";

        /// <summary>
        /// エンコードされたパスワードを指定しておく
        /// </summary>
        private byte[] m_Pass = new byte[0];

		/// <summary>
		/// デベロッパーID:0.20080201リリースより追加
		/// </summary>
		private string m_DeveloperId = "";

        /// <summary>
        /// ポイント使用フラグ
        /// </summary>
        private bool m_PointUse = false;

        /// <summary>
        /// ポイント優先設定フラグ
        /// </summary>
        private PointPriority m_PointPriority;

        /// <summary>
        /// 支払方法1
        /// </summary>
        private Payments m_Payment1 = Payments.None;

        /// <summary>
        /// 支払方法2
        /// </summary>
        private Payments m_Payment2 = Payments.None;

        /// <summary>
        /// 支払方法3
        /// </summary>
        private Payments m_Payment3 = Payments.None;

        /// <summary>
        /// クイックオーダー情報
        /// </summary>
        private bool m_QuickOrder = false;

		/// <summary>
		/// Web Services接続状態信頼性:ネットワークを使用しているためエラーが発生する事があります。このフラグがfalseからtrueになったタイミングで記録するようにし、短い時間に何回もログ保存が行われないようにします。
		/// </summary>
		protected bool m_WebServiceError = true;

		/// <summary>
		/// Web Services認証情報が正しくありません。
		/// </summary>
		protected bool m_IsErrorMsg = false;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RwAccount()
        { }

		/// <summary>
		/// クローニング:値のコピー
		/// </summary>
		/// <param name="value">コピーする情報</param>
		public RwAccount( RwAccount value )
		{
			// UserId and DeveloperId go through their setters, so copying re-evaluates
			// AppConfig.IsSpecialUser and, for a non-empty developer ID, clears the new account's
			// error flags; Pass is the same byte array object in both accounts.
			UserId = value.UserId;
			Pass = value.Pass;
			PointUse = value.PointUse;
			PointPriority = value.PointPriority;
			Payment1 = value.Payment1;
			Payment2 = value.Payment2;
			Payment3 = value.Payment3;
			DeveloperId = value.DeveloperId;
			// The error flags are not copied; the copy starts with WebServiceError true, and it
			// becomes false only through the DeveloperId setter above.
			m_QuickOrder = value.QuickOrder;
		}

        /// <summary>
        /// ユーザーID
        /// </summary>
        [XmlAttribute]
        public string UserId
        {
            get { return m_UserId; }
            set
            {
                // Every assignment, including those made while loading or copying, recomputes the
                // static AppConfig.IsSpecialUser, so the last account whose UserId is set decides
                // it.
                m_UserId = value;
				#region 楽天IDチェックロジック
                // 楽天IDチェックのロジック
                String p_Lastname = AppConfig.Decrypt( AppConstants.EncryptionKey );
                // The comparison is an exact, case-sensitive string match against the decrypted
                // value.
                if ( p_Lastname.Equals( m_UserId ) )
                {
                    AppConfig.IsSpecialUser = true;
                }
                else
                {
                    AppConfig.IsSpecialUser = false;
                }
				#endregion
            }
        }

        /// <summary>
        /// パスワード
        /// </summary>
        [XmlAttribute]
        public byte[] Pass
        {
            get { return m_Pass; }
            set { m_Pass = value;}
        }

		/// <summary>
		/// デベロッパーID:0.20080201リリースより追加
		/// </summary>
        [XmlAttribute]
        public string DeveloperId
		{
			get{ return m_DeveloperId; }
			set
			{
				// Flags are reset only for a non-empty value that differs from the stored one; for
				// example going from "" to "abc" clears both, while setting "abc" again, or
				// setting null or "", leaves them as they are.
				if ( value != null && !value.Equals( "" ) && !value.Equals( m_DeveloperId ) )
				{
					m_WebServiceError = false;
					m_IsErrorMsg = false;
				}
				// The value is stored even when it is null or empty.
				m_DeveloperId = value;
			}
		}

		/// <summary>
		/// ポイント使用フラグ　-- true / false
		/// </summary>
        [XmlAttribute]
        public bool PointUse
        {
            get { return m_PointUse; }
            set { m_PointUse = value; }
        }

        /// <summary>
        /// ポイント優先設定オプション
        /// </summary>
        [XmlAttribute]
        public PointPriority PointPriority
        {
            get { return m_PointPriority; }
            set { m_PointPriority = value; }
        }

		/// <summary>
		/// 支払方法1　-－　支払い優先度が高い物
		/// </summary>
        [XmlAttribute]
        public Payments Payment1
        {
            get { return m_Payment1; }
            set { m_Payment1 = value; }
        }

        /// <summary>
        /// 支払方法2　-－　その次に使う支払方法
        /// </summary>
        [XmlAttribute]
        public Payments Payment2
        {
            get { return m_Payment2; }
            set { m_Payment2 = value; }
        }

        /// <summary>
        /// 支払方法3　-－　最後に使う支払方法
        /// </summary>
        [XmlAttribute]
        public Payments Payment3
        {
            get { return m_Payment3; }
            set { m_Payment3 = value; }
        }

		/// <summary>
		/// クイックオーダー
		/// </summary>
        [XmlAttribute]
        public bool QuickOrder
        {
            get { return m_QuickOrder; }
            set { m_QuickOrder = value; }
        }

		/// <summary>
		/// Web Services接続状態信頼性:ネットワークを使用しているためエラーが発生する事があります。このフラグがfalseからtrueになったタイミングで記録するようにし、短い時間に何回もログ保存が行われないようにします。
		/// </summary>
		[XmlIgnore]
		public bool WebServiceError
		{
			get { return m_WebServiceError; }
			set { m_WebServiceError = value; }
		}

        /// <summary>
        /// パスワード
        /// </summary>
        [XmlIgnore]
        public String Password
        {
            // Password never keeps plain text: each read decrypts Pass, and each write replaces
            // Pass with a freshly encrypted array.
            get { return AppConfig.Decrypt( Pass ); }
            set { Pass = AppConfig.Encrypt( value ); }
        }

		/// <summary>
		/// Web Services認証情報が正しくありません。
		/// </summary>
		[XmlIgnore]
		public bool IsErrorMsg
		{
			get{ return m_IsErrorMsg;	}
			set{ m_IsErrorMsg = value;	}
		}

		#region Registry
        /// <summary>
        /// レジストリからインポートする。
        /// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void LoadFromRegistry()
        {
            // HKEY_CURRENT_USERのキーを取得する
            RegistryKey regkCU = Registry.CurrentUser.OpenSubKey(
				"Software\\RakutenWatcher",
				false );
            // The application key is opened read-only; if it or the Account subkey is missing, the
            // method returns and the current values stay.
            RegistryKey regkRw = null;
            if ( regkCU != null )
            {
                regkRw = regkCU.OpenSubKey(
					REG_KEY_ACCOUNT );
            }
			if ( regkRw == null )
			{
				return;
			}

			// Each read falls back to the current property, so a value missing from the registry
			// keeps what the object already had.
			UserId = ( string )regkRw.GetValue(
				REG_KEY_USER_ID, UserId );
			// The stored bytes are decrypted and then assigned to Password, which encrypts them
			// again into Pass; a missing value uses an empty array.
			Password = AppConfig.Decrypt( ( byte[] )regkRw.GetValue(
				REG_KEY_PASS, new byte[0] ) );
			// Payments are read back by unboxing the stored DWORD to the enum, matching the DWord
			// kind used by SaveToRegistry.
			Payment1 = ( Payments )regkRw.GetValue(
				REG_KEY_PAYMENT1, Payment1 );
			Payment2 = ( Payments )regkRw.GetValue(
				REG_KEY_PAYMENT2, Payment2 );
			Payment3 = ( Payments )regkRw.GetValue(
				REG_KEY_PAYMENT3, Payment3 );
			// UsePoint is read as an int, where 0 means false and any other value means true; a
			// missing value gives false.
			PointUse = ( ( int )regkRw.GetValue(
				REG_KEY_USE_POINT, 0 ) ) == 0 ? false : true;
			// DeveloperId is read through its setter, so loading a new non-empty ID also clears
			// WebServiceError and IsErrorMsg.
			DeveloperId = ( string )regkRw.GetValue(
				REG_KEY_DEVELOPER_ID, DeveloperId );
			regkRw.Close();
			regkCU.Close();
		}

		/// <summary>
		/// クライアントのオプションをレジストリに書き込む
		/// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void SaveToRegistry()
        {
            // HKEY_CURRENT_USERの下にアプリのキーを作成する
            RegistryKey regkCU = Registry.CurrentUser.CreateSubKey(
				"Software\\RakutenWatcher" );
            // CreateSubKey opens the keys or creates them, so saving works on a first run with no
            // existing keys.
            RegistryKey regkRw = regkCU.CreateSubKey( REG_KEY_ACCOUNT );
            regkRw.SetValue( REG_KEY_USER_ID, UserId );
            // The password is written as REG_BINARY in encrypted form, which LoadFromRegistry
            // decrypts.
            regkRw.SetValue( REG_KEY_PASS, AppConfig.Encrypt( Password ),
				RegistryValueKind.Binary );
            regkRw.SetValue( REG_KEY_PAYMENT1, Payment1,
				RegistryValueKind.DWord );
            regkRw.SetValue( REG_KEY_PAYMENT2, Payment2,
				RegistryValueKind.DWord );
            regkRw.SetValue( REG_KEY_PAYMENT3, Payment3,
				RegistryValueKind.DWord );
            // The bool is written with the DWord kind so that LoadFromRegistry can read it back
            // with its int cast.
            regkRw.SetValue( REG_KEY_USE_POINT, PointUse,
				RegistryValueKind.DWord );
			regkRw.SetValue( REG_KEY_DEVELOPER_ID, DeveloperId );
			regkRw.Close();
			regkCU.Close();
        }

		#endregion Registry

	}
    /// <summary>
    /// ログのリスト
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false )]
    [XmlRoot("LogInfo")]
    public class RwLogList
    {
		/// <summary>
		/// ログの参照を書き込むキー
		/// </summary>
		public const string REG_KEY_LOG = "Log";

		/// <summary>
		/// ログ格納数のキー
		/// </summary>
		public const string REG_KEY_COUNT = "Count";

		/// <summary>
		/// ログのキー用フォーマット(0詰め対応済み)
		/// </summary>
		public const string REG_KEY_LOG_FORMAT = "Log_{0:x4}";

		/// <summary>
		/// ログのリストを格納するリスト情報
		/// </summary>
		private List<Log> m_List = new List<Log>();

		/// <summary>
		/// インデクサ
		/// </summary>
		[XmlIgnore]
		public Log this[int index]
		{
			get{ return m_List[index];	}
			set{ m_List[index] = value;	}
		}

		/// <summary>
		/// ログの数を返す
		/// </summary>
		[XmlIgnore]
		public int Length
		{
			get { return m_List.Count; }
		}

		/// <summary>
		/// ログの配列　-- シリアライズ用
		/// </summary>
		public Log[] Logs
		{
			get
			{
				// XmlSerializer reads and writes the list through this array property, since the
				// indexer and Length are ignored.
				return this.ToArray();
			}
			set
			{
				// Deserialization goes through SetLogs, which replaces the whole list in the given
				// order without the cap or the Debug filter.
				SetLogs( value );
			}
		}

		/// <summary>
		/// ログの配列を返す
		/// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public Log[] ToArray()
        {
            // Returns a new array each time, so resizing it does not change the list, though the
            // Log objects themselves are shared.
            Log[] p_Return = new Log[Length];
            for (int i = 0; i < p_Return.Length; i++)
            {
                p_Return[i] = m_List[i];
            }
            return p_Return;
        }

		/// <summary>
		/// ログの配列を設定する
		/// </summary>
		/// <param name="logs">ログの配列</param>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void SetLogs( Log[] logs )
        {
            // A null array throws at logs.Length, after the list has already been cleared.
            m_List.Clear();
            for ( int i = 0; i < logs.Length; i++ )
            {
                this.AppendLog( logs[i] );
            }
        }

		/// <summary>
		/// ログを先頭に挿入する
		/// </summary>
		/// <param name="log"></param>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
		public void PrependLog( Log log )
		{
			//DEBUGの場合は、オプションで設定されている場合のみログに記録する。
			//その他の場合は、記録する
			bool p_UseLog;
			// Debug entries are kept only when AppConfig.IsDebug or AppConfig.IsDebugLog is set;
			// every other type is always kept.
			if ( log.Type == LogTypes.Debug )
			{
				if ( AppConfig.IsDebug || AppConfig.IsDebugLog )
				{
					p_UseLog = true;				
				}
				else
				{
					p_UseLog = false;
				}
			}
			else
			{
				p_UseLog = true;
			}

			if ( p_UseLog )
			{
				// Newest first: with 1000 entries, the insert makes 1001 and RemoveAt(1000) drops
				// the oldest, so the list never exceeds MAX_LOGS through this method.
				m_List.Insert( 0, log );
				if ( Length > Log.MAX_LOGS )
				{
					m_List.RemoveAt( Log.MAX_LOGS );
				}
			}
		}
		
        /// <summary>
        /// ログを末尾に追加する
        /// </summary>
        /// <param name="log"></param>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void AppendLog(Log log)
        {
            // No cap or filter here; it is used when restoring saved lists, which are already
            // ordered newest first.
            m_List.Add(log);
        }

		/// <summary>
		/// レジストリからログを読み込む
		/// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void LoadFromRegistry()
        {
            // HKEY_CURRENT_USERのキーを取得する
            RegistryKey regkCU = Registry.CurrentUser.OpenSubKey( 
				"Software\\RakutenWatcher", 
				false );
            // The keys are opened read-only, and if the application key or its Log subkey is
            // missing, the list is left unchanged.
            RegistryKey regkRwLog = null;
            if ( regkCU != null )
            {
                regkRwLog = regkCU.OpenSubKey( REG_KEY_LOG );
            }

			if ( regkRwLog == null )
			{
				return;
			}

			// Count says how many numbered subkeys to read; a missing Count gives 0 and loads
			// nothing.
			int p_Count = ( int )regkRwLog.GetValue( REG_KEY_COUNT, 0 );
			for ( int i = 0; i < p_Count; i++ )
			{
				// Names use four lowercase hex digits, for example i = 26 gives Log_001a and i =
				// 999 gives Log_03e7.
				string p_RegName = string.Format( REG_KEY_LOG_FORMAT, i );
				RegistryKey p_KeyLog = regkRwLog.OpenSubKey( p_RegName, false );
				
				Log p_Log = new Log();
				p_Log.ImportRegistry( p_KeyLog );
				p_KeyLog.Close();
				// Appending preserves the saved order, so the loaded list stays newest first,
				// matching PrependLog.
				this.AppendLog( p_Log );
			}
			regkRwLog.Close();
			regkCU.Close();
        }

		/// <summary>
		/// レジストリにログを保存する
		/// </summary>
        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void SaveToRegistry()
        {
            // HKEY_CURRENT_USERの下にアプリのキーを作成する
            RegistryKey regkCU = Registry.CurrentUser.CreateSubKey(
				"Software\\RakutenWatcher" );
			{
				// The whole Log subtree is deleted first so subkeys left over from a longer
				// earlier list do not remain after a shorter one is saved.
				try 
				{ 
					// 保存済みのログを削除する為に、一番うえを一回削除
					regkCU.DeleteSubKeyTree( REG_KEY_LOG );
				}
				catch( Exception ) 
				{
					// 初回のみ、SubKeyが存在しないため例外となる。
				}
			}
			RegistryKey regkRwLog = regkCU.CreateSubKey( REG_KEY_LOG );
			// Count is written before the entries and equals the number of Log_ subkeys created
			// below it, which LoadFromRegistry relies on.
			regkRwLog.SetValue( REG_KEY_COUNT, Length );
			for ( int i = 0; i < Length; i++ )
			{
				string p_RegName = string.Format( REG_KEY_LOG_FORMAT, i );
				RegistryKey p_KeyLog = regkRwLog.CreateSubKey( p_RegName );
				// Each entry gets its own subkey holding Time, Type and Message, written by
				// Log.ExportRegistry.
				this[i].ExportRegistry( p_KeyLog );
				p_KeyLog.Close();
			}
			regkRwLog.Close();
			regkCU.Close();
        }
    }

}
