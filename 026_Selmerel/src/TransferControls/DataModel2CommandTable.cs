/*
 * Holds the data model commands that work on a real database table: show it in the database
 * browser, view its data or schema, create it, truncate it and open a query window. It also holds
 * a combo box command that switches the document's data provider. The table commands share
 * GetDbInfo, which resolves connection details from the selected item or the document. Each
 * Perform shows an error message when those details cannot be resolved. The provider command keeps
 * its combo box in step with the document every time its Enabled state is queried.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using Dataflow = Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.TransferControls
{
    public abstract class DataModel2CommandTableBase : DataModel2CommandBase
    {
        /// <summary>
        /// The command appears in the popup only when GetDbInfo can produce usable connection and
        /// table details.
        /// </summary>
        public override bool PopupEnabled => GetDbInfo() != null;



        /// <summary>
        /// Resolves which database and table the selected item refers to. The item's own DbInfo is
        /// tried first, and the document's is used when that one is missing or invalid. The table
        /// name in the result must not be empty, otherwise null is returned.
        /// </summary>
        protected override DatabaseInfo GetDbInfo()
        {
            if (!(Action?.ItemData is ISupportsViewTableDataAndSchema))
            {
                return null;
            }

            var dbInfo = ((ISupportsViewTableDataAndSchema)Action.ItemData).DbInfo;

            if (dbInfo == null || !dbInfo.IsValid())
            {
                // Falls back to the document-level connection, for example when the item itself
                // has no connection configured.
                dbInfo = (DataModelDocumentBase as IHasDbInfo)?.DbInfo;
            }

            if (Action.ItemData is IHasDbLayout hasDbLayout && dbInfo != null)
            {
                // The table info is set on the resolved DbInfo object itself and replaces whatever
                // table it held with a new TableInfo built from the item's layout.
                dbInfo.TableInfo = new TableInfo(hasDbLayout.TableInfo);
            }

            var emptyDbInfo = string.IsNullOrEmpty(dbInfo?.TableInfo?.Name);
            var dbInfoValid = dbInfo != null && dbInfo.IsValid();

            // Both conditions must hold. A valid connection with a blank table name still yields
            // null, and so does a named table whose DbInfo fails IsValid.
            if (!emptyDbInfo && dbInfoValid)
            {
                return dbInfo;
            }

            return null;

        }
    }

    public class DataModel2CommandDatabaseTable : DataModel2CommandTableBase
    {
        public DataModel2CommandDatabaseTable()
        {
            Descriptor = Localizable.Commands.FlowCommandDatabaseTable;
        }

        /// <summary>
        /// This overrides the base rule, so this command and all its subclasses stay in the popup
        /// even when GetDbInfo would return null. Each subclass reports the problem when it runs
        /// instead.
        /// </summary>
        public override bool PopupEnabled => true;

        protected override void Perform() { }
    }

    public class DataModel2CommandShowTableInDbBrowser : DataModel2CommandDatabaseTable
    {
        public DataModel2CommandShowTableInDbBrowser()
        {
            Descriptor = Localizable.Commands.FlowCommandShowTableInDbBrowser;
        }

        protected override void Perform()
        {
            // The details are resolved again at run time, because the popup check no longer
            // guarantees them.
            var dbInfo = GetDbInfo();

            if (dbInfo == null)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DatabaseInformationIsEitherNotProvidedOrIncomplete_SystemCannotConnectToDatabaseServer.Text);
                return;
            }

            JaldaLinContext.Client.DataViewer.ShowTableInDbBrowser(dbInfo, dbInfo.TableInfo);
        }
    }

    public class DataModel2CommandViewTable : DataModel2CommandDatabaseTable
    {
        public DataModel2CommandViewTable()
        {
            Descriptor = Localizable.Commands.FlowCommandViewTable;
        }

        protected override void Perform()
        {
            var dbInfo = GetDbInfo();

            if (dbInfo == null)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DatabaseInformationIsEitherNotProvidedOrIncomplete_SystemCannotConnectToDatabaseServer.Text);
                return;
            }

            JaldaLinContext.Client.DataViewer.ShowTableData(dbInfo, dbInfo.TableInfo);
        }
    }

    public class DataModel2CommandViewSchema : DataModel2CommandDatabaseTable
    {
        public DataModel2CommandViewSchema()
        {
            Descriptor = Localizable.Commands.FlowCommandViewSchema;
        }

        protected override void Perform()
        {
            var dbInfo = GetDbInfo();

            if (dbInfo == null)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DatabaseInformationIsEitherNotProvidedOrIncomplete_SystemCannotConnectToDatabaseServer.Text);
                return;
            }

            JaldaLinContext.Client.DataViewer.ShowTableSchema(dbInfo, dbInfo.TableInfo);
        }
    }

    public class DataModel2CommandCreateTable : DataModel2CommandDatabaseTable
    {
        public DataModel2CommandCreateTable()
        {
            Descriptor = Localizable.Commands.FlowCommandCreateTable;
        }

        protected override void Perform()
        {
            try
            {
                var dbInfo = GetDbInfo();

                if (dbInfo == null)
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.DatabaseInformationIsEitherNotProvidedOrIncomplete_SystemCannotConnectToDatabaseServer.Text);
                    return;
                }

                // TryCreateTable reports three outcomes. True means the table was created. False
                // with a null table info means the item has no layout. False with a table info
                // means the table already exists.
                if (Action.ItemData.TryCreateTable(dbInfo, out var newTableInfo))
                {
                    InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.TableP0CreatedSuccessfully.Text, newTableInfo.FullName));
                }
                else
                {
                    if (newTableInfo == null)
                    {
                        InfoBoxWPF.ShowMessage(Localizable.Messages.CannotCreateTableForThisAction_ItDoesNotContainADbLayout.Text);
                    }
                    else
                    {
                        InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.TableP0AlreadyExists.Text, newTableInfo.FullName));
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception from resolving or creating the table is shown to the user through
                // the command's Form rather than passed on.
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }

    public class DataModel2CommandTruncateTable : DataModel2CommandDatabaseTable
    {
        public DataModel2CommandTruncateTable()
        {
            // An explicit Name is set here, whereas the other table commands set only a
            // Descriptor.
            Name= "FlowCommand2TruncateTable";
            Descriptor = Localizable.Commands.DbBrowserCommandTruncateTable;
        }

        protected override void Perform()
        {
            var dbInfo = GetDbInfo();

            if (dbInfo == null)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DatabaseInformationIsEitherNotProvidedOrIncomplete_SystemCannotConnectToDatabaseServer.Text);
                return;
            }

            // The table is truncated only after the user confirms the prompt. Declining leaves the
            // data untouched.
            if(IsConfirmed(Form,"All data in the table will be erased. Are you sure you want to continue?"))
            {
                JaldaLinContext.Client.DataViewer.TruncateTable(dbInfo, dbInfo.TableInfo);
            }
        }
    }

    public class DataModel2CommandOpenQueryWindow : DataModel2CommandBase
    {
        public DataModel2CommandOpenQueryWindow()
        {
            Descriptor = Localizable.Commands.FlowCommandOpenQueryWindow;
        }
        private IFlowItemData ItemData => Action?.ItemData;

        /// <summary>
        /// Shown only when the command is enabled and the item carries a non-null DbInfo. Unlike
        /// the table commands, this does not fall back to the document.
        /// </summary>
        public override bool PopupEnabled => Enabled && (ItemData as IHasDbInfo)?.DbInfo is not null;

        protected override void Perform()
        {
            // Item data without database information makes the command do nothing, without any
            // message.
            if (ItemData is not IHasDbInfo hasDbInfo)
            {
                return;
            }

            var dbInfo = hasDbInfo.DbInfo;

            if (dbInfo == null)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DatabaseInformationIsEitherNotProvidedOrIncomplete_SystemCannotConnectToDatabaseServer.Text);
                return;
            }
            // The query window starts empty unless the item is a SQL query data source, in which
            // case its SQL statement is loaded.
            string query = string.Empty;
            // Check if ItemData is a SQL query data provider
            if (ItemData is Dataflow.DataflowItemDataSourceSqlQuery dataflowItemDataSourceSqlQuery)
            {
                query = dataflowItemDataSourceSqlQuery.SqlStatement;
            }
            JaldaLinContext.Client.DataViewer.CreateQueryWindow(dbInfo, string.Empty, query, true);
        }
    }

    public class DataModel2CommandChangeDataProvider : DataModel2CommandBase
    {
        /// <summary>
        /// Set while SetComboBox changes the selection in code, so the change handler does not
        /// treat that as a user choice.
        /// </summary>
        private bool _changedProgrammatically;
        public DataModel2CommandChangeDataProvider()
        {
            Descriptor = new LocalizableCommand { MenuItemText = Localizable.Menu.Provider };
            ComboBox = new DbProviderComboBox(this);
            ComboBox.SelectedIndexChanged += _ComboBox_ControlValueChanged;
        }
        public DbProviderComboBox ComboBox { get; }

        private void _ComboBox_ControlValueChanged(object sender, EventArgs e)
        {
            if (_changedProgrammatically) return;

            if (ComboBox.SelectedItem == null) return;

            var itemValue = ComboBox.SelectedItem as string;

            // The combo box lists the enum descriptions, so the selected text is mapped back to
            // its DataProviderType value.
            var selectedItem = (DataProviderType)EnumProcessor.GetValueForDescription(typeof(DataProviderType), itemValue);

            HandleDbProviderChange(selectedItem);
        }

        private void HandleDbProviderChange(DataProviderType selectedProvider)
        {
            DiagramViewDataModel.ChangeDataProvider(selectedProvider);
        }

        /// <summary>
        /// Reading Enabled has a side effect: each query moves the combo box selection to the
        /// document's current provider. With no diagram view or document, the command is disabled
        /// and the combo box is left alone.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (DiagramView == null || DataModelDocumentBase == null)
                {
                    return false;
                }

                SetComboBox();
                return base.Enabled;
            }
        }

        private void SetComboBox()
        {
            // The flag wraps only the assignment. The SelectedIndexChanged handler fires while it
            // is true and returns early.
            _changedProgrammatically = true;
            var provider = EnumProcessor.GetDescription(typeof(DataProviderType), DataModelDocumentBase?.DataProvider);
            ComboBox.SelectedItem = provider;
            _changedProgrammatically = false;
        }
    }
}
