/*
 * Context-menu command that shows the SQL statement through the grid's log control and is enabled
 * only when that control reports it can show the statement.
 */
using Selmerel.Localization;


namespace Selmerel.TransferControls
{
    internal class TraceCommandShowSqlStatement : TraceCommandBase
    {
        public TraceCommandShowSqlStatement()
        {
            Name = "TraceCommandShowSqlStatement";
            Descriptor = Localizable.Commands.TraceCommandShowSqlStatement;
        }

        public override bool PopupEnabled => LogControl.CanShowSqlStatement();

        protected override void Perform()
        {
            LogControl?.ShowSqlStatement();
        }
    }
}
