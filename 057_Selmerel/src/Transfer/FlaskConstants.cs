namespace Selmerel.Transfer
{
    public class FlaskConstants
    {
        public const string FlaskServerInitiatedMessage = "Flask server initiated.";
        public const string FlaskServerRunningMessage = "Flask server is running.";
        public const string FlaskServerNotRunningMessage = "Flask server is not running.";
        public const string ExceptionStartingFlaskProcessMessage = "Exception starting Flask process: ";
        public const string EnvironmentActivated = "Virtual Environment activated.";
        public const string ServingKeyword = "serving";
        public const string Python = "python";
        public const string Pip = "pip";
        public const string Bash = "bash";
        /// <summary>
        /// Passed to netstat.exe so its output includes the trailing number that NetstatRegex
        /// captures.
        /// </summary>
        public const string NetstatArgument = "-ano";
        public const string PythonExe = "python.exe";
        public const string CmdExe = "cmd.exe";
        public const string Netstat = "netstat.exe";
        public const string VenvPath = "venv";
        /// <summary>
        /// Relative path with Windows separators; it resolves against whatever the current working
        /// directory is.
        /// </summary>
        public const string WorkingDir =  "..\\Selmerel.FlaskServer\\flask_ai_project";
        
        public const string SelmerelFlaskServer = "Selmerel.FlaskServer";
        public const string FlaskAiProject = "flask_ai_project";
        public const string TransferDirectory = "Transfer";
        
        public const string NetstatRegex = @"\s*TCP\s*127.0.0.1:{0}\s*0.0.0.0:0\s*LISTENING\s*(\d+)";
        /// <summary>
        /// This and the following names are configuration keys, not values; the matching settings
        /// supply the actual paths, port and commands.
        /// </summary>
        public const string FlaskAppPath = "FlaskAppPath";
        public const string VirtualEnvPath = "VirtualEnvPath";
        public const string FlaskPort = "FlaskPort";
        public const string WorkingDirectory = "WorkingDirectory";
        
        public const string ActivateVirtualEnvCommandWindows = "ActivateVirtualEnvCommandWindows";
        public const string ActivateVirtualEnvCommandUnix = "ActivateVirtualEnvCommandUnix";
        public const string InstallDependenciesCommand = "InstallDependenciesCommand";
        public const string CreateVirtualEnvCommand = "CreateVirtualEnvCommand";
        public const string UpgradePipAndSetuptoolsCommand = "UpgradePipAndSetuptoolsCommand";
        public const string RunPostInstallationScript = "RunPostInstallationScript";
    }
}
