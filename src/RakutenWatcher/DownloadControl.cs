namespace RakutenWatcher
{
	/// <summary>
	/// Bit values for browser download control; each is a separate bit so they can be combined with
	/// OR.
	/// </summary>
	public class DownloadControl
	{
		/// <summary>
		/// Values match the DownloadFlags enum, so the two must be changed together.
		/// </summary>
		public const int BGSOUNDS = 0x0040;

		public const int DLIMAGES = 0x0010;

		public const int DOWNLOADONLY = 0x0800;

		public const int FORCEOFFLINE = 0x10000000;

		public const int NO_BEHAVIORS = 0x8000;

		public const int NO_CLIENTPULL = 0x20000000;

		public const int NO_DLACTIVEXCTLS = 0x0400;

		public const int NO_FRAMEDOWNLOAD = 0x1000;

		public const int NO_JAVA = 0x0100;

		public const int NO_METACHARSET = 0x00010000;

		public const int NO_RUNACTIVEXCTLS = 0x0200;

		public const int NO_SCRIPTS = 0x0080;

		public const int PRAGMA_NO_CACHE = 0x00004000;

		public const int RESYNCHRONIZE = 0x2000;

		public const int SILENT = 0x40000000;

		public const int URL_ENCODING_DISABLE_UTF8 = 0x00020000;

		public const int URL_ENCODING_ENABLE_UTF8 = 0x00040000;

		public const int VIDEOS = 0x0020;

		public DownloadControl()
		{
		}
	}
}
