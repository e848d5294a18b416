namespace Selmerel.SalesforceRestV1.Properties {
  
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.4.0.0")]
  internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
    
    /// <summary>
    /// Synchronized returns a thread-safe wrapper, so every access to the default settings instance
    /// is serialized.
    /// </summary>
    private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
  }
}
