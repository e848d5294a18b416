namespace Selmerel.Salesforce.Legacy.Properties
{
    /// <summary>
    /// Login endpoints of the legacy SOAP provider, production and sandbox; the application
    /// configuration may override them.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance =
            (Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.SpecialSetting(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValue("https://login.salesforce.com/services/Soap/u/39.0")]
        public string Selmerel_Salesforce_WebReference_SforceService =>
            (string)this["Selmerel_Salesforce_WebReference_SforceService"];

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.SpecialSetting(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValue("https://test.salesforce.com/services/Soap/u/39.0")]
        public string Selmerel_Salesforce_WebReference_SforceService_Test =>
            (string)this["Selmerel_Salesforce_WebReference_SforceService_Test"];
    }
}
