/*
 * Holds password, lockout, cookie and token settings for the service API. The private constructor
 * means instances come only from GetDefault, which has built-in values, or GetFromConfig, which
 * starts from those values and overrides them with appSettings keys that parse. Values are not
 * range-checked, so "0" or "-1" is stored as given.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;
using System.Configuration;

namespace Selmerel.DataTransfer.Service
{
    public class ApiSettings
    {
        /// <summary>
        /// These initializers are the defaults, kept when a key is missing or does not parse.
        /// </summary>
        public bool PasswordRequireDigit { get; set; } = true;
        public int PasswordLengthRequired { get; set; } = 8;
        public int PasswordUniqueCharsRequired { get; set; } = 6;
        public bool PasswordRequireUppercase { get; set; } = true;

        public int PasswordMaxFailedAccessAttempts { get; set; } = 10;
        public bool PasswordAllowedForNewUsers { get; set; } = true;

        public bool RequireConfirmedEmail { get; set; } = true;

        public int CookieExpirationDays { get; set; } = 30;

        /// <summary>
        /// GetFromConfig reads no key for this value, so it always stays 30.
        /// </summary>
        public int TokenExpirationDays { get; set; } = 30;

        /// <summary>
        /// Not read from configuration either; it stays at 10 minutes.
        /// </summary>
        public int DataProtectorTokenExpirationMinutes { get; set; } = 10;

        public bool CookieHttpOnly { get; set; } = true;
        public bool CookieSlidingExpiration { get; set; } = true;

        /// <summary>
        /// GetFromConfig does not read a key for the cookie name.
        /// </summary>
        public string CookieName { get; set; } = "TransferService";

        private ApiSettings()
        {
        }

        public string DefaultLoginPath { get; set; }
        public string DefaultAccessDeniedPath { get; set; }
        /// <summary>
        /// These two have no initializer, so they are false unless the configuration sets them to
        /// true.
        /// </summary>
        public bool PasswordRequireNonAlphanumeric { get; set; }
        public bool PasswordRequireLowercase { get; set; }

        /// <summary>
        /// Sets the login and access-denied paths and reads no configuration.
        /// </summary>
        public static ApiSettings GetDefault()
        {
            return new ApiSettings
            {
                DefaultLoginPath = "/api/Login",
                DefaultAccessDeniedPath ="/apiAccessDenied"
            };
        }

        public static ApiSettings GetFromConfig()
        {

            var setting = new ApiSettings
            {
                DefaultLoginPath = "/api/Login",
                DefaultAccessDeniedPath = "/api/AccessDenied"
            };

            // A missing key gives null, which fails TryParse and keeps the default. bool.TryParse
            // ignores case, so "TRUE" sets true and "yes" keeps the default.
            if (bool.TryParse(ConfigurationManager.AppSettings["PasswordRequireDigit"], out var passwordRequireDigit))
            {
                setting.PasswordRequireDigit = passwordRequireDigit;
            }

            // An integer such as "12" replaces the default of 8; text like "twelve" keeps the
            // default.
            if (int.TryParse(ConfigurationManager.AppSettings["PasswordLengthRequired"], out var lengthRequired))
            {
                setting.PasswordLengthRequired = lengthRequired;
            }

            if (int.TryParse(ConfigurationManager.AppSettings["PasswordUniqueCharsRequired"], out var uniqueCharsRequired))
            {
                setting.PasswordUniqueCharsRequired = uniqueCharsRequired;
            }

            if (bool.TryParse(ConfigurationManager.AppSettings["PasswordRequireNonAlphanumeric"],
                    out var passwordRequireNonAlphanumeric))
            {
                setting.PasswordRequireNonAlphanumeric = passwordRequireNonAlphanumeric;
            }

            if (bool.TryParse(ConfigurationManager.AppSettings["PasswordRequireUppercase"], out var passwordRequireUppercase))
            {
                setting.PasswordRequireUppercase = passwordRequireUppercase;
            }

            if (bool.TryParse(ConfigurationManager.AppSettings["PasswordRequireLowercase"], out var passwordRequireLowercase))
            {
                setting.PasswordRequireLowercase = passwordRequireLowercase;
            }

            if (int.TryParse(ConfigurationManager.AppSettings["PasswordMaxFailedAccessAttempts"], out var maxFailedAccessAttempts))
            {
                setting.PasswordMaxFailedAccessAttempts = maxFailedAccessAttempts;
            }

            if (bool.TryParse(ConfigurationManager.AppSettings["PasswordAllowedForNewUsers"], out var passwordAllowedForNewUsers))
            {
                setting.PasswordAllowedForNewUsers = passwordAllowedForNewUsers;
            }

            if (bool.TryParse(ConfigurationManager.AppSettings["CookieHttpOnly"], out var cookieHttpOnly))
            {
                setting.CookieHttpOnly = cookieHttpOnly;
            }

            if (bool.TryParse(ConfigurationManager.AppSettings["CookieSlidingExpiration"], out var cookieSlidingExpiration))
            {
                setting.CookieSlidingExpiration = cookieSlidingExpiration;
            }


            // The key CookieSlidingExpirationDays sets CookieExpirationDays.
            if (int.TryParse(ConfigurationManager.AppSettings["CookieSlidingExpirationDays"], out var cookieSlidingExpirationDays))
            {
                setting.CookieExpirationDays = cookieSlidingExpirationDays;
            }


            if (bool.TryParse(ConfigurationManager.AppSettings["RequireConfirmedEmail"], out var requireConfirmedEmail))
            {
                setting.RequireConfirmedEmail = requireConfirmedEmail;
            }

            return setting;
        }

    }
}
