/*
 * A panel that shows a document's parameters as a tree of meta objects and edits the selected
 * node's parameters in a property grid. Assigning DocumentParameterInfo builds a MetaObject from
 * the document, grouped by category or by action name, and hands it to the tree through a
 * NetInterpreter context. It then builds the toolbar and starts a timer that keeps command states
 * current. Selecting a tree node loads that node's authorised parameters into the grid and records
 * its path, which the PathInfoReplacementCommands classes check for enabling. Those commands call
 * back into the apply, clear, apply-to-all and mode-switch methods.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Grids;
using QuaneniaSoftware.Windows.Controls.Grids.PropertyData;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.SchedulerUI;

/// <summary>
/// Interaction logic for ParameterInfoReplacementControl.xaml
/// </summary>
public partial class ParameterInfoReplacementControlWPF : BaseDataFlowItemEditorControlWPF
{

    #region Private Members

    protected FlowDocumentParameterInfo _DocumentParameterInfo;

    #endregion

    #region Public Properties

    /// <summary>
    /// Only BuildListMeta or BuildActionBasedMeta sets this. RefreshTreeView reads its Name, so one
    /// of them must run first.
    /// </summary>
    protected MetaObject _Meta;

    /// <summary>
    /// The DocumentParameterInfo setter reads this to pick a meta: true builds the category-grouped
    /// meta and false builds the per-action-name meta. Changing it later has no effect until a
    /// document is assigned again.
    /// </summary>
    public bool ShouldBuildActionBasedMeta { get; set; } = true;

    #endregion Public Properties

    #region Private Implementation

    /// <summary>
    /// Holds the parameters of the selected node, or null when that node carries none.
    /// ShowCurrentInfo wraps whatever this field holds for the grid.
    /// </summary>
    private ParameterInfoList CurrentInfos;
    /// <summary>
    /// Holds the full path of the last node passed to ShowInfo. It stays empty until a node is
    /// shown, and the base replacement command is disabled while it is empty.
    /// </summary>
    public string CurrentPath = string.Empty;

    #endregion Private Implementation

    #region Constructors, Destructors

    public ParameterInfoReplacementControlWPF() : base()
    {
        InitializeComponent();
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;

    }

    /// <summary>
    /// Undoes the handlers attached by AddDelegates and stops the timer, so a later Loaded can
    /// attach them again without doubling them.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        metaObjectTree.PreviewMouseLeftButtonDown -= MetaObjectTreeWPF_PreviewMouseLeftButtonDown;
        metaObjectTree.SelectedItemChanged -= metaObjectTree_AfterSelect;
        metaObjectTree.BeforeRenameEdit -= (MetaObjectTree_BeforeRenameEdit);
        
        propertyGridParameters.Loaded -= OnPropertyGridParametersLoaded;
        propertyGridParameters.MouseUp -= propertyGridParameters_MouseClick;
        propertyGridParameters.PropertyGrid.PropertyValueChanged -= propertyGridParameters_PropertyValueChanged;
        
        Timer.Tick -= timer1_Tick;
        Timer.Stop();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        AddDelegates();
        // Starts the timer here only when a document was assigned before the control loaded;
        // otherwise the setter starts it.
        if (_DocumentParameterInfo != null)
            Timer.Start();
    }

    public FlowDocumentParameterInfo DocumentParameterInfo
    {
        get => _DocumentParameterInfo;

        set { 
            _DocumentParameterInfo = value;

            // A null assignment stores null and returns before any rebuild, so the tree and
            // toolbar keep what they showed before.
            if(value is null)
            {
                return;
            }

            if (ShouldBuildActionBasedMeta)
            {
                BuildActionBasedMeta();
            }
            else
            {
                BuildListMeta();
            }
                
            // The meta must exist before RefreshTreeView declares it. The toolbar is built before
            // the timer starts, because each tick reads the toolbar's command links.
            RefreshTreeView();
            BuildToolbars();

            Timer.Start();
        }
    }

    public string HeaderText
    {
        get
        {
            // LocalizeStrings also writes this text block, so whichever of the two runs last
            // decides what is shown.
            return ParameterInfoText.Text;
        }
        set
        {
            ParameterInfoText.Text = value;
        }
    }

    protected MetaObject MetaObject
    {
        get { return _Meta; }
    }
    #endregion Constructors, Destructors

    #region Methods

    internal enum ParameterTreeViewMode
    {
        GroupedByCategory,
        ListView
    }

    /// <summary>
    /// Starts at the enum default, GroupedByCategory, and only the two SwitchMode methods change
    /// it. The mode commands read it for their checked state.
    /// </summary>
    internal ParameterTreeViewMode ViewMode { get; private set; }

    public event EventHandler ParametersChanged;

    private void RaiseParametersChanged()
    {
        // The sender is this control and the event args are null. It is raised on every property
        // value change in the grid.
        ParametersChanged?.Invoke(this, null);
    }



    protected virtual void BuildToolbars()
    {
        // Builds the top toolbar afresh on each call. The builder receives this control so that
        // its commands can call back into it.
        var replaceInfoToolbarBuilder = new ReplaceInfoToolbarBuilder();
        replaceInfoToolbarBuilder.ReplacementControlWpf = this;

        replaceInfoToolbarBuilder.BuildTopToolbar(selmerelToolbar);
        selmerelToolbar.Refresh();
    }

    #region Event Handler and Related

    /// <summary>
    /// Functions that set up all of the event delegates
    /// for this element.
    /// </summary>
    private void AddDelegates()
    {
        metaObjectTree.PreviewMouseLeftButtonDown += (MetaObjectTreeWPF_PreviewMouseLeftButtonDown);
        metaObjectTree.SelectedItemChanged += (metaObjectTree_AfterSelect);
        metaObjectTree.BeforeRenameEdit += (MetaObjectTree_BeforeRenameEdit);
        
        propertyGridParameters.Loaded += OnPropertyGridParametersLoaded;
        propertyGridParameters.MouseUp += propertyGridParameters_MouseClick;
        propertyGridParameters.PropertyGrid.PropertyValueChanged += propertyGridParameters_PropertyValueChanged;
        
        Timer.Tick += timer1_Tick;
    }

    private void MetaObjectTree_BeforeRenameEdit(object sender, RenameNodeEventArgs e)
    {
        // Renaming tree nodes is always cancelled, so the tree only supports selection.
        e.CancelEdit = true;
    }

    private void OnPropertyGridParametersLoaded(object sender, RoutedEventArgs e)
    {
        var children = FindVisualChildren<UIElement>(propertyGridParameters);

        foreach (var child in children)
        {
            child.MouseDown += propertyGridParameters_MouseClick;
        }
    }

    /// <summary>
    /// Walks the visual tree depth-first, yielding each parent before its children and producing
    /// results lazily; the root itself is not yielded. For example, a Border holding a Grid holding
    /// a TextBlock yields Border, then Grid, then TextBlock for UIElement. A null root yields
    /// nothing.
    /// </summary>
    private IEnumerable<T> FindVisualChildren<T>(DependencyObject obj) where T : DependencyObject
    {
        if (obj != null)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child is T variable)
                    yield return variable;

                foreach (var childOfChild in FindVisualChildren<T>(child))
                    yield return childOfChild;
            }
        }
    }

    /// <summary>
    /// Takes care of displaying the info selected in the 
    /// treeview above. 
    /// </summary>
    private void metaObjectTree_AfterSelect(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        ShowInfo(metaObjectTree.SelectedNode);
    }

    private void propertyGridParameters_PropertyValueChanged(object sender, PropertyModelValueChangeEventArgs e)
    {
        RaiseParametersChanged();
    }

    #region MouseClicks

    /// <summary>
    /// Event handler for a mouseclick on the property grid.
    /// </summary>
    private void propertyGridParameters_MouseClick(object sender, MouseButtonEventArgs e)
    {
    }

    /// <summary>
    /// Function that takes care of showing the selected treenode on clicking.
    /// </summary>
    private void MetaObjectTreeWPF_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Shows whichever node is selected at the moment of the press. The selection-changed
        // handler also calls ShowInfo.
        ShowInfo(metaObjectTree.SelectedNode);
    }

    #endregion delegates

    #endregion Event Handler and Related

    /// <summary>
    /// Displays the popup menu for this control.
    /// </summary>
    protected virtual void ShowPopupMenu()
    {
        var replaceInfoToolbarBuilder = new ReplaceInfoToolbarBuilder();
        replaceInfoToolbarBuilder.ReplacementControlWpf = this;
        var contextMenu = replaceInfoToolbarBuilder.BuildPopupMenuWPF();
        contextMenu.Show(this);
    }

    /// <summary>
    /// Called as a result of any action to update status of various commands.
    /// </summary>
    private void timer1_Tick(object sender, EventArgs e)
    {
        // Hands the toolbar's command links to the IDE manager on every tick. This is how command
        // states follow changes in CurrentPath, the grid selection and ViewMode.
        IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
    }

    /// <summary>
    /// Takes care of clearing the property grid and displaying the
    /// parameter information in the property grid, for the selected
    /// item
    /// 
    /// </summary>
    private void ShowInfo(TreeViewNodeViewModel node)
    {
        if (node == null) return;
        // The path is recorded before any other check, so even a node without parameter info
        // enables the replacement commands.
        CurrentPath = node.FullPath;

        // Clearing the grid selection first means the apply and clear commands find nothing
        // selected until the user picks a row again.
        propertyGridParameters.PropertyGrid.SelectedItem = null;

        if (node is ReferencedObjectNode)
        {
            var node2 = node as ReferencedObjectNode;

            // A referenced node's Meta is cast to MetaObject and its Tag to ActionParameterInfo.
            // If that Tag is null, the method returns with the grid selection cleared, but the
            // previous CurrentInfos and text are left in place.
            var info = (ActionParameterInfo)(node2.Meta as MetaObject).Tag;

            if (info == null)
                return;

            // Only the parameters the document authorises from this action's list reach the grid.
            CurrentInfos = DocumentParameterInfo.GetAuthorizedParameters(info.Parameters);

            ParameterListViewInfoText.Text = string.Format(Localizable.Messages.EditingParametersForP0.Text, node.FullPath);
        }
        else
        {
            ParameterListViewInfoText.Text = Localizable.Messages.EditorForTheSelectedItemPleaseSelectAnItemInTheTreeToEdit.Text;
            CurrentInfos = null;
        }

        ShowCurrentInfo();
    }

    private void ShowCurrentInfo()
    {
        // CurrentInfos may be null here, after a non-reference node or a mode switch.
        var data = new ParameterCollectionObject(CurrentInfos);

        propertyGridParameters.PropertyGrid.DataObject = data;
        propertyGridParameters.Refresh();
    }

    public void RefreshTreeView()
    {
        // Declares the meta under its own name in a fresh interpreter and gives the tree that
        // context to render. MetaObject must not be null.
        var interpreter = new NetInterpreter(false);
        interpreter.Declare(MetaObject.Name, MetaObject, true);
        metaObjectTree.NetContext = interpreter.Context;
        metaObjectTree.ShowElementNode = false;
        metaObjectTree.ExpandAll();
    }

    public void ApplyParameterChange()
    {
        // The hard cast throws if the grid's selected item is not a ParameterPropertyDescriptor.
        // When nothing is selected, info is null and is passed on as is.
        var info = ((ParameterPropertyDescriptor)propertyGridParameters.PropertyGrid.SelectedItem)?.ParameterInfo;
        DocumentParameterInfo.UpdateParameter(info);
    }

    internal void ClearChanges()
    {
        var info = ((ParameterPropertyDescriptor)propertyGridParameters.PropertyGrid.SelectedItem)?.ParameterInfo;
        // Discards the pending new value of the selected parameter only. Without a selection,
        // nothing happens.
        if (info != null)
            info.NewValue = null;
    }

    internal void ApplyChangeToAll()
    {
        var info = ((ParameterPropertyDescriptor)propertyGridParameters.PropertyGrid.SelectedItem)?.ParameterInfo;
        // Hands the selected parameter to the document's UpdateDistinct, using the same
        // null-when-unselected lookup as ApplyParameterChange.
        DocumentParameterInfo.UpdateDistinct(info);
    }

    internal Boolean ParameterInfoSelected()
    {
        // Drives PopupEnabled on the replacement commands.
        return (propertyGridParameters.PropertyGrid.SelectedItem != null);
    }

    public void BuildListMeta()
    {
        _Meta = DocumentParameterInfo.GetParameterMetaByActionName();
    }

    private void BuildActionBasedMeta()
    {
        _Meta = DocumentParameterInfo.GetParameterMetaByCategory();
    }

    internal void SwitchModeToGroupByCategory()
    {
        // Clearing the tree context and CurrentInfos first drops the old view before the other
        // meta is built and shown.
        metaObjectTree.NetContext = null;
        CurrentInfos = null;
        ViewMode = ParameterTreeViewMode.GroupedByCategory;

        BuildActionBasedMeta();
        RefreshTreeView();
    }

    internal void SwitchModeToListView()
    {
        metaObjectTree.NetContext = null;
        CurrentInfos = null;
        ViewMode = ParameterTreeViewMode.ListView;
        BuildListMeta();
        RefreshTreeView();
    }
    #endregion

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        ParameterInfoText.Text = Localizable.Controls.ParameterInfoReplacementControl_navigationBarPanelTree_Text;
        metaObjectTree.PathSeparator = Localizable.Controls.ParameterInfoReplacementControl_metaObjectTree_PathSeparator;
        selmerelToolbar.Text = Localizable.Controls.ParameterInfoReplacementControl_selmerelToolbar1_Text;
        ParameterListViewInfoText.Text = Localizable.Controls.ParameterInfoReplacementControl_navigationBarPanelEditor_Text;
    }
}
