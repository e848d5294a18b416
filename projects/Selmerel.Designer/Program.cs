// The designer IDE start: the shortest WPF application, of the same shape as the ReportMiner clients' App. Its Startup
// sets the product type (the client that logs on to an integration server and takes its licence from it: the full
// client's in-process server is there only where the licence allows an embedded server), the icon and resource managers
// (error boxes read them), the licence file paths and the settings, and awaits 082's TransferProgram, which checks the
// licence, initializes the client and shows the IDE window over the designer's shell form (StudioFormBase); the
// application shuts down when that window has closed.
using System;
using System.IO;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Lorlavia.WPF;
using Selmerel.Resources;
using Application = System.Windows.Application;

class App : Application
{
    private static string LicenseFileDirectory => Selmerel.Core.Common.GetCommonInitDirectory();

    private static string LicenseFilePath => Path.Combine(LicenseFileDirectory, "Lorlavia.lic");

    private static string LicenseActivationTrackerClientPath => Path.Combine(LicenseFileDirectory, "5d8b8d84-e59c-41fc-bea4-c3e2fc86a2d5");

    private async void AppStartup(object sender, StartupEventArgs e)
    {
        try
        {
            // Windows open and close before the IDE window (splash, licence screens): only Shutdown ends the process.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            JaldaLinContext.ProductType = ProductType.ClientLite;
            TransferProgram.LicenseFilePath = LicenseFilePath;
            TransferProgram.LicenseActivationTrackerClientPath = LicenseActivationTrackerClientPath;
            JaldaLinContext.Client.IconManager = new IconManagerImp();
            Selmerel.Resources.Common.ResMgr = new MultiResourceManager();
            await TransferProgram.RunApplication(e.Args, new ApplicationDifferentiatorSettings { FormType = typeof(StudioFormBase) });
        }
        finally
        {
            Shutdown();
        }
    }

    [STAThread]
    static void Main()
    {
        var app = new App();
        app.Startup += app.AppStartup;
        app.Run();
    }
}
