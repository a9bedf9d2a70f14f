using System.Xml.Serialization;
using System.Reflection;

namespace RakutenWatcher
{
    [Obfuscation(StripAfterObfuscation = false)]
    [XmlRoot("Application")]
    public class AppInfo
    {
        /// <summary>
        /// Each section starts as a fresh instance. A section missing from the serialized data is
        /// then left with its default, not null.
        /// </summary>
        public RwDocument Document = new RwDocument();
        public RwLogList LogInfo = new RwLogList();
        public RwOptions Options = new RwOptions();
        public ShopInfo ShopInfo = new ShopInfo();
        public RwWindow Window = new RwWindow();
    }
}
