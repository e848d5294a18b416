using Selmerel.Core;
namespace Selmerel.Packaging
{
    /// <summary>
    /// New instances use these defaults: "Experimental" as package and "en-US" as language, and
    /// start page, wizard popups and monolith server all on.
    /// </summary>
    [Serializable]
    public class PackagePickerData
    {
        /// <summary>
        /// Gets or sets a value indicating whether [enable legacy features].
        /// </summary>
        /// <value><c>true</c> if [enable legacy features]; otherwise, <c>false</c>.</value>
        public bool EnableLegacyFeatures { get; set; }

        /// <summary>
        /// Gets or sets the package name.
        /// </summary>
        /// <value>The name of the package.</value>
        public string PackageName { get; set; } = "Experimental";

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        public string Language { get; set; } = "en-US";

        /// <summary>
        /// Gets or sets the product.
        /// </summary>
        /// <value>The product.</value>
        public ProductType Product { get; set; } = ProductType.PowertolsDesktop;

        /// <summary>
        /// Gets or sets a value indicating whether [enable embedded server].
        /// </summary>
        /// <value><c>true</c> if [enable embedded server]; otherwise, <c>false</c>.</value>
        public bool EnableEmbeddedServer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [client preview].
        /// </summary>
        /// <value><c>true</c> if [client preview]; otherwise, <c>false</c>.</value>
        public bool ClientPreview { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [override system time].
        /// </summary>
        /// <value><c>true</c> if [override system time]; otherwise, <c>false</c>.</value>
        public bool OverrideSystemTime { get; set; }

        /// <summary>
        /// Gets or sets the system time override.
        /// </summary>
        /// <value>The system time override.</value>
        public DateTime SystemTimeOverride { get; set; }

        /// <summary>Gets or sets a value indicating whether this instance is test license.</summary>
        /// <value>
        /// <c>true</c> if this instance is test license; otherwise, <c>false</c>.
        /// </value>
        public bool IsTestLicense { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [start python server].
        /// </summary>
        /// <value><c>true</c> if [start python server]; otherwise, <c>false</c>.</value>
        public bool StartPythonServer { get; set; }

        /// <summary>
        /// Gets or sets the data type excel file path.
        /// </summary>
        /// <value>The data type excel file path.</value>
        public string DataTypeExcelFilePath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show start page].
        /// </summary>
        /// <value><c>true</c> if [show start page]; otherwise, <c>false</c>.</value>
        public bool ShowStartPage { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [show wizard as popups].
        /// </summary>
        /// <value><c>true</c> if [show wizard as popups]; otherwise, <c>false</c>.</value>
        public bool ShowWizardAsPopups { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [is monolith server running].
        /// </summary>
        /// <value><c>true</c> if [is monolith server running]; otherwise, <c>false</c>.</value>
        public bool IsMonolithServerRunning { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [use azure auth for tenant].
        /// </summary>
        /// <value><c>true</c> if [use azure auth for tenant]; otherwise, <c>false</c>.</value>
        public bool UseAzureAuthForTenant { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is cloud deployment].
        /// </summary>
        /// <value><c>true</c> if [is cloud deployment]; otherwise, <c>false</c>.</value>
        public bool IsCloudDeployment { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is server in cloud].
        /// </summary>
        /// <value><c>true</c> if [is server in cloud]; otherwise, <c>false</c>.</value>
        public bool IsServerInCloud { get; set; }

        /// <summary>
        /// Gets or sets the additional features.
        /// </summary>
        /// <value>The additional features.</value>
        public List<string> AdditionalFeatures { get; set; } = [];
    }
}
