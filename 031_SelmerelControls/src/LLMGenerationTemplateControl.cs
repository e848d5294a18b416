/*
 * Edits an LLM generation template as a tree of meta objects, with an Input layout node and a
 * Prompts node under one root, shown in a layout browser beside editor panels that are shown or
 * hidden by the selection. On Loaded the control wires the browser and layout-editor events and
 * calls BuildMeta. BuildMeta assembles the root meta, mirrors the item data's prompt list into it,
 * builds an interpreter from it, and hands the meta, interpreter and item data to the child
 * editors. Browser selections choose the visible panel and feed it the chosen layout node or
 * prompt. Browser commands and layout edits change the meta tree, after which SaveLayout copies
 * the Input node back into the item data.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.LLM;
using ObjectPath = Selmerel.Core.ObjectPath;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for LLMGenerationTemplateControl.xaml
    /// </summary>
    public partial class LLMGenerationTemplateControl : BaseUserControlWPF
    {
        /// <summary>
        /// Replaced by BuildMeta with an interpreter built from the finished template meta, then
        /// pushed to the browser and editors by AssignNetInterpreters.
        /// </summary>
        public NetInterpreter NetInterpreter { get; set; }
        public MetaObject LlmTemplateMeta { get; set; } 
        /// <summary>
        /// The edited template; its Prompts list is the source that the Prompts meta node is
        /// rebuilt from, so list position i matches prompt node i.
        /// </summary>
        public DataflowItemDataLlmGeneration LlmGenerationTemplateItemData { get; set; } = new();
        /// <summary>
        /// Name of the meta node last opened in the layout editor; UpdateTree writes the edited
        /// fields back into the node with this name.
        /// </summary>
        private string SelectedMetaName { get; set; }


        /// <summary>
        /// Not created here; it must be assigned before Loaded fires, because the Loaded handler
        /// subscribes to its events straight away.
        /// </summary>
        public LLMGenerationLayoutBrowser LlmGenerationLayoutBrowser { get; set; } 
        public PromptOptionsControl PromptOptionsControl { get; set; } 
        /// <summary>
        /// Exposes the holder panel so a derived control can place its own options editor in it.
        /// </summary>
        public ContentControl ContentControl => PromptOptionsControlHolder;

       

        public LLMGenerationTemplateControl()
        {
            InitializeComponent();

            // LlmTemplateMeta has not been assigned yet at this point; BuildMeta later replaces
            // this interpreter with one built from the completed meta.
            NetInterpreter ??= PromptVerifier.CreateCompileInterpreter(LlmTemplateMeta);
            SetResizeBinding();
            Loaded += LLMGenerationTemplateControl_Loaded;
        }

        /// <summary>
        /// Subscriptions are made here rather than in the constructor and are removed again in
        /// OnUnloaded, so they only last while the control is in the visual tree.
        /// </summary>
        private void LLMGenerationTemplateControl_Loaded(object sender, RoutedEventArgs e)
        {
            LlmGenerationLayoutBrowser.SelectedTreeNodeControlChanged += LLMGenerationLayoutBrowser_SelectedTreeNodeControlChanged;
            LayoutEditorControl.Loaded += LayoutEditorControl_Loaded;
            LayoutEditorControl.Unloaded += LayoutEditorControl_Unloaded;
            LlmGenerationLayoutBrowser.TreeLayoutUpdated += LlmGenerationLayoutBrowser_TreeLayoutUpdated;
            LlmGenerationLayoutBrowser.PromptAdded += LlmGenerationLayoutBrowser_PromptAdded;
            LlmGenerationLayoutBrowser.PromptRemoved += LlmGenerationLayoutBrowser_PromptRemoved;
            LlmGenerationLayoutBrowser.PromptRename += LlmGenerationLayoutBrowser_PromptRename;
            Unloaded += OnUnloaded;
            
            
            // BuildMeta runs last, after every handler is attached.
            BuildMeta();
        }
        private void LayoutEditorControl_Loaded(object sender, RoutedEventArgs e)
        {
            LayoutEditorControl.MetaModified += LayoutEditorControl_MetaModified;
            LayoutEditorControl.DataGridViewCellEditEnded += LayoutEditorControl_DataGridViewCellEditEnded;
        }

        /// <summary>
        /// The layout editor changed a layout's structure: the named meta node is rewritten first,
        /// so that SaveLayout then captures the edit before the browser redraws.
        /// </summary>
        private void LayoutEditorControl_MetaModified(object sender, EventArgs e)
        {
            var selectedLayout = LayoutEditorControl.SelectedLayout;
            UpdateTree(selectedLayout);

            SaveLayout();
            RefreshTree();
        }
        private void LayoutEditorControl_DataGridViewCellEditEnded(object sender, EventArgs e)
        {
            RefreshTree();
        }

        /// <summary>
        /// Reference and Child open a naming dialog and add a node; Delete removes the chosen node.
        /// SaveLayout runs for every non-null command, so InputLayout always reflects the tree
        /// afterwards.
        /// </summary>
        private void LlmGenerationLayoutBrowser_TreeLayoutUpdated(object sender, LLMTreeLayoutModifyDTO dto)
        {
            if (dto == null)
                return;

            switch (dto.SelectedCommand)
            {
                case SelectedLayoutCommand.Reference:
                case SelectedLayoutCommand.Child:
                    AddTreeLayoutNode(dto);
                    break;

                case SelectedLayoutCommand.Delete:
                    DeleteTreeLayoutNode(dto);
                    break;
            }
            SaveLayout();
        }
        private void LlmGenerationLayoutBrowser_PromptAdded(object sender, EventArgs e)
        {
            AddNewPrompt();

            RefreshTree();
        }
        /// <summary>
        /// Removing shifts the later prompts down, so the whole Prompts node is rebuilt to keep
        /// node positions equal to list indexes. The editors are hidden because they may still show
        /// the removed prompt.
        /// </summary>
        private void LlmGenerationLayoutBrowser_PromptRemoved(object sender, int promptIndex)
        {
            LlmGenerationTemplateItemData.Prompts.RemoveAt(promptIndex);
            AddPromptsInTree(LlmGenerationTemplateItemData.Prompts);

            RefreshTree();
            HideTemplateControls();
        }
        private void LlmGenerationLayoutBrowser_PromptRename(object sender, LLMTreePromptRenameDTO renameDto)
        {
            // The new name is written into the item data first; the tree is then rebuilt from the
            // list, so the node picks up the new name.
            LlmGenerationTemplateItemData.Prompts[renameDto.Index].Name = renameDto.Name;
            AddPromptsInTree(LlmGenerationTemplateItemData.Prompts);

            RefreshTree();
            HideTemplateControls();
        }

        /// <summary>
        /// Detaches everything attached in the Loaded handler, including this handler itself.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            LlmGenerationLayoutBrowser.SelectedTreeNodeControlChanged -= LLMGenerationLayoutBrowser_SelectedTreeNodeControlChanged;
            LlmGenerationLayoutBrowser.TreeLayoutUpdated -= LlmGenerationLayoutBrowser_TreeLayoutUpdated;
            LlmGenerationLayoutBrowser.PromptAdded -= LlmGenerationLayoutBrowser_PromptAdded;
            LlmGenerationLayoutBrowser.PromptRemoved -= LlmGenerationLayoutBrowser_PromptRemoved;
            LlmGenerationLayoutBrowser.PromptRename -= LlmGenerationLayoutBrowser_PromptRename;
            LayoutEditorControl.Loaded -= LayoutEditorControl_Loaded;
            LayoutEditorControl.Unloaded -= LayoutEditorControl_Unloaded;
            Unloaded -= OnUnloaded;
        }

        private void LayoutEditorControl_Unloaded(object sender, RoutedEventArgs e)
        {
            LayoutEditorControl.MetaModified -= LayoutEditorControl_MetaModified;
            LayoutEditorControl.DataGridViewCellEditEnded -= LayoutEditorControl_DataGridViewCellEditEnded;
        }

        /// <summary>
        /// Routes a browser selection: HideAll hides every panel, a layout node loads the layout
        /// editor, and a prompt node loads the prompt editors. Visibility is only changed after the
        /// chosen panel has been given its data.
        /// </summary>
        private void LLMGenerationLayoutBrowser_SelectedTreeNodeControlChanged(object sender, LLMTreeNodeSelectionDTO dto)
        {
            if (dto == null)
                return;
            if (dto.HideAll)
            {
                HideTemplateControls();
                return;
            }
            switch (dto.SelectedNodeControl)
            {
                case SelectedNodeControl.LayoutEditorControl:
                    LayoutEditorControl.TreeVisible = false;
                    LayoutEditorControl.ItemData = LlmGenerationTemplateItemData;
                    SetLayoutMeta(dto);
                    break;
                case SelectedNodeControl.InterpolatedPrompt:
                case SelectedNodeControl.PromptPropertyControl:
                    // An invalid prompt selection hides all panels instead of showing an editor
                    // with stale data.
                    if (!HandlePromptSelection(dto))
                    {
                        HideTemplateControls();
                        return;
                    }
                    break;
            }
            SetDocumentWindowControlVisibility(dto.SelectedNodeControl);
        }


        private  void SetControlVisibility(Control control, Visibility visibility)
        {
            control.Visibility = visibility;
        }
        /// <summary>
        /// A layout node shows only the layout editor. An interpolated prompt shows the expression
        /// editor together with the separate PromptOptionsControl when one is set. A
        /// prompt-property node shows only the holder panel. Any other value changes nothing.
        /// </summary>
        private void SetDocumentWindowControlVisibility(SelectedNodeControl selectedNodeControl)
        {
            switch (selectedNodeControl)
            {
                case SelectedNodeControl.LayoutEditorControl:
                    SetControlVisibility(LayoutEditorControl, Visibility.Visible);
                    SetControlVisibility(InterpolatedPromptExpressionControl, Visibility.Hidden);
                    SetControlVisibility(PromptOptionsControlHolder, Visibility.Hidden);
                    if (PromptOptionsControl != null)
                    {
                        SetControlVisibility(PromptOptionsControl, Visibility.Hidden);
                    }
                    LayoutEditorControl.TreeVisible = false;
                    return;
                case SelectedNodeControl.InterpolatedPrompt:
                    SetControlVisibility(InterpolatedPromptExpressionControl, Visibility.Visible);
                    SetControlVisibility(LayoutEditorControl, Visibility.Hidden);
                    SetControlVisibility(PromptOptionsControlHolder, Visibility.Hidden);
                    if (PromptOptionsControl != null)
                    {
                        SetControlVisibility(PromptOptionsControl, Visibility.Visible);
                    }

                    break;
                case SelectedNodeControl.PromptPropertyControl:
                    SetControlVisibility(PromptOptionsControlHolder,Visibility.Visible);
                    SetControlVisibility(InterpolatedPromptExpressionControl, Visibility.Hidden);
                    SetControlVisibility(LayoutEditorControl, Visibility.Hidden);
                    if (PromptOptionsControl != null)
                    {
                        SetControlVisibility(PromptOptionsControl, Visibility.Hidden);
                    }
                    break;
            }
        }

        private void HideTemplateControls()
        {
            SetControlVisibility(LayoutEditorControl, Visibility.Hidden);
            SetControlVisibility(InterpolatedPromptExpressionControl, Visibility.Hidden);
            SetControlVisibility(PromptOptionsControlHolder, Visibility.Hidden);
            if (PromptOptionsControl != null)
            {
                SetControlVisibility(PromptOptionsControl, Visibility.Hidden);
            }
        }

        /// <summary>
        /// Returns false for a null selection or a negative index, and otherwise gives the chosen
        /// prompt to every prompt editor that exists.
        /// </summary>
        private bool HandlePromptSelection(LLMTreeNodeSelectionDTO dto)
        {
            if (dto == null || dto.PromptIndex < 0)
                return false;

            var prompt = LlmGenerationTemplateItemData.Prompts[dto.PromptIndex];

            // Update interpolated prompt editor
            InterpolatedPromptExpressionControl.PromptFieldName = dto.PromptFieldName ?? "User";
            InterpolatedPromptExpressionControl.Prompt = prompt;

            // Update prompt options control if available
            if (PromptOptionsControl != null)
            {
                PromptOptionsControl.Prompt = prompt;
            }

            // Update the wizard's prompt options content if present
            if (PromptOptionsControlHolder.Content is PromptOptionsControl wizardPromptOptions)
            {
                wizardPromptOptions.Prompt = prompt;
            }

            return true;
        }
       
        /// <summary>
        /// Does nothing when the selection carries no path or no meta. Otherwise it loads the grid
        /// from a RecordLayout wrapped around the node's meta, together with the node's path text.
        /// </summary>
        private void SetLayoutMeta(LLMTreeNodeSelectionDTO dto)
        {
            var treePath = dto?.SelectedNodePath;
            if (treePath?.Meta == null)
                return;

            var selectedMeta = treePath.Meta;
            var path = treePath.ToString();

            // Kept so that a later MetaModified event can find this node again by name in
            // UpdateTree.
            SelectedMetaName = selectedMeta.Name;
            LayoutEditorControl.UpdateGrid(new RecordLayout(selectedMeta), path);
        }

        /// <summary>
        /// One-way bindings make the layout editor's Height and Width follow the rendered size of
        /// layoutEditorControlGrid, so the editor resizes with its host grid.
        /// </summary>
        private void SetResizeBinding()
        {
           

            var binding1 = new System.Windows.Data.Binding
            {
                Source = layoutEditorControlGrid,
                Path = new PropertyPath(nameof(layoutEditorControlGrid.ActualHeight)),
                Mode = System.Windows.Data.BindingMode.OneWay
            };
            LayoutEditorControl.SetBinding(HeightProperty, binding1);

            var binding2 = new System.Windows.Data.Binding
            {
                Source = layoutEditorControlGrid,
                Path = new PropertyPath(nameof(layoutEditorControlGrid.ActualWidth)),
                Mode = System.Windows.Data.BindingMode.OneWay
            };
            LayoutEditorControl.SetBinding(WidthProperty, binding2);
        }

        /// <summary>
        /// Rebuilds the whole template meta from the item data. The order matters: Input and
        /// Prompts must exist before prompts are added to the tree, and the interpreter is built
        /// only once the meta is complete. Any exception stops the remaining steps and is shown as
        /// an error box.
        /// </summary>
        public void BuildMeta()
        {
            try
            {
                LlmTemplateMeta = BuildLLMTemplateMeta();
                // SaveLayout later finds this node by the name "Input".
                BuildLayoutMeta(LlmGenerationTemplateItemData.InputLayout, "Input");
                BuildPromptsMeta();
                // Needs the Prompts node from the previous line; without it the prompts meta is
                // null and no prompt nodes are added.
                AddPromptsInTree(LlmGenerationTemplateItemData.Prompts);
                NetInterpreter = PromptVerifier.CreateCompileInterpreter(LlmTemplateMeta);
                LlmGenerationLayoutBrowser.LLMTemplateMeta = LlmTemplateMeta;


                AssignMetaToPromptControl();
                AssignNetInterpreters();
                AssignMetaAndItemDataToEditor();

                SetCurrentPath();
                RefreshTree();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception.Message);
            }
        }

        /// <summary>
        /// Points the browser at the Prompts node, found by its path from the top of its meta tree;
        /// if that node or its top is missing, nothing is set.
        /// </summary>
        private void SetCurrentPath()
        {
            var pathForPromptsMetaObjects = GetPromptsMetaObjectPath();
            if (pathForPromptsMetaObjects == null)
                return;

            var stringPath = pathForPromptsMetaObjects.ToString();
            LlmGenerationLayoutBrowser.SetCurrentPath(stringPath);
        }

        private void AssignMetaAndItemDataToEditor()
        {
            InterpolatedPromptExpressionControl.AssignMetaToInterpolatedManager(LlmTemplateMeta);
            InterpolatedPromptExpressionControl.ItemData = LlmGenerationTemplateItemData;
        }

        protected virtual void AssignNetInterpreters()
        {
            LlmGenerationLayoutBrowser.NetInterpreter = NetInterpreter;
            InterpolatedPromptExpressionControl.Interpreter = NetInterpreter;

            if (PromptOptionsControl != null)
                PromptOptionsControl.Interpreter = NetInterpreter;
        }

        protected virtual void AssignMetaToPromptControl()
        {
            if(PromptOptionsControl!=null)
                PromptOptionsControl.LlmTemplateMeta = LlmTemplateMeta;
        }


        /// <summary>
        /// An empty Prompts node on the root's referenced list; GetPromptsMetaObject finds it again
        /// by this name.
        /// </summary>
        private void BuildPromptsMeta()
        {
            var promptsMeta = new MetaObject("Prompts");
            LlmTemplateMeta.Referenced.Add(promptsMeta);
        }
        private void BuildLayoutMeta(RecordLayout layout, string layoutName)
        {
            LlmTemplateMeta.AddMeta(layout.Meta, layoutName);
        }

        private void RefreshTree()
        {
            LlmGenerationLayoutBrowser.RefreshTree();
        }

        private void AddNewPrompt()
        {
            LlmGenerationTemplateItemData.Prompts.Add(new Prompt());
            AddPromptsInTree(LlmGenerationTemplateItemData.Prompts);

        }

        /// <summary>
        /// A full rebuild: the node's elements are cleared and one element is added per prompt in
        /// list order, so the tree never keeps nodes for removed or renamed prompts.
        /// </summary>
        protected virtual void AddPromptsInTree(PromptList prompts)
        {
            var promptsMeta = GetPromptsMetaObject();
            promptsMeta?.Elements.Clear();

            for (var i = 0; i < prompts.Count; i++)
            {
                AddPrompt(prompts[i], i, promptsMeta);
            }
        }

        /// <summary>
        /// The cast yields null when the entry named "Prompts" is not a MetaObject; callers check
        /// for null.
        /// </summary>
        protected MetaObject GetPromptsMetaObject()
        {
            var promptsMetaIndex = LlmTemplateMeta.GetReferencedIndex("Prompts");
            return LlmTemplateMeta.GetReferencedAt(promptsMetaIndex) as MetaObject;
        }
        protected ObjectPath GetPromptsMetaObjectPath()
        {
            var promptsMetaObject = GetPromptsMetaObject();
            var topMeta = promptsMetaObject?.GetTop();
            if (topMeta == null || promptsMetaObject == null)
                return null;

            return ObjectPath.GetPathForObject(topMeta, promptsMetaObject);
        }
        protected virtual void AddPrompt(Prompt prompt, int promptNum, MetaObject promptsMeta)
        {
            if (promptsMeta == null)
                return;

            // An unnamed prompt gets a name made unique within the Prompts node. The name is
            // stored on the prompt itself, so it stays in the item data.
            if (string.IsNullOrEmpty(prompt.Name))
            {
                prompt.Name = promptsMeta.GetUniqueName("Prompt");
            }

            var metaObject = new MetaElement(prompt.Name);
            promptsMeta?.AddElement(metaObject);
        }

        private MetaObject BuildLLMTemplateMeta()
        {
            var llmTemplateMeta = new MetaObject("LLMTemplate");
            return llmTemplateMeta;
        }

        /// <summary>
        /// Replaces the fields of the node named by SelectedMetaName with the fields of the edited
        /// layout, keeping each field's name and data type. If no node has that name, nothing
        /// changes.
        /// </summary>
        private void UpdateTree(BaseLayout selectedLayout)
        {
            var tree = LlmTemplateMeta.Find(SelectedMetaName);
            if (tree == null)
                return;

            tree.Elements.Clear();

            // The foreach casts every element to RecordField, so the layout's meta may only hold
            // RecordField elements; any other type throws InvalidCastException.
            foreach (RecordField block in selectedLayout.Meta.Elements)
            {
                // A field without a name is entered into the tree as "default".
                var name = block.Name ?? "default";
                tree.Elements.Add(new MetaElement(name, block.DataType));
            }
        }

        /// <summary>
        /// The node is looked up by its meta's name. A modal naming dialog follows, and cancelling
        /// it leaves the tree unchanged.
        /// </summary>
        public void AddTreeLayoutNode(LLMTreeLayoutModifyDTO dto)
        {
            var selectedMetaPath = dto.SelectedNode?.Meta?.Name;

            var selectedMeta = LlmTemplateMeta.Find(selectedMetaPath);
            if (selectedMeta == null)
                return;

            var form = new FormObjectNameWPF { WindowStartupLocation = WindowStartupLocation.CenterScreen };

            form.ShowDialog();

            if (!form.DialogResult)
                return;

            AddReferenceOrChildNode(selectedMeta, dto, form);

            RefreshTree();
        }

        private void AddReferenceOrChildNode(IMetaObject selectedMeta, LLMTreeLayoutModifyDTO dto,
            FormObjectNameWPF form)
        {
            // Reference puts the new node on the selected node's referenced list, and Child puts
            // it on its children list; any other command adds nothing.
            switch (dto.SelectedCommand)
            {
                case SelectedLayoutCommand.Reference:
                    selectedMeta.Referenced.Add(new MetaObject(form.ObjectName));
                    break;
                case SelectedLayoutCommand.Child:
                    selectedMeta.Children.Add(new MetaObject(form.ObjectName));
                    break;
            }
        }
        /// <summary>
        /// The node is removed from its parent's children if it is listed there, otherwise from the
        /// parent's referenced list. A node without a parent is left in place, but the tree is
        /// still refreshed and the layout editor hidden.
        /// </summary>
        public void DeleteTreeLayoutNode(LLMTreeLayoutModifyDTO dto)
        {
            var selectedMetaPath = dto.SelectedNode?.Meta?.Name;
            var selectedMeta = LlmTemplateMeta.Find(selectedMetaPath);
            if (selectedMeta == null || selectedMetaPath == null)
                return;

            var parentMeta = selectedMeta?.Parent;

            switch (parentMeta)
            {
                case not null when parentMeta.GetChildIndex(selectedMetaPath) >= 0:

                    parentMeta.Children?.Remove(selectedMeta);

                    break;
                case not null when parentMeta.GetReferencedIndex(selectedMetaPath) >= 0:

                    parentMeta.Referenced?.Remove(selectedMeta);

                    break;
            }


            RefreshTree();
            SetControlVisibility(LayoutEditorControl,Visibility.Hidden);
        }

        /// <summary>
        /// Rebuilds InputLayout from the current "Input" node, so layout edits in the tree reach
        /// the item data. Callers invoke it after every structural change.
        /// </summary>
        public void SaveLayout()
        {
            var inputLayoutIndex = LlmTemplateMeta.GetReferencedIndex("Input");
            LlmGenerationTemplateItemData.InputLayout = new RecordLayout(LlmTemplateMeta.GetReferencedAt(inputLayoutIndex));
        }
    }
}
