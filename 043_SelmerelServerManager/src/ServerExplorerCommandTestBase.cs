/*
 * Shared base for commands that manage local test servers. ServerDirectory finds the server
 * executable's folder by walking up from the working directory through GetDirectoryUp. The host
 * and port getters read the selected test server's display text. GetServiceProcesses queries WMI
 * for running processes of the service executable, and each one's port is parsed from its command
 * line.
 */
using System;
using System.Management;
using System.Windows.Forms;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataTransfer.IDE;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public abstract class ServerExplorerCommandTestBase : ServerExplorerCommandBase
    {
        /// <summary>
        /// Walks up from the current directory: to "Transfer" in debug builds, to "Selmerel
        /// Software" in release. If no ancestor matches, the walk yields an empty base.
        /// </summary>
        protected string ServerDirectory
        {
            get
            {
                string currentDirectory = Environment.CurrentDirectory;

                //Debug  server path
                if (JaldaLinContext.IsDebug)
                {
                    return FilePath.Combine(GetDirectoryUp(currentDirectory, "Transfer"), @"Selmerel.TransferService\bin\Debug\");
                }

                //Release server path
                return FilePath.Combine(GetDirectoryUp(currentDirectory, "Selmerel Software"), JaldaLinContext.ApplicationName);
            }
        }        

        /// <summary>
        /// A test server is one whose connection is flagged IsTest. For any other selection, the
        /// host name and port getters return their defaults.
        /// </summary>
        protected bool IsTestServerSelected => SelectedServer != null && SelectedServer.Connection.IsTest;

        /// <summary>
        /// Gets the PortNumber from selected Server
        /// </summary>
        protected int SelectedServerPortNumber
        {                       
            get {            
                // -1 survives only when no test server is selected, because a failed TryParse sets
                // portNumber to 0.
                int portNumber = -1;                
                if(IsTestServerSelected)
                {
                    // The port is the first whitespace-separated token of what GetRightOf(':')
                    // returns.
                    int.TryParse(SelectedServer.Text.GetRightOf(':').Split()[0], out portNumber);                    
                }                              

                return portNumber;
            }
        }

        /// <summary>
        /// Gets the HostName from selected Server
        /// </summary>
        protected string SelectedServerHostName
        {
            get {
                string hostName = string.Empty;
                if (IsTestServerSelected)
                {                    
                    // The host name comes from the same display text that supplies the port, using
                    // the part from GetLeftOf(':').
                    hostName = SelectedServer.Text.GetLeftOf(':');
                }                

                return hostName;
            }
        }

        protected readonly string Extension = ".exe";
        /// <summary>
        /// ServieName and Extension together form the process name that the WMI query matches:
        /// 'Selmerel.TransferService.exe'.
        /// </summary>
        protected readonly string ServieName = "Selmerel.TransferService";

        protected ServerExplorerCommandTestBase()
            
        {
        }

        protected class TestProcessInfo
        {
            public TestProcessInfo(string name, string commandLine, uint pid)                                        
            {
                ProcessName = name;
                CommandLine = commandLine;

                if (!string.IsNullOrEmpty(commandLine))
                {                    
                    // The +6 skips the four characters of '.exe' plus two more, such as the
                    // closing quote and space after a quoted executable path. That leaves only the
                    // argument text for ProgramArguments.
                    ProgramArguments args = new ProgramArguments(commandLine.Substring(commandLine.LastIndexOf(".exe", StringComparison.Ordinal) + 6));
                    // int.Parse throws if the PORT value is not a number. With a null or empty
                    // command line, parsing is skipped and Port stays 0.
                    Port = int.Parse(args["PORT"].Value);
                }
                PID = pid;
            }

            public string CommandLine
            {
                get;
            }
            public string ProcessName
            {
                get;
            }

            public int Port { get; }

            public uint PID
            {
                get;
            }
        }

        /// <summary>
        /// The running test server processes, found by the service executable's name.
        /// </summary>
        protected List<TestProcessInfo> GetServiceProcesses()
        {
            var processes = new List<TestProcessInfo>();
            // WMI returns one Win32_Process row per running instance of the executable; no match
            // gives an empty list.
            using var searcher = new ManagementObjectSearcher($"SELECT Name, CommandLine, ProcessId FROM Win32_Process WHERE Name = '{ServieName}{Extension}'");
            foreach (ManagementObject process in searcher.Get())
            {
                // CommandLine can come back null from WMI; TestProcessInfo then skips port
                // parsing.
                processes.Add(new TestProcessInfo((string)process["Name"], (string)process["CommandLine"], (uint)process["ProcessId"]));
            }

            return processes;
        }

        private string GetDirectoryUp(string currentDirectory, string directoryName)
        {
            // An empty path ends the recursion once the walk has run out of parents.
            if (string.IsNullOrEmpty(currentDirectory))
            {
                return string.Empty;
            }

            // Only the last path segment is compared, case-insensitively, so '...\transfer'
            // matches 'Transfer'.
            if (string.Equals(FilePath.GetFileName(currentDirectory), directoryName, JaldaLinContext.Comparers.CaseInsensitiveStringComparison))
            {
                return currentDirectory;
            }

            return GetDirectoryUp(FilePath.GetParent(currentDirectory), directoryName);
        }
    }
}
