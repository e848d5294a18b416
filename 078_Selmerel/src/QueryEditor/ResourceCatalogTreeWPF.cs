/*
 * A tree control that lists resource-catalog artifacts fetched from the current server, grouped by
 * a view mode remembered in user settings. RefreshAsync clears the items, loads artifacts off the
 * UI thread through GetArtifacts and hands them to ResourceCatalogTreeBuilder, while
 * IsTreeBuilding keeps refreshes from overlapping. Selecting a node raises RaiseEventOnNodeSelect,
 * and every rename is cancelled. Dragging an artifact offers a copy only when the active IDE
 * document type accepts that artifact type. The constructor wires these handlers, registers node
 * icons by key and restores the saved view.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.IDE;
using Selmerel.ServerManager;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

using Selmerel.BaseControls.ImageList;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

public class ResourceCatalogTreeWPF : TreeViewWPF, IDataSourceTree
{
    /// <summary>
    /// Set only by the refresh that started a build and cleared in that refresh's finally block; a
    /// refresh arriving while it is set returns without doing anything.
    /// </summary>
    private bool IsTreeBuilding;
    /// <summary>
    /// Key under which the chosen view is stored in user settings, as the enum's description text.
    /// </summary>
    private const string DataSourceResourceCatalogView = "DataSourceResourceCatalogView";
    private DataSourceBrowserResourceCatalogTreeView _currentView = DataSourceBrowserResourceCatalogTreeView.ArtifactType;

    public ResourceCatalogTreeWPF()
    {
        // A drag starts from mouse movement; OnItemDrag checks that the left button is held.
        MouseMove += OnItemDrag;
        // Registered through AddHandler so Selected events bubbling up from any TreeViewItem reach
        // the handler.
        this.AddHandler(
            TreeViewItem.SelectedEvent,
            new RoutedEventHandler(DatasetTree_NodeMouseClick));
        BeforeRenameEdit += ResourceCatalogTree_BeforeLabelEdit;

        SetImages();
        // Reads the stored view straight into the field, bypassing the CurrentView setter, so
        // nothing is written back to user settings at startup.
        SetDefaultCatalogView();
    }

    /// <summary>
    /// Matches RefreshAsync's signature so a call can be re-sent to the UI thread through
    /// Dispatcher.Invoke.
    /// </summary>
    public delegate Task ResourceCatalogTreeBuilderDelegate(bool isRefreshFromToolbar);

    private void DatasetTree_NodeMouseClick(object sender, RoutedEventArgs e)
    {
        // Only selections whose original source is a TreeViewNodeViewModel are reported; any other
        // source is ignored.
        if (e.OriginalSource is not TreeViewNodeViewModel node)
        {
            return;
        }
        RaiseEventOnNodeSelect?.Invoke(node);
    }

    private void ResourceCatalogTree_BeforeLabelEdit(object sender, RenameNodeEventArgs e)
    {
        e.CancelEdit = true;
    }

    public event DataSourceTreeBaseWPF.NodeSelected RaiseEventOnNodeSelect;
    /// <summary>
    /// Maps each document window type to the artifact types that may be dragged onto it; a document
    /// type missing from the map accepts nothing, and both workflow window types share one list.
    /// </summary>
    private readonly Dictionary<Type, CatalogArtifactType[]> SupportedDocumentTypesForDrag = new()
    {
        {
            typeof(DocumentWindowDataflowWpf), CatalogArtifactTypeGroup.CatalogSupportedDocumentForDataflow
        },
        {
            typeof(DocumentWindowWorkflowWpf), CatalogArtifactTypeGroup.CatalogSupportedDocumentForWorkflow
        },
        {
            typeof(DocumentWindowWorkflow2Wpf), CatalogArtifactTypeGroup.CatalogSupportedDocumentForWorkflow
        },
        {
            typeof(DocumentWindowRDataflowWpf), CatalogArtifactTypeGroup.CatalogSupportedDocumentForAPI
        },
        {
            typeof(DocumentWindowSubDataflowWpf), CatalogArtifactTypeGroup.CatalogSupportedDocumentForSubflow
        },
        {
            typeof(DocumentWindowAiFlowWpf), CatalogArtifactTypeGroup.CatalogSupportedDocumentForAiFlow
        }
    };

    /// <summary>
    /// Read again on every access, so a change of current server shows at the next refresh; it can
    /// be null, which GetArtifacts checks.
    /// </summary>
    private ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

    /// <summary>
    /// Reset to empty at the start of each refresh, so a skipped or failed fetch gives the builder
    /// no artifacts rather than stale ones.
    /// </summary>
    private IEnumerable<ResourceCatalogArtifact> Artifacts { get; set; } = Enumerable.Empty<ResourceCatalogArtifact>();

    public event EventHandler OnRefresh;

    public DataSourceBrowserResourceCatalogTreeView CurrentView
    {
        get => _currentView;
        set
        {
            // Stores the description text first; SetDefaultCatalogView later maps that text back
            // to the enum value.
            JaldaLinContext.UserContext.DepositDefault(DataSourceResourceCatalogView, EnumProcessor.GetDescription(value));
            _currentView = value;
        }
    } 

    /// <summary>
    /// Falls back to ArtifactType when nothing is stored or the stored text is empty.
    /// </summary>
    private void SetDefaultCatalogView()
    {
        var stringView = JaldaLinContext.UserContext.Retrieve(DataSourceResourceCatalogView);

        // Otherwise the stored description is mapped back to its enum value, the reverse of what
        // the CurrentView setter writes.
        _currentView = string.IsNullOrEmpty(stringView)
            ? DataSourceBrowserResourceCatalogTreeView.ArtifactType
            : (DataSourceBrowserResourceCatalogTreeView)EnumProcessor.GetValueForDescription(
                typeof(DataSourceBrowserResourceCatalogTreeView), stringView);
    }

    public Task RefreshViewAsync(IDictionary<string, FtpConnectInfo> infoList)
    {
        return Task.CompletedTask;
    }

    public async Task RefreshAsync(bool isRefreshFromToolbar = false)
    {
        // Records whether this call set IsTreeBuilding, so a call that returned early never clears
        // the flag of a build still running.
        var ownsBuild = false;
        try
        {
            if (!Dispatcher.CheckAccess())
            {
                // Off the UI thread the call is re-run on the dispatcher; Invoke returns once the
                // delegate hands back its Task, not when that Task finishes, so this call can end
                // before the tree is built.
                Dispatcher.Invoke(new ResourceCatalogTreeBuilderDelegate(RefreshAsync), isRefreshFromToolbar);
                return;
            }

            // A second refresh during a build is dropped, not queued.
            if (IsTreeBuilding)
            {
                return;
            }

            IsTreeBuilding = true;
            ownsBuild = true;
            // Already on the UI thread here, so this Invoke runs the clear at once.
            Dispatcher.Invoke(() =>
            {
                Items.Clear();
            });

            Artifacts = Enumerable.Empty<ResourceCatalogArtifact>();
            // Awaited on the UI thread, so after the fetch the method resumes there and builds the
            // tree from the artifacts just loaded.
            await GetArtifacts();
            var builder = new ResourceCatalogTreeBuilder(this);
            Dispatcher.Invoke(() => builder.BuildTree(Artifacts, CurrentView));
        }
        catch (Exception e)
        {
            // GetArtifacts swallows its own errors, so what reaches here comes from clearing or
            // building; the finally still clears the flag.
            InfoBoxWPF.ShowError(e);
        }
        finally
        {
            if (ownsBuild)
            {
                IsTreeBuilding = false;
            }
        }
    }

    public void InitializeCatalogTree()
    {
        Items.Clear();
    }

    /// <summary>
    /// Leaves Artifacts empty when there is no current server, no configured repository, or any
    /// exception during the fetch.
    /// </summary>
    private async Task GetArtifacts()
    {
        try
        {
            if (Server is null)
            {
                return;
            }

            var (repositoryConfigured, message) = Server.IsRepositoryConfigured();
            if (!repositoryConfigured)
            {
                return;
            }

            // The server call runs on a thread-pool thread so the UI stays responsive while
            // artifacts load.
            Artifacts = await Task.Run(() => Server.GetArtifactsForDataSourceBrowser());
        }
        catch
        {
        }
    }

    private void OnItemDrag(object sender, MouseEventArgs e)
    {
        // Only a left-button move over an element that resolves to a TreeViewNode goes on to start
        // a drag.
        if (e.LeftButton != MouseButtonState.Pressed || TreeViewItemFromChild(e.OriginalSource as UIElement) is not TreeViewNode node)
        {
            return;
        }

        if (node is TreeNodeResourceCatalogArtifact treeNodeResourceCatalogArtifact
            && IsArtifactAllowedForDrag(treeNodeResourceCatalogArtifact.Artifact))
        {
            // An allowed artifact node is dragged as its own data with the Copy effect, for the
            // active document to receive.
            _ = DragDrop.DoDragDrop(treeNodeResourceCatalogArtifact, treeNodeResourceCatalogArtifact, DragDropEffects.Copy);
        }
        else
        {
            // Any other node still starts a drag, but with no permitted effect, so no drop target
            // can accept it.
            _ = DragDrop.DoDragDrop(node, node, DragDropEffects.None);
        }
    }

    private bool IsArtifactAllowedForDrag(ResourceCatalogArtifact artifact)
    {
        // Looks up the selected document's exact runtime type, so a subclass of a listed window
        // type finds no entry.
        var currentDocumentType = IdeManager.Instance.SelectedDocument?.GetType();
        // With a workflow window selected, an artifact passes only if its type is in
        // CatalogSupportedDocumentForWorkflow; with no document selected the result is false.
        return currentDocumentType is not null
               && SupportedDocumentTypesForDrag.TryGetValue(currentDocumentType, out var supportedCatalogTypes)
               && supportedCatalogTypes.Contains(artifact.ArtifactType);
    }

    private void SetImages()
    {
        // Builds a fresh list with icons under string keys and assigns it to the tree once all are
        // added.
        var imageList = new ImageListWPF();
        imageList.Images.Add("ResourceCatalogRootNode", IconManager.GetImage(Localizable.Images.Catalog));
        imageList.Images.Add("ResourceCatalogArtifactCategoryNode", IconManager.GetImage(Localizable.Images.FolderIcon));
        imageList.Images.Add("Dataflow", IconManager.GetImage(Localizable.Images.Dataflow16));
        imageList.Images.Add("Subflow", IconManager.GetImage(Localizable.Images.Subflow16));
        imageList.Images.Add("Workflow", IconManager.GetImage(Localizable.Images.Workflow16));
        imageList.Images.Add("DelimitedSource", IconManager.GetImage(Localizable.Images.CsvFile));
        imageList.Images.Add("ExcelSource", IconManager.GetImage(Localizable.Images.Excel16));
        imageList.Images.Add("DataModelEntity", IconManager.GetImage(Localizable.Images.DataModelViewEntity));
        imageList.Images.Add("SharedAction", IconManager.GetImage(Localizable.Images.SharedAction));
        imageList.Images.Add("DatabaseSource", IconManager.GetImage(Localizable.Images.DBTableSource));
        imageList.Images.Add("SharedConnectionRest", IconManager.GetImage(Localizable.Images.RestConnection));
        imageList.Images.Add("SharedConnectionDatabase", IconManager.GetImage(Localizable.Images.DatabaseConnection));
        imageList.Images.Add("SharedConnectionCloud", IconManager.GetImage(Localizable.Images.CloudConnector));
        imageList.Images.Add("newendpointIcon", IconManager.GetImage(Localizable.Images.newendpointicon));
        imageList.Images.Add("DataModel", IconManager.GetImage(Localizable.Images.DataModel16));
        imageList.Images.Add("MissingIcon", IconManager.GetImage(Localizable.Images.IconMissing16));
        imageList.Images.Add("ReportModel", IconManager.GetImage(Localizable.Images.ReportModel50));
        imageList.Images.Add("AiFlow", IconManager.GetImage(Localizable.Images.AiFlowIconSmall));
        imageList.Images.Add("Template", IconManager.GetImage(Localizable.Images.AiTemplateIconSmall));
        imageList.Images.Add("PromptAgent", IconManager.GetImage(Localizable.Images.PromptAgentIconSmall));
        imageList.Images.Add("AiToolFlow", IconManager.GetImage(Localizable.Images.AiToolFlow20));
        ImageList = imageList;
    }

    public event NodesHeightChanged RaiseEventHeightChanged;

    public delegate void NodesHeightChanged(int height);
}
