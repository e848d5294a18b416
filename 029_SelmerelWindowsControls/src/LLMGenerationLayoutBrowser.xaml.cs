/*
 * Hosts a tree of the LLM template structure and turns tree actions into events for an outer
 * editor. Selecting a node classifies it as hidden, prompt or layout, and raises
 * SelectedTreeNodeControlChanged with a DTO naming the editor to show. The LLM template commands
 * call back into the add, delete, rename and permission methods here, and all of them read the
 * tree's current selection path. Tree and timer handlers are attached on Loaded and detached on
 * Unloaded. RefreshTree rebuilds the tree from the interpreter's context entry named
 * "LLMTemplate".
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.RulesEngine;
using Selmerel.Localization;
using Selmerel.UserInterface.Factory;

namespace Selmerel.WindowsControls
{
    public partial class LLMGenerationLayoutBrowser
    {
        /// <summary>
        /// Text form of the last selected node path, written through SetCurrentPath by the
        /// selection handler.
        /// </summary>
        private string _CurrentPath;

        #region Properties

        public MetaObject LLMTemplateMeta { get; set; }

        /// <summary>
        /// Must be set before RefreshTree, because the template context entry is looked up by
        /// enumerating its Context.
        /// </summary>
        public NetInterpreter NetInterpreter { get; set; }

        /// <summary>
        /// Raised for every non-null selection; the DTO either hides all editors or names the
        /// editor and the path it should show.
        /// </summary>
        public event EventHandler<LLMTreeNodeSelectionDTO> SelectedTreeNodeControlChanged;

        /// <summary>
        /// Raised by AddPrompt through direct invocation without a null check, so a handler must be
        /// attached before the add-prompt command runs; PromptRemoved and TreeLayoutUpdated are
        /// raised the same way.
        /// </summary>
        public event EventHandler PromptAdded;

        /// <summary>
        /// Carries the prompt index that GetSelectedPromptIndex resolved; it is raised only when
        /// that index is not -1.
        /// </summary>
        public event EventHandler<int> PromptRemoved;

        /// <summary>
        /// Carries the selected node's position among its siblings and the label that was typed in
        /// the tree's inline editor.
        /// </summary>
        public event EventHandler<LLMTreePromptRenameDTO> PromptRename;

        public event EventHandler<LLMTreeLayoutModifyDTO> TreeLayoutUpdated;

        #endregion
        
        #region Events

        /// <summary>
        /// Handlers are attached here and detached in OnUnloaded, so a control that is loaded again
        /// does not stack duplicate subscriptions. Starting the timer keeps the toolbar's enabled
        /// state in step with the selection.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            LLMGenerationTree.AfterRename += LLMGenerationTree_AfterRename;
            LLMGenerationTree.SelectedNodeChanged += LLMGenerationTree_SelectedNodeChanged;
            LLMGenerationTree.ShowPopUpMenuHandler += LLMGenerationTree_ShowPopUpMenuHandler;
            Unloaded += OnUnloaded;

            Timer.Tick += Timer_Tick;
            Timer.Start();
        }
        /// <summary>
        /// Reverses every subscription made in OnLoaded, including this handler itself, because
        /// OnLoaded adds it again on each load.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            LLMGenerationTree.AfterRename -= LLMGenerationTree_AfterRename;
            LLMGenerationTree.SelectedNodeChanged -= LLMGenerationTree_SelectedNodeChanged;
            LLMGenerationTree.ShowPopUpMenuHandler -= LLMGenerationTree_ShowPopUpMenuHandler;
            Unloaded -= OnUnloaded;
            Timer.Tick -= Timer_Tick;
        }

        /// <summary>
        /// The path is recorded before the hide check, so the top node and LLM nodes also update
        /// the current path. Example: a shown node whose meta is named "Prompts" raises an
        /// InterpolatedPrompt DTO, and any other shown node raises a LayoutEditorControl DTO.
        /// </summary>
        protected virtual void LLMGenerationTree_SelectedNodeChanged(object sender, ObjectPath nodePath)
        {
            if (nodePath is null)
            {
                return;
            }

            SetCurrentPath(nodePath.ToString());

            if (!ShouldShowTemplateControls(nodePath))
            {
                HideTemplateControls();

                return;
            }

            if (nodePath.Meta?.Name == "Prompts")
            {
                HandlePromptChanged(nodePath);
            }
            else
            {
                HandleLayoutChanged(nodePath);
            }
        }

        #endregion

        #region Constructor

        public LLMGenerationLayoutBrowser()
        {
            // InitializeComponent runs first because SetupToolbar uses the toolbar element created
            // from XAML.
            InitializeComponent();
            SetupToolbar();
            Loaded += OnLoaded;
        }

        #endregion
        
        #region Methods

        private void Timer_Tick(object sender, EventArgs e)
        {
            // On each tick the IDE re-evaluates which toolbar command links are enabled, since the
            // commands' Enabled checks depend on the current tree selection.
            IdeManager.Instance.RefreshEnabledDisabled(LLMTemplateLayoutToolbar.CommandLinks);
        }

        private void SetupToolbar()
        {
            // The toolbar is attached to the IDE's bar manager before the menu builder fills it,
            // and is then registered in the IDE's toolbar list.
            LLMTemplateLayoutToolbar.BarManager = IdeManager.Instance.BarManager;
            new LLM.LLMTemplateMenuBuilder { LLMTemplateBrowser = this }.BuildLLMTemplateLayoutTreeToolbar(LLMTemplateLayoutToolbar);
            IdeManager.Instance.ToolBars.Add(LLMTemplateLayoutToolbar);
        }

        private void LLMGenerationTree_AfterRename(object sender, RenameNodeEventArgs e)
        {
            RenamePrompt(e);
        }

        /// <summary>
        /// The popup rules depend on the item's data context: object nodes and element nodes each
        /// have their own rules, and any other item gets no menu. Each request binds a fresh
        /// builder to this browser.
        /// </summary>
        private void LLMGenerationTree_ShowPopUpMenuHandler(object sender, TreeViewItem item)
        {
            var builder = new LLM.LLMTemplateMenuBuilder { LLMTemplateBrowser = this };
            if (item.DataContext is ObjectNode objectNode)
            {
                ShowPopUpMenuOnObjectNode(objectNode, builder);
            }
            else if (item.DataContext is ElementNode elementNode)
            {
                ShowPopUpMenuOnElementNode(elementNode, builder);
            }
        }

        private void ShowPopUpMenuOnElementNode(ElementNode node, LLM.LLMTemplateMenuBuilder builder)
        {
            // No menu is shown when nothing is selected or when the selection path has more than
            // three nodes. Element nodes can only ever get the prompt menu.
            var selectedPath = LLMGenerationTree.GetSelectedNodeObjectPath();
            if (selectedPath is null || selectedPath.Nodes.Count > 3)
            {
                return;
            }
            var parentMetaName = GetParentMetaName(node);
            var currentNodeName = node.Meta?.Name;
            if (parentMetaName == "Prompts" || currentNodeName == "Prompts")
            {
                builder?.BuildPromptNodePopUpMenu()
                       ?.Show(this);
            }
        }

        private void ShowPopUpMenuOnObjectNode(ObjectNode node, LLM.LLMTemplateMenuBuilder builder)
        {
            // The top node gets no menu. Prompt-related nodes get the prompt menu, and every other
            // object node gets the layout menu.
            if (IsSelectedNodeTopNode(node))
            {
                return;
            }

            var parentMetaName = GetParentMetaName(node);
            var currentNodeName = node.Meta?.Name;

            if (parentMetaName == "Prompts" || currentNodeName == "Prompts")
            {
                builder?.BuildPromptNodePopUpMenu()
                       ?.Show(this);
            }
            else
            {
                builder?.BuildLayoutNodePopUpMenu()
                       ?.Show(this);
            }
        }

        private bool IsSelectedNodeTopNode(ObjectNode node)
        {
            // With no meta there is nothing to compare, so the node is not treated as the top
            // node.
            if (node.Meta is null)
            {
                return false;
            }

            // Names are compared, not instances: a node counts as the top node when its meta's
            // name equals the name of the meta that GetTop returns.
            var topMetaName = node.Meta.GetTop().Name;
            var nodeName = node.Meta?.Name;

            return topMetaName == nodeName;
        }

        private string GetParentMetaName(BaseNode node)
        {
            // The result comes from the tree's current selection, not from the node argument. It
            // is the second path node's name, an empty string when the path has one node or none,
            // and null when nothing is selected.
            var selectedPath = LLMGenerationTree.GetSelectedNodeObjectPath();
            if (selectedPath is not null && selectedPath.Nodes.Count <= 1)
            {
                return String.Empty;
            }

            var parentMetaName = selectedPath?.Nodes[1]?.Name;

            return parentMetaName;
        }

        public void SetCurrentPath(string path)
        {
            _CurrentPath = path;
        }

        protected bool IsTopNodeLLM(ObjectPath objectPath)
        {
            // Returns true only when the top meta's name is exactly "LLM"; a missing or empty name
            // gives false.
            var topLevelNodeName = objectPath.TopMeta?.Name;
            if (string.IsNullOrEmpty(topLevelNodeName))
            {
                return false;
            }

            if (topLevelNodeName == "LLM")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Editors hide when the top meta is "LLM" or when the selected node is the top node
        /// itself. They also hide when the path has no Meta.
        /// </summary>
        protected bool ShouldShowTemplateControls(ObjectPath objectPath)
        {
            var isTopNodeLLM = IsTopNodeLLM(objectPath);
            var metaObject = objectPath.Meta;
            // When the selected meta is the top meta, or shares its name, the selection is the
            // template root, which has no editor.
            var isNameOfTopMetaAndSelectedNodeMetaSame = metaObject?.GetTop().Name == metaObject?.Name;

            if (isTopNodeLLM || isNameOfTopMetaAndSelectedNodeMetaSame)
            {
                return false;
            }

            return true;
        }

        protected void HideTemplateControls()
        {
            // HideAll tells the subscriber to hide every editor, so no path is sent.
            var dto = new LLMTreeNodeSelectionDTO { HideAll = true };

            InvokeTreeSelectionChanged(dto);
        }

        protected void HandleLayoutChanged(ObjectPath nodePath)
        {
            var dto = new LLMTreeNodeSelectionDTO
            {
                SelectedNodeControl = SelectedNodeControl.LayoutEditorControl,
                SelectedNodePath = nodePath
            };

            InvokeTreeSelectionChanged(dto);
        }

        protected virtual void HandlePromptChanged(ObjectPath nodePath)
        {
            // PromptIndex is taken from the path's ElementIndex. PromptFieldName is the last path
            // node's name, or null when the path has no nodes.
            var dto = new LLMTreeNodeSelectionDTO
            {
                SelectedNodeControl = SelectedNodeControl.InterpolatedPrompt,
                SelectedNodePath = nodePath,
                PromptIndex = nodePath.ElementIndex,
                PromptFieldName = nodePath.Nodes.Count > 0 ? nodePath.Nodes[^1].Name : null
            };

            InvokeTreeSelectionChanged(dto);
        }

        protected void InvokeTreeSelectionChanged(LLMTreeNodeSelectionDTO dto)
        {
            SelectedTreeNodeControlChanged(this, dto);
        }

        public void RefreshTree()
        {
            // After the tree is rebuilt and expanded, every node from the top down is made
            // non-editable. That step is skipped when the build left no top node.
            BuildTree();
            LLMGenerationTree.ExpandAll();
            if (LLMGenerationTree.TopNode is null) return;
            LLMGenerationTree.PreventEditAllNodes(LLMGenerationTree.TopNode);
        }

        private void BuildTree()
        {
            try
            {
                // When no "LLMTemplate" entry exists, the tree keeps whatever context it already
                // had.
                var netContextEntry = GetLlmTemplateNetContextEntry();
                if (netContextEntry is null)
                {
                    return;
                }

                // The tree gets a new context that holds only the template entry.
                var netContext = new NetContext { netContextEntry, };
                LLMGenerationTree.NetContext = netContext;
            }
            catch (Exception ex)
            {
                // Any failure while building is shown in an error box and is not passed on to the
                // caller.
                InfoBoxWPF.ShowError(ex.Message);
            }
        }

        private NetContextEntry GetLlmTemplateNetContextEntry()
        {
            // This is a linear scan that returns the first entry whose ObjectName is
            // "LLMTemplate", or null.
            foreach (NetContextEntry contextEntry in NetInterpreter.Context)
            {
                if (contextEntry.ObjectName == "LLMTemplate")
                {
                    return contextEntry;
                }
            }

            return null;
        }

        public void AddPrompt()
        {
            PromptAdded(this, EventArgs.Empty);
        }

        public void AddOrDeleteLayoutNode(LLMTreeLayoutModifyDTO layoutModifyDTO)
        {
            TreeLayoutUpdated(this, layoutModifyDTO);
        }

        /// <summary>
        /// Returns the meta name of the second path node, which is the branch directly under the
        /// top. Example: the path Top &gt; Input &gt; Field gives "Input", and a selection of only
        /// the top node gives an empty string.
        /// </summary>
        private string CanAddNode()
        {
            var selectedPath = LLMGenerationTree.GetSelectedNodeObjectPath();
            if (selectedPath is null || selectedPath.Nodes.Count <= 1)
            {
                return string.Empty;
            }

            var parentMetaName = selectedPath.Nodes[1]?.Meta?.Name ?? string.Empty;
            return parentMetaName;
        }

        public bool CanAddLayoutNode()
        {
            // Example: a selection under Input or Output gives true; a selection under Prompts, or
            // no selection, gives false.
            var parentMetaName = CanAddNode();

            if (string.IsNullOrEmpty(parentMetaName) || (parentMetaName != "Input" && parentMetaName != "Output"))
            {
                return false;
            }

            return true;
        }

        public bool CanAddPromptNode()
        {
            var parentMetaName = CanAddNode();

            if (string.IsNullOrEmpty(parentMetaName) || parentMetaName != "Prompts")
            {
                return false;
            }

            return true;
        }

        public bool CanDeleteSelectedLayoutNode()
        {
            // Deletion needs a meta parent, a second node under Input or Output, and a non-null
            // third path node. Because of this, the Input and Output branch nodes themselves
            // cannot be deleted.
            var selectedPath = LLMGenerationTree.GetSelectedNodeObjectPath();
            if (selectedPath?.MetaParent is null)
            {
                return false;
            }

            var grandParentMetaName = selectedPath.Nodes[1]?.Meta?.Name;
            if (grandParentMetaName is null)
            {
                return false;
            }

            if (grandParentMetaName != "Input" && grandParentMetaName != "Output")
            {
                return false;
            }

            return selectedPath.Nodes.Count > 2 && selectedPath.Nodes[2] is not null;
        }

        private int GetSelectedPromptIndex()
        {
            // -1 is returned whenever no prompt can be resolved from the selection.
            var index = -1;

            var path = LLMGenerationTree.GetSelectedNodeObjectPath();
            if (path == null || path.Nodes.Count <= 1)
            {
                return index;
            }

            var metaChild = path.Nodes[1].Meta;
            if (metaChild == null)
            {
                return index;
            }

            // When the branch meta lists referenced prompts, the index is the position of the
            // third path node's name in that list. Otherwise it is the position of the selected
            // element meta's name in Elements. Example: Referenced ["A","B"] with "B" as the third
            // node gives 1.
            if (metaChild.Referenced.Count > 0)
            {
                index = metaChild.Referenced.IndexOf(path.Nodes[2].Name);
            }
            else if (path.MetaElement == null)
            {
                return index;
            }
            else
            {
                index = metaChild.Elements.IndexOf(path.MetaElement.Name);
            }
          
            return index;
        }

        public void EditPromptName()
        {
            // This only puts the selected node into edit mode. The new name arrives later through
            // AfterRename and RenamePrompt.
            LLMGenerationTree.EditNode();
        }

        internal void RenamePrompt(RenameNodeEventArgs e)
        {
            var currentNode = LLMGenerationTree?.SelectedNode;
            // The index is the selected node's position among its parent's tree items, matched by
            // FullPath. It is -1 when the selection, the parent or the item list is missing, and
            // then no event is raised.
            var index = currentNode?.ParentNode?.TreeItems?.IndexOf(item => item.FullPath == currentNode?.FullPath) ?? -1;

            if (index == -1)
            {
                return;
            }

            var dto = new LLMTreePromptRenameDTO { Index = index, Name = e.Label };
            PromptRename?.Invoke(this, dto);
        }

        internal void DeletePrompt()
        {
           var index = GetSelectedPromptIndex();

            if (index == -1)
            {
                return;
            }

            PromptRemoved(this, index);
        }

        internal bool CanRemoveOrRenameSelectedPrompt()
        {
            // This check is shared by the delete-prompt and rename-prompt commands. It requires a
            // second node named by the Prompts meta and a non-null third node, so the Prompts
            // branch node itself is excluded.
            var selectedPath = LLMGenerationTree.GetSelectedNodeObjectPath();
            if (selectedPath is null || selectedPath.Nodes.Count <= 1)
            {
                return false;
            }

            var parentMetaName = selectedPath.Nodes[1]?.Meta?.Name;
            if (parentMetaName is null)
            {
                return false;
            }

            if (parentMetaName != "Prompts")
            {
                return false;
            }

            return selectedPath.Nodes.Count > 2 && selectedPath.Nodes[2] is not null;
        }
        #endregion
    }
}
