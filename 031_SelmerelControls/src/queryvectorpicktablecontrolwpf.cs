/*
 * Lets the user pick a source table or view for a dataflow item whose layout is a DbLayout.
 * RefreshView checks that the saved table still exists and gives the picker the layout's
 * connection info. It sets _ModifiedByRefresh while doing this, so picker events during the
 * refresh are ignored. When the user picks a table, BuildTableLayout rebuilds the record layout
 * for it, carries the old reader options across, and points them at the new table. The item's
 * layout is replaced only when that build succeeds.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Database;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using TableControlUsage = Selmerel.UserInterface.TableControlUsage;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for QueryVectorPickTableControlWPF.xaml
    /// </summary>
    public partial class QueryVectorPickTableControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public QueryVectorPickTableControlWPF()
        {
            InitializeComponent();
            // The picker is restricted to source use and to tables and views.
            PickTableControl.tableInfoControl.TableControlUsage = TableControlUsage.Source;
            PickTableControl.tableInfoControl.TableObjectTypes = TableObjectTypes.Table | TableObjectTypes.View;
            PickTableControl.tableInfoControl.TableInfoChanged += tableInfoControl_TableInfoChanged;
        }

        /// <summary>
        /// A direct cast, so an action of another type throws here rather than giving null.
        /// </summary>
        public DataflowItemDataWithLayout ItemData => (DataflowItemDataWithLayout)Action;

        /// <summary>
        /// Read through the current layout on every access, so after ItemData.Layout is replaced it
        /// refers to the new layout's reader options.
        /// </summary>
        DbReaderOptions Options => ((DbLayout)ItemData.Layout).ReaderOptions;

        private void tableInfoControl_TableInfoChanged(object sender, EventArgs e)
        {
            // Changes raised while RefreshView is filling the picker do not rebuild the layout.
            if (_ModifiedByRefresh)
                return;

            var layout = BuildTableLayout();
            if (layout != null)
            {
                ItemData.Layout = layout;
            }
        }

        private DbLayout BuildTableLayout()
        {
            try
            {
                var layout = ItemData.Layout as DbLayout;
                // A non-DbLayout yields a new empty DbLayout, which the caller then stores as the
                // item's layout.
                if (layout == null)
                    return new DbLayout();

                // The existing reader options are captured before the builder produces a layout.
                // They are reattached and pointed at the newly picked table.
                var options = layout.ReaderOptions;

                layout = (DbLayout)new DbLayoutBuilder(layout.DbInfo, PickTableControl.tableInfoControl.TableInfo)
                    .BuildRecordLayout(null, true, null, true);

                layout.ReaderOptions = options;
                layout.ReaderOptions.DbInfo.TableInfo = PickTableControl.tableInfoControl.TableInfo;

                return layout;
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
                // A failed build yields null, so the caller keeps the previous layout.
                return null;
            }
        }

        protected override void RefreshView()
        {
            try
            {
                _ModifiedByRefresh = true;

                // A direct cast that is not covered by the database catch blocks below.
                var layout = ((DbLayout)ItemData.Layout);

                // A saved table that no longer exists is cleared, so the picker opens with no
                // selection instead of a stale name. With no table selection there is nothing to
                // check, and the picker opens with no selection.
                if (Options.DbInfo.TableInfo != null
                    && !Options.DbInfo.GetProvider().DoesTableExist(Options.DbInfo, Options.DbInfo.TableInfo))
                {
                    layout.ReaderOptions.DbInfo.TableInfo = null;
                    layout.ReaderOptions.DbInfo.TableName = string.Empty;
                }

                // The picker receives a DataSource over the layout's connection info, with the
                // table already cleared if it was missing.
                PickTableControl.tableInfoControl.CurrentInstance =
                    new DataSource(layout.ReaderOptions.DbInfo);
            }
            catch (DbProviderException ex)
            {
                // Provider errors and ADO.NET DbException are shown to the user. Other exceptions
                // are not caught here.
                InfoBoxWPF.ShowError(ex);
            }
            catch (System.Data.Common.DbException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                // Cleared on every path, including after a caught database error.
                _ModifiedByRefresh = false;
            }
        }
    }
}
