/*
 * A trace command that shows the SQL statement from the log control. It is enabled only when a log
 * control exists and reports that it can show it.
 */
using Selmerel.Localization;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager;
internal class TraceCommandShowSqlStatement1 : TraceCommandBase
{
    public TraceCommandShowSqlStatement1()
    {
        Name = "TraceCommandShowSqlStatement";

        Descriptor = Localizable.Commands.TraceCommandShowSqlStatement;
    }

    public override bool Enabled => LogControl?.CanShowSqlStatement() ?? false;

    protected override void Perform()
    {
        LogControl?.ShowSqlStatement();
    }
}
