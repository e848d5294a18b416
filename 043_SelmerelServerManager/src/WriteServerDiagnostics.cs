using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Asks for a file and has the current server write its diagnostics (server information as
    /// XML) to it.
    /// </summary>
    public class WriteServerDiagnostics : ServerExplorerCommandBase
    {
        public WriteServerDiagnostics()
        {
            Name = "Write Server Diagnostics";
            Descriptor = new LocalizableCommand
            {
                MenuItemText = "Write Server Diagnostics...",
                TooltipText = "Write the server's diagnostics information to a file"
            };
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Info16);
            IsAsync = true;
        }

        public override bool Enabled => !IsServerDown();

        public override bool PopupEnabled => Enabled;

        protected override async Task PerformAsync()
        {
            var filePath = GetFileToWrite("Write Server Diagnostics", FileType.Xml, "ServerDiagnostics");

            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            try
            {
                await ServerAsync.StartServerDiagnosticsGenerationAsync(filePath);
            }
            catch (ServerException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
