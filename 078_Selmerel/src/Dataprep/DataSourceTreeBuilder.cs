/*
 * Fills a source-browser tree with the project's shared items, grouped under Documents, Files and
 * Database Tables category nodes. PopulateTree takes the items marked for the source browser whose
 * names start with the keyword. AddSharedSourceNode keeps those whose action template fits the
 * tree's current view. AttachToTree then adds each new node under the category for its template,
 * creating any missing category first. Lookups search only the top-level categories and their
 * direct children by text, so removing or renaming a node finds it by item name in the order
 * database tables, documents, files. Tree changes made from another thread are re-run on the
 * tree's dispatcher.
 */
using System.Collections.Generic;
using Selmerel.Core;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.Transfer;

namespace Selmerel.Dataprep
{
    public sealed class DataSourceTreeBuilder
    {
        /// <summary>
        /// Target tree: its top-level items hold the category nodes, and its Dispatcher decides
        /// which thread may change it.
        /// </summary>
        public readonly DataSourceTreeBaseWPF DataSourceTree;

        public DataSourceTreeBuilder(DataSourceTreeBaseWPF datasetTree)
        {
            DataSourceTree = datasetTree;
        }
        
        /// <summary>
        /// Read afresh on each use. It is null when there is no project controller or the archive
        /// it returns is not an IProjectContext, and then PopulateTree does nothing.
        /// </summary>
        private IProjectContext ProjectContext => JaldaLinContext.ProjectController?.GetArchive() as IProjectContext;

        /// <summary>
        /// Only shared action nodes get a context menu, built new on each call; category nodes and
        /// any other node get null.
        /// </summary>
        public static PopupMenuBase GetPopupMenu(TreeViewNodeViewModel node)
        {
            if (node is not SharedActionNode)
            {
                return null;
            }
            var toolbarBuilder = new StandardToolbarBuilder();

            return toolbarBuilder.BuildProjectTreePopupMenu();
        }

        /// <summary>
        /// Nothing here clears the tree first; an empty keyword keeps every item shown in the
        /// source browser.
        /// </summary>
        public void PopulateTree(string keyword = "")
        {
            if (ProjectContext == null)
            {
                return;
            }

            var sharedSources = ProjectContext.SharedItemsProvider.AtlItems.Where(item => item.ShowInSourceBrowser)
                .Where(item => Verify(item.ItemName, keyword));

            foreach (var sharedSource in sharedSources)
            {                  
                AddSharedSourceNode(sharedSource);
            }
            
            // Runs after all nodes are added, so the category nodes created by AttachToTree exist;
            // a missing category is skipped.
            ExpandParentNodes();
        }

        [System.STAThread]
        private void ExpandParentNodes()
        {
            Find(DataSourceTree.TreeItems, Localizable.DbBrowser.Files, false).FirstOrDefault()?.Expand();
            Find(DataSourceTree.TreeItems, Localizable.DbBrowser.Documents, false).FirstOrDefault()?.Expand();
            Find(DataSourceTree.TreeItems, Localizable.DbBrowser.DatabaseTables, false).FirstOrDefault()?.Expand();
        }

        /// <summary>
        /// Matches only nodes directly in the given list, by exact, case-sensitive Text, and
        /// returns every match. A null or empty list yields an empty list, so callers can pass the
        /// children of a missing parent.
        /// </summary>
        private List<TreeViewNodeViewModel> Find(IReadOnlyList<TreeViewNodeViewModel> nodes, string value, bool recursive)
        {
            var result = new List<TreeViewNodeViewModel>();

            if (nodes == null || !nodes.Any())
            {
                return result;
            }

            foreach (var node in nodes)
            {
                if (node.Text == value)
                {
                    result.Add(node);
                }
            }

            return result;
        }

