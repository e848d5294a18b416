/*
 * A trace command that exports the log control's contents to a text file. It is always enabled and
 * does nothing without a log control.
 */
using Selmerel.Localization;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager;
internal class TraceCommandExportToTextFile : TraceCommandBase
{
    public TraceCommandExportToTextFile()
    {
        Name         = "TraceCommandExportToTextFile";
        Descriptor   = Localizable.Commands.TraceCommandExportToTextFile;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        LogControl?.ExportToTextFile();
    }
}
