/*
 * Extends the entity source editor with a destination-type drop-down bound to the
 * DataModelEntitySync held in Entity. RefreshControls copies the entity's DestinationType into the
 * combo box, and the combo's change handler writes user choices back to the entity.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class SyncSettingsEntitySettingsControl : EntitySourceControl
    {
        private IContainer components;
        private EnumComboBox enumComboBoxDestinationType;
        private Label label4;

        /// <summary>
        /// A non-null Entity of any other type makes this cast throw InvalidCastException.
        /// </summary>
        private DataModelEntitySync EntitySync => (DataModelEntitySync)Entity;

        public SyncSettingsEntitySettingsControl()
        {
            InitializeComponent();
            FillComboBoxes();
            // Subscribed after the enum type is set, so no index change caused by filling the list
            // reaches the handler.
            this.enumComboBoxDestinationType.SelectedIndexChanged += EnumComboBoxDestinationType_SelectedIndexChanged;
        }

        private void FillComboBoxes()
        {
            this.enumComboBoxDestinationType.EnumType = typeof(DataModelEntitySyncDestType);
        }

        private void EnumComboBoxDestinationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while RefreshControls sets the combo, so displaying a value does not write
            // it back to the entity.
            if (_Refresh) { return; }
            EntitySync.DestinationType = (DataModelEntitySyncDestType)this.enumComboBoxDestinationType.CurrentEnumValue;
        }

        protected override void RefreshControls()
        {
            base.RefreshControls();
            _Refresh = true;
            this.enumComboBoxDestinationType.CurrentEnumValue = EntitySync.DestinationType;
            _Refresh = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.label4.Text = Localizable.Controls.labelDestinationType;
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
        /// Each SetChildIndex(..., 0) call moves that control to the front of panelEntity's
        /// z-order, so the last call, for label4, leaves label4 frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.enumComboBoxDestinationType = new EnumComboBox();
            this.label4 = new Label();
            this.panelEntity.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEntity
            // 
            this.panelEntity.Controls.Add(this.label4);
            this.panelEntity.Controls.Add(this.enumComboBoxDestinationType);
            this.panelEntity.Margin = new Padding(21, 19, 21, 19);
            this.panelEntity.Padding = new Padding(27, 24, 27, 24);
            this.panelEntity.Size = new Size(1662, 610);
            this.panelEntity.Controls.SetChildIndex(this.label3, 0);
            this.panelEntity.Controls.SetChildIndex(this.flagEnumListBoxTriggerActions, 0);
            this.panelEntity.Controls.SetChildIndex(this.label2, 0);
            this.panelEntity.Controls.SetChildIndex(this.label5, 0);
            this.panelEntity.Controls.SetChildIndex(this.enumComboBoxSyncType, 0);
            this.panelEntity.Controls.SetChildIndex(this.checkedListBoxKeyFields, 0);
            this.panelEntity.Controls.SetChildIndex(this.enumComboBoxDestinationType, 0);
            this.panelEntity.Controls.SetChildIndex(this.labelCdcAuditFieldName, 0);
            this.panelEntity.Controls.SetChildIndex(this.comboBoxCdcAuditFieldName, 0);
            this.panelEntity.Controls.SetChildIndex(this.label4, 0);
            // 
            // comboBoxCdcAuditFieldName
            // 
            this.comboBoxCdcAuditFieldName.Location = new Point(293, 88);
            this.comboBoxCdcAuditFieldName.Margin = new Padding(21, 19, 21, 19);
            this.comboBoxCdcAuditFieldName.Size = new Size(997, 39);
            // 
            // labelCdcAuditFieldName
            // 
            this.labelCdcAuditFieldName.Location = new Point(19, 95);
            this.labelCdcAuditFieldName.Margin = new Padding(21, 0, 21, 0);
            // 
            // checkedListBoxKeyFields
            // 
            this.checkedListBoxKeyFields.Location = new Point(293, 393);
            this.checkedListBoxKeyFields.Margin = new Padding(21, 19, 21, 19);
            this.checkedListBoxKeyFields.Size = new Size(997, 169);
            // 
            // enumComboBoxSyncType
            // 
            this.enumComboBoxSyncType.Margin = new Padding(21, 19, 21, 19);
            this.enumComboBoxSyncType.Size = new Size(997, 39);
            // 
            // label5
            // 
            this.label5.Location = new Point(19, 401);
            this.label5.Margin = new Padding(21, 0, 21, 0);
            // 
            // flagEnumListBoxTriggerActions
            // 
            this.flagEnumListBoxTriggerActions.Location = new Point(293, 224);
            this.flagEnumListBoxTriggerActions.Margin = new Padding(21, 19, 21, 19);
            this.flagEnumListBoxTriggerActions.Size = new Size(997, 136);
            // 
            // label3
            // 
            this.label3.Location = new Point(19, 231);
            this.label3.Margin = new Padding(21, 0, 21, 0);
            // 
            // enumComboBoxDestinationType
            // 
            this.enumComboBoxDestinationType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.enumComboBoxDestinationType.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.enumComboBoxDestinationType.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.enumComboBoxDestinationType.BackColor = SystemColors.Window;
            this.enumComboBoxDestinationType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.enumComboBoxDestinationType.FormattingEnabled = true;
            this.enumComboBoxDestinationType.Location = new Point(293, 153);
            this.enumComboBoxDestinationType.Margin = new Padding(8, 7, 8, 7);
            this.enumComboBoxDestinationType.Name = "enumComboBoxDestinationType";
            this.enumComboBoxDestinationType.Size = new Size(1327, 39);
            this.enumComboBoxDestinationType.TabIndex = 26;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = SystemColors.Window;
            this.label4.Location = new Point(19, 160);
            this.label4.Margin = new Padding(8, 0, 8, 0);
            this.label4.Name = "label4";
            this.label4.Size = new Size(237, 32);
            this.label4.TabIndex = 27;
            this.label4.Text = "Destination Type:";
            // 
            // SyncSettingsEntitySettingsControl
            // 
            this.AutoScaleDimensions = new SizeF(16F, 31F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Margin = new Padding(21, 19, 21, 19);
            this.Name = "SyncSettingsEntitySettingsControl";
            this.Size = new Size(1662, 901);
            this.panelEntity.ResumeLayout(false);
            this.panelEntity.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
