using System;
using Selmerel.Core;
using System.Threading.Tasks;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Models;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using System.Linq;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.TransferFlowUI.AI.MCP
{
    /// <summary>
    /// Provides operations for managing Dataflow document layouts with AI integration.
    /// </summary>
    public class DataflowLayoutOperations : FlowDocumentOperationsBase, IDataflowLayoutOperations
    {
        /// <summary>
        /// Gets the service name.
        /// </summary>
        public override string ServiceName => "DataflowLayoutOperations";

        /// <summary>
        /// Gets the service category.
        /// </summary>
        public override string Category => "Dataflow";

        /// <summary>
        /// Copies a layout from one object path and pastes it to another object path within the same document.
        /// </summary>
        /// <param name="sourcePath">The source object path to copy the layout from.</param>
        /// <param name="targetPath">The target object path to paste the layout to.</param>
        /// <returns>A response containing the result of the copy and paste operation.</returns>
        [McpTool(permittedInAskMode: true, requiresOpenDocument: false)]
        public Task<McpToolResponse> CopyLayoutAndPaste(string sourcePath, string targetPath)
        {
            try
            {
                // Get the currently active Dataflow document
                var document = GetDocument();

                // Parse the object paths
                var sourceObjectPath = new ObjectPath(sourcePath);
                var targetObjectPath = new ObjectPath(targetPath);

                // Get the source action from the document
                var sourceAction = document.Actions[sourceObjectPath.TopMetaName];
                // Only the leading action segment of each path selects the action; the rest of the
                // path is used later to find the layout inside it.
                var targetAction = document.Actions[targetObjectPath.TopMetaName];

                // A missing action is reported as a failed response rather than an exception, so
                // the tool caller gets a readable message.
                if (sourceAction == null || targetAction == null)
                {
                    return Task.FromResult(new McpToolResponse
                    {
                        Success = false,
                        Result = null,
                        ErrorMessage = "Source or target action not found"
                    });
                }

                // Find the layout by the source path
                var sourceLayout = ((DataflowItemDataWithLayout)sourceAction.ItemData).GetLayout(sourcePath);

                // The layout lookup uses the full source path, so a valid action with no layout at
                // that sub-path ends here.
                if (sourceLayout == null)
                {
                    return Task.FromResult(new McpToolResponse
                    {
                        Success = false,
                        Result = null,
                        ErrorMessage = $"No layout found at source path: {sourcePath}"
                    });
                }

                // As in the designer's paste, a layout is not pasted into one of its own descendants.
                if (ObjectPath.IsAncestorOf(sourceObjectPath, targetObjectPath))
                    throw new TransferException(Selmerel.Localization.Localizable.Messages.CannotPasteAnAncestorToItsDescendent.Text);

                // Replace the layout at the target path with the source layout: the action's own
                // layout when the path names the action, else that layout's slot in its container.
                var targetItemData = (DataflowItemDataWithLayout)targetAction.ItemData;
                var targetLayout = targetItemData.GetLayout(targetPath);
                if (targetLayout == targetItemData.Layout)
                    targetItemData.Layout = sourceLayout;
                else
                {
                    var targetContainer = (BaseLayout)targetLayout.Parent;
                    var targetList = targetContainer.Children.IndexOf(targetLayout) >= 0 ? targetContainer.Children : targetContainer.Referenced;
                    targetList[targetList.IndexOf(targetLayout)] = sourceLayout;
                }
                // The target now holds the same object the source returned, not a copy made
                // here. Update pushes the change to the document so the designer reflects it.
                document.Update(targetAction);

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = $"Successfully copied layout from {sourcePath} to {targetPath}",
                    ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                // Any failure, including a cast error when an action's item data is not a
                // layout-bearing type, is folded into a failed response instead of escaping to the
                // tool host.
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = null,
                    ErrorMessage = $"Failed to copy and paste layout: {ex.Message}"
                });
            }
        }
    }
}
