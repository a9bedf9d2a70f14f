using System;

namespace ComAutomation
{
	/// <summary>
	/// <form>タグに対するドキュメントアクセスメソッド郡
	/// </summary>
	public class FormElement: ElementFinder
	{
		/// <summary>
		/// <form>タグのaction属性名
		/// </summary>
		public const string ActionAttribute = "action";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="element"></param>
		public FormElement(object element): base(element)
		{
		}

		/// <summary>
		/// action
		/// </summary>
		public string Action
		{
			get{
				// Throws NullReferenceException when the form has no action value.
				return GetProperty("action").ToString();
			}
			set{
				// Changing action redirects where the form submits.
				SetProperty("action", value);
			}
		}
	}
}
