namespace ZenvaRa
{
  /// <summary>Download control flags of the WebBrowser control.</summary>
  public enum DLCTL
  {
    /// <summary>Plays background sounds.</summary>
    BGSOUNDS = 0x40,
    /// <summary>Downloads inline images.</summary>
    DLIMAGES = 0x10,
    /// <summary>Download should stop after the main file has been downloaded.</summary>
    DOWNLOADONLY = 0x800,
    /// <summary>Always uses the offline cache, even if the page has expired.</summary>
    FORCEOFFLINE = 0x10000000,
    /// <summary>Disables behaviors.</summary>
    NO_BEHAVIORS = 0x8000,
    /// <summary>Ignores "Refresh: nnn" server header.</summary>
    NO_CLIENTPULL = 0x20000000,
    /// <summary>Prevents downloading of ActiveX controls.</summary>
    NO_DLACTIVEXCTLS = 0x400,
    /// <summary>Prevents downloading of frames.</summary>
    NO_FRAMEDOWNLOAD = 0x1000,
    /// <summary>Disables downloading of Java applets.</summary>
    NO_JAVA = 0x100,
    /// <summary>Ignores META HTTP-EQUIV="charset" specifications.</summary>
    NO_METACHARSET = 0x10000,
    /// <summary>Prevents running of ActiveX controls.</summary>
    NO_RUNACTIVEXCTLS = 0x200,
    /// <summary>Prevents running of scripts (JavaScript, JScript, VBScript).</summary>
    NO_SCRIPTS = 0x80,
    /// <summary>Causes the Wininet DLL to do a HTTP/1.1 "Pragma: no-cache" request.</summary>
    PRAGMA_NO_CACHE = 0x4000,
    /// <summary>Resynchronizes and revalidates content. Pragma-no-cache will be added to the headers.</summary>
    RESYNCHRONIZE = 0x2000,
    /// <summary>Shows no user interface during downloads.</summary>
    SILENT = 0x40000000,
    /// <summary>Disables UTF8 encoding of URLs.</summary>
    URL_ENCODING_DISABLE_UTF8 = 0x20000,
    /// <summary>Enables UTF8 encoding of URLs.</summary>
    URL_ENCODING_ENABLE_UTF8 = 0x40000,
    /// <summary>Plays videos.</summary>
    VIDEOS = 0x20,
  };
}
