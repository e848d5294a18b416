/*
 * Lets the user pick or create the destination table and set the database write strategy and
 * advanced DBMS options, storing the choices in the destination DbLayout's writer options.
 * OnSettingChanged fills the controls from Setting while _Refreshing is raised, so the change
 * handlers do not write back during that fill. After that, edits in the table control push
 * CreateNewTable into the writer options, adjust the write strategy for incremental sources,
 * rebind the option controls and update the truncate checkbox. The CanMoveNext getter checks the
 * table name and copies the table choice into the writer and layout-building options. Both
 * navigation getters save the collapse state of the two group boxes, and OnSettingChanged reads
 * that state back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;
using Selmerel.Transfer.UiSupport;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Destination Database Options", Tooltip = "Specify destination table. Either pick an existing table or create a new one. Then specify database writing options.", ImageName = "PickTablePage")] 
    public partial class WizardPageDatabseDestinationOptions : WizardPagePickTable
    {
        /// <summary>
        /// Holds the DbInfo CreateNewTable flag as it was when PopulateTableInfo last ran, next to
        /// the inherited _OriginalTableName.
        /// </summary>
        private bool _OriginalTableCreate;
        /// <summary>
        /// True while OnSettingChanged is filling the controls. The TableInfoChanged and
        /// CheckedChanged handlers check it so that values set by code are not written back into
        /// Setting as if the user had entered them.
        /// </summary>
        private bool _Refreshing;
        private IContainer components;
        private Panel panel1;
        private CollapsibleGroupBox collapsibleGroupBoxDbWriteStrategy;
        private DbWriteStrategyControl dbWriteStrategy;
        private CollapsibleGroupBox collapsibleGroupBoxDbOPtions;
        private DbmsOptions dbmsOptions;
        private CheckBox checkBoxTruncateTable;

        /// <summary>
        /// Starts with all three table modes on, and PopulateTableInfo may narrow them later. The
        /// handlers are attached after InitializeComponent because the controls must exist first.
        /// </summary>
        public WizardPageDatabseDestinationOptions()
        {
            InitializeComponent();
            tableInfoControl.TableControlUsage = TableControlUsage.PickTable | TableControlUsage.CreateTable | TableControlUsage.ReplaceAppendTable;
            tableInfoControl.TableInfoChanged += tableInfoControl_TableInfoChanged;
            dbWriteStrategy.WriteStrategyChanged += dbWriteStrategy_WriteStrategyChanged;
        }

        public override bool CanMoveNext
        {
            get
            {
                // Reading this getter has side effects. An empty name shows a message, and a valid
                // page commits the table choice and saves the defaults, so the commit happens only
                // when the base check passes.
                if (!base.CanMoveNext)
                {
                    return false;
                }

                if(string.IsNullOrEmpty(tableInfoControl.TableInfo.Name))
                {
                    InfoBox.Show(Localizable.Messages.YouMustSelectATable.Text);
                    return false;
                }

                // The cast requires the destination to be a DbLayout, and it throws otherwise.
                var destination = (DbLayout)Setting.Destination;
                destination.WriterOptions.DbInfo = tableInfoControl.CurrentInstance.DatabaseInfo;
                destination.WriterOptions.TableInfo = tableInfoControl.TableInfo;
                destination.WriterOptions.CreateNewTable = tableInfoControl.CurrentInstance.DatabaseInfo.CreateNewTable;
                destination.LayoutBuildingOptions.DbInfo = tableInfoControl.CurrentInstance.DatabaseInfo;
                // BuildFromDbInfo makes the destination layout page build its fields from this
                // DbInfo when it passes these LayoutBuildingOptions to LayoutBuilder.
                destination.LayoutBuildingOptions.LayoutBuildingProcess = LayoutBuildingProcess.BuildFromDbInfo;
                SaveDefaults();

                return true;
            }
        }

        public override bool CanMoveBack
        {
            get
            {
                // The collapse state is saved even when the base refuses to go back, and the table
                // choice is not committed on this path.
                SaveDefaults();
                return base.CanMoveBack;
            }
        }

        private void tableInfoControl_TableInfoChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            (Setting.Destination.WriterOptions as DbWriterOptions).CreateNewTable = tableInfoControl.CurrentInstance.DatabaseInfo.CreateNewTable;
            // CreateNewTable must be written first, because UpdateWriteStrategy and
            // HandleEnableDisableOfTruncate both read it from the writer options.
            UpdateWriteStrategy();
            
            // Assigning Setting again makes the strategy control pick up any strategy that
            // UpdateWriteStrategy has just changed.
            dbWriteStrategy.Setting = Setting;
            dbmsOptions.Options = (Setting.Destination as DbLayout).WriterOptions;

            HandleEnableDisableOfTruncate();
        }

        /// <summary>
        /// Acts only for a database source whose reader uses ChangesSinceLastRead. A new table then
        /// gets AlwaysInsert and an existing table gets Synchronize, and any other read strategy
        /// leaves the write strategy as it was.
        /// </summary>
        private void UpdateWriteStrategy()
        {
            // The casts below require DbReaderOptions, so sources that are not database layouts
            // leave the strategy alone.
            if (!(Setting.Source is DbLayout))
            {
                return;
            }
            
            if ((Setting.Destination.WriterOptions as DbWriterOptions).CreateNewTable)
            {
                //if the user selects to create new table, we wouldn't need to truncate, as the table doesn't exist yet.
                if ((Setting.Source.ReaderOptions as DbReaderOptions).IncrementalReadStrategy == IncrementalReadStrategy.ChangesSinceLastRead)
                {
                    (Setting.Destination.WriterOptions as DbWriterOptions).WriteStrategy = DbWriteStrategyType.AlwaysInsert;
                }
            }
            else 
            {
                //if a user selects an existing table and selects incremental in advanced options
                //select Upsert when incremental is chosen.
                if ((Setting.Source.ReaderOptions as DbReaderOptions).IncrementalReadStrategy == IncrementalReadStrategy.ChangesSinceLastRead)
                {
                    (Setting.Destination.WriterOptions as DbWriterOptions).WriteStrategy = DbWriteStrategyType.Synchronize;
                }
            }
        }

        /// <summary>
        /// If the provider cannot truncate, the checkbox is hidden. Otherwise it is enabled only
        /// when the user writes into an existing table.
        /// </summary>
        private void HandleEnableDisableOfTruncate()
        {
            if ((Setting.Destination as DbLayout).WriterOptions.DbInfo.GetProvider().SupportsTruncate)
            {
                if ((Setting.Destination.WriterOptions as DbWriterOptions).CreateNewTable)
                {
                    //truncate doesnt make sense if we are creating a new table
                    checkBoxTruncateTable.Enabled = false;
                }
                else
                {
                    checkBoxTruncateTable.Enabled = true;
                }
            }
            else
            {
                checkBoxTruncateTable.Visible = false;
            }
        }

        /// <summary>
        /// Stores each group box state as the string "true" or "false" under the keys that
        /// AdjustCoallapsiblityForAdvancedOptions reads.
        /// </summary>
        private void SaveDefaults()
        {
            DefaultManager.SetDefault("Advanced_Options_Collapsed_Database", collapsibleGroupBoxDbOPtions.IsCollapsed ? "true" : "false");
            DefaultManager.SetDefault("Database_Write_Stategy_Collapsed", collapsibleGroupBoxDbWriteStrategy.IsCollapsed ? "true" : "false");
        }

        protected override void OnSettingChanged()
        {
            // Raised before base.OnSettingChanged so that any control events fired during the fill
            // are ignored.
            _Refreshing = true;
            base.OnSettingChanged();
            var destination = (DbLayout) Setting.Destination;           
            // Runs before the option controls are bound because it may force CreateNewTable to
            // false for the providers it excludes.
            PopulateTableInfo(destination);

            dbmsOptions.Options = destination.WriterOptions;
            dbWriteStrategy.Setting = Setting;
            AdjustSizesBasedOnWriteStrategy();
            AdjustCoallapsiblityForAdvancedOptions();
            _Refreshing = false;
        }

        /// <summary>
        /// The write strategy box is sized to the control's base height for AlwaysInsert and to its
        /// full height for any other strategy, plus a 20 pixel margin. For example, a BaseHeight of
        /// 200 gives a height of 220. The restore size is changed too, so expanding the box after a
        /// collapse returns to the same height.
        /// </summary>
        private void AdjustSizesBasedOnWriteStrategy()
        {
            var writerOptions = Setting.Destination.WriterOptions as DbWriterOptions;
            // If the writer options are not DbWriterOptions, the sizes are left unchanged.
            if (writerOptions == null) return;

            if (writerOptions.WriteStrategy == DbWriteStrategyType.AlwaysInsert)
            {               
                collapsibleGroupBoxDbWriteStrategy.Height = dbWriteStrategy.BaseHeight + 20;                
                collapsibleGroupBoxDbWriteStrategy.RestoreSizeForCollapse = new System.Drawing.Size(collapsibleGroupBoxDbWriteStrategy.RestoreSizeForCollapse.Width, dbWriteStrategy.BaseHeight + 20);
            }
            else
            {
                collapsibleGroupBoxDbWriteStrategy.Height = dbWriteStrategy.FullHeight + 20;                
                collapsibleGroupBoxDbWriteStrategy.RestoreSizeForCollapse = new System.Drawing.Size(collapsibleGroupBoxDbWriteStrategy.RestoreSizeForCollapse.Width, dbWriteStrategy.FullHeight + 20);
            }
        }

        /// <summary>
        /// Raised by the strategy control when the user picks a different strategy, so the box
        /// grows or shrinks to match.
        /// </summary>
        private void dbWriteStrategy_WriteStrategyChanged(object sender, EventArgs e)
        {
            AdjustSizesBasedOnWriteStrategy();
        }

        /// <summary>
        /// Only collapses a group box. A missing default, or any stored value other than "true",
        /// leaves the box in its current state.
        /// </summary>
        private void AdjustCoallapsiblityForAdvancedOptions()
        {
            var advancedOptionsCollapsedForDB = DefaultManager.GetDefault("Advanced_Options_Collapsed_Database");
            
            if(!string.IsNullOrEmpty(advancedOptionsCollapsedForDB))
            {
                if(advancedOptionsCollapsedForDB == "true")
                {
                    collapsibleGroupBoxDbOPtions.IsCollapsed = true;
                }
            }

            var collapsed = DefaultManager.GetDefault("Database_Write_Stategy_Collapsed");

            if (!string.IsNullOrEmpty(collapsed))
            {
                if(collapsed == "true")
                {
                    collapsibleGroupBoxDbWriteStrategy.IsCollapsed = true;
                }
            }
        }

        private void PopulateTableInfo(DbLayout destination)
        {
            // Access, and any provider without DDL support, can only pick an existing table.
            // CreateNewTable is forced to false so that writing never tries to create a table.
            if (destination.WriterOptions.DbInfo.DataProvider == DataProviderType.MSAccess || !destination.WriterOptions.DbInfo.GetProvider().SupportsDdl)
            {
                //cannot create tables for Access
                destination.WriterOptions.CreateNewTable = false;
                tableInfoControl.TableControlUsage = TableControlUsage.PickTable;
            }
            else
            {
                // CreateTable is offered only when the saved options already create a new table.
                // An existing-table destination can pick or replace/append, but cannot switch to
                // creating a table.
                if (destination.WriterOptions.CreateNewTable)
                {
                    tableInfoControl.TableControlUsage = TableControlUsage.PickTable | TableControlUsage.CreateTable | TableControlUsage.ReplaceAppendTable;
                }
                else
                {
                    tableInfoControl.TableControlUsage = TableControlUsage.PickTable | TableControlUsage.ReplaceAppendTable;
                }
            }
            
            if (string.IsNullOrEmpty(destination.WriterOptions.TableInfo.Name))
            {
                // An empty table name is given the page's default name, so CanMoveNext does not
                // block on a blank name.
                destination.WriterOptions.TableInfo.Name = GetDefaultTableName();
            }

            tableInfoControl.CurrentInstance = new DataSource(destination.WriterOptions.DbInfo);
            tableInfoControl.TableInfo = destination.WriterOptions.TableInfo;
            // Visibility and enabled state are set before Checked. The CheckedChanged event raised
            // here is ignored because _Refreshing is still true.
            HandleEnableDisableOfTruncate();
            checkBoxTruncateTable.Checked = destination.WriterOptions.TruncateTable;

            // These snapshots come from the options after any defaulting and forcing done above.
            _OriginalTableName = destination.WriterOptions.TableInfo.Name;
            _OriginalTableCreate = destination.WriterOptions.DbInfo.CreateNewTable;
        }

        private void checkBoxTruncateTable_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            (Setting.Destination.WriterOptions as DbWriterOptions).TruncateTable = checkBoxTruncateTable.Checked;
            // Assigning Setting again lets the strategy control reflect the new truncate choice.
            dbWriteStrategy.Setting = Setting;
        }

        /// <summary>
        /// Replaces the designer's English texts with localized ones after the base page has
        /// localized its own.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            collapsibleGroupBoxDbOPtions.Text = Localizable.Controls.WizardPageDatabseDestinationOptions_collapsibleGroupBoxDbOPtions_Text;
            collapsibleGroupBoxDbWriteStrategy.Text = Localizable.Controls.WizardPageDatabseDestinationOptions_collapsibleGroupBoxDbWriteStrategy_Text;
            checkBoxTruncateTable.Text = Localizable.Controls.WizardPageDatabseDestinationOptions_checkBoxTruncateTable_Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The table control is docked at the top, 84 pixels high. The panel below it holds the
        /// write strategy box at the top, with the advanced options box at y 489. The SetChildIndex
        /// calls leave the truncate checkbox frontmost, so it draws over the table control area at
        /// (621, 16).
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.collapsibleGroupBoxDbOPtions = new Selmerel.WindowsControls.CollapsibleGroupBox();
            this.dbmsOptions = new Selmerel.TransferControls.DbmsOptions();
            this.collapsibleGroupBoxDbWriteStrategy = new Selmerel.WindowsControls.CollapsibleGroupBox();
            this.dbWriteStrategy = new Selmerel.TransferControls.DbWriteStrategyControl();
            this.checkBoxTruncateTable = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.collapsibleGroupBoxDbOPtions.SuspendLayout();
            this.collapsibleGroupBoxDbWriteStrategy.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableInfoControl
            // 
            this.tableInfoControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableInfoControl.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.tableInfoControl.Size = new System.Drawing.Size(924, 84);
            // 
            // panel1 
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.collapsibleGroupBoxDbOPtions);
            this.panel1.Controls.Add(this.collapsibleGroupBoxDbWriteStrategy);
            this.panel1.Location = new System.Drawing.Point(0, 84);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(875, 913);
            this.panel1.TabIndex = 1;
            // 
            // collapsibleGroupBoxDbOPtions
            // 
            this.collapsibleGroupBoxDbOPtions.BackColor = System.Drawing.SystemColors.Window;
            this.collapsibleGroupBoxDbOPtions.Controls.Add(this.dbmsOptions);
            this.collapsibleGroupBoxDbOPtions.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsibleGroupBoxDbOPtions.Location = new System.Drawing.Point(0, 489);
            this.collapsibleGroupBoxDbOPtions.Margin = new System.Windows.Forms.Padding(4);
            this.collapsibleGroupBoxDbOPtions.Name = "collapsibleGroupBoxDbOPtions";
            this.collapsibleGroupBoxDbOPtions.Padding = new System.Windows.Forms.Padding(4);
            this.collapsibleGroupBoxDbOPtions.RestoreSizeForCollapse = new System.Drawing.Size(6415, 272);
            this.collapsibleGroupBoxDbOPtions.Size = new System.Drawing.Size(875, 372);
            this.collapsibleGroupBoxDbOPtions.TabIndex = 4;
            this.collapsibleGroupBoxDbOPtions.TabStop = false;
            this.collapsibleGroupBoxDbOPtions.Text = "Advanced Database Options";
            // 
            // dbmsOptions
            // 
            this.dbmsOptions.AllowSkinning = true;
            this.dbmsOptions.ApplyControlFormatting = false;
            this.dbmsOptions.AutoScroll = true;
            this.dbmsOptions.BackColor = System.Drawing.SystemColors.Window;
            this.dbmsOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dbmsOptions.EnableSystemGeneratedKeyOption = false;
            this.dbmsOptions.Location = new System.Drawing.Point(4, 19);
            this.dbmsOptions.Margin = new System.Windows.Forms.Padding(5);
            this.dbmsOptions.Name = "dbmsOptions";
            this.dbmsOptions.Size = new System.Drawing.Size(867, 349);
            this.dbmsOptions.TabIndex = 0;
            // 
            // collapsibleGroupBoxDbWriteStrategy
            // 
            this.collapsibleGroupBoxDbWriteStrategy.BackColor = System.Drawing.SystemColors.Window;
            this.collapsibleGroupBoxDbWriteStrategy.Controls.Add(this.dbWriteStrategy);
            this.collapsibleGroupBoxDbWriteStrategy.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsibleGroupBoxDbWriteStrategy.Location = new System.Drawing.Point(0, 0);
            this.collapsibleGroupBoxDbWriteStrategy.Margin = new System.Windows.Forms.Padding(4);
            this.collapsibleGroupBoxDbWriteStrategy.Name = "collapsibleGroupBoxDbWriteStrategy";
            this.collapsibleGroupBoxDbWriteStrategy.Padding = new System.Windows.Forms.Padding(4);
            this.collapsibleGroupBoxDbWriteStrategy.RestoreSizeForCollapse = new System.Drawing.Size(645, 397);
            this.collapsibleGroupBoxDbWriteStrategy.Size = new System.Drawing.Size(875, 489);
            this.collapsibleGroupBoxDbWriteStrategy.TabIndex = 3;
            this.collapsibleGroupBoxDbWriteStrategy.TabStop = false;
            this.collapsibleGroupBoxDbWriteStrategy.Text = "Database Write Strategy";
            // 
            // dbWriteStrategy
            // 
            this.dbWriteStrategy.AllowSkinning = true;
            this.dbWriteStrategy.ApplyControlFormatting = false;
            this.dbWriteStrategy.AutoScroll = true;
            this.dbWriteStrategy.BackColor = System.Drawing.SystemColors.Window;
            this.dbWriteStrategy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dbWriteStrategy.Location = new System.Drawing.Point(4, 19);
            this.dbWriteStrategy.Margin = new System.Windows.Forms.Padding(5);
            this.dbWriteStrategy.Name = "dbWriteStrategy";
            this.dbWriteStrategy.Size = new System.Drawing.Size(867, 466);
            this.dbWriteStrategy.TabIndex = 0;
            // 
            // checkBoxTruncateTable
            // 
            this.checkBoxTruncateTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxTruncateTable.AutoSize = true;
            this.checkBoxTruncateTable.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxTruncateTable.Location = new System.Drawing.Point(621, 16);
            this.checkBoxTruncateTable.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxTruncateTable.Name = "checkBoxTruncateTable";
            this.checkBoxTruncateTable.Size = new System.Drawing.Size(127, 21);
            this.checkBoxTruncateTable.TabIndex = 2;
            this.checkBoxTruncateTable.Text = "Truncate Table";
            this.checkBoxTruncateTable.UseVisualStyleBackColor = false;
            this.checkBoxTruncateTable.CheckedChanged += new System.EventHandler(this.checkBoxTruncateTable_CheckedChanged);
            // 
            // WizardPageDatabseDestinationOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxTruncateTable);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.Name = "WizardPageDatabseDestinationOptions";
            this.Size = new System.Drawing.Size(924, 1001);
            this.Controls.SetChildIndex(this.tableInfoControl, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.checkBoxTruncateTable, 0);
            this.panel1.ResumeLayout(false);
            this.collapsibleGroupBoxDbOPtions.ResumeLayout(false);
            this.collapsibleGroupBoxDbWriteStrategy.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
