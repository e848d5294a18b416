/*
 * A user control that lists a database's tables, and optionally its views, in a checked list box
 * and keeps a TableInfoList in step with the user's ticks. Assigning DbInfo or changing ShowViews
 * reloads the list from the database provider. Assigning SelectedTables re-applies ticks to the
 * matching entries. The ItemCheck handler adds or removes tables in that list as boxes change,
 * except while the _ModififedByRefresh flag marks a refresh. SelectAll and DeslectAll tick or
 * clear every entry, so they update the selection through that same handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls.IDE
{
	/// <summary>
	/// Summary description for MultipleTableSelection.
	/// </summary>
	public class MultipleTableSelection : Selmerel.WindowsControls.BaseUserControl
	{
        protected DatabaseInfo _DbInfo;
        /// <summary>
        /// True only while RefreshSelection runs; the ItemCheck handler returns early while it is
        /// set, so programmatic check changes don't edit _SelectedTables.
        /// </summary>
        private bool _ModififedByRefresh;
        private bool _ShowViews;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblTableList;
		private System.Windows.Forms.CheckedListBox clistTables;
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.Button btnDeselect;
		private System.Windows.Forms.Panel panelTop;

        /// <summary>
        /// Kept in step with the check boxes by clistTables_ItemCheck; the SelectedTables setter
        /// stores the caller's list instance here, so later ticks change that same list.
        /// </summary>
        private TableInfoList _SelectedTables = new TableInfoList();
        private bool _ShowTopPanel = true;

		public MultipleTableSelection()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        [Browsable(false)]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public DatabaseInfo DbInfo
        {
            get { return _DbInfo; }
            set 
            { 
                _DbInfo = value; 
                // Setting the database reloads the list at once; a null value leaves the current
                // entries as they are.
                UpdateTableList();
            }
        }

        public bool ShowTopPanel
        {
            get { return _ShowTopPanel; }
            set 
            { 
                _ShowTopPanel = value; 
                // Hiding the panel hides the label and the two buttons, but SelectAll and
                // DeslectAll stay callable from code or commands.
                panelTop.Visible = value;
            }
        }

        [Browsable( false )]
        public int TablesInListCount
        {
            get { return clistTables.Items.Count; }
        }

        public TableInfoList SelectedTables
        {
            get { return _SelectedTables; }
            set 
            { 
                _SelectedTables = value;
                // Ticks are re-applied only to tables currently in the list; entries of the
                // assigned list that aren't shown stay in it unticked.
                RefreshSelection();
            }
        }

        public bool ShowViews
        {
            get { return _ShowViews; }
            set 
            {
                // Skipping an unchanged value avoids a schema query that would also rebuild the
                // list with every entry unticked.
                if ( _ShowViews == value )
                    return;
                
                _ShowViews = value;
                UpdateTableList();
            }
        }

        private void RefreshSelection()
        {
            // The flag is set before DeslectAll, so unchecking leaves _SelectedTables as assigned.
            _ModififedByRefresh = true;
            DeslectAll();
            foreach ( TableInfo info in _SelectedTables )
            {
                // Items.IndexOf matches by Equals, so a selected TableInfo is ticked only if it
                // compares equal to a listed one.
                int pos = clistTables.Items.IndexOf( info );
                if ( pos >= 0 )
                    clistTables.SetItemCheckState( pos, CheckState.Checked );
            }
            _ModififedByRefresh = false;
        }

        private void UpdateTableList()
        {
            if ( _DbInfo != null)
            {
                TableInfoList list = null;
                try
                {
                    IDbProvider provider = _DbInfo.GetProvider();
                    // Tables are always requested, and views are added to the flags only when
                    // ShowViews is true, giving Table | View.
                    TableObjectTypes objTypes = TableObjectTypes.Table;
                    if ( ShowViews )
                        objTypes |= TableObjectTypes.View;
                    list = provider.GetTableObjects( _DbInfo, objTypes );
                }
                catch( DbProviderException ex )
                {
                    // On a provider failure the error is shown and the method returns before
                    // Clear, so the previous entries remain.
                    InfoBox.ShowError( ex,String.Format( Messages.ErrorReadingTableSchema_P0.Text, ex.Message ) );
                    return;
                }
                clistTables.Items.Clear();
                foreach ( TableInfo info in list )
                {
                    // Every reloaded entry starts unchecked.
                    clistTables.Items.Add( info, CheckState.Unchecked );
                }
            }
        }

		private void btnSelect_Click(object sender, System.EventArgs e)
		{
            SelectAll();
		}
        /// <summary>
        /// Checking each item raises ItemCheck, which adds the table to _SelectedTables unless a
        /// refresh is running.
        /// </summary>
        public void SelectAll()
        {
            for ( int i = 0; i < clistTables.Items.Count; i++ )
            {
                clistTables.SetItemCheckState( i, CheckState.Checked );
            }
        }
        /// <summary>
        /// Returns the position of the first item equal to tableInfo, or -1 when it isn't listed.
        /// </summary>
        public int IndexOf( TableInfo tableInfo )
        {
            for ( int i = 0; i < clistTables.Items.Count; i++ )
            {
                if( clistTables.Items[i].Equals(tableInfo) )
                {
                    return i;
                }
            }
            return -1;
        }

		private void btnDeselect_Click(object sender, System.EventArgs e)
		{
            DeslectAll();
		}
        /// <summary>
        /// Unchecking each item raises ItemCheck, which removes the matching table from
        /// _SelectedTables by name.
        /// </summary>
        public void DeslectAll()
        {
            for ( int i = 0; i < clistTables.Items.Count; i++ )
            {
                clistTables.SetItemCheckState( i, CheckState.Unchecked );
            }
        }

		/// <summary>
		/// ItemCheck fires before the check state changes, so e.NewValue rather than the item's
		/// current state decides whether to add or remove.
		/// </summary>
		private void clistTables_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
            if ( _ModififedByRefresh )
                return;
            if ( e.NewValue == CheckState.Checked )
                _SelectedTables.Add( clistTables.Items[ e.Index ] as TableInfo );
            else
            {
                // Removal looks the table up by Name, while adding stores the TableInfo object
                // itself; only the first entry with that name is removed.
                int selectedIndex = _SelectedTables.IndexOf( ( clistTables.Items[ e.Index ] as TableInfo ).Name );
                if ( selectedIndex >= 0 )
                    _SelectedTables.RemoveAt( selectedIndex );
            }
		}

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            lblTableList.Text = Selmerel.Localization.Localizable.Controls.MultipleTableSelection_lblTableList_Text;
            btnSelect.Text = Selmerel.Localization.Localizable.Controls.MultipleTableSelection_btnSelect_Text;
            btnDeselect.Text = Selmerel.Localization.Localizable.Controls.MultipleTableSelection_btnDeselect_Text;
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTableList = new System.Windows.Forms.Label();
			this.clistTables = new System.Windows.Forms.CheckedListBox();
			this.btnSelect = new System.Windows.Forms.Button();
			this.btnDeselect = new System.Windows.Forms.Button();
			this.panelTop = new System.Windows.Forms.Panel();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTableList
			// 
			this.lblTableList.AutoSize = true;
			this.lblTableList.BackColor = System.Drawing.SystemColors.Window;
			this.lblTableList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTableList.Location = new System.Drawing.Point(3, 6);
			this.lblTableList.Name = "lblTableList";
			this.lblTableList.Size = new System.Drawing.Size(67, 13);
			this.lblTableList.TabIndex = 2;
			this.lblTableList.Text = "Table List:";
			// 
			// clistTables
			// 
			this.clistTables.BackColor = System.Drawing.SystemColors.Window;
			this.clistTables.CheckOnClick = true;
			this.clistTables.Dock = System.Windows.Forms.DockStyle.Fill;
			this.clistTables.FormattingEnabled = true;
			this.clistTables.Location = new System.Drawing.Point(0, 22);
			this.clistTables.Name = "clistTables";
			this.clistTables.Size = new System.Drawing.Size(320, 259);
			this.clistTables.TabIndex = 3;
			this.clistTables.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clistTables_ItemCheck);
			// 
			// btnSelect
			// 
			this.btnSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelect.BackColor = System.Drawing.SystemColors.Window;
			this.btnSelect.Location = new System.Drawing.Point(170, 0);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(74, 23);
			this.btnSelect.TabIndex = 4;
			this.btnSelect.Text = "&Select All";
			this.btnSelect.UseVisualStyleBackColor = false;
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// btnDeselect
			// 
			this.btnDeselect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeselect.BackColor = System.Drawing.SystemColors.Window;
			this.btnDeselect.Location = new System.Drawing.Point(246, 0);
			this.btnDeselect.Name = "btnDeselect";
			this.btnDeselect.Size = new System.Drawing.Size(72, 23);
			this.btnDeselect.TabIndex = 5;
			this.btnDeselect.Text = "&Deselect All";
			this.btnDeselect.UseVisualStyleBackColor = false;
			this.btnDeselect.Click += new System.EventHandler(this.btnDeselect_Click);
			// 
			// panelTop
			// 
			this.panelTop.BackColor = System.Drawing.SystemColors.Window;
			this.panelTop.Controls.Add(this.lblTableList);
			this.panelTop.Controls.Add(this.btnDeselect);
			this.panelTop.Controls.Add(this.btnSelect);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(320, 22);
			this.panelTop.TabIndex = 6;
			// 
			// MultipleTableSelection
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.clistTables);
			this.Controls.Add(this.panelTop);
			this.Name = "MultipleTableSelection";
			this.Size = new System.Drawing.Size(320, 285);
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
