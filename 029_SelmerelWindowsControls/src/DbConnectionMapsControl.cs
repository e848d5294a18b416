/*
 * A user control that lists database connection maps in a two-column grid and edits the
 * replacement connection of the selected map in an embedded connection panel. The grid's first
 * column shows the original connection and its second shows the replacement. Assigning
 * DbConnectionMaps rebuilds the grid. Selecting a row that already has a replacement loads it into
 * the panel, and double-clicking a row without one creates a replacement first. A timer then
 * copies the panel's data source back into _CurrentMap and redraws the replacement column, so
 * _CurrentMap is the state shared by selection, editing and the timer. Owners must call Clean to
 * stop that timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.WindowsControls
{
	public class DbConnectionMapsControl : BaseUserControl, ICleanable
	{
		/// <summary>
		/// Localized text used as both the header and the Name of a column, so RefreshGrid can
		/// index cells by it; it is read once, when the type is initialized.
		/// </summary>
		private static readonly string ORIGINAL = Localizable.Strings.OriginalConnection;

		private static readonly string REPLACEMENT = Localizable.Strings.ReplacementConnection;

		/// <summary>
		/// The map whose replacement the panel is editing; the timer writes panel changes into this
		/// map's NewInfo.
		/// </summary>
		protected DatabaseInfoMap _CurrentMap;

		private DatabaseInfoMapCollection _DbConnectionMaps;

		private System.ComponentModel.IContainer components = null;

		private DataSourceCollectionControlWithOnlyConnectionInfo connectionInfoControl;

		internal SelmerelDataGridView dataGridView;

		protected Label labelDatabaseConnectionDescription;

		protected SelmerelNavigationBarPanel navigationBarPanelDetails;

		private Panel panelTop;

		private Splitter splitter;

		private QuaneniaSoftware.UIStudio.Bar.ToolBar toolBar;

		public DbConnectionMapsControl()
		{
			InitializeComponent();

			// Must follow InitializeComponent, which creates dataGridView.
			BuildGrid();

			BuildToolbar();

			// Each tick syncs the panel into the current map and redraws the grid;
			// InitializeComponent sets Interval to 1000.
			Timer.Start();
			Timer.Tick += Timer_Tick;
			dataGridView.CurrentCellChanged += dataGridView_CurrentCellChanged;
			dataGridView.CellDoubleClick += dataGridView_CellDoubleClick;
		}

		public DatabaseInfoMapCollection DbConnectionMaps
		{
			get { return _DbConnectionMaps; }
			set
			{
				_DbConnectionMaps = value;
				// Replacing the collection rebuilds every row, and FillGrid then reapplies the
				// selection.
				RefreshView();
			}
		}
		

		/// <summary>
		/// Stops the timer and detaches its handler; FormDbConnectionMapsEditor calls this when it
		/// closes.
		/// </summary>
		public void Clean()
		{
			Timer.Stop();
			Timer.Tick -= Timer_Tick;
		}

		private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (dataGridView.SelectedRows.Count == 0)
				return;

			// Only maps without a replacement get one created here; maps that already have one are
			// opened by selection.
			if ((dataGridView.SelectedRows[0].Tag as DatabaseInfoMap).NewInfo == null)
			{
				AddMap(dataGridView.SelectedRows[0].Tag as DatabaseInfoMap);
			}
		}

		private void dataGridView_CurrentCellChanged(object sender, EventArgs e)
		{
			PerformCellChangedAction();
		}

        protected virtual void PerformCellChangedAction()
        {
            if (dataGridView.SelectedRows.Count == 0)
                return;

            DatabaseInfoMap info;

            info = dataGridView.SelectedRows[0].Tag as DatabaseInfoMap;

            if (info == null)
                return;

            if (info.NewInfo != null)
            {
                EditMap(info);
            }
            else
            {
                // Hiding the panel also stops the timer from copying into this map, because
                // RefreshNewConnectionInfo requires the panel to be visible.
                connectionInfoControl.CurrentInstance = null;
                connectionInfoControl.Visible = false;
            }

            // Set even when the panel is hidden, so _CurrentMap always follows the last selected
            // map.
            _CurrentMap = info;
        }

		protected void RefreshGrid()
		{
			foreach (DataGridViewRow grdRow in dataGridView.Rows)
			{
				if (grdRow.Tag == null)
				{
					continue;
				}
				// A map without a replacement shows an empty cell.
				grdRow.Cells[REPLACEMENT].Value = ((grdRow.Tag as DatabaseInfoMap).NewInfo != null ? (grdRow.Tag as DatabaseInfoMap).NewInfo.GetDetail(true) : string.Empty);
			}
		}

		private void RefreshView()
		{
            FillGrid();
		}

		internal virtual void AddMap(DatabaseInfoMap map)
		{
			// The new replacement inherits the original's provider and CreateNewTable flag, and
			// EditMap then locks the provider.
			map.NewInfo = new DatabaseInfo();
			//Copy databaseprovider from source connection
			map.NewInfo.DataProvider = map.CurrentInfo.DataProvider;
			map.NewInfo.CreateNewTable = map.CurrentInfo.CreateNewTable;
			EditMap(map);
		}

		internal void RemoveMap(DatabaseInfoMap map)
		{
			// Clearing NewInfo and hiding the panel together keeps the timer from writing into a
			// removed replacement.
			map.NewInfo = null;
			connectionInfoControl.CurrentInstance = null;
			connectionInfoControl.Visible = false;

			RefreshGrid();
		}

		internal virtual DialogResult EditMap(DatabaseInfoMap map)
		{
			var recentItems = new List<DataProviderType>();
			recentItems.Add(map.NewInfo.DataProvider);

			// A one-item filter holding the replacement's own provider, with the combo disabled
			// below, keeps the user on that provider.
			connectionInfoControl.DataProviderTypeFilter = recentItems;
			connectionInfoControl.RecentlyUsed = new List<DataSource>(DefaultManager.RetrieveRecentDataSources(recentItems));
			// The panel edits a DataSource built from NewInfo; edits reach the map only through
			// RefreshNewConnectionInfo on the timer.
			connectionInfoControl.CurrentInstance = new DataSource(map.NewInfo);
			connectionInfoControl.Visible = true;
			connectionInfoControl.DisableProviderTypeCombo = true;
			connectionInfoControl.AskForDatabaseName = true;
			connectionInfoControl.ShowSchema = true;
			_CurrentMap = map;

			RefreshGrid();

			// Always OK here; the popup subclass returns the dialog's real result.
			return DialogResult.OK;
		}

        protected virtual void RefreshNewConnectionInfo()
        {
            // Panel visibility doubles as the sign that _CurrentMap.NewInfo is set, since every
            // path that hides the panel also clears or skips it.
            if (_CurrentMap != null && connectionInfoControl.Visible)
            {
                // The panel's DatabaseInfo replaces NewInfo entirely, so CreateNewTable is saved
                // and restored; if it was true, it stays true after the swap.
                var tmp = _CurrentMap.NewInfo.CreateNewTable;
                _CurrentMap.NewInfo = (connectionInfoControl.CurrentInstance as DataSource).DatabaseInfo;
                _CurrentMap.NewInfo.CreateNewTable = tmp;
            }
        }

		private void FillGrid()
		{
            dataGridView.Rows.Clear();

            if (DbConnectionMaps == null)
                return;

            var i = 0;

            foreach (DatabaseInfoMap map in DbConnectionMaps)
            {
                dataGridView.Rows.Add(map.CurrentInfo.GetDetail(true), (map.NewInfo != null ? map.NewInfo.GetDetail(true) : ""));
                // Rows were cleared first and each Add appends one row, so i is the index of the
                // row just added.
                dataGridView.Rows[i].Tag = map;

                i++;
            }

            // Syncs the panel with whichever row is selected after the refill.
            PerformCellChangedAction();
        }

		private void BuildGrid()
		{
			var column1 = new DataGridViewTextBoxColumn();
			column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			column1.HeaderText = column1.Name = ORIGINAL;
			column1.ReadOnly = true;
			column1.Width = 250;
			var column2 = new DataGridViewTextBoxColumn();
			column2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			column2.HeaderText = column2.Name = REPLACEMENT;
			column2.ReadOnly = true;
			column2.Width = 250;

			dataGridView.Columns.AddRange(new DataGridViewColumn[] {
																	   column1,
																	   column2
																   });
		}

		private void BuildToolbar()
		{
			var builder = new DbConnectionMapControlToolbarBuilder();
			builder.Control = this;
			builder.BuildToolbar(toolBar);
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			IdeManager.Instance.RefreshEnabledDisabled(toolBar.CommandLinks);
            // Copying the panel into the map before RefreshGrid makes the replacement column show
            // the latest edits on the same tick.
            RefreshNewConnectionInfo();
            RefreshGrid();
		}
		#region Localization

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			this.toolBar.Text = Localizable.Controls.DbConnectionMapsControl_toolBar_Text;
			this.labelDatabaseConnectionDescription.Text =
				Localizable.Controls.DbConnectionMapsControl_labelDatabaseConnectionDescription_Text;
			this.navigationBarPanelDetails.Text =
				Localizable.Controls.DbConnectionMapsControl_navigationBarPanelDetails_Text;
		}

		#endregion Localization

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panelTop = new System.Windows.Forms.Panel();
            this.toolBar = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            this.labelDatabaseConnectionDescription = new System.Windows.Forms.Label();
            this.dataGridView = new Selmerel.IDE.SelmerelDataGridView();
            this.splitter = new System.Windows.Forms.Splitter();
            this.connectionInfoControl = new Selmerel.Persistence.DataSourceCollectionControlWithOnlyConnectionInfo();
            this.navigationBarPanelDetails = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelDetails)).BeginInit();
            this.navigationBarPanelDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // Timer
            // 
            this.Timer.Interval = 1000;
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.SystemColors.Window;
            this.panelTop.Controls.Add(this.toolBar);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(530, 26);
            this.panelTop.TabIndex = 0;
            // 
            // toolBar
            // 
            this.toolBar.BackColor = System.Drawing.SystemColors.Window;
            this.toolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Name = "toolBar";
            this.toolBar.Size = new System.Drawing.Size(530, 23);
            this.toolBar.TabIndex = 0;
            this.toolBar.Text = "toolBar1";
            // 
            // labelDatabaseConnectionDescription
            // 
            this.labelDatabaseConnectionDescription.AutoEllipsis = true;
            this.labelDatabaseConnectionDescription.BackColor = System.Drawing.SystemColors.Window;
            this.labelDatabaseConnectionDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelDatabaseConnectionDescription.ForeColor = System.Drawing.Color.DarkBlue;
            this.labelDatabaseConnectionDescription.Location = new System.Drawing.Point(0, 26);
            this.labelDatabaseConnectionDescription.Name = "labelDatabaseConnectionDescription";
            this.labelDatabaseConnectionDescription.Size = new System.Drawing.Size(530, 30);
            this.labelDatabaseConnectionDescription.TabIndex = 0;
            this.labelDatabaseConnectionDescription.Text = global::Selmerel.Localization.Localizable.Messages.AlternateConnectionInformation.Text;
            this.labelDatabaseConnectionDescription.Visible = false;
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView.DisplayDeleteCommand = true;
            this.dataGridView.DisplayNullValues = false;
            this.dataGridView.DisplayRowNumbers = false;
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Top;
            this.dataGridView.GridColor = System.Drawing.Color.LightGray;
            this.dataGridView.Location = new System.Drawing.Point(0, 56);
            this.dataGridView.MRUTag = null;
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowHeadersWidth = 20;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.Size = new System.Drawing.Size(530, 150);
            this.dataGridView.TabIndex = 1;
            // 
            // splitter
            // 
            this.splitter.BackColor = System.Drawing.SystemColors.Window;
            this.splitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter.Location = new System.Drawing.Point(0, 206);
            this.splitter.Name = "splitter";
            this.splitter.Size = new System.Drawing.Size(530, 3);
            this.splitter.TabIndex = 2;
            this.splitter.TabStop = false;
            // 
            // connectionInfoControl
            // 
            this.connectionInfoControl.AllowSkinning = true;
            this.connectionInfoControl.AskForDatabaseName = false;
            this.connectionInfoControl.BackColor = System.Drawing.SystemColors.Window;
            this.connectionInfoControl.DataSourcesVisible = false;
            this.connectionInfoControl.DisableProviderTypeCombo = false;
            this.connectionInfoControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.connectionInfoControl.IsServerConnection = false;
            this.connectionInfoControl.Location = new System.Drawing.Point(0, 18);
            this.connectionInfoControl.Margin = new System.Windows.Forms.Padding(4);
            this.connectionInfoControl.Name = "connectionInfoControl";
            this.connectionInfoControl.ShowAdditionalAttributes = false;
            this.connectionInfoControl.Size = new System.Drawing.Size(530, 233);
            this.connectionInfoControl.TabIndex = 3;
            this.connectionInfoControl.Visible = false;
            this.connectionInfoControl.WhereClause = null;
            // 
            // navigationBarPanelDetails
            // 
            this.navigationBarPanelDetails.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanelDetails.Controls.Add(this.connectionInfoControl);
            this.navigationBarPanelDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanelDetails.Location = new System.Drawing.Point(0, 209);
            this.navigationBarPanelDetails.Name = "navigationBarPanelDetails";
            this.navigationBarPanelDetails.Size = new System.Drawing.Size(530, 251);
            this.navigationBarPanelDetails.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Metro;
            this.navigationBarPanelDetails.TabIndex = 4;
            this.navigationBarPanelDetails.Text = global::Selmerel.Localization.Localizable.Messages.AlternateConnectionDetails.Text;
            // 
            // DbConnectionMapsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanelDetails);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.labelDatabaseConnectionDescription);
            this.Controls.Add(this.panelTop);
            this.Name = "DbConnectionMapsControl";
            this.Size = new System.Drawing.Size(530, 460);
            this.panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelDetails)).EndInit();
            this.navigationBarPanelDetails.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion Component Designer generated code
	}
}
