/*
 * Loads SMTP settings from environment variables and optional JSON files in the application's base
 * directory. The settings are read from the emailSettings section.
 */
using Microsoft.Extensions.Configuration;

namespace MultitenantLandlordService.Common;

public class EmailSettingsProvider
{
    private const string AspNetCore_Environment = "ASPNETCORE_ENVIRONMENT";

    public IConfigurationRoot GetConfiguration()
    {
        // Later sources override earlier ones, so both JSON files take precedence over environment
        // variables. If ASPNETCORE_ENVIRONMENT is unset, the second path becomes
        // "emailSettings..json", which is optional and is skipped when absent.
        return new ConfigurationBuilder()
            .SetBasePath(AppDomain.CurrentDomain.BaseDirectory)
            .AddEnvironmentVariables()
            .AddJsonFile(AppDomain.CurrentDomain.BaseDirectory + "emailSettings.json", optional: true, reloadOnChange: true)
            .AddJsonFile(
                $"{AppDomain.CurrentDomain.BaseDirectory}{"emailSettings"}.{Environment.GetEnvironmentVariable(AspNetCore_Environment)}{".json"}",
                optional: true, reloadOnChange: true
            )
            .Build();
    }

    public EmailSettings GetEmailSettings()
    {
        // A new configuration is built on every call, so the files are read again each time.
        var emailSettings = GetConfiguration().GetSection("emailSettings");

        // A missing server, email or password yields null despite the null-forgiving operators,
        // and a missing port yields 0.
        return new EmailSettings
        {
            SmtpServer = emailSettings.GetValue<string>("server")!,
            SmtpPort = emailSettings.GetValue<int>("port"),
            SmtpUsername = emailSettings.GetValue<string>("email")!,
            SmtpPassword = emailSettings.GetValue<string>("password")!
        };
    }
}

public class EmailSettings
{
    public string SmtpServer { get; set; } = null!;

    public int SmtpPort { get; set; }

    public string SmtpUsername { get; set; } = null!;

    public string SmtpPassword { get; set; } = null!;
}
