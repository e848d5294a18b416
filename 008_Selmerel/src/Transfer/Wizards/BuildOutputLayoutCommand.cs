/*
 * Toolbar command that rebuilds the output layout of a SQL statement map from its parameters
 * control and reports the outcome in a message box. Both public properties must be set before the
 * command runs, and the parameters wizard page does this when it builds its page commands.
 */
using System;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.DataTransfer;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    internal class BuildOutputLayoutCommand : CommandBase
    {
        public BuildOutputLayoutCommand()
        {
            this.Name = "BuildOutputLayoutCommand";
            this.Descriptor = Localizable.Commands.BuildOutputLayoutCommand;
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Localizable.Images.SQL16);
            this.Category = "Build Layout";
        }

        public SqlMapParametersControl SqlMapParametersControl {get; set;}

        public DataflowItemDataSqlStatementMap2 DataflowItemDataSqlStatementMap {get; set;}

        protected override void Perform()
        {
            try
            {
                DataflowItemDataSqlStatementMap.Layout = this.SqlMapParametersControl.GetOutputLayout();
                this.DataflowItemDataSqlStatementMap.NeedsRebuildingLayout = false;
                InfoBox.ShowMessage(Localizable.Messages.SuccessfullyBuiltTheOutputLayoutForTheSqlStatement.Text);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(base.Form, Localizable.Messages.ErrorBuildingOutputLayoutForSQLStatementMap.Text + ex.Message);
                // A failed build clears Layout but leaves NeedsRebuildingLayout as it was, so a
                // page that checks the flag will still try to rebuild.
                DataflowItemDataSqlStatementMap.Layout = null;
            }
        }
    }
}
