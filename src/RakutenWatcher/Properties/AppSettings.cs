namespace RakutenWatcher.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
	internal sealed class AppSettings : global::System.Configuration.ApplicationSettingsBase {
		
		/// <summary>
		/// Synchronized wraps the single instance so settings access is thread-safe.
		/// </summary>
		private static AppSettings defaultInstance = ((AppSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AppSettings())));
		
		public static AppSettings Default {
			get {
				return defaultInstance;
			}
		}
	}
}
