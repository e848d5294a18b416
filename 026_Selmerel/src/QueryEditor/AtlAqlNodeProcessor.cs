/*
 * Base class for drop processors that turn a tree node into a read-from-source command carrying an
 * AQL select. Subclasses build the select items and a source identifier. They get the identifier
 * from GetSourceFormattedRelativePath, which finds the nearest enclosing SharedActionNode and
 * formats its file path relative to the current project path. GenerateCommand then wraps the items
 * in a query and a command.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Dataprep;
using Selmerel.Parsers.Atl;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.QueryEditor
{
    public abstract class AtlAqlNodeProcessor : IDragDropProcessor
    {
        public abstract AtlCommand Process();

        protected AtlCommand GenerateCommand(AeIdentifier sharedAction, AqlItemList<AqlSelectItemBase> items)
        {
            var atlAqlQuery = new AtlAqlQuery
            {
                Query = new AqlQuery
                {
                    Select = new AqlSelect
                    {
                        Items = items
                    }
                }
            };
            return new AtlReadFromSource(sharedAction, atlAqlQuery);
        }

        private static SharedActionNode? GetRootNode(TreeViewNodeViewModel node)
        {
            var rootNode = node.ParentNode;
            // The walk starts at the parent, so the node itself is never returned even when it is
            // a SharedActionNode. Running out of parents yields null.
            while (rootNode != null && rootNode is not SharedActionNode)
            {
                rootNode = rootNode.ParentNode;
            }
            return rootNode as SharedActionNode;
        }

        protected static string? GetSourceFormattedRelativePath(TreeViewNodeViewModel node)
        {
            var rootNode = GetRootNode(node);
            // Null is returned when no SharedActionNode ancestor exists.
            return rootNode?.FilePath.GetFormattedRelativePath(JaldaLinContext.ProjectController.CurrentProjectPath);
        }
    }
}
