using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Renci.SshNet;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

public static class DockerExtensions
{
    public static string CreateDockerStatus(this string status, ContainerInfo containerInfo)
    {
        return $"{status}. Container ID: {containerInfo.ContainerID}";
    }

    public static string CreateSshCommand(this string command, VMConnectInfo vmInfo)
    {
        var cleanCommand = command.Replace("\r", "").Replace("'", "'\\''");
        // The sudo password is not part of the command line: SshCommandExecutor writes it to the command's input.
        return $"sudo -S sh -c '{cleanCommand}'";
    }

    public static string GetCommandResult(this SshCommand command)
    {
        if (command.Error.StartsWith("[sudo] password for ") && command.Error.EndsWith(": ") && !command.Error.Contains('\n'))
        {
            return command.Result;
        }

        return command.Error;
    }

    public static string ConvertUtcToLocalTime(this string utcTime)
    {
        // Manually define the input format to avoid parsing issues
        string format = "yyyy-MM-dd HH:mm:ss K 'UTC'";

        if (DateTimeOffset.TryParseExact(utcTime, format, System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out var dateTimeOffset))
        {
            DateTime localTime = dateTimeOffset.ToLocalTime().DateTime;
            return localTime.ToString("dd-MM-yyyy hh:mm:ss tt"); // Format to desired output
        }

        return utcTime; // Return the original if parsing fails
    }
}
