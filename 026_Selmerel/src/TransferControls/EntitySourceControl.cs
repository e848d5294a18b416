/*
 * Edits the sync settings of a DataModelEntitySource through one panel: sync type, trigger
 * actions, key fields and a CDC audit field. SetEntity stores the entity and the meta object's
 * primary key and field lists, shows the panel, and calls RefreshControls. RefreshControls copies
 * entity values into the controls while _Refresh is set, so the change handlers do not write those
 * values back. After that, each handler writes the user's edit straight into the entity. SetEntity
 * must run before any user edit, because every handler reads Entity.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class EntitySourceControl : BaseUserControl
    {
        /// <summary>
        /// Entity being edited. Only SetEntity assigns it, and the change handlers write into it.
        /// </summary>
        protected DataModelEntitySource Entity;

        /// <summary>
        /// Primary key elements of the current meta object. These are the only names offered as key
        /// fields.
        /// </summary>
        private IDbMetaElementList _PrimaryKeys;
        /// <summary>
        /// All elements of the current meta object. These are offered as CDC audit field choices.
        /// </summary>
        private IDbMetaElementList _Fields;

        /// <summary>
        /// True while RefreshControls pushes entity values into the controls. Each handler returns
        /// at once while it is set.
        /// </summary>
        protected bool _Refresh = false;

        #region Designer Code

        private IContainer components;
        protected System.Windows.Forms.Panel panelEntity;
        protected System.Windows.Forms.ComboBox comboBoxCdcAuditFieldName;
        protected System.Windows.Forms.Label labelCdcAuditFieldName;
        protected System.Windows.Forms.CheckedListBox checkedListBoxKeyFields;
        protected EnumComboBox enumComboBoxSyncType;
        protected System.Windows.Forms.Label label5;
        protected System.Windows.Forms.Label label2;
        protected FlagEnumListBox flagEnumListBoxTriggerActions;
        protected System.Windows.Forms.Label label3;

        #endregion Designer Code

        public EntitySourceControl()
        {
            InitializeComponent();

            FillComboBoxes();

            // Handlers are attached after FillComboBoxes, so nothing raised while the enum type is
            // set reaches a handler while Entity is still null.
            this.enumComboBoxSyncType.SelectedIndexChanged += this.EnumComboBoxSyncType_SelectedIndexChanged;
            this.flagEnumListBoxTriggerActions.ItemCheck += this.FlagEnumListBoxTriggerActions_ItemCheck;
            this.checkedListBoxKeyFields.ItemCheck += this.CheckedListBoxKeyFields_ItemCheck;
            this.comboBoxCdcAuditFieldName.SelectedIndexChanged += this.ComboBoxCdcAuditFieldName_SelectedIndexChanged;

        }

        private void FillComboBoxes()
        {
            this.enumComboBoxSyncType.EnumType = typeof(DataModelEntitySyncSourceType);
        }

        /// <summary>
        /// metaObj must not be null. Its key and field lists replace the previous ones before the
        /// controls are refilled.
        /// </summary>
        public void SetEntity(DataModelEntitySource entity, IDbMetaObject metaObj)
        {
            this.Entity = entity;
            this._PrimaryKeys = metaObj.PrimaryKeyElements;
            this._Fields = metaObj.Elements;
            this.panelEntity.Visible = true;
            RefreshControls();
        }

        public void NotIncluded(string name)
        {
            this.panelEntity.Visible = false;
        }

        public void NoneSelected()
        {
            this.panelEntity.Visible = false;
        }

        /// <summary>
        /// ItemCheck fires before the item's state changes, so the list is rebuilt from e.NewValue
        /// for the toggled item and from GetItemChecked for the others.
        /// </summary>
        private void CheckedListBoxKeyFields_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (this._Refresh)
            {
                return;
            }

            // For example, with items A, B and C, A checked, and C being checked: KeyFields
            // becomes [A, C], in list order.
            this.Entity.KeyFields.Clear();

            for (int i = 0; i <= this.checkedListBoxKeyFields.Items.Count - 1; i++)
            {
                if (e.Index == i)
                {
                    if (e.NewValue == CheckState.Checked)
                    {
                        this.Entity.KeyFields.Add(this.checkedListBoxKeyFields.Items[i].ToString());
                    }
                }
                else if (this.checkedListBoxKeyFields.GetItemChecked(i))
                {
                    this.Entity.KeyFields.Add(this.checkedListBoxKeyFields.Items[i].ToString());
                }
            }
        }

        private void FlagEnumListBoxTriggerActions_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (this._Refresh)
            {
                return;
            }

            // EnumValue is read after ItemCheck returns, once the pending check is applied, so it
            // includes the item being toggled.
            DataModelEntitySource entity = this.Entity;
            // The read is posted with BeginInvoke. The local copy of Entity keeps the update on
            // the entity that was edited, even if SetEntity replaces Entity before the posted call
            // runs.
            this.BeginInvoke((MethodInvoker)delegate
            {
                entity.TriggerActions = (ChangeTypes)this.flagEnumListBoxTriggerActions.EnumValue;
            });
        }

        private void EnumComboBoxSyncType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._Refresh)
            {
                return;
            }

            // The audit field's enabled state follows the newly chosen sync type.
            this.Entity.SyncType = (DataModelEntitySyncSourceType) this.enumComboBoxSyncType.CurrentEnumValue;
            RefreshAuditFieldVisible();
        }

        private void ComboBoxCdcAuditFieldName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._Refresh)
            {
                return;
            }
            this.Entity.CdcAuditFieldName = comboBoxCdcAuditFieldName.Text;
        }

        /// <summary>
        /// Entity key names that are not primary keys get no item, but they stay in KeyFields until
        /// the user toggles any item.
        /// </summary>
        private void FillEntityKeyFieldsList()
        {
            this.checkedListBoxKeyFields.Items.Clear();

            foreach (IDbMetaElement key in this._PrimaryKeys)
            {
                bool isChecked = (this.Entity.KeyFields.Contains(key.Name));
                this.checkedListBoxKeyFields.Items.Add(key.Name, isChecked);
            }
        }

        private void FillAudit()
        {
            this.comboBoxCdcAuditFieldName.Items.Clear();

            foreach (IMetaElement field in this._Fields)
            {
                this.comboBoxCdcAuditFieldName.Items.Add(field.Name);
            }

            // With no stored audit field, the first field is selected and written to the entity
            // directly, because the handler is muted here. This throws if _Fields is empty.
            if (string.IsNullOrEmpty(this.Entity.CdcAuditFieldName))
            {
                this.comboBoxCdcAuditFieldName.SelectedIndex = 0;
                this.Entity.CdcAuditFieldName = comboBoxCdcAuditFieldName.Text;
            }
            else
            {
                this.comboBoxCdcAuditFieldName.Text = this.Entity.CdcAuditFieldName;
            }
        }

        /// <summary>
        /// Overrides should keep their control updates inside the _Refresh window, or the handlers
        /// will overwrite the entity.
        /// </summary>
        protected virtual void RefreshControls()
        {
            this._Refresh = true;
            this.enumComboBoxSyncType.CurrentEnumValue = this.Entity.SyncType;
            this.flagEnumListBoxTriggerActions.EnumValue =
                (Enum)Enum.ToObject(typeof(ChangeTypes), (object)this.Entity.TriggerActions);

            FillEntityKeyFieldsList();
            FillAudit();

            RefreshAuditFieldVisible();

            this._Refresh = false;
        }

        private void RefreshAuditFieldVisible()
        {
            // Only DifferentialSync enables the audit field. Otherwise it is disabled, but the
            // stored value is kept.
            if (this.Entity.SyncType == DataModelEntitySyncSourceType.DifferentialSync)
            {
                labelCdcAuditFieldName.Enabled = true;
                comboBoxCdcAuditFieldName.Enabled = true;
            }
            else
            {
                labelCdcAuditFieldName.Enabled = false;
                comboBoxCdcAuditFieldName.Enabled = false;
            }
        }

        /// <summary>
        /// Replaces the designer's fixed label text with localized strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelCdcAuditFieldName.Text = Localizable.Controls.labelCDCAuditField;
            this.label5.Text = Localizable.Controls.labelsKeyFields;
            this.label2.Text = Localizable.Controls.labelSyncType;
            this.label3.Text = Localizable.Controls.labelTriggerActions;
        }

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: all editing controls sit on panelEntity, which is docked to the top and
        /// hidden or shown as a whole.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelEntity = new System.Windows.Forms.Panel();
            this.comboBoxCdcAuditFieldName = new System.Windows.Forms.ComboBox();
            this.labelCdcAuditFieldName = new System.Windows.Forms.Label();
            this.checkedListBoxKeyFields = new System.Windows.Forms.CheckedListBox();
            this.enumComboBoxSyncType = new Selmerel.WindowsControls.EnumComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.flagEnumListBoxTriggerActions = new Selmerel.WindowsControls.FlagEnumListBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panelEntity.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEntity
            // 
            this.panelEntity.BackColor = System.Drawing.SystemColors.Window;
            this.panelEntity.Controls.Add(this.comboBoxCdcAuditFieldName);
            this.panelEntity.Controls.Add(this.labelCdcAuditFieldName);
            this.panelEntity.Controls.Add(this.checkedListBoxKeyFields);
            this.panelEntity.Controls.Add(this.enumComboBoxSyncType);
            this.panelEntity.Controls.Add(this.label5);
            this.panelEntity.Controls.Add(this.label2);
            this.panelEntity.Controls.Add(this.flagEnumListBoxTriggerActions);
            this.panelEntity.Controls.Add(this.label3);
            this.panelEntity.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEntity.Location = new System.Drawing.Point(0, 0);
            this.panelEntity.Margin = new System.Windows.Forms.Padding(4);
            this.panelEntity.Name =
         "panelEntity";
            this.panelEntity.Padding = new System.Windows.Forms.Padding(5);
            this.panelEntity.Size = new System.Drawing.Size(377, 283);
            this.panelEntity.TabIndex = 32;
            // 
            // comboBoxCdcAuditFieldName
            // 
            this.comboBoxCdcAuditFieldName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxCdcAuditFieldName.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxCdcAuditFieldName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCdcAuditFieldName.FormattingEnabled = true;
            this.comboBoxCdcAuditFieldName.Location = new System.Drawing.Point(147, 49);
            this.comboBoxCdcAuditFieldName.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxCdcAuditFieldName.Name = "comboBoxCdcAuditFieldName";
            this.comboBoxCdcAuditFieldName.Size = new System.Drawing.Size(220, 24);
            this.comboBoxCdcAuditFieldName.TabIndex = 22;
            // 
            // labelCdcAuditFieldName
            // 
            this.labelCdcAuditFieldName.AutoEllipsis = true;
            this.labelCdcAuditFieldName.AutoSize = true;
            this.labelCdcAuditFieldName.BackColor = System.Drawing.SystemColors.Window;
            this.labelCdcAuditFieldName.Location = new System.Drawing.Point(9, 53);
            this.labelCdcAuditFieldName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelCdcAuditFieldName.Name = "labelCdcAuditFieldName";
            this.labelCdcAuditFieldName.Size = new System.Drawing.Size(110, 17);
            this.labelCdcAuditFieldName.TabIndex = 29;
            this.labelCdcAuditFieldName.Text = "CDC Audit Field:";
            // 
            // checkedListBoxKeyFields
            // 
            this.checkedListBoxKeyFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBoxKeyFields.BackColor = System.Drawing.SystemColors.Window;
            this.checkedListBoxKeyFields.FormattingEnabled = true;
            this.checkedListBoxKeyFields.Location = new System.Drawing.Point(147, 176);
            this.checkedListBoxKeyFields.Margin = new System.Windows.Forms.Padding(4);
            this.checkedListBoxKeyFields.Name =
                "checkedListBoxKeyFields";
            this.checkedListBoxKeyFields.Size = new System.Drawing.Size(220, 89);
            this.checkedListBoxKeyFields.TabIndex = 28;
            // 
            // enumComboBoxSyncType
            // 
            this.enumComboBoxSyncType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.enumComboBoxSyncType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxSyncType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxSyncType.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxSyncType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxSyncType.FormattingEnabled = true;
            this.enumComboBoxSyncType.Location = new System.Drawing.Point(147, 12);
            this.enumComboBoxSyncType.Margin = new System.Windows.Forms.Padding(4);
            this.enumComboBoxSyncType.Name = "enumComboBoxSyncType";
            this.enumComboBoxSyncType.Size = new System.Drawing.Size(220, 24);
            this.enumComboBoxSyncType.TabIndex = 20;
            // 
            // label5
            // 
            this.label5.AutoEllipsis = true;
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.SystemColors.Window;
            this.label5.Location = new System.Drawing.Point(13, 180);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(77, 17);
            this.label5.TabIndex = 26;
            this.label5.Text = "Key Fields:";
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(9, 16);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 17);
            this.label2.TabIndex = 21;
            this.label2.Text = "Sync Type:";
            // 
            // flagEnumListBoxTriggerActions
            // 
            this.flagEnumListBoxTriggerActions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flagEnumListBoxTriggerActions.BackColor = System.Drawing.SystemColors.Window;
            this.flagEnumListBoxTriggerActions.CheckOnClick = true;
            this.flagEnumListBoxTriggerActions.FormattingEnabled = true;
            this.flagEnumListBoxTriggerActions.Location = new System.Drawing.Point(147, 86);
            this.flagEnumListBoxTriggerActions.Margin = new System.Windows.Forms.Padding(4);
            this.flagEnumListBoxTriggerActions.Name = "flagEnumListBoxTriggerActions";
            this.flagEnumListBoxTriggerActions.Size = new System.Drawing.Size(220, 72);
            this.flagEnumListBoxTriggerActions.TabIndex = 26;
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.SystemColors.Window;
            this.label3.Location = new System.Drawing.Point(9, 90);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(108, 17);
            this.label3.TabIndex = 23;
            this.label3.Text = "Trigger Actions:";
            // 
            // EntitySourceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEntity);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "EntitySourceControl";
            this.Size = new System.Drawing.Size(377, 284);
            this.panelEntity.ResumeLayout(false);
            this.panelEntity.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
