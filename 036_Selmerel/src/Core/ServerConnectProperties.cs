/*
 * Serializable server configuration groups with their defaults: connect properties (profile,
 * features, package, diagnostics and tuning parameters), general settings such as port, tool
 * directories and limits, sort, purge and date-override parameters, ADM and OData limits,
 * diagnostic logging switches, and flags for simulating failures. Nested option objects and lists
 * are created at construction, so none of them start as null.
 */
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
    [Serializable]
    public class ServerConnectProperties
    {
        public ServerDiagnosticOptions DiagnosticOptions { get; set; } = new ServerDiagnosticOptions();
        public string ServerProfile
        {
            get { return _serverProfile; }
            set { _serverProfile = value; }
        }
        public List<string> Features
        {
            get { return _Features; }
            set { _Features = value; }
        }
        private List<string> _Features = new();
        public string Package { get; set; }

        /// <summary>
        /// Defaults to the localized default server profile name.
        /// </summary>
        private string _serverProfile = Selmerel.Localization.Localizable.Strings.DefaultServerProfileName;

        /// <summary>
        /// Public field rather than a property, created eagerly.
        /// </summary>
        public ServerConfigParameters ConfigParameters = new();
    }

    [Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public class ServerConnectPropertiesGeneral
    {
        [Parameterize(43, IsMasked = true)]
        public int Port
        {
            get { return _Port; }
            set { _Port = value; }
        }

        public ServerDiagnosticOptions DiagnosticOptions { get; set; } = new ServerDiagnosticOptions();

        /// <summary>
        /// Nullable, defaulting to 50 seconds.
        /// </summary>
        public int? MessageQueueTimeoutSeconds { get; set; } = 50;

        public int PlotsRecordLimit { get; set; } = 50_000;

        public FilePath SQLLoaderPath { get; set; } = new();
        /// <summary>
        /// Port 9264 applies when none is configured.
        /// </summary>
        private int _Port = 9264;

        public bool CompressResponse { get; set; } = true;

        /// <summary>
        /// Chosen once per instance: interactive sessions use Common.GetInitDirectory,
        /// non-interactive processes such as services use Common.GetCommonInitDirectory.
        /// </summary>
        [Parameterize(84, IsMasked = true)]
        public string AzureSqlCachePath = (Environment.UserInteractive) ? Common.GetInitDirectory() : Common.GetCommonInitDirectory();

        public FilePath PyExeDirectory
        {
            get { return _PyExeDirectory; }
            set { _PyExeDirectory = value; }
        }
        public FilePath RExeDirectory
        {
            get { return _RExeDirectory; }
            set { _RExeDirectory = value; }
        }

        public FilePath TempFileDirectory
        {
            get { return _TempFileDirectory; }
            set { _TempFileDirectory = value; }
        }

        public bool EnableLegacyFeatures { get; set; }

        public bool StartPythonServer { get; set; }
        private FilePath _PyExeDirectory = new();
        private FilePath _RExeDirectory = new();
        private FilePath _TempFileDirectory = new();
    }

    [Serializable]
    public class ServerConfigParameters()
    {
        public bool UseMemoryMappedFilesForSort { get; set; } 
        public int SortKeyBufferSize { get; set; } = 500_000;
        public int MergeSortChunkCount { get; set; } = 5;
        public int PurgeChunkSize { get; set; } = 10000;
        public int PurgeCommandTimeoutSeconds { get; set; } = 600;
        /// <summary>
        /// Paired with OverrideSystemDate; it starts at DateTime.MinValue until set.
        /// </summary>
        public DateTime SystemDateOverrideValue { get; set; }
        public bool OverrideSystemDate { get; set; } 
        public bool InstrumentationOn { get; set; }
        public bool RecordAllExceptions { get; set; }
        public bool EnableRepoXmlDataCompression { get; set; }
        public bool UsePostgreSQL2 { get; set; } 
        public bool UseOnlyLeafJobsForMaxConcurrentCount { get; set; } 
        /// <summary>
        /// The purge window defaults span hour 0 to hour 24.
        /// </summary>
        public int PurgeWindowStartHour { get; set; }
        public int PurgeWindowEndHour { get; set; } = 24;

        public string DatabaseTypeExcelFilePath { get; set; }
        public AdmConfigParameters AdmConfigParameters = new();
        public ODataConfigParameters ODataConfigParameters = new();
    }

    public class AdmConfigParameters 
    {
        /// <summary>
        /// Defaults: capacity 500 and maximum child depth 4.
        /// </summary>
        public int ModelQueryCacheCapacity { get; set; } = 500;
        public int MaxChildDepth { get; set; } = 4;
    }

    public class ODataConfigParameters
    {
        /// <summary>
        /// Defaults: five records per result page and 30-second query retention.
        /// </summary>
        public int ResultPageRecordCount { get; set; } = 5;
        public int QueryRetentionTimeInSeconds { get; set; } = 30;
    }



    [Serializable]
    public class ServerDiagnosticOptions
    {
        /// <summary>
        /// Exception logging is on by default with a seven-day retention; connection and stream
        /// tracking are off.
        /// </summary>
        public bool EnableExceptionLogging { get; set; } = true;
        public int ExceptionLogRetentionLimitInDays { get; set; } = 7;

        public bool TrackDBConnections { get; set; }
        public bool TrackFileStreams { get; set; }
    }

    [Serializable]
    public class QaIssueSimulations
    {
        public bool LosingRepositoryAccess { get; set; }
        public bool NetworkConnectivity { get; set; }
        public bool MemoryShortage { get; set; }
        public bool DiskSpaceShortage { get; set; }
        public bool InvalidRepositoryCredentials { get; set; }
        public bool InvalidFileSystemPermissions { get; set; }
    }
}
