/*
 * Opens the client's data viewer on the table behind the current action's entity table item,
 * passing its database info and table info.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    class DwCommandShowTableData : DataModel2CommandBase
    {
        public DwCommandShowTableData()
        {
            Descriptor = Localizable.Commands.FlowCommandViewTable;
        }

        protected override void Perform()
        {
            // The action's item must be an entity table item; any other type makes this cast
            // throw.
            var dataModelItem = (DataModelItemDataEntityTable)Action.ItemData;

            JaldaLinContext.Client.DataViewer.ShowTableData(dataModelItem.DbInfo, dataModelItem.TableInfo);
        }
    }
}
