// Stand-in for Internet Explorer's HTML DOM (mshtml) as the program reaches it: by late-bound
// calls (Type.InvokeMember on the object's own type) with IE's member names and case.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using HtmlAgilityPack;

namespace SHDocVw
{
	/// <summary>A parsed page: title, body, getElementsByTagName, getElementsByName.</summary>
	public class HTMLDocument
	{
		internal readonly Navigator Owner;
		internal readonly string Url;
		internal readonly string Source;
		internal readonly Encoding Charset;
		internal readonly HtmlAgilityPack.HtmlDocument Html = new HtmlAgilityPack.HtmlDocument();

		internal HTMLDocument(Navigator owner, string url, string source, Encoding charset)
		{
			Owner = owner;
			Url = url;
			Source = source;
			Charset = charset;
			Html.LoadHtml(source);
		}

		/// <summary>The title text as written, not trimmed.</summary>
		public string title
		{
			get
			{
				HtmlNode node = Html.DocumentNode.Descendants("title").FirstOrDefault();
				return node == null ? "" : HtmlEntity.DeEntitize(node.InnerText);
			}
		}

		public HTMLElement body
		{
			get { return new HTMLElement(this, Html.DocumentNode.Descendants("body").FirstOrDefault() ?? Html.DocumentNode); }
		}

		public HTMLCollection getElementsByTagName(string tagName)
		{
			return new HTMLElement(this, Html.DocumentNode).getElementsByTagName(tagName);
		}

		public HTMLCollection getElementsByName(string name)
		{
			return new HTMLCollection(this, Html.DocumentNode.Descendants().Where(n => n.NodeType == HtmlNodeType.Element && name.Equals(HTMLElement.Attribute(n, "name"))));
		}
	}

	/// <summary>Elements in document order: length and item(name, index).</summary>
	public class HTMLCollection
	{
		private readonly List<HTMLElement> items;

		internal HTMLCollection(HTMLDocument document, IEnumerable<HtmlNode> nodes)
		{
			items = nodes.Select(n => new HTMLElement(document, n)).ToList();
		}

		public int length { get { return items.Count; } }

		/// <summary>The element at index, or null past the end.</summary>
		public object item(object name, object index)
		{
			int i = Convert.ToInt32(index);
			return i >= 0 && i < items.Count ? items[i] : null;
		}
	}

	/// <summary>
	/// Any element. Its state (value, checked, selected option) lives in the parsed attributes, so
	/// outerHTML and a form post show what was set.
	/// </summary>
	public class HTMLElement
	{
		private readonly HTMLDocument document;
		private readonly HtmlNode node;

		internal HTMLElement(HTMLDocument document, HtmlNode node)
		{
			this.document = document;
			this.node = node;
		}

		internal static string Attribute(HtmlNode node, string name)
		{
			HtmlAttribute attribute = node.Attributes[name];
			return attribute == null ? null : HtmlEntity.DeEntitize(attribute.Value);
		}

		private string Attribute(string name)
		{
			return Attribute(node, name) ?? "";
		}

		private void SetAttribute(string name, string value)
		{
			if (value == null)
				node.Attributes.Remove(name);
			else
				node.SetAttributeValue(name, HttpUtility.HtmlAttributeEncode(value));
		}

		public string name { get { return Attribute("name"); } }
		public string id { get { return Attribute("id"); } }
		public string className { get { return Attribute("class"); } }
		public string htmlFor { get { return Attribute("for"); } }
		public string action { get { return Attribute("action"); } }
		public string href { get { return Absolute(Attribute(node, "href")); } }
		public string src { get { return Absolute(Attribute(node, "src")); } }
		public string innerText { get { return HtmlEntity.DeEntitize(node.InnerText); } }
		public string outerHTML { get { return node.OuterHtml; } }

		public string type
		{
			get
			{
				switch (node.Name)
				{
					case "input": return (Attribute(node, "type") ?? "text").ToLowerInvariant();
					case "button": return (Attribute(node, "type") ?? "submit").ToLowerInvariant();
					case "select": return "select-one";
					case "textarea": return "textarea";
				}
				return "";
			}
		}

