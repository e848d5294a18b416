namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.DataModel.DataVault;

using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

/// <summary>
/// A WPF user control for Information Vault Connection
/// </summary>
public partial class InformationVaultConnectionControlWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Gets the item action
    /// </summary>
    /// <remarks>Get the action, which sets this as a base control</remarks>
    public DataModelItemDataInformationVaultWizard ItemAction
    {
        get => (DataModelItemDataInformationVaultWizard)Action;
        set
        {
            if (value is not null)
            {
                Action = value;
            }
        }
    }

    /// <summary>
    /// Gets the DbInfo
    /// </summary>
    private DatabaseInfo DbInfo
    {
        get => ItemAction?.DbInfo;
        set
        {
            if (ItemAction is not null)
            {
                ItemAction.DbInfo = value;
            }
        }
    }

    /// <summary>
    /// Gets the AdmInfo.
    /// </summary>
    private DatabaseInfo AdmInfo
    {
        get => ItemAction?.AdmInfo;
        set
        {
            if (ItemAction is not null)
            {
                ItemAction.AdmInfo = value;
            }
        }
    }

    /// <summary>
    /// Gets the data model associated with the wizard
    /// </summary>
    /// <value>Returns the associated DbDataModel</value>
    private DbDataModel DataModel
    {
        // Throws rather than returning null, so every entity query below requires an item action
        // with a data model.
        get => ItemAction?.DataModel ?? throw new InvalidOperationException();
    }

    /// <summary>
    /// Gets the DataModelEntities from the DataModel
    /// </summary>
    private IEnumerable<DbMetaObject> DataModelEntities => DataModel.MetaObjects.Cast<DbMetaObject>().ToList();

    /// <summary>
    /// Gets the list of selected entities.
    /// </summary>
    private IEnumerable<DbMetaObject> SelectedEntities => DataModelEntities.Where(IsSelected);

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    public InformationVaultConnectionControlWPF()
    {
        InitializeComponent();
        AddDelegates();
    }

    /// <summary>
    /// Adds event handlers to the UI
    /// </summary>
    private void AddDelegates()
    {
        btnAdmConnection.Click += ButtonAdmConnect_Click;
        btnDbConnection.Click += ButtonDbConnect_Click;
    }

    /// <summary>
    /// Sets the SelectedEntities on the ItemAction
    /// </summary>
    public void SetSelectedEntities()
    {
        // Nothing is written when no entity is ticked, so a previous fact selection on the item
        // action stays in place.
        if (ItemAction is null || !dataModelEntitySelectControl.OkToProceed())
            return;

        ItemAction.SelectedEntitiesAsFacts = SelectedEntities.ToList();
    }

    protected override void RefreshView()
    {
        // The entity list is loaded only once an admin connection exists; a database connection
        // alone just updates its text.
        if (DbInfo != null)
            SetConnectionText(DbInfo.GetDetail(), dbConnectionString);

        if (AdmInfo != null)
        {
            SetConnectionText(AdmInfo.GetDetail(), admConnectionString);

            // Only link and bridge entities are offered as fact candidates.
            var linksAndBridges = DataModelEntities.Where(IsLinkOrBridge);

            // Setting Actions rebuilds the grid, so previously stored facts are ticked again by
            // name right after.
            dataModelEntitySelectControl.Actions = linksAndBridges.Select(GetAction).ToList();

            if (ItemAction is not null)
            {
                dataModelEntitySelectControl.SelectedActions = ItemAction.SelectedEntitiesAsFacts.Select(x => x.Name).ToList();
            }
        }
    }

    /// <summary>
    /// Gets a <see cref="FlowDocumentItemAction"/>
    /// </summary>
    /// <param name="obj">The IDbMetaObject item to convert</param>
    /// <returns>A <see cref="FlowDocumentItemAction"/> representing the input item</returns>
    private static FlowDocumentItemAction GetAction(IDbMetaObject obj)
    {
        return new FlowDocumentItemAction
        {
            Name = obj.Name,
            ItemData = GetItemData(obj),
            ActionTemplateName = "DmTable"
        };
    }

    /// <summary>
    /// Gets the ItemData to use for the FlowDocumentItemAction created
    /// from a DbMetaObject. Assumes that DbMetaObject is an Entity.
    /// </summary>
    /// <param name="obj">The IDbMetaObject to convert</param>
    /// <returns>The converted item</returns>
    private static DataModelItemDataEntityTable GetItemData(IDbMetaObject obj)
    {
        return new DataModelItemDataEntityTable(obj);
    }

    /// <summary>
    /// Checks if the type of the item is either a Link or a Bridge
    /// </summary>
    /// <param name="obj">The IDbMetaObject to check</param>
    /// <returns>True if the item is either a Link or a Bridge, false otherwise</returns>
    private static bool IsLinkOrBridge(IDbMetaObject obj)
    {
        var entityType = obj.EntityType;
        var isLinkOrBridge = entityType is DataModelEntityType.DvLink or DataModelEntityType.Bridge;

        return isLinkOrBridge;
    }

    /// <summary>
    /// Handler for connecting to DB
    /// </summary>
    private void ButtonDbConnect_Click(object sender, EventArgs e)
    {
        // A cancelled dialog returns null, which keeps any existing database connection.
        var dbInfo = GetConnectionInfo(Selmerel.Core.Common.GetForwardEngineeringSupportedProviders());

        if (dbInfo == null)
            return;

        DbInfo = dbInfo;
        RefreshView();
    }

    /// <summary>
    /// Determines whether the specified item's name matches the names of selected entities
    /// </summary>
    /// <param name="obj">The item to test</param>
    /// <returns>True or False</returns>
    private bool IsSelected(IDbMetaObject obj) => dataModelEntitySelectControl.SelectedActions.Contains(obj.Name);

    /// <summary>
    /// Handler for connecting to Adm DB
    /// </summary>
    private void ButtonAdmConnect_Click(object sender, EventArgs e)
    {
        // The admin connection is limited to SQL Server, and cancelling keeps the previous admin
        // connection.
        var admInfo = GetConnectionInfo([DataProviderType.SqlServer]);

        if (admInfo == null)
            return;

        AdmInfo = admInfo;
        SetConnectionText(AdmInfo.GetDetail(), admConnectionString);
        RefreshView();
    }

    /// <summary>
    /// Opens the form connection collection dialog and retrieves connection information based on the specified provider filter.
    /// </summary>
    /// <param name="providerFilter">The collection of data provider types to filter the connections (optional).</param>
    /// <returns>The DatabaseInfo object containing the connection information, or null if no connection was made.</returns>
    private static DatabaseInfo GetConnectionInfo(IEnumerable<DataProviderType> providerFilter = null)
    {
        // A null filter falls back to the supported-provider list.
        providerFilter ??= Selmerel.Core.Common.GetFilterForSupportedProviders();

        var connectionCollection = new FormConnectionCollWPF
        {
            DataProviderTypeFilter = providerFilter?.ToList(),
            AskForDatabaseName = true,
            ShowSharedConnections = true,
            UseTransaction = true,
            CurrentInstance = new DataSource(new DatabaseInfo())
        };

        connectionCollection.LoadDataSourcesFromRepository();
        connectionCollection.ShowSchema = false;
        connectionCollection.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        connectionCollection.MruTag = Selmerel.BaseControls.Common.DefaultManager.ConnectionMru;

        // ShowDialog returns a nullable bool; both false and null count as cancelled.
        if (connectionCollection.ShowDialog() != true)
            return null;

        return connectionCollection.CurrentInstance.DatabaseInfo;
    }

    /// <summary>
    /// Sets the text of provided UI control to the provided text
    /// </summary>
    /// <param name="text">The text to set the value of the UI control to</param>
    /// <param name="control">The UI control to manipulate</param>
    private static void SetConnectionText(string text, TextBlock control)
    {
        control.Text = text;
    }
}
