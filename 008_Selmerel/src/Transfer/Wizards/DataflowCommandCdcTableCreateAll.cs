/*
 * Creates the Cdc table and its triggers in the event's database. Perform builds the table
 * definition from the event's DbLayout and drops an existing table with that definition. It then
 * runs the create-table scripts followed by the generated trigger scripts in one ExecuteNonQuery
 * call. Any exception is shown to the user instead of being rethrown.
 */
using System;
using System.Collections.Generic;

using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
    public class DataflowCommandCdcTableCreateAll : DataflowCommandCdcTableBase
    {
        public DataflowCommandCdcTableCreateAll()
        {
            Descriptor = Localizable.Commands.DataflowCommandCdcTableCreateAll;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.CDCTable16, ImageMode.NotifyOverlayStyle);
        }

        protected override void Perform()
        {
            try
            {
                var layout = (DbLayout)Event.Layout;
                var cdcTable = layout.CreateTable(this.Event.CdcTableInfo);

                var provider = Event.DbInfo.GetProvider();
                // Dropping first lets the command be run again on a database where the table
                // already exists; the existing table and its rows are removed.
                if (provider.DoesTableExist(Event.DbInfo, cdcTable))
                {
                    provider.ExecuteNonQuery(provider.GetDropTableScript(cdcTable), Event.DbInfo);
                }

                // Table creation scripts come before the trigger scripts, so the table exists when
                // the triggers are created.
                var scripts = new List<string>();
                scripts.AddRange(provider.GetCreateTableScript(cdcTable, false));

                var generator = TriggerGeneratorFactory.Create(new CdcTriggerOptions(Event));
                scripts.AddRange(generator.Generate(true));

                Event.DbInfo.GetProvider().ExecuteNonQuery(scripts, Event.DbInfo);
            }
            catch (Exception e)
            {
                InfoBoxInvoker.ShowError(Form, e);
            }
        }
    }
}
