/*
 * Builds the two descriptions a server gives of itself: a ServerHealthInfo row for the cluster
 * health table and a ServerInfo report. CreateHealthInfo always marks the server Running with no
 * failover handler, and copies job counts, component statuses and the licence key and type. Create
 * sets the licence flags first. Unless hideAdminDetails is set, it then adds the version, full
 * licence details, machine, process, connection and provider diagnostics. With hideAdminDetails
 * set, the report keeps only the name, the server flags and the non-production or OEM markers.
 */
using System.Reflection;
using Selmerel.Core;
using Selmerel.Database;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server;

public class ServerInfoHelper
{
    internal static ServerHealthInfo CreateHealthInfo(IServerComponentHost server)
    {
        var info = new ServerHealthInfo
        {
            ServerName = EndpointBaseUrl.ServerNameWithoutTenant ?? "",
            ProductName = JaldaLinContext.ApplicationName,
            CpuCount = Environment.ProcessorCount,
            LastStart = server.StartTime,
            Version = server.Version,
            JobsQueued = server.QueuedProcesses,
            JobsRunning = server.RunningProcesses,
            MaxJobsAllowed = server.MaxRunningProcesses,
            OperatingSystem = Environment.OSVersion.ToString(),
            DbConnectionsOpen = DbProviderBase.ActiveConnections.Count,
            Status = ServerStatus.Running,
            FailoverHandler = null
        };
        info.Components.AddRange(server.GetComponentStatusInfos());
        SetLicense(info, server.LicenseManager.CurrentLicensingInfo);
        return info;
    }

    private static void SetLicense(ServerHealthInfo info, LicenseInfo2? license)
    {
        // With a licence the key is copied and the type depends on the non-production flag;
        // without one the key is left unset and the type is the localized not-licensed text.
        if (license != null)
        {
            info.LicenseKey = license.LicenseKey;
            info.LicenseType = license.IsNonprodLicense
                ? "Non-Production"
                : "Production";
            return;
        }

        info.LicenseType = Strings.NotLicensed1;
    }

    internal static ServerInfo Create(IServerComponentHost server, bool hideAdminDetails = false)
    {
        ServerInfo info = new();
        // Name takes whatever ProductName the new ServerInfo starts with.
        info.Name = info.ProductName;

        info.IsRestServer = JaldaLinContext.IsServer;
        info.IsQaOrInstFlagOn = JaldaLinContext.IsQaOrDebugOrInstrumentationOn;
        info.LicenseInfo = new LicenseInfo();
        var license = server.LicenseManager.CurrentLicensingInfo;
        if (license != null)
        {
            if (server.LicenseManager.IsNonProduction)
            {
                info.LicenseInfo.TrialRestriction = Strings.infoIsANONPRODUCTIONEditionNotToBeUsedInAProductionEnvironment;
                info.LicenseInfo.IsNonProduction = true;
            }

            // When both flags are on, the OEM restriction text replaces the non-production one and
            // both flags remain true.
            if (server.LicenseManager.IsOem)
            {
                info.LicenseInfo.TrialRestriction = server.LicenseManager.CurrentLicensingInfo?.RestrictionText;
                info.LicenseInfo.IsOem = true;
            }
        }

        // IncludeAdminDetails sets TrialRestriction again through its own chain, which replaces
        // the value chosen above whenever one of its branches matches.
        if (!hideAdminDetails)
        {
            IncludeAdminDetails(server, info);
            IncludeDiagnosticDetails(server, info);
        }

        return info;
    }

    private static void IncludeDiagnosticDetails(IServerComponentHost host, ServerInfo info)
    {
        info.ProviderDiagnosticInfo = JaldaLinContext.GetDbProviderManager(host)?.CreateDiagnostic();
    }

    private static void IncludeAdminDetails(IServerComponentHost server, ServerInfo info)
    {
        // Reports the entry assembly's version, that is the running application, not this library.
        info.Version = Assembly.GetEntryAssembly()!.GetName().Version!.ToString();
        var licensingInfo = server.LicenseManager.CurrentLicensingInfo;
        if (licensingInfo != null)
        {
            info.LicenseInfo.LicensedCPUs = licensingInfo.CPULimit;
            info.LicenseInfo.ExpirationDate = licensingInfo.ExpirationDate;
            info.LicenseInfo.GracePeriod = licensingInfo.GracePeriod;
            info.LicenseInfo.TrialPeriod = licensingInfo.TrialPeriod;
            info.LicenseInfo.ExpirationGracePeriod = licensingInfo.ExpiredGracePeriod;
            // Checked in order, so the first match wins: a restricted trial with
            // TransferCountLimit 500 shows RestrictedTo + "500" + RecordsAtATime even on a
            // non-production licence. With both non-production and OEM on, the non-production text
            // wins here, while IsOem stays true from Create.
            if (server.LicenseManager.Status == LicenseStatus.RestrictedTrial)
            {
                info.LicenseInfo.TrialRestriction = Strings.RestrictedTo +
                    licensingInfo.TransferCountLimit + Strings.RecordsAtATime;
            }
            else if (server.LicenseManager.IsNonProduction)
            {
                info.LicenseInfo.TrialRestriction = server.LicenseManager.CurrentLicensingInfo?.RestrictionText;
                info.LicenseInfo.IsNonProduction = true;
            }
            else if (server.LicenseManager.IsOem)
            {
                info.LicenseInfo.TrialRestriction = server.LicenseManager.CurrentLicensingInfo?.RestrictionText; ;
                info.LicenseInfo.IsOem = true;
            }
            else if (!string.IsNullOrEmpty(licensingInfo.RestrictionText))
            {
                info.LicenseInfo.TrialRestriction = licensingInfo.RestrictionText;
            }

            info.LicenseInfo.LicensedToPerson = licensingInfo.LicensedToPerson;
            info.LicenseInfo.LicensedToCompany = licensingInfo.LIcensedToCompany;
            info.LicenseInfo.LicenseKey = licensingInfo.LicenseKey;
            info.LicenseInfo.LicenseFileVersion = licensingInfo.LicenseFileVersion;
            info.LicenseInfo.PackageName = licensingInfo.PackageName;
        }
        info.Host = Environment.MachineName;
        info.OperatingSystem = Environment.OSVersion.ToString();
        info.CPUCount = Environment.ProcessorCount;
        info.UpTime = server.UpTime;
        info.QueuedJobs = server.QueuedProcesses;
        info.JobsRunning = server.RunningProcesses;
        info.ComponentStatusInfos.AddRange(server.GetComponentStatusInfos());
        info.DbConnections = DbProviderBase.ActiveConnections.Count;
        info.FileStreams = OpenFiles.Count;
        // Counts the threads of the current process.
        info.ThreadCount = System.Diagnostics.Process.GetCurrentProcess().Threads.Count;
        info.ActiveConnectionDetail = DbProviderBase.ActiveConnections.GetDataSetDetailed();
        info.OpenFileDetail = OpenFiles.GetDataTable();
        // An 8-byte pointer means the process runs as 64-bit.
        info.Is64Bit = IntPtr.Size == 8; //BPS-10021
    }
}
