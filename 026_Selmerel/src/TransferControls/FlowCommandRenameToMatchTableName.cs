/*
 * Renames the selected action after its database table, passing the table name through
 * Common.MakeValidName and making it unique. It then stores the node's header control in the node
 * data dictionary under the new name. The command does nothing when the table name is null or
 * blank, or when the action already has that name; exceptions show in an error box.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FlowCommandRenameToMatchTableName : FlowCommandBase
    {
        public FlowCommandRenameToMatchTableName()
        {
            Name = GetType().Name;
            Descriptor = Localizable.Commands.FlowCommandRenameToMatchTableName;
        }

        protected override void Perform()
        {
            try
            {
                var table = (SelectedAction?.ItemData as ISupportsViewTableDataAndSchema)?.DbInfo?.TableInfo;

                if (string.IsNullOrWhiteSpace(table?.Name))
                    return;

                var newName = Common.MakeValidName(table.Name);

                var oldName = SelectedAction.Name;
                // The comparison uses the name after MakeValidName and before GetUniqueName, so an
                // exact match is not renamed with a suffix.
                if (oldName == newName)
                    return;
                
                newName = Document.Actions.GetUniqueName(newName);
                Document.ObjectRenamed(newName, oldName);

                // Must follow ObjectRenamed because the node is looked up by the new name.
                UpdatePortCache(newName);
            }
            catch (Exception x)
            {
                InfoBoxInvoker.ShowError(Form, x);
            }
        }

        private void UpdatePortCache(string newName)
        {
            // The cast throws if DiagramView is of another type; the null-conditional only guards
            // a null view.
            var dgmDoc = ((DiagramViewFlowBaseWpf)DiagramView)?.DiagramDocument;

            if (!(dgmDoc is DiagramDocumentModelBase dgmModel) || !(dgmModel.FindNode(newName) is BaseNodeControl node))
                return;

            if (!(node.Node?.Data is BaseNodeData nodeData))
                return;

            // Example: for node key Orders the entry key is OrdersHeader, or overviewOrdersHeader
            // when the diagram document is a GoXam Overview.
            var prefix = dgmDoc is Northwoods.GoXam.Overview ? "overview" : string.Empty;
            nodeData.AddToDictionary(prefix + nodeData.Key + "Header", node?.nodeHeader);
        }
    }
}
