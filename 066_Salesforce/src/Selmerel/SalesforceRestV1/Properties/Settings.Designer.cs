namespace Selmerel.SalesforceRestV1.Properties {
  
  
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.4.0.0")]
  internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
    
    public static Settings Default {
      get {
        return defaultInstance;
      }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
    [global::System.Configuration.DefaultSettingValueAttribute("https://login.salesforce.com/services/Soap/u/60.0")]
    public string Selmerel_Salesforce_WebReference_SforceService {
      get {
        return ((string)(this["Selmerel_Salesforce_WebReference_SforceService"]));
      }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
    [global::System.Configuration.DefaultSettingValueAttribute("\r\n          https://test.salesforce.com/services/Soap/u/60.0\r\n        ")]
    public string Selmerel_Salesforce_WebReference_SforceService_Test {
      get {
        return ((string)(this["Selmerel_Salesforce_WebReference_SforceService_Test"]));
      }
    }
  }
}
