/*
 * Holds project inputs as a list of report entries with location and password strings, plus login
 * options for the current Windows account, HTTP and FTP, and a version string; all members are
 * plain settable properties.
 */
namespace Selmerel.Transfer.Monarch;

public class ProjectDefinition
{
    // ReSharper disable InconsistentNaming

    public InputsDefinition Inputs { get; set; }

    public LoginsDefinition Logins { get; set; }

    public string Version { get; set; }

    public class InputsDefinition
    {
        public List<ReportDefinition> Reports { get; set; }
    }

    public class ReportDefinition
    {
        public string Location { get; set; }

        public string LocalLocation { get; set; }

        public string EncryptedPassword { get; set; }
    }

    public class LoginsDefinition
    {
        public bool UseCurrentWindowsLogin { get; set; }

        public string UserHttp { get; set; }

        public string PasswordHttp { get; set; }
        
        public string UserFtp { get; set; }
        
        public string PasswordFtp { get; set; }
    }

    // ReSharper restore InconsistentNaming
}
