/*
 * Holds password, user-name, cookie and endpoint options with built-in defaults, and can only be
 * created through its two factory methods. GetDefault keeps every default and sets the login and
 * access-denied paths. GetFromConfig does the same, then overrides individual values from the
 * application's appSettings where a key's text parses, leaving the default when the key is absent
 * or unparsable.
 */
namespace Selmerel.Transfer.Service;

public class ApiSettings
{
    // Password settings
    public bool PasswordRequireDigit { get; set; } = true;
    public int PasswordLengthRequired { get; set; } = 8;
    public int PasswordUniqueCharsRequired { get; set; } = 6;
    public bool PasswordRequireNonAlphanumeric { get; set; }
    public bool PasswordRequireUppercase { get; set; } = true;
    public bool PasswordRequireLowercase { get; set; }
    public int PasswordMaxFailedAccessAttempts { get; set; } = 10;
    public bool PasswordAllowedForNewUsers { get; set; } = true;

    // User settings
    public string AllowedUserNameCharacters { get; set; } = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-._@+";
    public bool RequireConfirmedEmail { get; set; } = true;

    // Cookie settings
    public int CookieExpirationDays { get; set; } = 30;
    /// <summary>
    /// Neither factory reads this or the next value from configuration, so they stay at 30 days and
    /// 10 minutes unless a caller assigns them.
    /// </summary>
    public int TokenExpirationDays { get; set; } = 30;
    public int DataProtectorTokenExpirationMinutes { get; set; } = 10;
    public bool CookieHttpOnly { get; set; } = true;
    public bool CookieSlidingExpiration { get; set; } = true;
    /// <summary>
    /// Not read by GetFromConfig either; it stays "TransferService" unless assigned directly.
    /// </summary>
    public string CookieName { get; set; } = "TransferService";

    /// <summary>
    /// Private, so instances come only from GetDefault or GetFromConfig; their object initializers
    /// can still call it from inside the class.
    /// </summary>
    private ApiSettings() { }

    /// <summary>
    /// Both paths are null after construction; each factory sets them to the same two endpoint
    /// values.
    /// </summary>
    public string DefaultLoginPath { get; set; }
    public string DefaultAccessDeniedPath { get; set; }

    #region Factory Methods

    public static ApiSettings GetDefault()
    {
        var settings = new ApiSettings
        {
            // Endpoints
            DefaultLoginPath = "/api/Login",
            DefaultAccessDeniedPath = "/api/AccessDenied"
        };
        return settings;
    }

    public static ApiSettings GetFromConfig()
    {
        var settings = new ApiSettings
        {
            // Endpoints
            DefaultLoginPath = "/api/Login",
            DefaultAccessDeniedPath = "/api/AccessDenied"
        };

        // Each value is overwritten only when TryParse succeeds; an absent key gives null, which
        // TryParse rejects. For example "false" turns PasswordRequireDigit off, while "no" or a
        // missing key keeps it true.
        if (ParseBoolFromAppSettings("PasswordRequireDigit", out bool requireDigit))
            settings.PasswordRequireDigit = requireDigit;
        if (ParseIntFromAppSettings("PasswordLengthRequired", out int length))
            settings.PasswordLengthRequired = length;
        if (ParseIntFromAppSettings("PasswordUniqueCharsRequired", out int uniq))
            settings.PasswordUniqueCharsRequired = uniq;
        if (ParseBoolFromAppSettings("PasswordRequireNonAlphanumeric", out var requireNonAlpha))
            settings.PasswordRequireNonAlphanumeric = requireNonAlpha;
        if (ParseBoolFromAppSettings("PasswordRequireUppercase", out var requireUpper))
            settings.PasswordRequireUppercase = requireUpper;
        if (ParseBoolFromAppSettings("PasswordRequireLowercase", out var requireLower))
            settings.PasswordRequireLowercase = requireLower;
        if (ParseIntFromAppSettings("PasswordMaxFailedAccessAttempts", out var maxFailed))
            settings.PasswordMaxFailedAccessAttempts = maxFailed;
        if (ParseBoolFromAppSettings("PasswordAllowedForNewUsers", out var passwordAllowedForNewUsers))
            settings.PasswordAllowedForNewUsers = passwordAllowedForNewUsers;
        if (ParseBoolFromAppSettings("CookieHttpOnly", out var httpOnly))
            settings.CookieHttpOnly = httpOnly;
        if (ParseBoolFromAppSettings("CookieSlidingExpiration", out var slidingExp))
            settings.CookieSlidingExpiration = slidingExp;
        // The text comes from the key CookieSlidingExpirationDays but is stored in
        // CookieExpirationDays; "14" there gives a 14-day expiration.
        if (ParseIntFromAppSettings("CookieSlidingExpirationDays", out var days))
            settings.CookieExpirationDays = days;
        if (ParseBoolFromAppSettings("RequireConfirmedEmail", out var confirmedEmail))
            settings.RequireConfirmedEmail = confirmedEmail;

        return settings;
    }

    #endregion

    #region Parsing Helpers

    private static string GetConfigStringValue(string propName)
    {
        // Reads the classic System.Configuration appSettings collection, which returns null for a
        // key that is not present.
        return System.Configuration.ConfigurationManager.AppSettings[propName];
    }

    private static bool ParseIntFromAppSettings(string propName, out int value)
    {
        // On failure TryParse returns false and sets value to 0; "12" yields true and 12, while
        // "12.5" or null yields false, so the caller keeps its default.
        return int.TryParse(GetConfigStringValue(propName), out value);
    }

    private static bool ParseBoolFromAppSettings(string propName, out bool value)
    {
        return bool.TryParse(GetConfigStringValue(propName), out value);
    }

    #endregion
}