        public void AddSharedSourceNode(ISharedItemInfo info)
        {
            // Items with no action template never get a node.
            if (string.IsNullOrEmpty(info.ActionTemplateName))
            {
                return;
            }
            // Each view accepts one template; for example, the Excel view adds only ExcelSource
            // items. The All view adds every item, and a template that matches no case adds
            // nothing.
            switch (DataSourceTree.CurrentView)
            {
                case SourceView.ReportModel when info.ActionTemplateName == "ReportMining":
                    AddActionNode(info);
                    break;
                case SourceView.Dataprep when info.ActionTemplateName == "Dataprep":
                    AddActionNode(info);
                    break;
                case SourceView.Excel when info.ActionTemplateName == "ExcelSource":
                    AddActionNode(info);
                    break;
                case SourceView.Delimited when info.ActionTemplateName == "DelimitedSource":
                    AddActionNode(info);
                    break;
                case SourceView.Database when info.ActionTemplateName == "DatabaseSource":
                    AddActionNode(info);
                    break;
                case SourceView.All:
                    AddActionNode(info);
                    break;
            }
        }

        /// <summary>
        /// True when the keyword is empty or the name starts with it, ignoring case: keyword "rep"
        /// passes "Report A" but not "My report".
        /// </summary>
        private static bool Verify(string name, string keyword)
        {
            if (!string.IsNullOrEmpty(keyword) && !name.ToLower().StartsWith(keyword.ToLower()))
            {
                return false;
            }

            return true;
        }

        private void AddActionNode(ISharedItemInfo info)
        {
            // The node and its DummyNode child are built on the calling thread; only attaching
            // moves to the UI thread.
            var sourceNode = new SharedActionNode(info, DataSourceTree);
            
            sourceNode.Add(new DummyNode(DataSourceTree));
            
            AttachToTree(sourceNode, info.ActionTemplateName);
        }

        /// <summary>
        /// Tree changes must run on the UI thread, so a call from another thread re-runs itself
        /// there synchronously. The node is removed from whichever parent node holds it.
        /// </summary>
        public void RemoveSharedSourceNode(SharedItemInfo info)
        {
            if (!DataSourceTree.Dispatcher.CheckAccess())
            {
                DataSourceTree.Dispatcher.Invoke(new System.Action<SharedItemInfo>(RemoveSharedSourceNode), [info]);
                return;
            }
            // Found by item name under the category nodes; if nothing matches, nothing is removed.
            var node = FindNode(info);

            if (node != null)
            {
                node.Remove();
            }
        }
        
        /// <summary>
        /// Looks the node up by its old name, because the item already carries the new one, then
        /// sets both Key and HeaderText to the new name; a missing node is ignored.
        /// </summary>
        public void RenameNode(SharedItemInfo info, string oldName)
        {
            var node = FindNodeByName(oldName);

            if (node == null)
            {
                return;
            }
            node.Key = node.HeaderText = info.ItemName;            
        }

        /// <summary>
        /// Searches database tables, then documents, then files, and returns the first match or
        /// null. An item name present in two categories resolves to the earlier one.
        /// </summary>
        public TreeViewNodeViewModel FindNode(SharedItemInfo info)
        {
             var itemNode = FindUnderDatabaseTableNode(info.ItemName);
             if (itemNode != null)
             {
                 return itemNode;
             }

             if (FindUnderDocumentNode(info.ItemName) != null)
             {
                 return FindUnderDocumentNode(info.ItemName);
             }
                    
             return FindUnderFileNode(info.ItemName);
        }
        
        public TreeViewNodeViewModel FindNodeByName(string name)
        {
            var itemNode = FindUnderDatabaseTableNode(name);
            if (itemNode != null)
            {
                return itemNode;
            }

            if (FindUnderDocumentNode(name) != null)
            {
                return FindUnderDocumentNode(name);
            }

            return FindUnderFileNode(name);
        }
        

        public TreeViewNodeViewModel FindUnderDocumentNode(string name)
        {
            // Null when the Documents category does not exist yet or has no child with that exact
            // text.
            var nodes = Find(DataSourceTree.TreeItems, Localizable.DbBrowser.Documents, false).FirstOrDefault();
            if (nodes == null)
            {
                return null;
            }
            return Find(nodes.TreeItems, name, false).FirstOrDefault();
        }
        
