/*
 * Launches the worker server executable through the shell, from a debug build output path.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandStartWorkerServers : ServerExplorerCommandTestBase
    {
        public ServerExplorerCommandStartWorkerServers()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandStartWorkerServers;
            ToolbarImage = IconManager.GetImage(Localizable.Images.ServerGroup16, ImageMode.WithPlay);
        }

        protected override void Perform()
        {
            // The path is relative and climbs four directories from the current working directory,
            // so where it lands depends on the directory the application was started from.
            var startInfo = new ProcessStartInfo()
            {
                FileName = @"..\..\..\..\Selmerel.WorkerServer\bin\Debug\net6.0-windows\Selmerel.WorkerServer.exe",
                UseShellExecute = true,
            };

            Process.Start(startInfo);
        }
    }
}
