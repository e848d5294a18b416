/*
 * A trace command that shows error info from the log control. It is enabled only when a log
 * control exists and reports that it can show it.
 */
using Selmerel.Localization;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager;
internal class TraceCommandShowErrorInfo1 : TraceCommandBase
{
    public TraceCommandShowErrorInfo1()
    {
        Name       = "TraceCommandShowErrorInfo";
        Descriptor = Localizable.Commands.TraceCommandShowErrorInfo;
    }

    public override bool Enabled => LogControl?.CanShowErrorInfo() ?? false;

    protected override void Perform()
    {
        LogControl?.ShowErrorInfo();
    }
}