        public TreeViewNodeViewModel FindUnderFileNode(string name)
        {
            var fileNode = Find(DataSourceTree.TreeItems, Localizable.DbBrowser.Files, false).FirstOrDefault();
            
            // A missing Files category passes null to Find, which returns an empty list, so the
            // result is null.
            return Find(fileNode?.TreeItems, name, false).FirstOrDefault();
        }
        
        public TreeViewNodeViewModel FindUnderDatabaseTableNode(string name)
        {
            var dbTableNode = Find(DataSourceTree.TreeItems, Localizable.DbBrowser.DatabaseTables, false).FirstOrDefault();
            
            return Find(dbTableNode?.TreeItems, name, false).FirstOrDefault();
        }

        private void AttachToTree(SharedActionNode node, string actionTemplateName)
        {
           if (!DataSourceTree.Dispatcher.CheckAccess())
           {
               // Invoke blocks the calling thread until the UI thread has attached the node.
               DataSourceTree.Dispatcher.Invoke(new System.Action<SharedActionNode, string>(AttachToTree), [node, actionTemplateName]);
               return;
           }
           
           // Each absent category is appended to the top level in the order Documents, Files,
           // Database Tables before the lookups below run.
           AddDocumentsNodeIfDoesNotExist();
           AddFilesNodeIfDoesNotExist();
           AddDatabaseTablesNodeIfDoesNotExist();

            var documentNode = Find(DataSourceTree.TreeItems, Localizable.DbBrowser.Documents, false).FirstOrDefault();
            var fileNode = Find(DataSourceTree.TreeItems, Localizable.DbBrowser.Files, false).FirstOrDefault();
            var dbTableNode = Find(DataSourceTree.TreeItems, Localizable.DbBrowser.DatabaseTables, false).FirstOrDefault();

            // ReportMining and Dataprep go under Documents, ExcelSource and DelimitedSource under
            // Files, and DatabaseSource under Database Tables; any other template leaves the node
            // unattached.
            if (actionTemplateName == "ReportMining" || actionTemplateName == "Dataprep")
            {
                if (documentNode != null)
                {
                    documentNode.Add(node);
                    return;
                }
            }
            else if (actionTemplateName == "ExcelSource" || actionTemplateName == "DelimitedSource")
            {
                if (fileNode != null)
                {
                    fileNode.Add(node);
                    return;
                }

            }
            else if (actionTemplateName == "DatabaseSource")
            {
                dbTableNode?.Add(node);
            }
        }
        
        private void AddDocumentsNodeIfDoesNotExist()
        {
            if (Find(DataSourceTree.TreeItems, Localizable.DbBrowser.Documents, false).FirstOrDefault() == null)
            {
                DataSourceTree.TreeItems.Add(new SharedActionTypeNode(Localizable.DbBrowser.Documents, Localizable.Strings.DocumentNode, DataSourceTree));
            }
        }
        
        private void AddFilesNodeIfDoesNotExist()
        {
            if (Find(DataSourceTree.TreeItems, Localizable.DbBrowser.Files, false).FirstOrDefault() == null)
            {
                DataSourceTree.TreeItems.Add(new SharedActionTypeNode(Localizable.DbBrowser.Files, Localizable.Strings.FileNode, DataSourceTree));
            }
        }

        private void AddDatabaseTablesNodeIfDoesNotExist()
        {
            if (Find(DataSourceTree.TreeItems, Localizable.DbBrowser.DatabaseTables, false).FirstOrDefault() == null)
            {
                // This category's second argument is the literal DatabaseSource, where the other
                // two categories pass localized strings.
                DataSourceTree.TreeItems.Add(new SharedActionTypeNode(Localizable.DbBrowser.DatabaseTables, "DatabaseSource", DataSourceTree));
            }
        }
    }
}
