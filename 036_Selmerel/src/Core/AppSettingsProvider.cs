/*
 * Reads typed application settings from the appSettings section of an executable's configuration
 * file. Every property reads through AppSettings, which calls GetAppConfig. GetAppConfig opens
 * either the running program's configuration or, when PathToExe is set, that executable's
 * configuration, and keeps the section after the first load. Each property then looks up its key
 * again, converts the text and falls back to a default. The defaults, and what happens when a key
 * is absent, differ from property to property. Only the section and the exception filters are
 * cached.
 */
using System.Configuration;
using System.Diagnostics;

namespace Selmerel.Core;

public class AppSettingsProvider
{
    public string PathToExe { get; set; }

    // string setting names
    private const string Maxpreviewcelldisplaytextlength = @"MaxPreviewCellDisplayTextLength";
    private const string Exceptionlogfilter = @"ExceptionLogFilter";
    private const string Systemdateoverridevalue = @"SystemDateOverrideValue";
    private const string Overridesystemdate = @"OverrideSystemDate";
    private const string Isfullclient = @"IsFullClient";
    private const string Excelreader = @"ExcelReader";
    private const string Usesecurityprotocol = @"UseSecurityProtocol";
    private const string AutogenerateivEncryptionsetting = @"AutoGenerateIV_EncryptionSetting";
    private const string Usagetrackerapiurl = @"UsageTrackerApiUrl";
    private const string KeyEncryptionsetting = @"Key_EncryptionSetting";
    private const string IvEncryptionsetting = @"IV_EncryptionSetting";
    private const string Fiscalyearbeginmonth = @"FiscalYearBeginMonth";
    private const string Plotscombinationlimit = @"PlotsCombinationLimit";
    private AppSettingsSection _AppConfig;
    private EventFilter[] _ExceptionFilters;

    private KeyValueConfigurationCollection AppSettings => GetAppConfig().Settings;

    public string UsageTrackerApiUrl =>
        AppSettings[Usagetrackerapiurl]?.Value;

    /// <summary>
    /// Without ?. an absent key makes this throw NullReferenceException, because the collection's
    /// indexer yields null for an unknown key. The same holds for IV_EncryptionSetting,
    /// FiscalYearBeginMonth, AutoGenerateIV_EncryptionSetting and ExceptionFilters.
    /// </summary>
    public string Key_EncryptionSetting
    {
        //  Read-Only, don't think we need setter Scenario where the Key Changes during execution
        get { return AppSettings[KeyEncryptionsetting].Value; }
    }

    public string IV_EncryptionSetting => AppSettings[IvEncryptionsetting].Value;

    public int FiscalYearBeginMonth
    {
        get
        {
            // There is no range check: "4" gives 4, "abc" gives 1, and "13" is returned as 13.
            return int.TryParse(AppSettings[Fiscalyearbeginmonth].Value, out var value)
                ? value
                : 1;
        }
    }

    /// <summary>
    /// How many category combinations a visualization may collect; 500 (the plots' category
    /// limit) when the setting is absent or not a number.
    /// </summary>
    public int PlotsCombinationLimit
    {
        get
        {
            return int.TryParse(AppSettings[Plotscombinationlimit]?.Value, out var value)
                ? value
                : 500;
        }
    }

    public bool AutoGenerateIV_EncryptionSetting
    {
        get
        {
            // A failed parse leaves result false, so only a case-insensitive "true" turns this on.
            bool.TryParse(AppSettings[AutogenerateivEncryptionsetting].Value, out var result);
            return result;
        }
    }

    /// <summary>
    /// This is rebuilt on every access. For example, "Tls12, Tls13" becomes ["Tls12", "Tls13"],
    /// while an absent key gives null because ?. skips the whole chain.
    /// </summary>
    private string[] UseSecurityProtocol =>
        AppSettings[Usesecurityprotocol]?.Value
            .Split(',')
            .Select(a => a.Trim())
            .ToArray();

    public bool IsTestLicense { get; set; }

    public string ExcelReader => AppSettings[Excelreader]?.Value;

    public bool IsFullClient
    {
        get
        {
            // The catch covers errors thrown while opening the configuration, which GetAppConfig
            // does not handle itself.
            try
            {
                _ = bool.TryParse(AppSettings[Isfullclient]?.Value, out var result);
                return result;
            }
            catch
            {
                return false; // Use false by default
            }
        }
    }

    public bool OverrideSystemDate
    {
        get
        {
            try
            {
                var value = AppSettings[Overridesystemdate]?.Value;
                if (string.IsNullOrEmpty(value))
                {
                    return false;
                }

                bool.TryParse(value, out var result);
                return result;
            }
            catch
            {
                return false; // Use false by default
            }
        }
    }

    public DateTime SystemDateOverrideValue
    {
        get
        {
            try
            {
                // A missing or unparsable value gives DateTime.MinValue, because TryParse sets
                // result to its default. DateTime.Now comes back only when reading the
                // configuration throws. Parsing follows the current culture.
                _ = DateTime.TryParse(AppSettings[Systemdateoverridevalue]?.Value, out var result);
                return result;
            }
            catch
            {
                return DateTime.Now;
            }
        }
    }

    public int MaxPreviewCellDisplayTextLength
    {
        get
        {
            try
            {
                var value = AppSettings[Maxpreviewcelldisplaytextlength]?.Value;
                if (string.IsNullOrEmpty(value))
                {
                    return 300;
                }

                // Only an empty value gives 300. A non-numeric value such as "abc" gives 0,
                // because TryParse zeroes result.
                _ = int.TryParse(value, out var result);
                return result;
            }
            catch
            {
                return 300;
            }
        }
    }

    public EventFilter[] ExceptionFilters
    {
        get
        {
            // The array is cached on the first read, including an empty one, so the setting is
            // read once per instance.
            if (_ExceptionFilters != null)
            {
                return _ExceptionFilters;
            }

            var filterValue = AppSettings[Exceptionlogfilter].Value;

            // A non-empty value becomes a single filter that searches stack traces for the whole
            // text.
            _ExceptionFilters = !string.IsNullOrEmpty(filterValue)
                ? [new() { SearchString = filterValue, SearchType = EventSearchType.StackTrace }]
                : [];

            return _ExceptionFilters;
        }
    }

    public AppSettingsSection GetAppConfig()
    {
        // PathToExe has to be set before the first settings access, because the cached section is
        // returned unchanged afterwards.
        if (_AppConfig == null)
        {
            if (PathToExe == null)
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                _AppConfig = (AppSettingsSection)config.GetSection("appSettings");
            }
            else
            {
                var config = ConfigurationManager.OpenExeConfiguration(PathToExe);

                _AppConfig = (AppSettingsSection)config.GetSection("appSettings");
            }
        }

        return _AppConfig;
    }

    public bool IsSecurityProtocolEnabled(string protocol)
    {
        // Matching compares whole entries and ignores case. With "Tls12, Tls13", "tls13" gives
        // true and "Tls1" gives false.
        if (UseSecurityProtocol != null && UseSecurityProtocol.Any(x => x.Equals(protocol, StringComparison.InvariantCultureIgnoreCase)))
        {
            return true;
        }

        return false;
    }
}