		public string value
		{
			get
			{
				switch (node.Name)
				{
					case "textarea":
						return innerText;
					case "select":
						HTMLElement option = Options.ElementAtOrDefault(selectedIndex);
						return option == null ? "" : option.value;
					case "option":
						return Attribute(node, "value") ?? innerText;
					case "input":
						return Attribute(node, "value") ?? (type == "checkbox" || type == "radio" ? "on" : "");
				}
				return Attribute("value");
			}
			set
			{
				if (node.Name == "textarea")
					node.InnerHtml = HttpUtility.HtmlEncode(value);
				else
					SetAttribute("value", value);
			}
		}

		/// <summary>Checking a radio unchecks the others of its name in the same form.</summary>
		public bool @checked
		{
			get { return node.Attributes["checked"] != null; }
			set
			{
				if (value && type == "radio")
				{
					HtmlNode scope = Form ?? document.Html.DocumentNode;
					foreach (HtmlNode other in scope.Descendants("input"))
						if (name.Equals(Attribute(other, "name")))
							other.Attributes.Remove("checked");
				}
				SetAttribute("checked", value ? "checked" : null);
			}
		}

		/// <summary>Of a select: the selected option, else 0 (the first), or -1 with no options.</summary>
		public int selectedIndex
		{
			get
			{
				List<HTMLElement> options = Options.ToList();
				int selected = options.FindIndex(o => o.node.Attributes["selected"] != null);
				return selected >= 0 || options.Count == 0 ? selected : 0;
			}
			set
			{
				List<HTMLElement> options = Options.ToList();
				for (int i = 0; i < options.Count; i++)
					options[i].SetAttribute("selected", i == value ? "selected" : null);
			}
		}

		public HTMLCollection getElementsByTagName(string tagName)
		{
			return new HTMLCollection(document, node.Descendants(tagName.ToLowerInvariant()));
		}

		/// <summary>A link navigates, a submit button posts its form, a checkbox or radio toggles.</summary>
		public void click()
		{
			if (node.Name == "a" && href != "")
				document.Owner.Navigate(href);
			else if ((node.Name == "input" || node.Name == "button") && type == "submit" && Form != null)
				Submit(Form, node);
			else if (type == "checkbox")
				@checked = !@checked;
			else if (type == "radio")
				@checked = true;
		}

		/// <summary>Of a form: posts it without any button.</summary>
		public void submit()
		{
			if (node.Name == "form")
				Submit(node, null);
		}

		private IEnumerable<HTMLElement> Options
		{
			get { return node.Descendants("option").Select(n => new HTMLElement(document, n)); }
		}

		private HtmlNode Form
		{
			get { return node.Ancestors("form").FirstOrDefault(); }
		}

		private string Absolute(string url)
		{
			Uri absolute;
			if (url == null)
				return "";
			return Uri.TryCreate(new Uri(document.Url), url, out absolute) ? absolute.AbsoluteUri : url;
		}

		/// <summary>
		/// Sends the form's fields in document order, encoded in the page's charset: named inputs
		/// (checkboxes and radios only when checked), selects, textareas, and the clicked button.
		/// </summary>
		private void Submit(HtmlNode form, HtmlNode submitter)
		{
			List<string> fields = new List<string>();
			foreach (HtmlNode field in form.Descendants())
			{
				HTMLElement element = new HTMLElement(document, field);
				string type = element.type;
				bool send;
				if (element.name == "" || field.Attributes["disabled"] != null)
					send = false;
				else if (type == "submit" || type == "button" || type == "reset" || type == "image")
					send = field == submitter;
				else if (type == "checkbox" || type == "radio")
					send = element.@checked;
				else if (field.Name == "select")
					send = element.selectedIndex >= 0;
				else
					send = field.Name == "input" || field.Name == "textarea";
				if (send)
					fields.Add(HttpUtility.UrlEncode(element.name, document.Charset) + "=" + HttpUtility.UrlEncode(element.value, document.Charset));
			}
			string query = string.Join("&", fields);
			string target = Absolute(Attribute(form, "action") ?? document.Url);
			if ("post".Equals(Attribute(form, "method"), StringComparison.OrdinalIgnoreCase))
				document.Owner.Post(target, Encoding.ASCII.GetBytes(query));
			else
				document.Owner.Navigate(target.Split('?')[0] + "?" + query);
		}
	}
}
