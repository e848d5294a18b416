namespace Selmerel.Core.Multitenancy
{
    /// <summary>
    /// Keeps the multitenant config of a server in MultitenantConfig.xml in the system folder
    /// (MultiTenancyConstants.MultitenantConfigFilePath).
    /// </summary>
    public static class MultitenantConfigPersister
    {
        /// <summary>
        /// Writes the config to the file; a failure is thrown as a CPException.
        /// </summary>
        public static void SaveMultitenantConfig(MultitenantConfig multitenantConfig)
        {
            XmlConverter.ClassObjectToXmlFile(multitenantConfig, MultiTenancyConstants.MultitenantConfigFilePath);
        }

        /// <summary>
        /// Reads the config from the file and makes it JaldaLinContext.MultitenantConfig. A missing
        /// or unreadable file is thrown as a CPException.
        /// </summary>
        public static MultitenantConfig LoadMultitenantConfig()
        {
            var multitenantConfig = XmlConverter.XmlFileToClassObject<MultitenantConfig>(MultiTenancyConstants.MultitenantConfigFilePath);
            JaldaLinContext.MultitenantConfig = multitenantConfig;
            return multitenantConfig;
        }
    }
}
