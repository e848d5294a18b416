/*
 * Supplies the synchronized shared Settings instance that Settings.Default returns.
 */
namespace Selmerel.SalesforceRestV1.Properties {
  
  internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
    
    private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
  }
}
