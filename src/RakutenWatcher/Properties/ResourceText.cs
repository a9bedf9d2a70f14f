namespace RakutenWatcher.Properties {
	/// <summary>
	///   ローカル化された文字列などを検索するための、厳密に型指定されたリソース クラスです。
	/// </summary>
	// このクラスは StronglyTypedResourceBuilder クラスが ResGen
	// または Visual Studio のようなツールを使用して、自動的に生成されました。
	// メンバを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に ResGen を
	// 実行し直すか、または VS プロジェクトをビルドし直します。
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class ResourceText {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		internal ResourceText() {
		}
		
		/// <summary>
		///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				// Created on first use and cached; concurrent first calls may each build one, but
				// they are equivalent.
				if (object.ReferenceEquals(resourceMan, null)) {
					// "1.1" is the manifest resource base name; it must match the embedded
					// resource or lookups fail.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("1.1", typeof(ResourceText).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   厳密に型指定されたこのリソース クラスを使用して、すべてのリソース検索に対して
		///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				// Null means lookups use the current thread's CurrentUICulture.
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
	}
}
