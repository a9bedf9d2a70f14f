using System;
using System.Xml.Serialization;
using MailClient;

namespace RakutenWatcher
{
	/// <summary>
	/// サイト毎の商品情報を表すコレクションアイテム
	/// </summary>
	public class OrderItem : Item
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="itm"></param>
		public OrderItem(ItemList itm)
		{
			// 親コレクションから処理日時を取得
			this.m_LastAccess = itm.FetchTime;

			// 親コレクションからサイト情報を取得
			this.m_ShopName = itm.ShopName;
			this.ShopCode = itm.ShopCode;
			// Shop data and fetch time are copied from the list at construction, so set ShopName,
			// ShopCode, Url and FetchTime on the list before creating items.
			this.Url = itm.Url;
		}

		/// <summary>
		/// アイテム情報を元に、ショップのページを解析し、エレメントを取得する
		/// </summary>
		/// <param name="webBrowser"></param>
		/// <param name="item"></param>
		public void CheckForm(SHDocVw.IWebBrowserApp webBrowser, Item item)
		{
			InspectForms(webBrowser, item);
		}

		/// <summary>
		/// アイテム情報を元に、ショップのページを解析し、エレメントを取得する
		/// </summary>
		/// <param name="webBrowser"></param>
		/// <param name="item"></param>
		private void InspectForms(SHDocVw.IWebBrowserApp webBrowser, Item item)
		{
			object document = webBrowser.Document;
			object body = ZenvaRa.THTML.getProperty(document, "body");
			object form = ZenvaRa.THTML.getElementsByTagName(body, "form");
			// Every form is scanned; the first form that passes all checks ends the search, so
			// later forms never change the result.
			for (int i = 0; i < ZenvaRa.THTML.length(form); i++)
			{
				object formElem = ZenvaRa.THTML.getItem(form, i);
				// Only forms whose action passes IsRakutenMallUrl are considered; others cannot
				// mark the item available.
				if (RakutenUrlChecker.IsRakutenMallUrl(ZenvaRa.THTML.getProperty(formElem, "action")))
				{
					object input = ZenvaRa.THTML.getElementsByTagName(formElem, "input");
					bool hasItemId = false;
					bool hasSubmit = false;
					// hasSubmit records any submit control and hasItemId a control named item_id whose
					// value equals m_ItemId; both must be found within the same form.
					for (int j = 0; j < ZenvaRa.THTML.length(input); j++)
					{
						object inputElem = ZenvaRa.THTML.getItem(input, j);
						// <input type="submit"> 要素に [Submit] があるかどうか
						if ("submit".Equals(ZenvaRa.THTML.getProperty(inputElem, "type")))
						{
							hasSubmit = true;
						}
						// <input name="item_id"> 要素に [商品ID] があるかどうか
						if ("item_id".Equals(ZenvaRa.THTML.getProperty(inputElem, "name")) && this.m_ItemId.Equals(ZenvaRa.THTML.getProperty(inputElem, "value")))
						{
							hasItemId = true;
						}
					}

					object button = ZenvaRa.THTML.getElementsByTagName(formElem, "button");
					for (int j = 0; j < ZenvaRa.THTML.length(button); j++)
					{
						object buttonElem = ZenvaRa.THTML.getItem(button, j);
						// <button type="submit"> 要素に [Submit] があるかどうか
						if ("submit".Equals(ZenvaRa.THTML.getProperty(buttonElem, "type")))
						{
							hasSubmit = true;
						}
						// <button name="item_id"> 要素に [商品ID] があるかどうか
						if ("item_id".Equals(ZenvaRa.THTML.getProperty(buttonElem, "name")) && this.m_ItemId.Equals(ZenvaRa.THTML.getProperty(buttonElem, "value")))
						{
							hasItemId = true;
						}
					}
					bool autoSelect = true;
					// Operations from the item are applied only when auto-select is off; a false
					// result from ApplyAll rejects this form.
					if (item != null && !item.AutoSelect)
					{
						autoSelect = item.OperationList.ApplyAll(formElem);
					}
					if (hasItemId)
					{
						if (hasSubmit)
						{
							// かごに入れられると判定
							if (autoSelect)
							{
								this.IsAvailable = true;
								return;
							}
						}
					}
				}
			}
			// Reached when no form qualified, including a page with no forms, so availability is
			// reset on every check.
			this.IsAvailable = false;
		}
	}
}
