/*
 * Hosts the bulk-editing screen for a data model document. A checkbox tree lists entities, or
 * entity fields, depending on IsEntityTabSelected. Nodes get checked by hand, by the delayed
 * search box, or by an expression filter evaluated through DataModelBulkFilter. The toolbar
 * builder calls the public Show*, Toggle* and Delete* methods. Apply runs the bulk operation of
 * whichever editor panel is currently shown, against the full paths of the checked nodes. The
 * control registers itself as an observer of the document and refreshes the tree in
 * DocumentModified, clearing IsObserving for the duration of that refresh.
 */
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.RulesEngine;
using Selmerel.Localization;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using QuaneniaSoftware.Windows.Controls.Ribbon;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

 namespace Selmerel.TransferFlowUI;

/// <summary>
///     Interaction logic for DataModelBulkChangesControlWPF.xaml
/// </summary>
public partial class DataModelBulkChangesControlWPF : BaseUserControlWPF, IDocumentObserver
{
    private DataModelDocument _document;
    private IDataModelBulkOperationControl _currentControl;
    private bool _isEntityTabSelected;

    public DataModelDocument Document
    {
        get => _document;
        set
        {
            _document = value;
            // The throw fires when DbInfo is null or yields no provider. By then _document already
            // holds the new value, while the tree and the attribute control keep their previous
            // settings.
            ModifyEntityControlWpf.DbProvider = _document.DbInfo?.GetProvider() ?? throw new InvalidOperationException(Localizable.Messages.NoDbProviderFound.Text); 
            CheckBoxTreeView.DataModel = _document;
            CheckBoxTreeView.IsEntityTab = IsEntityTabSelected;
            // DbInfo is known to be non-null here, since the line above would otherwise have
            // thrown.
            AttributeControlWpf.DbProvider = _document.DbInfo.GetProvider();
        }
    }

    public bool IsEntityTabSelected
    {
        get => _isEntityTabSelected;
        set
        {
            // The field is stored before BuildToolBar runs because that method chooses the entity
            // or attribute toolbar from this flag.
            _isEntityTabSelected = value;
            CheckBoxTreeView.IsEntityTab = value;
            ModifyEntityControlWpf.ShowEntityModificationActions = value;
            BuildToolBar();
        }

    }

    /// <summary>
    /// False only while DocumentModified is refreshing the view.
    /// </summary>
    public bool IsObserving { get; private set; } = true;
    
    /// <summary>
    /// Without a document this constructor skips DataContext, observer registration and
    /// AddDelegates, so the search box, filter buttons and apply button stay unwired.
    /// </summary>
    public DataModelBulkChangesControlWPF()
    {
        InitializeComponent();
        InitializeInterpreter();
        BuildToolBar();
    }

    public DataModelBulkChangesControlWPF(DataModelDocument document)
    {
        InitializeComponent();
        DataContext = this;
        // If the setter throws for a missing provider, the control is never added as an observer.
        Document = document;
        document.AddObserver(this);

        CheckBoxTreeView.DataModel = document;
        InitializeInterpreter();
        AddDelegates();
        BuildToolBar();
    }

    private void AddDelegates()
    {
        SearchTextBox.DelayedTextChanged += SearchTextBox_DelayedTextChanged;

        SearchTextBox.PreviewKeyDown += SearchTextBox_PreviewKeyDown;

        AiFilterControlWpf.ApplyClicked += AiFilterControl_ApplyClicked;
        AiFilterControlWpf.RemoveClicked += AiFilterControl1OnRemoveClicked;
        ModifyEntityControlWpf.ApplyClicked += ApplyOperation;
    }

