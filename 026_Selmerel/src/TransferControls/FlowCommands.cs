/*
 * Context-menu commands for items in a dataflow diagram. Each command decides through PopupEnabled
 * and Enabled whether it is offered for the selected item's data, and does its work in Perform. A
 * shared base sets the category and holds the item data. The CDC branch resolves a logical
 * database, a physical database and a table from either a database source or a data-model query
 * source. It then uses the physical database's provider to create a CDC provider that enables,
 * disables, resets or undoes change data capture. Table commands take connection info from the
 * flow document first and then from the item, while the edit commands open model, partner profile,
 * report mining or plain files.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using Common = Selmerel.Core.Common;
using FlowDocumentContext = Selmerel.Transfer.Dataflow.FlowDocumentContext;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Root for item-level flow commands. The caller must set ItemData before PopupEnabled, Enabled
    /// or Perform are evaluated, because the derived checks read it.
    /// </summary>
    public abstract class DataFlowCommandBase : DataflowCommandBase
    {
        /// <summary>
        /// Every command derived from this class is grouped under the Flow category.
        /// </summary>
        public DataFlowCommandBase() => Category = "Flow";

        public IFlowItemData ItemData { get; set; }
    }

    /// <summary>
    /// Template for the CDC commands. Subclasses say where the logical database, physical database,
    /// table and physical table name come from. This class builds CdcProviderOptions from them and
    /// runs the CDC operations through a provider created from the physical database.
    /// </summary>
    public abstract class DataflowCommandCDCBase : DataFlowCommandBase
    {
        protected abstract string GetPhysicalTableName();
        protected abstract TableInfo GetTableInfo();
        protected abstract DatabaseInfo GetLogicalDbInfo();
        protected abstract DatabaseInfo GetPhysicalDbInfo();

        /// <summary>
        /// Enabled mirrors PopupEnabled, so the command can only run when it would be shown.
        /// </summary>
        public override bool Enabled => PopupEnabled;

        public override bool PopupEnabled
        {
            get
            {
                // Guards the provider call below. PopupEnabled tests PhysicalDbInfo first, so a
                // null physical database short-circuits before the table lookup runs.
                if (PhysicalDbInfo is null || TableInfo is null)
                {
                    return false;
                }

                // Requires exactly one selected item in the dataflow view and a physical provider
                // that reports database CDC support. With 0 or 2 or more items selected, the
                // command is hidden.
                return DataflowView.Selection.Count == 1 && PhysicalDbInfo.GetProvider().SupportsDatabaseCdc;
            }
        }

        /// <summary>
        /// These properties call the abstract getters on every access, so the provider, model and
        /// table lookups run again each time they are read. Nothing is cached.
        /// </summary>
        protected DatabaseInfo LogicalDbInfo => GetLogicalDbInfo();
        protected DatabaseInfo PhysicalDbInfo => GetPhysicalDbInfo();
        protected TableInfo TableInfo => GetTableInfo();

        /// <summary>
        /// True only for an exact match with the in-process server name. Any other server string
        /// takes the provider path.
        /// </summary>
        protected bool IsInproc(string url) => url == DataContracts.ServerConstants.InprocServerName;

        /// <summary>
        /// Loads the data model description either from the in-process admin server by database
        /// name or through the database's provider. The cast to IAdmDbProvider happens before the
        /// server check, so it must succeed even on the in-process path.
        /// </summary>
        protected DataModelInfo GetDataModelInfo(DatabaseInfo dbInfo)
        {
            var admDba = (IAdmDbProvider)dbInfo.GetProvider();
            if (IsInproc(dbInfo.Server))
            {
                return (DataModelInfo)JaldaLinContext.AdmDbServer.GetDataModelInfo(dbInfo.Database);
            }

            return (DataModelInfo)admDba.GetDataModelInfo(dbInfo);
        }

        protected void ResetCDC()
        {
            // Reset and undo pass no PhysicalTable; they only set the table and the physical
            // database.
            var options = new CdcProviderOptions()
            {
                Table = TableInfo,
                DbInfo = PhysicalDbInfo
            };

            try
            {
                var cdcProvider = PhysicalDbInfo.GetProvider().CreateCdcProvider(options);
                // The confirmation is asked only when CDC is already on. If CDC is off, nothing
                // happens and no message appears.
                if (cdcProvider.IsCdcEnabled() && IsConfirmed(Form, Localizable.Messages.CdcDoYouWantToResetCdcOnTable.Text))
                {
                    cdcProvider.ResetCdcOnTable();
                    InfoBoxInvoker.ShowMessage(
                        Form,
                        Localizable.Messages.CdcResetSuccesfully.Text);
                }
            }
            catch (DbProviderException ex)
            {
                // Only DbProviderException is shown here, on the owning form. Other exception
                // types propagate to the caller.
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }

        protected void UndoLastCDC()
        {
            var options = new CdcProviderOptions()
            {
                Table = TableInfo,
                DbInfo = PhysicalDbInfo
            };

            try
            {
                var cdcProvider = PhysicalDbInfo.GetProvider().CreateCdcProvider(options);
                // Undo runs without a confirmation prompt, unlike reset.
                if (cdcProvider.IsCdcEnabled())
                    cdcProvider.UndoLastCdcRun();

                InfoBoxInvoker.ShowMessage(
                    Form,
                    Localizable.Messages.CdcUndoLastOperationSuccesfully.Text);
            }
            catch (DbProviderException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }

        /// <summary>
        /// Returns true when CDC ends up enabled, whether it was already on or is turned on now.
        /// Returns false when the column dialog is cancelled or any exception is thrown.
        /// </summary>
        protected bool EnableTableCDC()
        {
            try
            {
                // Unlike reset and undo, enabling also passes PhysicalTable. For data-model
                // sources that name comes from the entity's DbLayout rather than from the logical
                // table name.
                var options = new CdcProviderOptions()
                {
                    Table = TableInfo,
                    DbInfo = PhysicalDbInfo,
                    PhysicalTable = GetPhysicalTableName()
                };
                var cdcProvider = PhysicalDbInfo.GetProvider().CreateCdcProvider(options);
                // Already enabled: success is reported without asking for columns.
                if (cdcProvider.IsCdcEnabled())
                {
                    InfoBoxInvoker.ShowMessage(
                        Form,
                        Localizable.Messages.CdcEnableSuccesfully.Text);
                    return true;
                }

                // The column picker lists the schema read through the logical database's provider.
                // The columns chosen there become the CDC provider's column set.
                var columnPicker = new FormColumnPickerWpf(
                    LogicalDbInfo
                        .GetProvider()
                        .GetTableSchema(TableInfo, LogicalDbInfo));
                // ShowDialog returns a nullable bool. Only an explicit false counts as
                // cancellation, so a null result goes on to enable CDC.
                if (columnPicker.ShowDialog() == false)
                {
                    return false;
                }

                cdcProvider.Columns = columnPicker.Columns.ToArray();
                cdcProvider.EnableTableCdc();
                InfoBoxInvoker.ShowMessage(
                    Form,
                    Localizable.Messages.CdcEnableSuccesfully.Text);
                return true;
            }
            catch (Exception ex)
            {
                // Errors here go to the WPF info box without an owner form, unlike the other CDC
                // operations.
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        /// <summary>
        /// The options carry the full schema read through the logical provider instead of
        /// TableInfo. Schema reading, provider creation and IsCdcEnabled run outside the try, so
        /// their exceptions propagate. Returns false only when the user declines the confirmation.
        /// </summary>
        protected bool DisableTableCdc()
        {
            var table = LogicalDbInfo
                .GetProvider()
                .GetTableSchema(TableInfo, LogicalDbInfo);

            var options = new CdcProviderOptions()
            {
                Table = table,
                DbInfo = PhysicalDbInfo,
                PhysicalTable = GetPhysicalTableName()
            };
            var cdcProvider = PhysicalDbInfo.GetProvider().CreateCdcProvider(options);
            // If CDC is already off, the disabled message is shown and no confirmation is asked.
            if (!cdcProvider.IsCdcEnabled())
            {
                InfoBoxInvoker.ShowMessage(
                    Form,
                    Localizable.Messages.CdcDisabledSuccesfully.Text);
                return true;
            }
            if (!IsConfirmed(Form, Localizable.Messages.CdcDoYouWantToDisableCdcOnTable.Text))
            {
                return false;
            }
            try
            {
                cdcProvider.DisableTableCdc();
                InfoBoxInvoker.ShowMessage(
                    Form,
                    Localizable.Messages.CdcDisabledSuccesfully.Text);
                return true;
            }
            catch (Exception ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
                return true;
            }
        }
    }

    /// <summary>
    /// CDC base for database source items. The logical database is the item's DbInfo. For admin-DB
    /// providers, the physical database and table name are resolved through the data model.
    /// </summary>
    public abstract class DataflowCommandCDCDatabaseSourceBase : DataflowCommandCDCBase
    {
        /// <summary>
        /// For IAdmDbProvider sources, scans the Table-type objects for one whose name equals
        /// LogicalDbInfo.TableName, using case-sensitive ordinal Equals; no match gives null. Other
        /// providers use the existing TableInfo only when its ActionName is non-empty.
        /// </summary>
        protected override TableInfo GetTableInfo()
        {
            if (LogicalDbInfo.DataProvider == DataProviderType.Excel)
            {
                return null;
            }
            if (LogicalDbInfo.GetProvider() is IAdmDbProvider)
            {
                foreach (TableInfo tableObject in LogicalDbInfo.GetProvider().GetTableObjects(LogicalDbInfo, TableObjectTypes.Table))
                {
                    if (tableObject.Name.Equals(LogicalDbInfo.TableName))
                    {
                        return tableObject;
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(LogicalDbInfo.TableInfo.ActionName))
                {
                    return null;
                }
                return LogicalDbInfo.TableInfo;
            }

            return default;
        }

        /// <summary>
        /// For data-model sources, looks up the model action named after the logical table and
        /// returns the database table name from its entity layout. Other providers return the
        /// TableInfo name, or null when its ActionName is empty.
        /// </summary>
        protected override string GetPhysicalTableName()
        {
            if (LogicalDbInfo.DataProvider == DataProviderType.Excel)
            {
                return default;
            }
            if (LogicalDbInfo.GetProvider() is IAdmDbProvider)
            {
                // The cast on the next line needs the action's ItemData to be a
                // DataModelItemDataEntityTable.
                GetDataModelInfo(LogicalDbInfo).ModelDocument.Actions.TryGet(LogicalDbInfo.TableName, out FlowDocumentItemAction a);
                return ((DataModelItemDataEntityTable)a.ItemData).DbLayout.TableName;
            }

            if (string.IsNullOrEmpty(LogicalDbInfo.TableInfo.ActionName))
            {
                return null;
            }
            return LogicalDbInfo.TableInfo.Name;
        }

        /// <summary>
        /// True when the source layout's incremental read strategy is trigger-based CDC. The direct
        /// cast throws if ItemData is not a database source.
        /// </summary>
        protected bool IsTriggerCdcSelected() =>
            ((DataflowItemDataSourceDatabase)ItemData).DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.TriggerCDC;


        /// <summary>
        /// Excel sources yield null here and in GetPhysicalDbInfo.
        /// </summary>
        protected override DatabaseInfo GetLogicalDbInfo()
        {
            var sourceItemData = ItemData as DataflowItemDataSourceDatabase;
            if (sourceItemData.DbInfo.DataProvider == DataProviderType.Excel)
            {
                return default;
            }
            return sourceItemData.DbInfo;
        }

        /// <summary>
        /// Because PopupEnabled tests PhysicalDbInfo first, the null returned for Excel sources
        /// hides the command.
        /// </summary>
        protected override DatabaseInfo GetPhysicalDbInfo()
        {
            var sourceItemData = ItemData as DataflowItemDataSourceDatabase;
            if (sourceItemData.DbInfo.DataProvider == DataProviderType.Excel)
            {
                return default;
            }
            // For admin-DB providers, the physical database is the one behind the item's data
            // model, or null if that model is not a DbDataModel. For plain databases, the logical
            // and physical databases are the same object.
            var dbAdmDbProvider = sourceItemData?.DbInfo?.GetProvider() as IAdmDbProvider;
            if (dbAdmDbProvider != null)
            {
                return (dbAdmDbProvider.GetModel(sourceItemData.DbInfo) as DbDataModel)?.DbInfo;
            }
            else
            {
                return sourceItemData.DbInfo;
            }
        }
    }

    /// <summary>
    /// CDC base for data-model query sources. The table is the query layout's base object, and the
    /// physical database comes from the query layout's data model.
    /// </summary>
    public abstract class DataflowCommandCDCDataModelQuerySourceBase : DataflowCommandCDCBase
    {
        /// <summary>
        /// Scans the Table-type objects of the item's database for the layout's BaseObjectName
        /// using case-sensitive Equals. A miss returns null, which hides the command through the
        /// base PopupEnabled.
        /// </summary>
        protected override TableInfo GetTableInfo()
        {
            var sourceItemData = ItemData as DataflowItemDataSourceDataModel;
            foreach (TableInfo tableObject in LogicalDbInfo.GetProvider().GetTableObjects(sourceItemData.DbInfo, TableObjectTypes.Table))
            {
                if (tableObject.Name.Equals(((DataModelLayoutBase)sourceItemData.Layout).BaseObjectName))
                {
                    return tableObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps the base object to its data-model action and returns the real table name from that
        /// entity's DbLayout.
        /// </summary>
        protected override string GetPhysicalTableName()
        {
            var sourceItemData = ItemData as DataflowItemDataSourceDataModel;
            GetDataModelInfo(sourceItemData.DbInfo).ModelDocument.Actions.TryGet(((DataModelLayoutBase)sourceItemData.Layout).BaseObjectName, out FlowDocumentItemAction a);
            return ((DataModelItemDataEntityTable)a.ItemData).DbLayout.TableName;
        }

        /// <summary>
        /// Same check as the database-source variant, but it reads the query layout's reader
        /// options.
        /// </summary>
        protected bool IsTriggerCdcSelected() =>
            ((DataflowItemDataSourceDataModel)ItemData).QueryLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.TriggerCDC;

        protected override DatabaseInfo GetLogicalDbInfo()
        {
            var sourceItemData = ItemData as DataflowItemDataSourceDataModel;
            return sourceItemData.DbInfo;
        }

        /// <summary>
        /// Null when the query's data model is not a DbDataModel, which hides the command.
        /// </summary>
        protected override DatabaseInfo GetPhysicalDbInfo()
        {
            var sourceItemData = ItemData as DataflowItemDataSourceDataModel;
            return (sourceItemData.QueryLayout.DataModel as DbDataModel)?.DbInfo;
        }
    }

    /// <summary>
    /// Base for table commands. The command is hidden when no database info can be found; otherwise
    /// the inherited popup rule decides.
    /// </summary>
    public abstract class DataflowCommandTableBase : DataFlowCommandBase
    {
        public override bool PopupEnabled
        {
            get
            {
                if (GetDbInfo() is null)
                {
                    return false;
                }

                return base.PopupEnabled;
            }
        }

        /// <summary>
        /// Returns the connection info only when the item can view table data and schema, a
        /// database is found, and the final table name is non-empty; otherwise returns null. For
        /// items with a DB layout, TableInfo is set to a new TableInfo built from the layout's
        /// table, on the object GetDbInfo returned.
        /// </summary>
        protected DatabaseInfo GetDbAndTableInfo()
        {
            var supportTableSchema = ItemData as ISupportsViewTableDataAndSchema;
            if (supportTableSchema is null)
            {
                return null;
            }

            var dbInfo = GetDbInfo();
            if (dbInfo is null)
            {
                return null;
            }

            if (ItemData is IHasDbLayout itemData)
            {
                dbInfo.TableInfo = new TableInfo(itemData.TableInfo);
            }

            return String.IsNullOrEmpty(dbInfo?.TableInfo?.Name) ? null : dbInfo;
        }

        /// <summary>
        /// Prefers the flow document's DbInfo when the document exposes one. Falls back to the
        /// item's own DbInfo, and returns null when neither is available.
        /// </summary>
        protected override DatabaseInfo GetDbInfo()
        {
            var dbInfo = (FlowDocument as IHasDbInfo)?.DbInfo;
            if (dbInfo is null)
            {
                var defaultDbInfo = ItemData as IHasDbInfo;
                if (defaultDbInfo is null)
                {
                    return null;
                }

                dbInfo = defaultDbInfo.DbInfo;
            }

            return dbInfo;
        }
    }

    public class FlowCommandChangeDataCaptureDatabaseSource : DataflowCommandCDCDatabaseSourceBase
    {
        public FlowCommandChangeDataCaptureDatabaseSource()
        {
            // Shares the change-data-capture descriptor with the data-model query variant.
            Descriptor = Localizable.Commands.FlowCommandChangeDataCapture;
        }

        public override bool PopupEnabled
        {
            get
            {
                if (PhysicalDbInfo is null || TableInfo is null)
                {
                    return false;
                }

                return base.PopupEnabled
                    && PhysicalDbInfo.GetProvider().SupportsDatabaseCdc;
            }
        }

        protected override void Perform()
        {
        }
    }

    public class FlowCommandChangeDataCaptureDataModelQuerySource : DataflowCommandCDCDataModelQuerySourceBase
    {
        public FlowCommandChangeDataCaptureDataModelQuerySource()
        {
            Descriptor = Localizable.Commands.FlowCommandChangeDataCapture;
        }

        public override bool PopupEnabled
        {
            get
            {
                // Only PhysicalDbInfo is checked here. The base getter then checks TableInfo,
                // which runs the table scan.
                if (PhysicalDbInfo is null)
                {
                    return false;
                }

                return base.PopupEnabled
                    && PhysicalDbInfo.GetProvider().SupportsDatabaseCdc;
            }
        }

        protected override void Perform()
        {
        }
    }

    public class FlowCommandCreateTable : DataflowCommandTableBase
    {
        public FlowCommandCreateTable() => Descriptor = Localizable.Commands.FlowCommandCreateTable;

        public override bool PopupEnabled
        {
            get
            {
                // Adds to the table base's rule: the item must expose DbInfo, and its provider
                // must not be Excel.
                if (base.PopupEnabled && ItemData is IHasDbInfo dbInfo)
                {
                    return !(dbInfo?.DbInfo.DataProvider == DataProviderType.Excel);    
                }
                
                return false;
            }
        }

        protected override void Perform()
        {
            try
            {
                // Resolves database and table info for the create operation. A null result ends
                // the command without a message.
                var dbAndTableInfo = this.GetDbInfo("CreateTable", null);
                if (dbAndTableInfo is null)
                {
                    return;
                }

                // TryCreateTable has three outcomes here. True means the table was created and
                // result names it; false with a null result means the item has no DB layout; false
                // with a result means that table already exists.
                if (ItemData.TryCreateTable(dbAndTableInfo, out var result))
                {
                    InfoBoxWPF.ShowMessage(String.Format(Localizable.Messages.TableP0CreatedSuccessfully.Text, result.FullName));
                    return;
                }

                if (result is null)
                {
                    InfoBoxWPF.ShowMessage(Localizable.Messages.CannotCreateTableForThisAction_ItDoesNotContainADbLayout.Text);
                    return;
                }

                InfoBoxWPF.ShowMessage(String.Format(Localizable.Messages.TableP0AlreadyExists.Text, result.FullName));
            }
            catch (Exception exc)
            {
                // Any failure, including one while resolving the info, is shown as an error on the
                // owning form.
                InfoBoxInvoker.ShowError(Form, exc);
            }
        }
    }

    public class FlowCommandDatabaseTable : DataflowCommandTableBase
    {
        public FlowCommandDatabaseTable() => Descriptor = Localizable.Commands.FlowCommandDatabaseTable;

        /// <summary>
        /// Always offered, whatever the item or database info.
        /// </summary>
        public override bool PopupEnabled => true;

        protected override void Perform()
        {
        }
    }

    public class FlowCommandEditDataModel : DataFlowCommandBase
    {
        public FlowCommandEditDataModel()
        {
            Name = nameof(FlowCommandEditDataModel);
            Descriptor = Localizable.Commands.FlowCommandEditDataModel;
        }

        public override bool PopupEnabled
        {
            get
            {
                // Shown only for data-model query sources that use an explicitly specified model
                // file with a non-blank resolved UNC path, and only while the command is enabled.
                if (ItemData is not DataflowItemDataSourceDataModel sourceItemData)
                {
                    return false;
                }

                var queryLayout = sourceItemData.QueryLayout;
                var isModelFile = queryLayout.DataModelSource == DataModelSource.UseSpecified;
                return Enabled
                    && ItemData is DataflowItemDataSourceDataModel
                    && isModelFile
                    && !string.IsNullOrWhiteSpace(queryLayout.DataModelPathResolved.UncPath);
            }
        }

        protected override void Perform()
        {
            var sourceItemData = ItemData as DataflowItemDataSourceDataModel;
            // Opens the model file as an IDE document in the data viewer's file context. The
            // null-forgiving operator relies on PopupEnabled having limited this command to
            // data-model sources.
            IdeManager.Instance.CreateFileDocumentAndOpen(sourceItemData!.QueryLayout.DataModelPathResolved.UncPath,
                JaldaLinContext.Client.DataViewer.GetFileContext());
        }
    }

    public class FlowCommandEditFile : DataFlowCommandBase
    {
        public FlowCommandEditFile()
            : this(null)
        {
        }

        /// <summary>
        /// With a non-blank path, the default descriptor is replaced by one whose menu text
        /// contains the path, shortened when long. Otherwise the generic edit descriptor stays.
        /// </summary>
        public FlowCommandEditFile(string filePath)
        {
            Name = nameof(FlowCommandEditFile);
            Descriptor = Localizable.Commands.FlowCommandEditFile;

            if (!string.IsNullOrWhiteSpace(filePath))
            {
                Descriptor = new LocalizableCommand
                {
                    MenuItemText = String.Format(Localizable.Strings.EditP0, TrimPathWithEllipsis(filePath))
                };
            }
        }

        /// <summary>
        /// Paths of at most 50 characters are returned unchanged. A 51-character or longer path
        /// goes to the shared short display name helper with the limit 50.
        /// </summary>
        private string TrimPathWithEllipsis(string filePath)
        {
            var maxLength = 50;
            if (filePath.Length <= maxLength)
            {
                return filePath;
            }

            return Common.GetShortDisplayFileName(filePath, maxLength);

        }

        /// <summary>
        /// Hidden when the item offers no non-blank file path.
        /// </summary>
        public override bool PopupEnabled
        {
            get
            {
                if (GetFilePath() is null)
                {
                    return false;
                }

                return base.PopupEnabled;
            }
        }

        /// <summary>
        /// Enabled also requires PopupEnabled, so the command cannot run without a file path.
        /// </summary>
        public override bool Enabled => base.Enabled && PopupEnabled;

        /// <summary>
        /// Returns null both for items that cannot edit a file and for blank paths, so callers need
        /// only a null check.
        /// </summary>
        private string GetFilePath()
        {
            if (ItemData is not ISupportsEditFile)
            {
                return null;
            }

            var filePath = (ItemData as ISupportsEditFile).FilePath;

            return string.IsNullOrWhiteSpace(filePath) ? null : filePath;
        }

        protected override void Perform()
        {
            string filePath = GetFilePath();

            if (filePath == null)
            {
                return;
            }

            // Opens the file in the data viewer with a context built from the current flow
            // document, an empty string and two nulls.
            JaldaLinContext.Client.DataViewer.OpenFile(filePath, new FlowDocumentContext(FlowDocument, string.Empty, null, null));
        }
    }

    public class FlowCommandEditPartnerProfile : DataFlowCommandBase
    {
        public FlowCommandEditPartnerProfile()
        {
            Name = nameof(FlowCommandEditPartnerProfile);
            Descriptor = Localizable.Commands.FlowCommandEditPartnerProfile;
        }

        public override bool PopupEnabled
        {
            get
            {
                // Limited to the four EDI item types. Each type is shown only when its options
                // carry a partner profile path with a non-empty UNC path.
                if (ItemData is not DataflowItemDataEdiParser and
                    not DataflowItemDataEdiFileSource and
                    not DataflowItemDataEdiFileDestination and
                    not DataflowItemDataEdiBuilder)
                {
                    return false;
                }

                if (ItemData is DataflowItemDataEdiParser ediParserItemData)
                {
                    return ediParserItemData.Options.PartnerFilePath != null &&
                           !string.IsNullOrEmpty(ediParserItemData.Options.PartnerFilePath.UncPath);
                }

                if (ItemData is DataflowItemDataEdiFileSource ediSourceItemData)
                {
                    return ediSourceItemData.Options.PartnerFilePath != null &&
                           !string.IsNullOrEmpty(ediSourceItemData.Options.PartnerFilePath.UncPath);
                }

                if (ItemData is DataflowItemDataEdiFileDestination ediDestinationItemData)
                {
                    return ediDestinationItemData.Options.PartnerFilePath != null &&
                           !string.IsNullOrEmpty(ediDestinationItemData.Options.PartnerFilePath.UncPath);
                }

                // By this point ItemData can only be an EDI builder, so the null-conditional
                // operator just guards the as-cast.
                var ediBuilderItemData = ItemData as DataflowItemDataEdiBuilder;

                return ediBuilderItemData?.Options.PartnerFilePath != null &&
                       !string.IsNullOrEmpty(ediBuilderItemData.Options.PartnerFilePath.UncPath);
            }
        }

        /// <summary>
        /// Opens the partner profile of whichever EDI type matches. The first matching branch opens
        /// the file and returns.
        /// </summary>
        protected override void Perform()
        {
            if (ItemData is DataflowItemDataEdiParser ediParserItemData)
            {
                IdeManager.Instance.CreateFileDocumentAndOpen(
                    ediParserItemData.Options.PartnerFilePath.UncPath,
                    JaldaLinContext.Client.DataViewer.GetFileContext());

                return;
            }

            if (ItemData is DataflowItemDataEdiFileSource ediSourceItemData)
            {
                IdeManager.Instance.CreateFileDocumentAndOpen(
                    ediSourceItemData.Options.PartnerFilePath.UncPath,
                    JaldaLinContext.Client.DataViewer.GetFileContext());

                return;
            }

            if (ItemData is DataflowItemDataEdiFileDestination ediDestinationItemData)
            {
                IdeManager.Instance.CreateFileDocumentAndOpen(
                    ediDestinationItemData.Options.PartnerFilePath.UncPath,
                    JaldaLinContext.Client.DataViewer.GetFileContext());

                return;
            }

            if (ItemData is DataflowItemDataEdiBuilder ediBuilderItemData)
            {
                IdeManager.Instance.CreateFileDocumentAndOpen(
                    ediBuilderItemData.Options.PartnerFilePath.UncPath,
                    JaldaLinContext.Client.DataViewer.GetFileContext());
            }
        }
    }

    /// <summary>
    /// Unlike the other commands here, this one reads the item from SelectedAction rather than
    /// ItemData.
    /// </summary>
    public class FlowCommandEditReportMiningDefinition : FlowCommandBase
    {
        public FlowCommandEditReportMiningDefinition()
        {
            Name = nameof(FlowCommandEditReportMiningDefinition);
            Descriptor = Localizable.Commands.FlowCommandEditReportMiningDefinition;
        }

        /// <summary>
        /// Requires a Ud item with a non-empty definition UNC path and excludes actions shared from
        /// the catalog.
        /// </summary>
        public override bool PopupEnabled =>
            SelectedAction.ItemData is DataflowItemDataUd itemData &&
            itemData.ReportMiningDefinitionFilePath != null &&
            !string.IsNullOrEmpty(itemData.ReportMiningDefinitionFilePath.UncPath) &&
            !IsCatalogSharedAction();

        protected override void Perform()
        {
            IdeManager.Instance.CreateFileDocumentAndOpen(
                ((DataflowItemDataUd)SelectedAction.ItemData).ReportMiningDefinitionFilePath.UncPath,
                JaldaLinContext.Client.DataViewer.GetFileContext());
        }
    }
}
