namespace Selmerel.SalesforceRestV1 {
  
  
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.4.0.0")]
  internal sealed partial class AsyncApi : global::System.Configuration.ApplicationSettingsBase {
    
    private static AsyncApi defaultInstance = ((AsyncApi)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AsyncApi())));
    
    public static AsyncApi Default {
      get {
        return defaultInstance;
      }
    }
  }
}
