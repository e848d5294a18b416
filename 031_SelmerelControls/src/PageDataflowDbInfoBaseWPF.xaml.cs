/*
 * Connects a flow action's database connection info to the embedded connection page and writes the
 * user's choice back. RefreshView passes the action's DbInfo to AssignDbInfoToControl, which fills
 * the page's current data source, provider filter and recent list. Reading CanMoveNext does the
 * reverse: it takes the chosen instance, narrows its provider filter, stores it on the action and
 * records it as the last import, default and recently used source. Actions that do not implement
 * IHasDbInfo are left untouched by both paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for PageDataflowDbInfoBaseWPF.xaml
/// </summary>
public partial class PageDataflowDbInfoBaseWPF : BaseDataFlowItemEditorControlWPF
{
	public PageDataflowDbInfoBaseWPF()
	{
		InitializeComponent();
	}
	public bool CanMoveNext
	{
		get
		{
			// The connection page validates first; if that fails, nothing is written to the
			// action.
			var result = pageDbConnection.CanMoveNext;
			if (!result)
			{
				return false;
			}

			if (Action is IHasDbInfo action)
			{
				// The chosen DatabaseInfo's provider filter is narrowed to its own provider alone
				// before it is stored.
				var providerTypes = new List<DataProviderType>();
				providerTypes.Add(pageDbConnection.ConnectionInfoCollControl.CurrentInstance.DatabaseInfo
					.DataProvider);
				pageDbConnection.ConnectionInfoCollControl.CurrentInstance.DatabaseInfo.providerFilter = providerTypes;

				action.DbInfo = pageDbConnection.ConnectionInfoCollControl.CurrentInstance.DatabaseInfo;
				// Each read of this getter with an IHasDbInfo action writes the same DatabaseInfo
				// as last import connection, default and MRU entry.
				DefaultManager.SetLastImportConnection(action.DbInfo);
				DefaultManager.SetDefaultDbInfo(action.DbInfo);
				DefaultManager.SaveDataSourceToMru(action.DbInfo);
			}
			return true;
		}
	}

    protected override void RefreshView()
    {
        if (Action is not IHasDbInfo hasDbInfoItemData)
        {
            return;
        }

        AssignDbInfoToControl(hasDbInfoItemData.DbInfo);
    }

    public void AssignDbInfoToControl(DatabaseInfo dbInfo)
    {
        var destinationProvidersFilter = (Action as IHasDbProviderFilter)?.ProviderFilters?.ToList();
        // A new DatabaseInfo built from dbInfo is kept as the original, separate from the data
        // source handed to the collection control below.
        pageDbConnection._OriginalDbInfo = new DatabaseInfo(dbInfo);
        pageDbConnection.ConnectionInfoCollControl.DisableProviderTypeCombo = false;
        try
        {
	        pageDbConnection.ConnectionInfoCollControl.FileContextProvider =
		        DesignerContext;

            // With a shared connection the control is given an empty DatabaseInfo rather than the
            // action's own.
            var newDataSource = dbInfo.UseSharedConnection? new DataSource(new DatabaseInfo()): new DataSource(dbInfo);
            pageDbConnection.ConnectionInfoCollControl.CurrentInstance = newDataSource;
        }
        catch (Exception)
        {
            // In safe mode a failure returns early, leaving ShowSchema, the provider filter and
            // the recent list as they were; otherwise the exception propagates.
            if (DesignerContext.IsSafeMode)
            {
                return;
            }
            throw;
        }

        pageDbConnection.ConnectionInfoCollControl.ShowSchema = true;
        // A null or empty destination filter, or a shared connection, falls back to
        // GetSupportedProviders; a filter such as [SqlServer] is used as given.
        pageDbConnection.ConnectionInfoCollControl.DataProviderTypeFilter = destinationProvidersFilter is null or { Count: 0 } || dbInfo.UseSharedConnection ? GetSupportedProviders() : destinationProvidersFilter;

        // Must come after the provider filter is set, because the recent list is fetched through
        // that filter.
        pageDbConnection.ConnectionInfoCollControl.RecentlyUsed =  [.. DefaultManager.RetrieveRecentDataSources(pageDbConnection.ConnectionInfoCollControl.DataProviderTypeFilter)];
    }

    /// <summary>
    /// Data-model documents drop Kafka, Dynamo, NullProvider and Adm. Database templates replace the
    /// whole list with the client's destination providers.
    /// </summary>
    private List<DataProviderType> GetSupportedProviders()
    {

	    var supportedProviders = Common.GetFilterForSupportedProviders();

        // The data-model check comes first, so a data-model document with a Database template
        // still gets the filtered list.
        if (DesignerContext?.Document is DataModelDocumentBase)
        {
	        supportedProviders = supportedProviders.Where(provider => provider switch
		        {
			        DataProviderType.Kafka or DataProviderType.Dynamo or DataProviderType.NullProvider or DataProviderType.Adm => false,
			        _ => true
		        }).ToList();
        }
        else if (Action.TemplateType == FlowActionTemplateType.Database)
        {
	        supportedProviders = JaldaLinContext.Client.DbProviders.GetDestinationDbProviders();
        }

        return supportedProviders;
    }
}
