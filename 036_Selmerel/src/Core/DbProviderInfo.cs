using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    /// <summary>
    /// This class is used to store information about a data provider which can be used to access a specific database.
    /// This class can be used to checking the availability of the provider, or instantiating the DbProvider class to
    /// write additional code.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{GetType().Name} {DisplayName}")]
    public class DbProviderInfo : IDbProviderInfo
    {
        [NonSerialized, JsonIgnore]
        private Type _driverType;
        private DbDataTypeList _dataTypes;

        #region Properties

        private string _ProviderTypeStr;
        /// <summary>
        /// Cached on first read. Changing ProviderType afterwards does not change this string.
        /// </summary>
        public string ProviderTypeStr
            => _ProviderTypeStr ?? (_ProviderTypeStr = ProviderType.ToString());

        public bool IsActive { get; set; }
        public bool SupportsPushdown { get; set; }
        public bool SupportsRepository { get; set; }
        public bool SupportsDestination { get; set; }
        public bool SupportsSequence { get; set; }
        public AdoProviderInfo RegistryAdoProviderInfo { get; set; }
        public string DbProviderAssemblyName { get; set; }
      
        public string DbProviderClassName { get; set; }

        /// <summary>
        /// The setter stores a copy and turns null into an empty list. The getter can still return
        /// null when the setter was never called.
        /// </summary>
        public DbDataTypeList DataTypes
        {
            get => _dataTypes;
            set => _dataTypes = value == null ? new DbDataTypeList() : new DbDataTypeList(value);
        }

        /// <summary>
        /// This property is excluded from both XML and JSON, and the backing field is
        /// NonSerialized. After any round trip it comes back null, and only DriverTypeName
        /// survives.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public Type DriverType
        {
            get => _driverType;
            set => _driverType = value;
        }

        public DataProviderType ProviderType { get; set; }

        /// <summary>
        /// Licensed State of the provider being maintained.
        /// true = Is Licensed; false = Is not licensed; null (N/A) = Undetermined.
        /// </summary>
        public bool? IsLicensed { get; set; }

        /// <summary>
        /// Indicates whether the provider can be found.
        /// </summary>
        public bool IsInstalled { get; set; }
        /// <summary>
        /// Display name for the Grids and diagnostics.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Data Provider interface type: Ado.Net, ODBC OleDB etc.
        /// </summary>
        public DbProviderInterfaceType InterfaceType { get; set; }

        public ErrorInfo ErrorInfo { get; set; }

        public string ProviderTypeName { get; set; }

        public string DriverAssembly { get; set; }
        public string FactoryTypeName { get; set; }
        /// <summary>
        /// Flags this DbProviderInfo for internal use only.
        /// </summary>
        public bool ForInternalUse { get; set; }
        public string LicenseCode { get; set; }
        public string DriverTypeName { get; set; }

        /// <summary>
        /// Flag indicates if the driver is from the core assembly.
        /// </summary>
        public bool IsLegacy { get; set; }
        public DbProviderFactoryLocationType FactoryLocationType { get; set; }
       
        /// <summary>
        /// Flag indicates if the driver can be activated across different context i.e different 
        /// AppDomains/Agents
        /// </summary>
        public bool IsRemotable { get; set; }

        /// <summary>
        /// Flag indicates whether data provider supports internal data model or not
        /// </summary>
        public bool SupportsInternalDataModel { get; set; }
	
        /// <summary>
        /// Fixed column widths of 30, 45 and 55 keep the rows aligned in diagnostic listings. When
        /// ErrorInfo is set, its message takes the factory column.
        /// </summary>
        public string DiagnosticString
        {
            get
            {
                if (this.ErrorInfo == null)
                {
                    return
                        $"{this.DisplayName,-30} | {Strings.Licensed}:{this.IsLicensed,-5} | {Strings.Licensed}:{this.IsLicensed,-5} | {Strings.Type}:{this.ProviderTypeName,-45} | {Strings.Factory}:{this.FactoryTypeName,-55}";
                }

                return
                    $"{this.DisplayName,-30} | {Strings.Licensed}:{this.IsLicensed,-5} | {Strings.Type}:{this.ProviderTypeName,-45} | {Strings.Factory}:{this.ErrorInfo.Message,-55}";
            }
        }
        #endregion Properties
    }
}
