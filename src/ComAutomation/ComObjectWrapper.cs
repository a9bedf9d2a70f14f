/*
 * Wraps a document object and reaches its members by name at run time through Type.InvokeMember,
 * so nothing is bound to its interfaces at compile time. Subclasses such as ElementFinder build
 * argument arrays and call the protected property getters, property setter and method invoker.
 * Each of these dispatches on the type captured in the constructor.
 */
using System;
using System.Web;
using System.Windows.Forms;
using SHDocVw;
using System.Reflection;

namespace ComAutomation
{
    /// <summary>
    /// 楽天市場用のHTMLドキュメントクラス
    /// </summary>
    public class ComObjectWrapper
    {
        public const string ComClassId = "78c18a10-c00e-3c09-b000-411c38900c2c";

        private object m_Document;
        private Type m_Type;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ComObjectWrapper(object documentObj)
        {
            m_Document = documentObj;
            // All member calls go late-bound through the document object's own type.
            m_Type = documentObj.GetType();
        }

        protected object GetProperty(string name)
        {
            return GetProperty(name, null);
        }

        /// <summary>
        /// args are passed as the property's index arguments. Null means a plain property read,
        /// which is what the one-argument overload sends.
        /// </summary>
        protected object GetProperty(string name, object[] args)
        {
            return m_Type.InvokeMember(name, BindingFlags.GetProperty, null, m_Document, args);
        }

        protected void SetProperty(string name, object value)
        {
            // InvokeMember with SetProperty takes the new value as the single element of the
            // argument array.
            object[] args = new object[1];
            args[0] = value;
            m_Type.InvokeMember(name, BindingFlags.SetProperty, null, m_Document, args);
        }

        protected object InvokeMethod(string name, object[] args)
        {
            return m_Type.InvokeMember(name, BindingFlags.InvokeMethod, null, m_Document, args);
        }
    }

    /// <summary>
    /// 楽天市場用の要素クラス
    /// </summary>
    public class ElementFinder : ComObjectWrapper
    {
        /////////////////////////////////////////////////////
        // コンストラクタ
        /////////////////////////////////////////////////////

        public ElementFinder(object documentObj)
            : base(documentObj)
        {
        }

        /// <summary>
        /// 指定したタグ名で要素を取得
        /// </summary>
        public object GetElementsByTagName(string tagName)
        {
            // The tag name is the call's only argument. The returned collection comes back
            // untyped, so the caller must also read it by member name.
            object[] args = new object[1];
            args[0] = tagName;
            // クラス HTMLDocument の最終的なインターフェイス IHTMLDocument3 を参照
            // getElementsByTagName - http://msdn.microsoft.com/ja-jp/library/aa752524.aspx
            return InvokeMethod("getElementsByTagName", args);
        }
    }
}
