using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ZenvaRa
{
	public class THTML
	{
		// HTML DOM のプロパティ
		public const string PROP_TITLE = "title";

		// HTML DOM のタグ名
		public const string TAG_BODY = "body";
		public const string TAG_FORM = "form";

		// HTML DOM のメソッド名
		public const string FUNC_GET_ELEMENT_BY_TAG_NAME = "getElementsByTagName";
		public const string FUNC_GET_ELEMENT_BY_NAME = "getElementsByName";

		/**
		 * target の要素数を返す
		 */
		static public int length(object target)
		{
			return (int)getProperty(target, "length");
		}
		/**
		 * プロパティを設定する
		 */
		public static void setProperty(object target, string name, object value)
		{
			target.GetType().InvokeMember(name, BindingFlags.SetProperty, null, target, new Object[] {value});
		}
		/**
		 * フィールドを取得する
		 */
		public static object getMember(object target, string name)
		{
			return target.GetType().InvokeMember(name, BindingFlags.GetField, null, target, null);
		}
		/**
		 * プロパティを取得する
		 */
		public static object getProperty(object target, string name)
		{
			return getProperty(target, name, null);
		}
		/**
		 * プロパティを取得する
		 */
		public static object getProperty(object target, string name, object[] args)
		{
			return target.GetType().InvokeMember(name, BindingFlags.GetProperty, null, target, args);
		}
		/**
		 * メソッドを呼び出す
		 */
		public static object callFunction(object target, string name)
		{
			return callFunction(target, name, null);
		}

		/**
		 * メソッドを呼び出す
		 */
		public static object callFunction(object target, string name, object[] args)
		{
			return target.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, target, args);
		}

		/**
		 * NodeList の item から要素を取得する
		 */
		public static object getItem(object target, int index)
		{
			return callFunction(target, "item", new object[] {index, index});
		}

		/**
		 * 指定したタグ名の要素一覧を返す
		 */
		public static object getElementsByTagName(object target, string tagName)
		{
			return callFunction(target, FUNC_GET_ELEMENT_BY_TAG_NAME, new object[] {tagName});
		}

		/**
		 * 指定された属性値を持つ要素一覧を返す
		 */
		public static object getElementsByName(object target, string name)
		{
			return callFunction(target, FUNC_GET_ELEMENT_BY_NAME, new object[] {name});
		}
	}
}
