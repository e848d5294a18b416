/*
 * Dataflow designer commands. Each constructor sets a descriptor and sometimes a Name, an async
 * flag or a checkable flag. Overrides of PopupEnabled, Enabled and Checked decide whether and how
 * the command shows, and Perform or PerformAsync does the work. Each command reads the selected
 * item through ItemData and casts it to the interface or item type it needs. The work includes
 * opening schema, query, table and browser views through the client data viewer, switching
 * change-data-capture and full-load options on database or data-model query sources, building
 * vector indexes on a background task, and deploying a dataflow. Edits to the flow document are
 * announced through NotifyObservers or a diagram refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class FlowCommandEditSchema: DataFlowCommandBase 
    {
        public FlowCommandEditSchema()
        {
            Name = nameof(FlowCommandEditSchema);
            Descriptor = Commands.FlowCommandEditSchema;
        }

        /// <inheritdoc />
        protected override void Perform()
        {
            if (!(ItemData is ISupportsEditXsd))
                return;
            
            var xsdFileName = (ItemData as ISupportsEditXsd).XsdFilePath;
            // A null, empty or whitespace-only path ends the command without asking the viewer to
            // open anything.
            if (string.IsNullOrWhiteSpace(xsdFileName))
                return;
            
            // The file opens in the data viewer with a context that wraps the current flow
            // document.
            JaldaLinContext.Client.DataViewer.OpenFile(xsdFileName, new FlowDocumentContext(FlowDocument));

        }
    }

    /// <summary>
    /// Command to enable table change data capture properties of the dataflow
    /// </summary>
    public class FlowCommandEnableTableChangeDataCaptureDatabaseSource : DataflowCommandCDCDatabaseSourceBase
    {
        public FlowCommandEnableTableChangeDataCaptureDatabaseSource()
        {
            Descriptor = Commands.FlowCommandEnableTableChangeDataCapture;
            IsCheckable = true;
        }

        /// <summary>
        /// Shows as checked only while trigger CDC is selected and the helper does not report this
        /// table's name as a CDC table.
        /// </summary>
        public override bool Checked => IsTriggerCdcSelected() && !TriggerCdcHelper.IsCdcTable(GetTableInfo().Name);

        /// <inheritdoc />
        protected override void Perform()
        {
            var dbLayoutItem = ItemData as DataflowItemDataSourceDatabase;
            var documentTransaction = new FlowDocumentTransaction { Description = Localizable.Strings.ChangeDataCaptureStatusChanged };
            // Checked is read once to choose the direction: unchecked turns capture on and checked
            // turns it off.
            if (!Checked)
            {
                // Reader options change only if EnableTableCDC returns true; enabling switches the
                // source to TriggerCDC and sets PerformFullLoad.
                if (EnableTableCDC())
                {
                    dbLayoutItem.DbLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.TriggerCDC;
                    dbLayoutItem.DbLayout.ReaderOptions.PerformFullLoad = true;
                    // Observers get one transaction carrying the localized description of the
                    // status change.
                    FlowDocument.NotifyObservers(documentTransaction);
                }
            }
            else if (DisableTableCdc())
            {
                // Disabling resets both options the enable branch set: the strategy goes back to
                // None and PerformFullLoad to false.
                dbLayoutItem.DbLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.None;
                dbLayoutItem.DbLayout.ReaderOptions.PerformFullLoad = false;
                FlowDocument.NotifyObservers(documentTransaction);
            }

        }

    }
    
    /// <summary>
    /// Command to enable table change data capture properties of the dataflow
    /// </summary>
    public class FlowCommandEnableTableChangeDataCaptureDataModelQuerySource : DataflowCommandCDCDataModelQuerySourceBase
    {
        public FlowCommandEnableTableChangeDataCaptureDataModelQuerySource()
        {
            Descriptor = Commands.FlowCommandEnableTableChangeDataCapture;
            IsCheckable = true;
        }

        public override bool Checked => IsTriggerCdcSelected() && !TriggerCdcHelper.IsCdcTable(GetTableInfo().Name);

        /// <inheritdoc />
        protected override void Perform()
        {
            // Same toggle as the database-source command above, but it writes to the QueryLayout
            // reader options of a data-model source.
            var dbLayoutItem = ItemData as DataflowItemDataSourceDataModel;
            var documentTransaction = new FlowDocumentTransaction { Description = Localizable.Strings.ChangeDataCaptureStatusChanged };
            if (!Checked)
            {
                if (EnableTableCDC())
                {
                    dbLayoutItem.QueryLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.TriggerCDC;
                    dbLayoutItem.QueryLayout.ReaderOptions.PerformFullLoad = true;
                    FlowDocument.NotifyObservers(documentTransaction);
                }
            }
            else if (DisableTableCdc())
            {
                dbLayoutItem.QueryLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.None;
                dbLayoutItem.QueryLayout.ReaderOptions.PerformFullLoad = false;
                FlowDocument.NotifyObservers(documentTransaction);
            }
        }

    }

    public class FlowCommandGenerateIndexforVectorFields : DataFlowCommandBase
    {
        public FlowCommandGenerateIndexforVectorFields()
        {
            Name = nameof(FlowCommandGenerateIndexforVectorFields);
            Descriptor = Commands.FlowCommandGenerateIndexforVectorFields;
            IsAsync = true;
        }

        /// <summary>
        /// Null when ItemData does not implement IHasDbInfo.
        /// </summary>
        private DatabaseInfo DbInfo => (ItemData as IHasDbInfo)?.DbInfo;
        
        private DataflowItemDataQueryVectorDatabase QueryVectorItemData => ItemData as DataflowItemDataQueryVectorDatabase;
        
        public override bool PopupEnabled
        {
            get
            {
                // Offered only when db info exists and the vector query item has at least one
                // vector-typed field; any other item type yields an empty field list.
                return DbInfo is not null && GetVectorFields().Count > 0;
            }
        }

        public override bool Enabled
        {
            // Enabled follows PopupEnabled exactly, so the command can run only where the menu
            // entry is offered.
            get { return PopupEnabled; }
        }

        protected List<DbLayoutField> GetVectorFields()
        {
            // QueryVectorItemData is null for any other item type, or when ItemData itself is null.
            if (QueryVectorItemData == null)
                return new List<DbLayoutField>();

            // OfType drops entries that are not DbLayoutField before the vector-type test.
            return QueryVectorItemData.Layout.Fields
                .OfType<DbLayoutField>()
                .Where(field => field.DataType.IsVectorType())
                .ToList();
        }
        
        protected override Task PerformAsync()
        {
            // Null when there is no db info or its provider does not implement
            // ISupportVectorIndexing.
            var provider = DbInfo?.GetProvider() as ISupportVectorIndexing;
            
            if (provider is null || DbInfo.TableInfo is null)
            {
                // With no DbInfo the placeholder receives null, which string.Format renders as an
                // empty string.
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.UnsupportedProviderP0.Text, 
                    DbInfo?.DataProvider));
                return Task.CompletedTask;
            }
            
            // The start toast is shown on the calling thread, before the background work begins.
            ToastNotification.ShowInfo(Localizable.Messages.VectorIndexingStarted.Text);
            
            // Building the table, generating the script and executing it all run on a thread-pool
            // thread; exceptions there surface through the returned task.
            return Task.Run(() =>
            {
                var table = QueryVectorItemData.Layout.CreateTable(provider, DbInfo.TableInfo, false);
          
                var script = provider.GetVectorIndexingScript(table, DbInfo);
                
                provider.ExecuteNonQuery(script, DbInfo);
                
                // WPF elements can only be touched on the UI thread, so the completion toast goes
                // through the application dispatcher.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    ToastNotification.ShowSuccess(Localizable.Messages.VectorIndexingCompleted.Text);
                });
            });
        }
    }


	public class FlowCommandHideReportModelField : DataFlowCommandBase
	{
		public FlowCommandHideReportModelField()
		{
			Name = nameof(FlowCommandHideReportModelField);
			Descriptor = Commands.FlowCommandHideReportModelDisabledField;
			IsCheckable = true;
		}

		public override bool Checked
		{
			get
			{
				var item = ItemData as DataflowItemDataUd;
				// Checked is the inverse of isDisabledFieldVisible: checked means disabled fields
				// are hidden.
				return !item.isDisabledFieldVisible;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				// Offered only for DataflowItemDataUd items; for those the base class decides.
				if (!(ItemData is DataflowItemDataUd))
					return false;
				return base.PopupEnabled;
			}
		}

		public override bool Enabled
		{
			get
			{
				return PopupEnabled && base.Enabled;
			}
		}

		protected override void Perform() 
        {
            var item = ItemData as DataflowItemDataUd;
            // Flips the visibility flag, then reloads the layout and redraws, in that order.
            item.isDisabledFieldVisible = !(item.isDisabledFieldVisible.CloneObject());
            item.LoadLayout(null);
            DiagramView.DiagramDocument.RefreshDiagram();
        }

	}

    public class FlowCommandOpenQueryWindow : DataFlowCommandBase
    {
        public FlowCommandOpenQueryWindow()
        {
            Name = "FlowCommandOpenQuery";
            Descriptor = Commands.FlowCommandOpenQueryWindow;
            IsAsync = true;
        }
        
        /// <summary>
        /// Offered only when the item has db info that is neither ERP nor NoSQL and whose provider
        /// is not CData.
        /// </summary>
        public override bool PopupEnabled => GetDbInfo() != null && !CheckIfErpOrNoSql(GetDbInfo()) && IsProviderAvailable(GetDbInfo()) ;
        
        public override bool Enabled => PopupEnabled;

        bool IsProviderAvailable(DatabaseInfo dbInfo)
        {
            return dbInfo.DataProvider != DataProviderType.CData;
        }
        
        protected override DatabaseInfo GetDbInfo()
        {
            return (ItemData as IHasDbInfo)?.DbInfo;
        }
        
        private bool CheckIfErpOrNoSql(DatabaseInfo dbInfo)
        {
            // Null is treated as neither ERP nor NoSQL.
            if (dbInfo == null)
                return false;

            return dbInfo.IsErp || dbInfo.IsNoSql;
        }

        protected override async Task PerformAsync()
        {
            if (ItemData is not IHasDbInfo item)
                return;

            var dbInfo = item.DbInfo;

            if (dbInfo == null)
                return;
            
            // Only SQL query sources pre-fill the window with their statement; every other source
            // opens it empty.
            string sqlText = string.Empty;
            if (ItemData is DataflowItemDataSourceSqlQuery dataflowItemDataSourceSqlQuery)
            {
                sqlText = dataflowItemDataSourceSqlQuery.SqlStatement;
            }

            try
            {
                await JaldaLinContext.Client.DataViewer.CreateQueryWindowAsync(dbInfo, string.Empty, sqlText, false);
            }
            catch (CPException e)
            {
                // Only CPException is caught and shown; any other exception leaves through the
                // returned task.
                InfoBoxWPF.ShowError(e);
            }
        }
        
    }

    public class FlowCommandPerformFullLoadDatabaseSource : DataflowCommandCDCDatabaseSourceBase
    {
        public FlowCommandPerformFullLoadDatabaseSource()
        {
            Descriptor = Commands.FlowCommandPerformFullLoad;
            IsCheckable = true;
        }
        
        /// <summary>
        /// Checked reads PerformFullLoad and Perform writes its negation, so each run toggles the
        /// flag: false becomes true, true becomes false.
        /// </summary>
        public override bool Checked => IsFullReadStrategyEnabled();
        
        /// <summary>
        /// Offered only while trigger CDC is selected and the reader strategy is TriggerCDC, the
        /// state the enable command sets.
        /// </summary>
        public override bool PopupEnabled => IsTriggerCdcSelected() && ((DataflowItemDataSourceDatabase) ItemData)
            .DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.TriggerCDC;

        private bool IsFullReadStrategyEnabled()
        {
            return ((DataflowItemDataSourceDatabase) ItemData).DbLayout.ReaderOptions.PerformFullLoad;
        }

        /// <inheritdoc />
        protected override void Perform()
        {
            (ItemData as DataflowItemDataSourceDatabase).DbLayout.ReaderOptions.PerformFullLoad = !Checked;
        }

    } 
    
    public class FlowCommandPerformFullLoadDataModelQuerySource : DataflowCommandCDCDataModelQuerySourceBase
    {
        public FlowCommandPerformFullLoadDataModelQuerySource()
        {
            Descriptor = Commands.FlowCommandPerformFullLoad;
            IsCheckable = true;
        }
        
        /// <summary>
        /// Same gating and toggle as the database version, reading QueryLayout instead of DbLayout.
        /// </summary>
        public override bool PopupEnabled => IsTriggerCdcSelected() && ((DataflowItemDataSourceDataModel) ItemData)
            .QueryLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.TriggerCDC;
        public override bool Checked => IsFullReadStrategyEnabled();
        
        private bool IsFullReadStrategyEnabled()
        {
            return ((DataflowItemDataSourceDataModel) ItemData).QueryLayout.ReaderOptions.PerformFullLoad;
        }

        /// <inheritdoc />
        protected override void Perform()
        {
            (ItemData as DataflowItemDataSourceDataModel).QueryLayout.ReaderOptions.PerformFullLoad = !Checked;
        }

    }

    public class FlowCommandPreviewSQL : DataFlowCommandBase, ICommandDocumentSpecific
    {
        public FlowCommandPreviewSQL()
        {
            Name = nameof(FlowCommandPreviewSQL);
            Descriptor = Commands.FlowCommandPreviewSql;
        }
        
        public bool IsApplicable(FlowDocument document)
        {
            // Limits the command to documents that are DataflowDocument instances.
            return document is DataflowDocument;
        }

        protected override void Perform()
        {
            // The preview window is looked up under the key "SQLPreview" before the try, so the
            // catch can write errors into it.
            var sqlPreviewWindow = (QueryPreviewWPF)IdeManager.Instance
                .GetDockableWindowInnerControl("SQLPreview");
            
            try
            {
                // Any exception while building the SQL for this item's name, including a missing
                // view or document, goes to the catch below.
                var sql = (DataflowView?.FlowDocument as DataflowDocument)
                    .GetDataModelSql(ItemData.Name);
                sqlPreviewWindow.SetSqlText(sql);

                // The window is activated only after the SQL is set; on failure the error text is
                // written but the window is not activated.
                IdeManager.Instance.ActivateDockableWindow("SQLPreview", true);
            }
            catch (Exception e)
            {
                sqlPreviewWindow.SetErrorText(e);
            }
        }
    }

	/// <summary>
	/// Command to reset the change data capture properties of the dataflow
	/// </summary>
	public class FlowCommandResetChangeDataCaptureDatabaseSource : DataflowCommandCDCDatabaseSourceBase
    {
        public FlowCommandResetChangeDataCaptureDatabaseSource()
        {
            Descriptor = Commands.FlowCommandResetChangeDataCapture;
        }
        
        /// <summary>
        /// Both reset variants show only while trigger CDC is selected, and the base class's
        /// ResetCDC does the work.
        /// </summary>
        public override bool PopupEnabled => IsTriggerCdcSelected();

        /// <inheritdoc />
        protected override void Perform()
        {
            ResetCDC();
        }

    }
    
    public class FlowCommandResetChangeDataCaptureDataModelQuerySource : DataflowCommandCDCDataModelQuerySourceBase
    {
        public FlowCommandResetChangeDataCaptureDataModelQuerySource()
        {
            Descriptor = Commands.FlowCommandResetChangeDataCapture;
        }
        
        public override bool PopupEnabled => IsTriggerCdcSelected();

        /// <inheritdoc />
        protected override void Perform()
        {
            ResetCDC();
        }

    }

    public class FlowCommandShowTrackedColumnsCDCDataBaseSource : DataflowCommandCDCDatabaseSourceBase
    {
        public FlowCommandShowTrackedColumnsCDCDataBaseSource()
        {
            Descriptor = Commands.FlowCommandShowCdcColumns;
            IsCheckable = true;
        }

        /// <summary>
        /// Always false, so this checkable entry never appears checked.
        /// </summary>
        public override bool Checked => false;

        public override bool PopupEnabled => IsTriggerCdcSelected();

        /// <inheritdoc />
        protected override void Perform()
        {
            // Table info, physical db info and physical table name come from the base class;
            // ShowDialog blocks until the dialog closes.
            var cdcColumnsForm = new FormShowCdcColumnsWpf(new CdcProviderOptions
            {
                Table = TableInfo,
                DbInfo = PhysicalDbInfo,
                PhysicalTable = GetPhysicalTableName()
            });
            cdcColumnsForm.ShowDialog();
        }
    }

	/// <summary>
	/// Command to undo last cdc run of the source dataflow
	/// </summary>
	public class FlowCommandUndoLastRunChangeDataCaptureDatabaseSource : DataflowCommandCDCDatabaseSourceBase
    {
        public FlowCommandUndoLastRunChangeDataCaptureDatabaseSource()
        {
            Descriptor = Commands.FlowCommandUndoLastRunChangeDataCapture;
        }
        
        /// <summary>
        /// Shown only while trigger CDC is selected; the base class's UndoLastCDC does the work.
        /// </summary>
        public override bool PopupEnabled => this.IsTriggerCdcSelected();

        /// <inheritdoc />
        protected override void Perform()
        {
            UndoLastCDC();
        }
    }

    public class FlowCommandUndoLastRunChangeDataCaptureDataModelQuerySource : DataflowCommandCDCDataModelQuerySourceBase
    {
        public FlowCommandUndoLastRunChangeDataCaptureDataModelQuerySource()
        {
            Descriptor = Commands.FlowCommandUndoLastRunChangeDataCapture;
        }
        
        public override bool PopupEnabled => this.IsTriggerCdcSelected();

        /// <inheritdoc />
        protected override void Perform()
        {
            UndoLastCDC();
        }
    }


    public class FlowCommandShowMappingGroup : DataFlowCommandBase
    {
        public FlowCommandShowMappingGroup()
        {
	        Name = nameof(FlowCommandShowMappingGroup);
	        Descriptor = Commands.FlowCommandShowMappingGroup;
        }


        /// <inheritdoc />
        protected override void Perform()
        {
	        NotYetImplemented();
        }
    }

        public class FlowCommandShowMappingGroupItem : DataFlowCommandBase
    {
        public FlowCommandShowMappingGroupItem()
        {
	        Name = nameof(FlowCommandShowMappingGroupItem);
	        Descriptor = Commands.FlowCommandShowMappingGroupItem;
	        IsCheckable = true;
        }
        /// <summary>
        /// Builds one menu entry per group: the text is the group number, and it is parsed into
        /// GroupIndex, so "3" gives 3. Non-numeric text makes Convert.ToInt32 throw, and null gives
        /// 0.
        /// </summary>
        public FlowCommandShowMappingGroupItem(string groupNumber)
        {
	        Name = nameof(FlowCommandShowMappingGroupItem);
	        Descriptor = new LocalizableCommand() { MenuItemText = groupNumber };
	        GroupIndex = Convert.ToInt32(groupNumber);
	        IsCheckable = true;
        }

        /// <summary>
        /// Checked marks the entry whose GroupIndex matches the transformation's current group;
        /// with no transformation, no entry is checked.
        /// </summary>
        public override bool Checked => MultiGroupTransformation != null && MultiGroupTransformation.CurrentMappingGroupIndex == GroupIndex;

        public int GroupIndex { get; set; }
        /// <summary>
        /// Set from outside; while null, Perform does nothing.
        /// </summary>
        public IMultiGroupTransformation MultiGroupTransformation { get; set; }

        /// <inheritdoc />
        protected override void Perform()
        {
	        if (MultiGroupTransformation != null)
	        {
		        // Switches the current group first, then redraws the diagram if a view is present.
		        MultiGroupTransformation.CurrentMappingGroupIndex = GroupIndex;
		        DataflowView?.RefreshDiagram();
	        }
        }
    }

    public class FlowCommandShowTableInDbBrowser : DataflowCommandTableBase
    {
        public FlowCommandShowTableInDbBrowser()
        {
            // Name comes from the runtime type, so a subclass reports its own class name.
            Name = this.GetType().Name;
            Descriptor = Commands.FlowCommandShowTableInDbBrowser;
            IsAsync = true;
        }
        
        /// <summary>
        /// Offered only when db info exists, is not ERP or NoSQL, and its provider is not CData.
        /// </summary>
        public override bool PopupEnabled => GetDbInfo() != null && !IsErp(GetDbInfo()) && IsProviderAvailable(GetDbInfo()) && !GetDbInfo().IsNoSql;

        public override bool Enabled => PopupEnabled;
        
        bool IsProviderAvailable(DatabaseInfo dbInfo)
        {
            return dbInfo.DataProvider != DataProviderType.CData;
        }
        
        bool IsErp(DatabaseInfo dbInfo)
        {
            if (dbInfo == null)
                return false;

            return dbInfo.IsErp ;
        }

        protected override async Task PerformAsync()
        {
            // Prefers the db info that carries table info and falls back to plain db info, whose
            // TableInfo is passed as it stands.
            var dbInfo = GetDbAndTableInfo() ?? GetDbInfo();

            if (dbInfo == null)
                return;

            await JaldaLinContext.Client.DataViewer.ShowTableInDbBrowser(dbInfo, dbInfo.TableInfo);
        }

    }

    public class FlowCommandTruncateTable : DataflowCommandTableBase
    {
        public FlowCommandTruncateTable()
        {
            Name = nameof(FlowCommandTruncateTable);
            Descriptor = Commands.DbBrowserCommandTruncateTable;
            IsAsync = true;
        }

        public override bool PopupEnabled {
            get
            {
                // Offered only when the base allows it and the item's provider is neither OneDrive
                // nor CData.
                if (base.PopupEnabled)
                {
                    if (ItemData is IHasDbInfo info)
                    {
                        if (info != null && info.DbInfo.DataProvider != DataProviderType.OneDrive)
                        {
                            if (info != null && info.DbInfo.DataProvider != DataProviderType.CData)
                                return true;
                        }
                    }
                }

                return false;
            }
        }
        protected override async Task PerformAsync()
        {
            var dbInfo = GetDbAndTableInfo();
            if (dbInfo == null )
                 return;
            
            // Truncation runs only after the user confirms, and it gets a new CancellationToken,
            // which can never be cancelled.
            if (IsConfirmed(Form,  "All data in the table will be erased. Are you sure you want to continue?"))
		        await AsyncHelpers.Start(() => JaldaLinContext.Client.DataViewer.TruncateTable(dbInfo, dbInfo.TableInfo), new CancellationToken());
		}
    }

    public class FlowCommandVerifyItem : DataFlowCommandBase
    {
        public FlowCommandVerifyItem()
        {
            Name = nameof(FlowCommandVerifyItem);
            Descriptor = Commands.FlowCommandVerifyItem;
        }

        /// <inheritdoc />
        protected override void Perform()
        {
            NotYetImplemented();
        }
    }

    public class FlowCommandViewSchema: DataflowCommandTableBase 
    {
        public FlowCommandViewSchema()
        {
            Name = nameof(FlowCommandViewSchema);
            Descriptor = Commands.FlowCommandViewSchema;
            IsAsync = true;
        }

        /// <inheritdoc />
        protected override async Task PerformAsync()
        {
            // Nothing happens when no db and table info can be resolved for the item.
            var dbInfo = GetDbAndTableInfo();
            
            if (dbInfo == null)
                return;

            await JaldaLinContext.Client.DataViewer.ShowTableSchemaAsync(dbInfo, dbInfo.TableInfo);
        }
    }

    public class FlowCommandViewTable : DataflowCommandTableBase
    {
        public FlowCommandViewTable()
        {
            Name = nameof(FlowCommandViewTable);
            Descriptor = Commands.FlowCommandViewTable;
            IsAsync = true;
        }

        /// <inheritdoc />
        protected override async Task PerformAsync()
        {
            var dbInfo = GetDbAndTableInfo();
            if (dbInfo == null)
                return;
            // The flag is set before the viewer opens; this command only sets it.
            JaldaLinContext.IsViewingData = true;
            await JaldaLinContext.Client.DataViewer.ShowTableDataAsync(dbInfo, dbInfo.TableInfo);
        }
    }

    public class ActionCommandDeployGraph : FlowCommandBase
    {
        public ActionCommandDeployGraph()
        {
            Descriptor = Commands.DeployGraph;
            var image = IconManager.GetImage(Images.Deploy);
            ToolbarImage = image;
            MenuImage = image;
        }
        /// <summary>
        /// Enabled only when the selected document window holds a DataflowDocument and exactly one
        /// action is selected.
        /// </summary>
        public override bool Enabled => base.Enabled && CanEnable() && SelectedActions.Length == 1;

        private bool CanEnable()
        {
            return IdeManager.Instance.SelectedDocument is DocumentWindowDataflowWpf window && window.CurrentInstance is DataflowDocument;
        }

        protected override void Perform()
        {
            try
            {
                var flow = (DataflowDocument)GetDocument();
                // Validation runs first. After that, unsaved changes are checked (saving is
                // optional). Cluster validation follows. Each step reports through the catch below
                // if it throws.
                PlotDeploymentValidator.Validate(flow);
                PlotDeploymentValidator.ValidatedDirtyFlag(IdeManager.Instance.SelectedDocument as DocumentWindowDataflowWpf);
                PlotDeploymentValidator.ValidateCluster();
                // Deployment targets the single selected action by name.
                var manager = new PlotDeploymentManager(flow)
                {
                    PlotAction = SelectedAction.Name
                };
                // Deploy runs on a task that is not awaited, so its exceptions do not reach the
                // catch below.
                Task.Run(() => manager.Deploy());
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex.Message);
            }
        }

        IPersistable GetDocument()
        {
            var document = (IdeManager.Instance.SelectedDocument as DocumentWindowDataflowWpf)?.CurrentInstance;
            if (document == null)
                return null;
            // Stamps the document's Name with the window's file name before returning it; null
            // when no dataflow window is selected.
            document.Name = IdeManager.Instance.SelectedDocument.FileName;
            return document;
        }
    }
}
