/*
 * Edits the load settings of one DataModelEntitySync: the read strategy (full, incremental or
 * custom flow), the incremental sync type, the CDC audit field, the trigger actions, the write
 * strategy and the key fields. SetEntity stores the entity and its field lists, then
 * RefreshControls copies the entity's values into the controls while _Refresh is set, so the
 * change handlers do not write those values back. After that, each control's handler writes its
 * value straight into Entity, and RefreshAuditFieldVisible works out which rows to show. SetEntity
 * must run before the user edits anything, because most handlers read Entity directly.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class EntitySettings : BaseUserControl
    {
        /// <summary>
        /// The settings object being edited; the handlers change it in place as the user changes
        /// controls.
        /// </summary>
        protected DataModelEntitySync Entity;

        /// <summary>
        /// Fields offered as key-field choices in checkedListBoxKeyFields.
        /// </summary>
        private IDbMetaElementList _DestinationFields;
        /// <summary>
        /// Fields offered as choices in the CDC audit field combo.
        /// </summary>
        private IDbMetaElementList _Fields;
        private IDbDataModel _SourceDataModel;
        /// <summary>
        /// True while RefreshControls pushes entity values into the controls; every handler returns
        /// early while it is set, so those programmatic changes are not written back into Entity.
        /// </summary>
        protected bool _Refresh;

        private IContainer components;
        private GroupBox groupBoxCommitOptions;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private RadioButton radioCustom;
        private RadioButton radioIncrementalLoad;
        private RadioButton radioFullLoad;
        protected Label lblReadStrategy;
        private EnumComboBox enumComboBoxDestinationType;
        protected CheckedListBox checkedListBoxKeyFields;
        private Label label4;
        protected Label labelKeyFields;
        protected Label label2;
        protected FlagEnumListBox flagEnumListBoxTriggerActions;
        protected ComboBox comboBoxCdcAuditFieldName;
        protected Label labelTriggerActions;
        protected EnumComboBox enumComboBoxSyncType;
        protected Label labelCdcAuditFieldName;
        private Label labelSourceModel;
        private FilePathTextBoxAndButtonControl filePathUserCreateFlowPath;

        /// <summary>
        /// Looks up the docked window registered as "LoadSettingsBrowser"; the result is null when
        /// that window's inner control is not a LoadSettingsBrowserControl.
        /// </summary>
        public LoadSettingsBrowserControl LoadSettingsBrowser =>
                 IdeManager.Instance.GetDockableWindowInnerControl(
                     "LoadSettingsBrowser") as
                 LoadSettingsBrowserControl;

        public EntitySettings()
        {
            InitializeComponent();
            FillComboBoxes();

            // Entity is still null here, so the CheckedChanged handler this raises returns without
            // touching any entity.
            radioFullLoad.Checked = true;

            enumComboBoxSyncType.SelectedIndexChanged += EnumComboBoxSyncType_SelectedIndexChanged;
            flagEnumListBoxTriggerActions.ItemCheck += FlagEnumListBoxTriggerActions_ItemCheck;
            checkedListBoxKeyFields.ItemCheck += CheckedListBoxKeyFields_ItemCheck;
            comboBoxCdcAuditFieldName.SelectedIndexChanged += ComboBoxCdcAuditFieldName_SelectedIndexChanged;
            enumComboBoxDestinationType.SelectedIndexChanged += EnumComboBoxDestinationType_SelectedIndexChanged;
            // These settings run after InitializeComponent, so they replace its DropDownList
            // styles and let the combos show and accept typed text.
            enumComboBoxDestinationType.DropDownStyle = ComboBoxStyle.DropDown;
            comboBoxCdcAuditFieldName.DropDownStyle = ComboBoxStyle.DropDown;
            enumComboBoxSyncType.DropDownStyle = ComboBoxStyle.DropDown;
        }

      

        /// <summary>
        /// The sync type combo is limited to the two incremental types, because full copy and
        /// custom are chosen through the radio buttons instead.
        /// </summary>
        void FillComboBoxes()
        {
            enumComboBoxSyncType.EnumType = typeof(DataModelEntitySyncSourceType);

            var list = new List<object>
            {
                DataModelEntitySyncSourceType.CdcAuditField, DataModelEntitySyncSourceType.TriggerTable
            };

            enumComboBoxSyncType.EnumFilter = list;

            FillDestinationCombo();
        }

        void FillDestinationCombo()
        {
            enumComboBoxDestinationType.EnumType = typeof(DataModelEntitySyncDestType);

            // The filter is only set when there is no entity or the entity uses full copy; for
            // other sync types the combo keeps whatever filter it already had.
            if (Entity == null || Entity.SyncType == DataModelEntitySyncSourceType.FullCopy)
            {
                var list = new List<object>
                {
                    DataModelEntitySyncDestType.AppendToTableEx,
                    DataModelEntitySyncDestType.DiffProcessor,
                    DataModelEntitySyncDestType.UpdateExisting,
                    DataModelEntitySyncDestType.Insert,
                    DataModelEntitySyncDestType.DropAndCreate,
                    DataModelEntitySyncDestType.BulkInsert,
                    DataModelEntitySyncDestType.Upsert
                };

                enumComboBoxDestinationType.EnumFilter = list;
            }

            SetDestinationComboValue();
        }

        void SetDestinationComboValue()
        {
            if (Entity != null)
            {
                var destinationType = Entity.DestinationType;
                enumComboBoxDestinationType.CurrentEnumValue = destinationType;
            }
        }

          /// <summary>
          /// All four values are stored before RefreshControls, because FillEntityKeyFieldsList and
          /// FillAudit read them.
          /// </summary>
          public void SetEntity(DataModelEntitySync entity, IDbMetaElementList destinationFields,
            IDbMetaElementList fields, IDbDataModel sourceModel)
        {
            Entity = entity;
            _DestinationFields = destinationFields;
            _Fields = fields;
            _SourceDataModel = sourceModel;

            tableLayoutPanel1.Visible = true;

            RefreshControls();
        }

         /// <summary>
         /// ItemCheck fires before the item's state changes, so KeyFields is rebuilt from the other
         /// items' current states plus e.NewValue for the changing item. For example, with items A,
         /// B and C, where A is checked, checking C gives KeyFields = [A, C], in list order.
         /// </summary>
         void CheckedListBoxKeyFields_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_Refresh) return;
            Entity.KeyFields.Clear();

            for (int i = 0; i <= checkedListBoxKeyFields.Items.Count - 1; i++)
            {
                if (e.Index == i)
                {
                    if (e.NewValue == CheckState.Checked)
                    {
                        Entity.KeyFields.Add(checkedListBoxKeyFields.Items[i].ToString());
                    }
                }
                else
                {
                    if (checkedListBoxKeyFields.GetItemChecked(i))
                    {
                        Entity.KeyFields.Add(checkedListBoxKeyFields.Items[i].ToString());
                    }
                }
            }
        }

         void FlagEnumListBoxTriggerActions_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_Refresh) return;

            // ItemCheck fires before the checked state changes, so the value is read once the
            // change has been applied.
            BeginInvoke((MethodInvoker)(() =>
                Entity.TriggerActions = (ChangeTypes)flagEnumListBoxTriggerActions.EnumValue));
        }

         /// <summary>
         /// The audit-field and trigger-action rows depend on SyncType, so visibility is recomputed
         /// after the change.
         /// </summary>
         void EnumComboBoxSyncType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refresh) return;

            Entity.SyncType = (DataModelEntitySyncSourceType)enumComboBoxSyncType.CurrentEnumValue;
            RefreshAuditFieldVisible();
        }

         void ComboBoxCdcAuditFieldName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refresh) return;

            // Stores the combo's displayed text as the audit field name.
            Entity.CdcAuditFieldName = comboBoxCdcAuditFieldName.Text;
        }

         void EnumComboBoxDestinationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refresh) return;

            Entity.DestinationType = (DataModelEntitySyncDestType)enumComboBoxDestinationType.CurrentEnumValue;
            // Key fields are only shown for some destination types, so visibility is recomputed.
            RefreshAuditFieldVisible();
        }

        
         /// <summary>
         /// Adds one item per destination field, checked when KeyFields holds that exact name. It
         /// runs under _Refresh, so any ItemCheck raised while items are added is ignored.
         /// </summary>
         void FillEntityKeyFieldsList()
        {
            checkedListBoxKeyFields.Items.Clear();
            foreach (IDbMetaElement dbMetaElement in (IEnumerable)_DestinationFields)
            {
                var isChecked = Entity.KeyFields.Contains(dbMetaElement.Name);
                checkedListBoxKeyFields.Items.Add(dbMetaElement.Name, isChecked);
            }
        }

         /// <summary>
         /// When _Fields is null, the combo is left empty and Entity is not touched. When the
         /// entity has no audit field yet, the first listed field is selected and written back into
         /// Entity as its default.
         /// </summary>
         void FillAudit()
        {
            comboBoxCdcAuditFieldName.Items.Clear();
            if (_Fields == null) return;
            foreach (IMetaElement metaElement in (IEnumerable)_Fields)
            {
                comboBoxCdcAuditFieldName.Items.Add(metaElement.Name);
            }

            if (string.IsNullOrEmpty(Entity.CdcAuditFieldName))
            {
                if (comboBoxCdcAuditFieldName.Items.Count > 0)
                    comboBoxCdcAuditFieldName.SelectedIndex = 0;
                Entity.CdcAuditFieldName = comboBoxCdcAuditFieldName.Text;
            }
            else
            {
                // With the DropDown style, the stored name is shown even when it is not among the
                // listed fields.
                comboBoxCdcAuditFieldName.Text = Entity.CdcAuditFieldName;
            }
        }

        /// <summary>
        /// The radio buttons are set first, because RefreshAuditFieldVisible reads their states;
        /// _Refresh is only cleared after every control has been filled.
        /// </summary>
        protected virtual void RefreshControls()
        {
            _Refresh = true;

            SetRadioButtons();

            enumComboBoxSyncType.CurrentEnumValue = Entity.SyncType;

            filePathUserCreateFlowPath.FilePath = Entity.UserCreatedFlowPath;

            // TriggerActions is boxed as a ChangeTypes enum so the flag list box can check the
            // matching items.
            var flag = Enum.ToObject(typeof(ChangeTypes), Entity.TriggerActions);
            flagEnumListBoxTriggerActions.EnumValue = (Enum)flag;

            FillDestinationCombo();
            FillEntityKeyFieldsList();
            FillAudit();
            RefreshAuditFieldVisible();
            _Refresh = false;
        }

        /// <summary>
        /// Incremental load can only be chosen when the entity has a source entity.
        /// RunUserCreatedFlow takes priority over SyncType, and any other sync type leaves the
        /// radios as they are.
        /// </summary>
        void SetRadioButtons()
        {
            radioIncrementalLoad.Enabled = !string.IsNullOrEmpty(Entity.SourceEntity);

            if (Entity.RunUserCreatedFlow)
            {
                radioCustom.Checked = true;
                return;
            }

            switch (Entity.SyncType)
            {
                case DataModelEntitySyncSourceType.FullCopy:
                    radioFullLoad.Checked = true;
                    break;

                case DataModelEntitySyncSourceType.CdcAuditField:
                case DataModelEntitySyncSourceType.TriggerTable:
                    radioIncrementalLoad.Checked = true;
                    break;
            }
        }

         /// <summary>
         /// For example, incremental with CdcAuditField shows the audit field and hides the trigger
         /// actions; incremental with TriggerTable does the reverse; full load hides both. Key
         /// fields show only when custom is not selected and the destination is DiffProcessor or
         /// Upsert.
         /// </summary>
         void RefreshAuditFieldVisible()
        {
            var auditFieldVisibility = radioIncrementalLoad.Checked &&
                                    Entity.SyncType == DataModelEntitySyncSourceType.CdcAuditField;
            var loadTypeVisibility = !auditFieldVisibility && radioIncrementalLoad.Checked;

            labelCdcAuditFieldName.Visible = auditFieldVisibility;
            comboBoxCdcAuditFieldName.Visible = auditFieldVisibility;
            labelTriggerActions.Visible = loadTypeVisibility;
            flagEnumListBoxTriggerActions.Visible = loadTypeVisibility;

            var auditKeyVisibility = !(radioCustom.Checked ||
                                       (Entity.DestinationType != DataModelEntitySyncDestType.DiffProcessor &&
                                        Entity.DestinationType != DataModelEntitySyncDestType.Upsert));
            labelKeyFields.Visible = auditKeyVisibility;
            checkedListBoxKeyFields.Visible = auditKeyVisibility;

            label2.Visible = radioIncrementalLoad.Checked;
            enumComboBoxSyncType.Visible = radioIncrementalLoad.Checked;

            labelSourceModel.Visible = radioCustom.Checked;
            filePathUserCreateFlowPath.Visible = radioCustom.Checked;

            var readStrategyVisibility = radioFullLoad.Checked || radioIncrementalLoad.Checked;
            label4.Visible = readStrategyVisibility;
            enumComboBoxDestinationType.Visible = readStrategyVisibility;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label4.Text = Localization.Localizable.Controls.labelDestinationType;
            labelKeyFields.Text = Localization.Localizable.Controls.labelKeyFieds;
            label2.Text = Localization.Localizable.Controls.labelSyncType;
            labelTriggerActions.Text = Localization.Localizable.Controls.labelTrigerAction;
            labelCdcAuditFieldName.Text = Localization.Localizable.Controls.labelCDCAuditField;
            labelSourceModel.Text = Localization.Localizable.Controls.labelUserCreatedFlowPath;
        }

         /// <summary>
         /// CheckedChanged fires both for the button being cleared and for the one being checked;
         /// the guard lets only the newly checked button act.
         /// </summary>
         void radioFullLoad_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refresh || Entity == null || (sender is RadioButton radio && !radio.Checked))
                return;

            Entity.SyncType = DataModelEntitySyncSourceType.FullCopy;
            Entity.RunUserCreatedFlow = false;
            FillDestinationCombo();
            RefreshAuditFieldVisible();
        }

         void radioIncrementalLoad_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refresh || Entity == null || (sender is RadioButton radio && !radio.Checked))
                return;

            // Incremental load starts as CdcAuditField, and the sync type combo is updated to
            // match so its row shows the same value.
            Entity.SyncType = DataModelEntitySyncSourceType.CdcAuditField;
            enumComboBoxSyncType.CurrentEnumValue = Entity.SyncType;
            FillDestinationCombo();
            Entity.RunUserCreatedFlow = false;
            RefreshAuditFieldVisible();
        }

         void radioCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refresh || Entity == null || (sender is RadioButton radio && !radio.Checked))
                return;

            // RunUserCreatedFlow is what SetRadioButtons checks to restore the Custom radio on the
            // next refresh.
            Entity.SyncType = DataModelEntitySyncSourceType.Custom;
            Entity.RunUserCreatedFlow = true;
            FillDestinationCombo();
            RefreshAuditFieldVisible();
        }

         void FilePathUserCreateFlowPath_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refresh) return;

            // The path is stored as entered, with no check that the file exists.
            Entity.UserCreatedFlowPath = filePathUserCreateFlowPath.FilePath;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a two-column table with seven rows: read strategy radios, sync type, audit
        /// field, trigger actions, write strategy, key fields and the user flow path, each with its
        /// label in the left column.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxCommitOptions = new GroupBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.labelSourceModel = new Label();
            this.filePathUserCreateFlowPath = new FilePathTextBoxAndButtonControl();
            this.panel1 = new Panel();
            this.radioCustom = new RadioButton();
            this.radioIncrementalLoad = new RadioButton();
            this.radioFullLoad = new RadioButton();
            this.lblReadStrategy = new Label();
            this.enumComboBoxDestinationType = new EnumComboBox();
            this.checkedListBoxKeyFields = new CheckedListBox();
            this.label4 = new Label();
            this.labelKeyFields = new Label();
            this.label2 = new Label();
            this.flagEnumListBoxTriggerActions = new FlagEnumListBox();
            this.comboBoxCdcAuditFieldName = new ComboBox();
            this.labelTriggerActions = new Label();
            this.enumComboBoxSyncType = new EnumComboBox();
            this.labelCdcAuditFieldName = new Label();
            this.groupBoxCommitOptions.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxCommitOptions
            // 
            this.groupBoxCommitOptions.BackColor = SystemColors.Window;
            this.groupBoxCommitOptions.Controls.Add(this.tableLayoutPanel1);
            this.groupBoxCommitOptions.Dock = DockStyle.Top;
            this.groupBoxCommitOptions.Location = new Point(0, 0);
            this.groupBoxCommitOptions.Name = "groupBoxCommitOptions";
            this.groupBoxCommitOptions.Size = new Size(689, 277);
            this.groupBoxCommitOptions.TabIndex = 3;
            this.groupBoxCommitOptions.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 487F));
            this.tableLayoutPanel1.Controls.Add(this.labelSourceModel, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.filePathUserCreateFlowPath, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblReadStrategy, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.enumComboBoxDestinationType, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.checkedListBoxKeyFields, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelKeyFields, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.flagEnumListBoxTriggerActions, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxCdcAuditFieldName, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelTriggerActions, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.enumComboBoxSyncType, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelCdcAuditFieldName, 0, 2);
            this.tableLayoutPanel1.Location = new Point(2, 7);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(687, 268);
            this.tableLayoutPanel1.TabIndex = 33;
            // 
            // labelSourceModel
            // 
            this.labelSourceModel.AutoEllipsis = true;
            this.labelSourceModel.BackColor = SystemColors.Window;
            this.labelSourceModel.Location = new Point(3, 228);
            this.labelSourceModel.Margin = new Padding(3, 6, 3, 0);
            this.labelSourceModel.Name = "labelSourceModel";
            this.labelSourceModel.Size = new Size(185, 21);
            this.labelSourceModel.TabIndex = 35;
            this.labelSourceModel.Text = "User Created Flow Path:";
            // 
            // filePathUserCreateFlowPath
            // 
            this.filePathUserCreateFlowPath.AllowFileEdit = true;
            this.filePathUserCreateFlowPath.AllowSkinning = true;
            this.filePathUserCreateFlowPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.filePathUserCreateFlowPath.ApplyControlFormatting = false;
            this.filePathUserCreateFlowPath.BackColor = SystemColors.Window;
            this.filePathUserCreateFlowPath.FileTypes = FileTypes.Df;
            this.filePathUserCreateFlowPath.FileUsage = FileUsage.Read;
            this.filePathUserCreateFlowPath.IsDirectory = false;
            this.filePathUserCreateFlowPath.Location = new Point(203, 225);
            this.filePathUserCreateFlowPath.Name = "filePathUserCreateFlowPath";
            this.filePathUserCreateFlowPath.Size = new Size(481, 42);
            this.filePathUserCreateFlowPath.TabIndex = 36;
            this.filePathUserCreateFlowPath.FilePathChanged += new EventHandler<EventArgs>(this.FilePathUserCreateFlowPath_FilePathChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radioCustom);
            this.panel1.Controls.Add(this.radioIncrementalLoad);
            this.panel1.Controls.Add(this.radioFullLoad);
            this.panel1.Location = new Point(203, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(478, 25);
            this.panel1.TabIndex = 33;
            // 
            // radioCustom
            // 
            this.radioCustom.Location = new Point(259, 3);
            this.radioCustom.Name = "radioCustom";
            this.radioCustom.Size = new Size(151, 17);
            this.radioCustom.TabIndex = 2;
            this.radioCustom.TabStop = true;
            this.radioCustom.Text = "Custom";
            this.radioCustom.UseVisualStyleBackColor = true;
            this.radioCustom.CheckedChanged += new EventHandler(this.radioCustom_CheckedChanged);
            // 
            // radioIncrementalLoad
            // 
            this.radioIncrementalLoad.Location = new Point(105, 3);
            this.radioIncrementalLoad.Name = "radioIncrementalLoad";
            this.radioIncrementalLoad.Size = new Size(148, 17);
            this.radioIncrementalLoad.TabIndex = 1;
            this.radioIncrementalLoad.TabStop = true;
            this.radioIncrementalLoad.Text = "Incremental Load";
            this.radioIncrementalLoad.UseVisualStyleBackColor = true;
            this.radioIncrementalLoad.CheckedChanged += new EventHandler(this.radioIncrementalLoad_CheckedChanged);
            // 
            // radioFullLoad
            // 
            this.radioFullLoad.Location = new Point(0, 3);
            this.radioFullLoad.Name = "radioFullLoad";
            this.radioFullLoad.Size = new Size(99, 17);
            this.radioFullLoad.TabIndex = 0;
            this.radioFullLoad.TabStop = true;
            this.radioFullLoad.Text = "Full Load";
            this.radioFullLoad.UseVisualStyleBackColor = true;
            this.radioFullLoad.CheckedChanged += new EventHandler(this.radioFullLoad_CheckedChanged);
            // 
            // lblReadStrategy
            // 
            this.lblReadStrategy.AutoEllipsis = true;
            this.lblReadStrategy.BackColor = SystemColors.Window;
            this.lblReadStrategy.Location = new Point(3, 0);
            this.lblReadStrategy.Name = "lblReadStrategy";
            this.lblReadStrategy.Padding = new Padding(0, 6, 0, 0);
            this.lblReadStrategy.Size = new Size(122, 19);
            this.lblReadStrategy.TabIndex = 34;
            this.lblReadStrategy.Text = "Read Strategy:";
            // 
            // enumComboBoxDestinationType
            // 
            this.enumComboBoxDestinationType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.enumComboBoxDestinationType.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.enumComboBoxDestinationType.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.enumComboBoxDestinationType.BackColor = SystemColors.Window;
            this.enumComboBoxDestinationType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.enumComboBoxDestinationType.FormattingEnabled = true;
            this.enumComboBoxDestinationType.Location = new Point(203, 143);
            this.enumComboBoxDestinationType.Name = "enumComboBoxDestinationType";
            this.enumComboBoxDestinationType.Size = new Size(481, 21);
            this.enumComboBoxDestinationType.Sorted = true;
            this.enumComboBoxDestinationType.TabIndex = 31;
            // 
            // checkedListBoxKeyFields
            // 
            this.checkedListBoxKeyFields.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.checkedListBoxKeyFields.BackColor = SystemColors.Window;
            this.checkedListBoxKeyFields.FormattingEnabled = true;
            this.checkedListBoxKeyFields.CheckOnClick = true;
            this.checkedListBoxKeyFields.Location = new Point(203, 170);
            this.checkedListBoxKeyFields.Name = "checkedListBoxKeyFields";
            this.checkedListBoxKeyFields.Size = new Size(481, 49);
            this.checkedListBoxKeyFields.TabIndex = 28;
            // 
            // label4
            // 
            this.label4.AutoEllipsis = true;
            this.label4.BackColor = SystemColors.Window;
            this.label4.Location = new Point(3, 140);
            this.label4.Name = "label4";
            this.label4.Padding = new Padding(0, 6, 0, 0);
            this.label4.Size = new Size(185, 19);
            this.label4.TabIndex = 32;
            this.label4.Text = "Write Strategy:";
            // 
            // labelKeyFields
            // 
            this.labelKeyFields.AutoEllipsis = true;
            this.labelKeyFields.BackColor = SystemColors.Window;
            this.labelKeyFields.Location = new Point(3, 167);
            this.labelKeyFields.Name = "labelKeyFields";
            this.labelKeyFields.Padding = new Padding(0, 6, 0, 0);
            this.labelKeyFields.Size = new Size(185, 19);
            this.labelKeyFields.TabIndex = 26;
            this.labelKeyFields.Text = "Key Fields:";
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = SystemColors.Window;
            this.label2.Location = new Point(3, 31);
            this.label2.Name = "label2";
            this.label2.Padding = new Padding(0, 6, 0, 0);
            this.label2.Size = new Size(194, 19);
            this.label2.TabIndex = 21;
            this.label2.Text = "Incremental Load Type:";
            // 
            // flagEnumListBoxTriggerActions
            // 
            this.flagEnumListBoxTriggerActions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.flagEnumListBoxTriggerActions.BackColor = SystemColors.Window;
            this.flagEnumListBoxTriggerActions.CheckOnClick = true;
            this.flagEnumListBoxTriggerActions.FormattingEnabled = true;
            this.flagEnumListBoxTriggerActions.Location = new Point(203, 88);
            this.flagEnumListBoxTriggerActions.Name = "flagEnumListBoxTriggerActions";
            this.flagEnumListBoxTriggerActions.Size = new Size(481, 70);
            this.flagEnumListBoxTriggerActions.TabIndex = 26;
            // 
            // comboBoxCdcAuditFieldName
            // 
            this.comboBoxCdcAuditFieldName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxCdcAuditFieldName.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.comboBoxCdcAuditFieldName.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.comboBoxCdcAuditFieldName.BackColor = SystemColors.Window;
            this.comboBoxCdcAuditFieldName.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxCdcAuditFieldName.FormattingEnabled = true;
            this.comboBoxCdcAuditFieldName.Location = new Point(203, 61);
            this.comboBoxCdcAuditFieldName.Name = "comboBoxCdcAuditFieldName";
            this.comboBoxCdcAuditFieldName.Size = new Size(481, 21);
            this.comboBoxCdcAuditFieldName.Sorted = true;
            this.comboBoxCdcAuditFieldName.TabIndex = 22;
            // 
            // labelTriggerActions
            // 
            this.labelTriggerActions.AutoEllipsis = true;
            this.labelTriggerActions.BackColor = SystemColors.Window;
            this.labelTriggerActions.Location = new Point(3, 85);
            this.labelTriggerActions.Name = "labelTriggerActions";
            this.labelTriggerActions.Padding = new Padding(0, 6, 0, 0);
            this.labelTriggerActions.Size = new Size(185, 19);
            this.labelTriggerActions.TabIndex = 23;
            this.labelTriggerActions.Text = "Trigger Actions:";
            // 
            // enumComboBoxSyncType
            // 
            this.enumComboBoxSyncType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.enumComboBoxSyncType.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.enumComboBoxSyncType.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.enumComboBoxSyncType.BackColor = SystemColors.Window;
            this.enumComboBoxSyncType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.enumComboBoxSyncType.FormattingEnabled = true;
            this.enumComboBoxSyncType.Location = new Point(203, 34);
            this.enumComboBoxSyncType.Name = "enumComboBoxSyncType";
            this.enumComboBoxSyncType.Size = new Size(481, 21);
            this.enumComboBoxSyncType.Sorted = true;
            this.enumComboBoxSyncType.TabIndex = 20;
            // 
            // labelCdcAuditFieldName
            // 
            this.labelCdcAuditFieldName.AutoEllipsis = true;
            this.labelCdcAuditFieldName.BackColor = SystemColors.Window;
            this.labelCdcAuditFieldName.Location = new Point(3, 58);
            this.labelCdcAuditFieldName.Name = "labelCdcAuditFieldName";
            this.labelCdcAuditFieldName.Padding = new Padding(0, 6, 0, 0);
            this.labelCdcAuditFieldName.Size = new Size(185, 19);
            this.labelCdcAuditFieldName.TabIndex = 29;
            this.labelCdcAuditFieldName.Text = "CDC Audit Field:";
            // 
            // EntitySettings
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxCommitOptions);
            this.Name = "EntitySettings";
            this.Size = new Size(689, 275);
            this.groupBoxCommitOptions.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
