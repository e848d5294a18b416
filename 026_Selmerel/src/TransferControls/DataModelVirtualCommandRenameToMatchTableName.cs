/*
 * Renames the single selected node so that it matches the table behind it. The table name is
 * turned into a valid name and compared with the node's current name. If they differ, it is made
 * unique among the document's actions, passed to the document's rename handling and followed by a
 * diagram redraw.
 */
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Linq;


namespace Selmerel.TransferControls;

public class DataModelVirtualCommandRenameToMatchTableName : DataModelVirtualCommandCacheBase

{
    public DataModelVirtualCommandRenameToMatchTableName ()
        : base ()
    {
        Name = GetType().Name;
        Descriptor = Localization.Localizable.Commands.FlowCommandRenameToMatchTableName;
    }

    protected override void Perform ()
    {
        try
        {
            // A multiple selection does nothing.
            if (SelectedItems.Count > 1)
            {
                return;
            }

            var item = SelectedItems.First();
            var itemdata = item.ItemData as ISupportsViewTableDataAndSchema;
            var tableInfo = itemdata?.DbInfo?.TableInfo;
            // Items without table data, or with a blank table name, are left alone.
            if (string.IsNullOrWhiteSpace(tableInfo?.Name))
            {
                return;
            }

            var newNodeName = Common.MakeValidName(tableInfo.Name);
            var currentNodeName = item.Name;
            if (currentNodeName == newNodeName)
            {
                return;
            }

            newNodeName = Document.Actions.GetUniqueName(newNodeName);
            Document.ObjectRenamed(newNodeName, currentNodeName, DiagramView.Name);
            ((DiagramViewDataModelVirtualWpf?)DiagramView)?.RefreshDiagram(false);
        }
        catch (Exception ex)
        {
            // Any exception is reported to the user through the command's form instead of
            // propagating.
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