    private void SearchTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Marking Enter as handled in the preview phase keeps it from reaching later key handlers.
        // Filtering runs through DelayedTextChanged instead.
        if(e.Key == Key.Enter)
        {
            e.Handled = true;
        }
    }

    private void ApplyOperation(object sender, EventArgs e)
    {
        try
        {
            // _currentControl is the panel chosen by the last Show* call. A BulkOperationException
            // becomes an error box; any other exception propagates to the caller.
            _currentControl.GetBulkOperation().Execute(Document, GetSelectedNodes());
            MessageBox.Show("Operation completed successfully", "Success", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        catch (BulkOperationException bulkOperationException)
        {
            InfoBoxWPF.ShowError(bulkOperationException.Message);
        }
    }

    private EntityFieldMap GetSelectedNodes()
    {
        // Includes every checked node at any depth, entities and fields alike.
        var checkedNodes = CheckBoxTreeView.CheckedNodes.Select(node => node.FullPath);
        return new EntityFieldMap(checkedNodes);
    }

    private void InitializeInterpreter()
    {
        var props = FilterProperties.BuildFilterPropertiesMeta();
        // Uses the same metadata as DataModelBulkFilter.BuildExpression, so what the filter
        // control accepts matches what the filter later evaluates.
        AiFilterControlWpf.Interpreter = new NetInterpreter(props);
    }

    private void AiFilterControl_ApplyClicked(object sender, EventArgs e)
    {
        var filter = AiFilterControlWpf.GetExpressionString();

        if (string.IsNullOrEmpty(filter))
        {
            InfoBoxWPF.ShowError(Localizable.Messages.EmptyFilter.Text);
            return;
        }

        // Entity tab yields distinct entity names; attribute tab yields "Entity.Field" strings.
        // For example, Customer matching on Id and Name gives ["Customer.Id", "Customer.Name"].
        var nodes = IsEntityTabSelected ? GetFilteredEntities(filter) : GetFilteredFields(filter);

        if (nodes.Count == 0)
        {
            InfoBoxWPF.ShowError(Localizable.Messages.NoEntitiesFound.Text);
            return;
        }

        CheckNodes(nodes);
        CheckBoxTreeView.BuildTreeFromPaths(nodes);
    }

    private void AiFilterControl1OnRemoveClicked(object sender, EventArgs e)
    {
        CheckBoxTreeView.ClearCheckedNodes();
        CheckBoxTreeView.ClearFilter();
    }

    private void CheckNodes(List<string> nodesToCheck)
    {
        // Earlier checks are dropped so only filter matches stay checked. CheckNodeRecursively
        // also checks each match's ancestors.
        CheckBoxTreeView.ClearCheckedNodes();

        nodesToCheck.ForEach(name =>
        {
            CheckBoxTreeView.CheckNodeRecursively(name);
            return;
        });
    }

    private List<string> GetFilteredEntities(string expression)
    {
        var props = new DataModelBulkFilter(expression, Document);
        // Several matching fields of one entity collapse to a single name through Distinct.
        return props.ApplyFilter().Select(props => props.EntityName).Distinct().ToList();
    }

    private List<string> GetFilteredFields(string expression)
    {
        var props = new DataModelBulkFilter(expression, Document);
        return props.ApplyFilter().Select(props => $"{props.EntityName}.{props.FieldName}").Distinct().ToList();
    }

    private void SearchTextBox_DelayedTextChanged(object sender, EventArgs e)
    {
        // Fires after typing pauses, not on every keystroke.
        CheckBoxTreeView.FilterTree(SearchTextBox.Text);
    }

    public void BuildToolBar()
    {
        // Old links are cleared so the builder's links for the current tab replace them. Enabled
        // states are then refreshed by the IDE manager.
        Toolbar.CommandLinks.Clear();
        var builder = new DataModelBulkChangesControlToolbarBuilder();

        if (IsEntityTabSelected)
        {
            builder.BuildEntityChangesToolbar(Toolbar, this);
        }
        else
        {
            builder.BuildAttributeChangesToolbar(Toolbar, this);
        }

        IdeManager.Instance.RefreshEnabledDisabled(Toolbar.CommandLinks);
    }

    public void ToggleTreeCollapse(bool expand)
    {
        if (expand)
        {
            CheckBoxTreeView.ExpandAll();
        }
        else
        {
            CheckBoxTreeView.CollapseAll();
        }
    }

    public void ToggleCheck(bool check)
    {
        // Each top-level node is set first, then all of its descendants.
        foreach (var node in CheckBoxTreeView.Nodes)
        {
            CheckBoxTreeView.CheckNode(node, check);
            CheckBoxTreeView.CheckAllChildNodes(node, check);
        }
    }

    public void ShowAddAttributesControl()
    {
        ModifyEntityControlWpf.Visibility = Visibility.Collapsed;
        AttributeControlWpf.Visibility = Visibility.Visible;
        DefaultScreenWpf.Visibility = Visibility.Collapsed;
        // Each Show* method leaves exactly one of the three panels visible and points
        // _currentControl at it, which is what ApplyOperation executes.
        _currentControl = AttributeControlWpf;
    }

    public void ShowModifyEntitiesControl()
    {
        ModifyEntityControlWpf.Visibility = Visibility.Visible;
        AttributeControlWpf.Visibility = Visibility.Collapsed;
        DefaultScreenWpf.Visibility = Visibility.Collapsed;
        _currentControl = ModifyEntityControlWpf;
    }

    public void ShowDefaultScreen()
    {
        ModifyEntityControlWpf.Visibility = Visibility.Collapsed;
        AttributeControlWpf.Visibility = Visibility.Collapsed;
        DefaultScreenWpf.Visibility = Visibility.Visible;
        _currentControl = DefaultScreenWpf;
    }

    protected override void RefreshView()
    {
        CheckBoxTreeView.RefreshView();
        // The tab mode is re-applied after the tree has refreshed itself.
        CheckBoxTreeView.IsEntityTab = IsEntityTabSelected;
    }

    public void DeleteSelectedEntities()
    {
        // Unlike DeleteSelectedAttributes, this asks for confirmation even when nothing is
        // checked.
        var result = InfoBoxWPF.ShowWarningYesNo(Localizable.Messages.DeleteEntity.Text);

        if(result != MessageBoxResult.Yes)
        {
            return;
        }

        // Only EntityNode entries count; checked field nodes are ignored here.
        var entityNodePaths = CheckBoxTreeView.CheckedNodes.OfType<EntityNode>().ToList().Select(node => node.FullPath);
        Document.RemoveEntityNode(entityNodePaths);
        RefreshView();
    }

    public void DeleteSelectedAttributes()
    {
        if (CheckBoxTreeView.CheckedNodes.ToList().Count == 0)
        {
            return;
        }

        var result = InfoBoxWPF.ShowWarningYesNo(Localizable.Messages.DeleteAttributes.Text);

        if (result != MessageBoxResult.Yes)
        {
            return;
        }

        // Only ElementNode entries count; checked entity nodes are ignored here.
        var attributeNodePaths = CheckBoxTreeView.CheckedNodes.OfType<ElementNode>().ToList().Select(node => node.FullPath);
        Document.RemoveElements(attributeNodePaths);
        RefreshView();
    }

    public void DocumentModified(DocumentTransactionBase transaction)
    {
        IsObserving = false;
        RefreshView();
        IsObserving = true;
    }
}
