using System.Xml.Serialization;

namespace MailClient
{
	/// <summary>
	/// ブラウザのダウンロード制御フラグ
	/// </summary>
	public enum DownloadFlags
	{
		/// <summary>
		/// Same bit values as DownloadControl; combine with OR to form one control value.
		/// </summary>
		BgSounds = 64,
		DlImages = 16,
		DownloadOnly = 2048,
		ForceOffline = 268435456,
		NoBehaviors = 32768,
		NoClientPull = 536870912,
		NoDlActiveXCtls = 1024,
		NoFrameDownload = 4096,
		NoJava = 256,
		NoMetaCharset = 65536,
		NoRunActiveXCtls = 512,
		NoScripts = 128,
		PragmaNoCache = 16384,
		Resynchronize = 8192,
		Silent = 1073741824,
		UrlEncodingDisableUtf8 = 131072,
		UrlEncodingEnableUtf8 = 262144,
		Videos = 32
	}

	public enum Level
	{
		Success = 0,
		TCPConnectioonClosed = 1,
		ServerStatusNotOK = 2,
		UserNameNotOK = 3
	}
}

namespace RakutenWatcher
{
	internal enum Phase
	{
		Check = 0,
		Basket = 1,
		Order = 2,
		WebService = 3
	}

	internal enum Slot
	{
		Item = 0,
		ItemForm = 1,
		CartAdded = 2,
		Cart = 3,
		Purchase = 4,
		Orderer = 5,
		Delivery = 6,
		Points = 7,
		Confirm = 8,
		Accepted = 9,
		Slot10 = 10
	}

	public enum Category
	{
		Category0 = 0,
		Category1 = 1,
		Category2 = 2,
		Category3 = 3,
		Category4 = 4,
		Category5 = 5,
		Category6 = 6,
		Category7 = 7,
		Category8 = 8,
		Category9 = 9,
		Category10 = 10,
		Category11 = 11,
		Category12 = 12
	}

	public enum Digit
	{
		Zero = 0,
		One = 1,
		Two = 2,
		Three = 3,
		Four = 4,
		Five = 5,
		Six = 6,
		Seven = 7,
		Eight = 8,
		Nine = 9
	}

	/// <summary>
	/// 在庫があった場合の動作
	/// </summary>
	[System.Reflection.Obfuscation(StripAfterObfuscation = false)]
	public enum Actions
	{
		None = 0,
		/// <summary>
		/// Popup is the default action for new items.
		/// </summary>
		Popup = 1,
		Basket = 2,
		Order = 3
	}

	/// <summary>
	/// ログの種類
	/// </summary>
	[System.Reflection.Obfuscation(StripAfterObfuscation = false)]
	public enum LogTypes
	{
		Information = 0,
		Warning = 1,
		Error = 2,
		Debug = 3
	}

	/// <summary>
	/// メールの宛先の種類
	/// </summary>
	[System.Reflection.Obfuscation(StripAfterObfuscation = false)]
	public enum MailTypes
	{
		To = 0,
		Cc = 1,
		Bcc = 2
	}

	/// <summary>
	/// 決済方法
	/// </summary>
	[System.Reflection.Obfuscation(StripAfterObfuscation = false)]
	public enum Payments
	{
		/// <summary>
		/// None maps to an empty XML value so an unset payment can be saved and reloaded.
		/// </summary>
		[XmlEnum(Name = "")]
		None = -1,
		/// <summary>
		/// XML holds the Japanese display names; renaming them breaks loading of saved data.
		/// </summary>
		[XmlEnum(Name = "クレジットカード決済")]
		Credit = 0,
		[XmlEnum(Name = "銀行振込")]
		Bank = 1,
		[XmlEnum(Name = "郵便振替")]
		Post = 2,
		[XmlEnum(Name = "代金引換")]
		Collect = 3,
		[XmlEnum(Name = "楽天バンク決済")]
		RakutenBank = 4,
		[XmlEnum(Name = "コンビニ店頭支払い")]
		Conveni = 5
	}

	/// <summary>
	/// 決済時のポイント優先
	/// </summary>
	[System.Reflection.Obfuscation(StripAfterObfuscation = false)]
	public enum PointPriority
	{
		Cash = 0,
		Point = 1
	}

	/// <summary>
	/// 決済時のポイント利用
	/// </summary>
	[System.Reflection.Obfuscation(StripAfterObfuscation = false)]
	public enum PointUse
	{
		None = 0,
		All = 1,
		Part = 2
	}

	/// <summary>
	/// 繰り返し
	/// </summary>
	[System.Reflection.Obfuscation(StripAfterObfuscation = false)]
	public enum Repeats
	{
		/// <summary>
		/// Once runs a schedule a single time; Day repeats it daily.
		/// </summary>
		Once = 0,
		Day = 1
	}
}
