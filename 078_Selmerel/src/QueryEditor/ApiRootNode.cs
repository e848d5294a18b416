/*
 * Builds a WinForms tree for one RestApiSet, filtered by a search keyword. Path segments become
 * RestPathNode folders and matching operations become RestOperationNode leaves. The constructor
 * hands the set and its normalized path names to an ApiBrowserTreeHelper. Fill then walks the
 * levels breadth-first: each dequeued pattern and parent node drive one pass over all paths, and
 * that pass queues new child patterns with their parents. Paths whose first segment no other path
 * shares are added afterwards, directly under this node.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public class ApiRootNode : TreeNode
    {
        public readonly string BaseUrl;
        public readonly bool IsCustom;
        public string KeywordForSearch { get; set; }

        public string CurrentNodeName { get; set; }
        public string RootNodePattern { get; set; } = Localizable.Strings.RootPatternForApiBrowser;
        public TreeNode RootNode;
        public RestApiSet apiSet { get; set; }

        private ApiBrowserTreeHelper Helper = new ApiBrowserTreeHelper();

        /// <summary>
        /// Patterns already queued, so a segment found in several paths yields one entry per level.
        /// </summary>
        public List<string> TemporaryList = new List<string>();
        public List<string> ListofName = new List<string>();
        /// <summary>
        /// Kept in step with ParentPathNodes: every enqueued pattern is paired with exactly one
        /// enqueued parent node, so each pair of Dequeue calls belongs together.
        /// </summary>
        public Queue<string> RestPathsPattern = new Queue<string>();
        public Queue<TreeNode> ParentPathNodes = new Queue<TreeNode>();
        public List<string> AlreadyAdded = new List<string>();
        public ApiRootNode(RestApiSet RestapiSet, string keywordForSearch) : base(RestapiSet.Title)
        {
            BaseUrl = RestapiSet?.BaseUrl;
            IsCustom = RestapiSet.IsCustomApiSet;

            KeywordForSearch = keywordForSearch;
            apiSet = RestapiSet;

            Helper.apiSet = apiSet;
            // Must reach the helper before Fill, since every helper check reads this list.
            ListofName = Helper.GetNodeNamesList();
            Helper.ListOfNodeNames = ListofName;
            Fill();
        }

        private void Fill()
        {
            RestPathsPattern.Enqueue(RootNodePattern);
            ParentPathNodes.Enqueue(this);

            while (RestPathsPattern.Count() != 0)
            {
                RootNodePattern = RestPathsPattern.Dequeue();
                Helper.RootNodePattern = RootNodePattern;
                RootNode = ParentPathNodes.Dequeue();
                PopulateBrowserTree();
                // With a single path, one pass is enough, and the loop stops even if patterns
                // remain queued.
                if (apiSet.Paths.Count == 1)
                {
                    break;
                }
            }
            // A lone path with one slash, such as "/users", skips the unique-node pass.
            if (apiSet.Paths.Count == 1 && Helper.SlashCount(ListofName[0]) == 1) { }
            else { PopulateTreeOnUniqueNode(); }
        }

        private void PopulateBrowserTree()
        {
            // i indexes ListofName in step with apiSet.Paths, because GetNodeNamesList builds the
            // names in the same order.
            var i = 0;
            foreach (var item in apiSet.Paths.ToList())
            {
                CurrentNodeName = ListofName[i];
                Helper.CurrentNodeName = CurrentNodeName;
                if (Helper.IsTreeNode(i, KeywordForSearch, item))
                {
                    AddToTree(item);
                }
                i++;
            }
        }

        private void AddToTree(RestPath item)
        {
            if (Helper.CanApplyBfs())
            {
                if (Helper.IsValidNode(TemporaryList))
                {
                    // Each branch below enqueues exactly one parent for the pattern just queued.
                    // That parent is a new RestPathNode, or the current parent when no folder is
                    // made, so the segment's children attach there.
                    PopulateTempListAndQueue();

                    if (Helper.IsRestPathNode(item.Operations.Count))
                    {
                        AddRestPathNode();
                    }
                    else
                    {
                        ParentPathNodes.Enqueue(RootNode);
                    }
                }

                // Runs whether or not a folder was created. NotAlreadyAdded stops the same
                // operation from appearing twice under one pattern.
                if (Helper.IsOperationNode() && Helper.NotAlreadyAdded(item))
                {
                    AddOperationNode(item, RootNode);
                }
            }
        }

        private void PopulateTempListAndQueue()
        {
            TemporaryList.Add(RootNodePattern + Helper.GetCurrentNodeName());
            RestPathsPattern.Enqueue(RootNodePattern + Helper.GetCurrentNodeName() + "/");
        }

        private void AddRestPathNode()
        {
            var rootPathNode = new RestPathNode(Helper.GetCurrentNodeName().PascalCaseWithSpace());

            // When a search keyword is given, new path nodes are expanded.
            if (KeywordForSearch != null)
                rootPathNode.Expand();

            RootNode.Nodes.Add(rootPathNode);
            ParentPathNodes.Enqueue(rootPathNode);
        }

        private void AddOperationNode(RestPath item, TreeNode rootNode)
        {
            foreach (var op in item.Operations.ToList())
            {
                if (ApiBrowserSearch.IsSearchInOperation(KeywordForSearch, op))
                {
                    var text = DecorateOperationNode.GetDescription(op);

                    var opNode = new RestOperationNode(text, op);
                    opNode = DecorateOperationNode.AddBackColor(opNode, text, KeywordForSearch);
                    opNode.ToolTipText = DecorateOperationNode.GetCompleteUrl(BaseUrl, op.ResourcePath);
                    rootNode.Nodes.Add(opNode);

                    // Uses the same key format that NotAlreadyAdded tests. Passing the list
                    // reference keeps the helper's view current.
                    if (AlreadyAdded != null)
                    {
                        AlreadyAdded.Add(RootNodePattern + "," + op.Method + "," + text);
                        Helper.AlreadyAdded = AlreadyAdded;
                    }
                }
            }
        }

        private void PopulateTreeOnUniqueNode()
        {
            var i = 0;
            foreach (var item in apiSet.Paths.ToList())
            {
                if (Helper.IsUniqueTree(i, KeywordForSearch, item))
                {
                    RestPathNode parent = null;
                    if (Helper.SlashCount(ListofName[i]) == 2)
                    {
                        // For two-slash names such as "/users/{id}", the node takes only the first
                        // segment; other names use the whole path.
                        parent = new RestPathNode(ListofName[i].Split('/')[1].PascalCaseWithSpace());
                    }
                    else
                        parent = new RestPathNode(ListofName[i].PascalCaseWithSpace());

                    Nodes.Add(parent);
                    AddOperationNode(item, parent);
                }
                i++;
            }
        }
    }
}
