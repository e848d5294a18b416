/*
 * Answers deployment questions such as cloud mode, monolith server and hosting environment for the
 * rest of the program. Each getter returns its private field when that holds a value, and reads an
 * environment variable only when the field is null. GetVersionUrl picks a version file location
 * from the current server connection environment.
 */
#nullable enable
namespace Selmerel.Core;

public static class DeploymentConfiguration
{
    // Cloud constants
    private static readonly bool? IsCloudDeployment = false;
    /// <summary>
    /// These nullable fields act as fixed overrides; a null field hands the decision to the
    /// matching environment variable.
    /// </summary>
    private static readonly bool? IsCurrentlyRunningOnCloud = false;

    private static readonly bool? RunMonolithServer = true;
    private static readonly bool? UseAzureAuthForTenant = false;
    private static readonly string? AspNetCoreEnvironment = "Production";

    public static bool GetIsCloudDeployment()
    {
        if (IsCloudDeployment is not null)
        {
            return (bool)IsCloudDeployment;
        }

        var envValue = Environment.GetEnvironmentVariable("IS_CLOUD_DEPLOYMENT");
        // An unset or blank variable yields false; otherwise Convert.ToBoolean accepts "true" or
        // "false" in any case and throws FormatException for other text.
        return !string.IsNullOrWhiteSpace(envValue) && Convert.ToBoolean(envValue);
    }

    public static bool GetIsCurrentlyRunningOnCloud()
    {
        if (IsCurrentlyRunningOnCloud is not null)
        {
            return (bool)IsCurrentlyRunningOnCloud;
        }

        var envValue = Environment.GetEnvironmentVariable("IS_CURRENTLY_RUNNING_ON_CLOUD");
        return !string.IsNullOrWhiteSpace(envValue) && Convert.ToBoolean(envValue);
    }

    public static bool GetRunMonolithServer()
    {
        if (RunMonolithServer is not null)
        {
            return (bool)RunMonolithServer;
        }

        var envValue = Environment.GetEnvironmentVariable("RUN_MONOLITH_SERVER");
        // Unlike the other flags this defaults to true: an unset variable gives true, "False"
        // gives false.
        return string.IsNullOrWhiteSpace(envValue) || Convert.ToBoolean(envValue);
    }

    public static bool GetUseAzureAuthForTenant()
    {
        if (UseAzureAuthForTenant is not null)
        {
            return (bool)UseAzureAuthForTenant;
        }

        var envValue = Environment.GetEnvironmentVariable("USE_AZURE_AUTH_TENANT");
        return !string.IsNullOrWhiteSpace(envValue) && Convert.ToBoolean(envValue);
    }

    public static string GetAspNetCoreEnvironment()
    {
        // A blank override falls through to the variable, and a blank variable ends as
        // "Production".
        if (!string.IsNullOrWhiteSpace(AspNetCoreEnvironment))
        {
            return AspNetCoreEnvironment;
        }

        var envValue = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT");
        return string.IsNullOrWhiteSpace(envValue) ? "Production" : envValue;
    }
    
    public static string GetVersionUrl()
    {
        // UAT and Production map to their own files; any other environment value falls to the
        // staging file.
        return JaldaLinContext.ServerConnectionEnvironment switch
        {
            ConnectionEnvironment.UAT => "https://downloads.vendor.example/Downloads/Builds/Cloud/12/0/0/Testing/120.txt",
            ConnectionEnvironment.Production => "https://downloads.vendor.example/Downloads/Builds/Cloud/12/0/0/Production/120.txt",
            _ => "https://downloads.vendor.example/Downloads/Builds/Cloud/12/0/0/Staging/120.txt"
        };
    }

}
