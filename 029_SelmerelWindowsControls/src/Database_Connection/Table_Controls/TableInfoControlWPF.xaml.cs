/*
 * Hosts one table-selection control, chosen by TableControlUsage, inside a panel, and forwards
 * that control's events and truncate-checkbox settings. Setting CurrentInstance (outside design
 * mode) or TableInfo rebuilds the inner control through RefreshView. TableControlUsage, the entity
 * type lists, the captions and TableObjectTypes should therefore be set before those two, because
 * they are read only during a rebuild. The inner control is added to the panel, given DbInfo and
 * subscribed to only when a data source is present. TableInfo and DbInfo read and write through
 * CurrentInstance.DatabaseInfo rather than keeping their own copies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls.Database_Connection.Table_Controls
{
    using ITableInfoControl = Selmerel.UserInterface.ITableInfoControl;
    using TableControlUsage = Selmerel.UserInterface.TableControlUsage;

    /// <summary>
    /// Interaction logic for TableInfoControl.
    /// </summary>
    public partial class TableInfoControlWPF : BaseUserControlWPF, ITableInfoControl, IConnectionControl
    {
        /// <summary>
        /// Backing field for CurrentInstance; assigning it directly skips RefreshView.
        /// </summary>
        private DataSource _DataSource;

        /// <summary>
        /// Inner control built by the latest RefreshView. It is null for usage None and left
        /// unchanged for a usage value that no case handles.
        /// </summary>
        public ITableInfoControl connectionControl;

        /// <summary>
        /// Initializes a new instance of the TableInfoControlWPF class.
        /// </summary>
        public TableInfoControlWPF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copied to a list as FilteredEntityTypes on each pick-existing rebuild, so a later change
        /// to this sequence needs another RefreshView to take effect.
        /// </summary>
        public IEnumerable<DataModelEntityType> DataModelEntityFilteredTypes { get; set; } = DataModelItemDataEntityTable.GetDataVaultSystemEntityTypes();

        public IEnumerable<DataModelEntityType> DataModelEntityAllowedTypes { get; set; } = new DataModelEntityType[]{DataModelEntityType.All};
        public TableObjectTypes TableObjectTypes { get; set; } = TableObjectTypes.Table;

        /// <summary>
        /// This is the exposed datasource objects that will store the information of the selected database. It will not however do
        /// anything on selection of database magically.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataSource CurrentInstance
        {
            get { return _DataSource; }
            set 
            { 
                _DataSource = value;

                // In the designer only the value is stored and no inner control is built.
                if (DesignMode) return;

                RefreshView();
            }
        }

        public string CurrentTableName { get; set; }

        public TableControlUsage TableControlUsage { get; set; }

        protected override void RefreshView()
        {
            // Each call builds a new inner control. The two combined cases differ only in the
            // flag: true for the existing-as-default case and false for the
            // create-or-replace-as-default case.
            switch (TableControlUsage)
            {
                case TableControlUsage.None:
                    connectionControl = null;
                    break;
                case TableControlUsage.PickExisting:
                    connectionControl = new SelectExistingTableControlWPF
                    {
                        FilteredEntityTypes = DataModelEntityFilteredTypes.ToList(),
                        AllowedEntityType = DataModelEntityAllowedTypes.ToList()
                    };
                    break;
                case TableControlUsage.CreateOrReplace:
                    connectionControl = new CreateOrReplaceControlWPF();
                    break;
                case TableControlUsage.BothWithExistingAsDeafult:
                    connectionControl = new BothOptionsWithDefaultOptionsWPF(true);
                    break;
                case TableControlUsage.BothWithCreateOrReplaceAsDefault:
                    connectionControl = new BothOptionsWithDefaultOptionsWPF(false);
                    break;
                // An unlisted usage value keeps whichever control the previous refresh built.
                default:
                    break;
            }

            // Captions are pushed only when they are non-empty, so an empty caption leaves the
            // inner control's own text in place.
            if (connectionControl != null && !string.IsNullOrEmpty(CreateReplaceTableText))
                connectionControl.CreateReplaceTableText = CreateReplaceTableText;
            if (connectionControl != null && !string.IsNullOrEmpty(PickTableText))
                connectionControl.PickTableText = PickTableText;

            // The panel is cleared even when nothing will be added, so a null data source or usage
            // None leaves it empty.
            panel.Children.Clear();

            if (connectionControl != null && CurrentInstance != null)
            {
                connectionControl.TableObjectTypes = TableObjectTypes;
                connectionControl.DbInfo = CurrentInstance.DatabaseInfo;

                panel.Children.Add(connectionControl as UserControl);

                connectionControl.TableInfoChanged += connectionControl_TableInfoChanged;
                connectionControl.TruncateTableCheckChanged += ConnectionControl_TruncateTableCheckChanged;
            }
        }

        private void ConnectionControl_TruncateTableCheckChanged(object sender, EventArgs e)
        {
            // Passes on the inner control's sender. TableInfoChanged, by contrast, is re-raised
            // with this control as the sender.
            TruncateTableCheckChanged?.Invoke(sender, e);
        }

        private void connectionControl_TableInfoChanged(object sender, EventArgs e)
        {
            RaiseTableInfoChangedEvent();
        }

        private void RaiseTableInfoChangedEvent()
        {
            TableInfoChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Caption passed to the inner control for the create/replace table option when not empty.
        /// </summary>
        public string CreateReplaceTableText { get; set; }

        /// <summary>
        /// Caption passed to the inner control for the pick table option when not empty.
        /// </summary>
        public string PickTableText { get; set; }

        /// <summary>
        /// Stores the selected table information. Same as accessing CurrentInstance.DatabaseInfo.TableInfo or setting the
        /// values. Both options will work.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableInfo TableInfo
        {
            // Null when no data source is set.
            get { return CurrentInstance?.DatabaseInfo.TableInfo; }
            set 
            { 
                // Without a data source the value is discarded, but the view is still rebuilt.
                if (CurrentInstance != null) 
                    CurrentInstance.DatabaseInfo.TableInfo = value;

                RefreshView();
            }
        }


        /// <summary>
        /// This event is fired when the Table Information is changed.
        /// </summary>
        public event EventHandler<EventArgs> TableInfoChanged;

        public event EventHandler<EventArgs> TruncateTableCheckChanged;

        /// <summary>
        /// This stores the Database Information for the selected database. Same as accessing CurrentInstance.DatabaseInfo or vice versa.
        /// Both options exist
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo DbInfo
        {
            // Requires CurrentInstance. With it null, both the getter and the setter throw
            // NullReferenceException, unlike TableInfo.
            get { return CurrentInstance.DatabaseInfo; }
            set { CurrentInstance.DatabaseInfo = value; }
        }

        public bool TruncateCheckBoxIsVisible
        {
            // Reads false and ignores writes while no inner control exists. Every rebuild replaces
            // the control, so these three settings must be applied again after a refresh.
            get => connectionControl?.TruncateCheckBoxIsVisible ?? false;
            set
            {
                if (connectionControl != null)
                    connectionControl.TruncateCheckBoxIsVisible = value;
            }
        }

        public bool TruncateCheckBoxIsChecked
        {
            get => connectionControl?.TruncateCheckBoxIsChecked ?? false;
            set
            {
                if (connectionControl != null)
                    connectionControl.TruncateCheckBoxIsChecked = value;
            }
        }

        public bool TruncateCheckBoxIsEnabled
        {
            get => connectionControl?.TruncateCheckBoxIsEnabled ?? false;
            set
            {
                if (connectionControl != null)
                    connectionControl.TruncateCheckBoxIsEnabled = value;
            }
        }

        public void FinalizeTableName()
        {
            // Throws NullReferenceException when no inner control has been built, for example with
            // usage None or before any refresh.
            connectionControl.FinalizeTableName();
        }

    }
}
