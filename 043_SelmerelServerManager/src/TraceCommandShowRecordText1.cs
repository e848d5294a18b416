/*
 * A trace command that shows record text from the log control. It is enabled only when a log
 * control exists and reports that it can show it.
 */
using Selmerel.Localization;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager;
internal class TraceCommandShowRecordText1 : TraceCommandBase
{
    public TraceCommandShowRecordText1()
    {
        Name = "TraceCommandShowRecordText";

        Descriptor = Localizable.Commands.TraceCommandShowRecordText;
    }

    public override bool Enabled => LogControl?.CanShowRecordText() ?? false;

    protected override void Perform()
    {
        LogControl?.ShowRecordText();
    }
}
