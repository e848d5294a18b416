/*
 * Lets the user pick the source table for a sync entity and shows the destination entity's name
 * read-only. The combo box holds a placeholder item followed by the table names of the source data
 * model. When the user picks an entry, the entity's SourceEntity is set to that name, or to null
 * if the text is not a listed table, and OnChanged is raised. SetEntity refills the list before
 * selecting. The _Refresh flag keeps that selection from being written back to the entity.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class SyncMapDataMappingSourceControl : SyncSettingsControlBase
    {
        private DataModelEntitySync _Entity;
        private System.ComponentModel.IContainer components;
        private Label label2;
        private ComboBox comboBoxBaseEntity;
        private Label label3;
        private TextBox txtDestination;
        public event Action OnChanged;

        public SyncMapDataMappingSourceControl()
        {
            InitializeComponent();
            comboBoxBaseEntity.SelectedIndexChanged += ComboBoxBaseEntity_SelectedIndexChanged;
            comboBoxBaseEntity.PreviewKeyDown += ComboBoxBaseEntity_PreviewKeydown;
            comboBoxBaseEntity.DropDownStyle = ComboBoxStyle.DropDown;
        }

        /// <summary>
        /// Ctrl+A selects all text with autocompletion switched off, then sets autocompletion back
        /// to SuggestAppend.
        /// </summary>
        private void ComboBoxBaseEntity_PreviewKeydown(object sender, PreviewKeyDownEventArgs e)
        {
            bool isCtrlADown = false;

            if (e.KeyData== (Keys.A | Keys.Control))
            {
                isCtrlADown = true;
                comboBoxBaseEntity.AutoCompleteMode = AutoCompleteMode.None;
                comboBoxBaseEntity.SelectAll();
            }

            if (isCtrlADown)
            {
                comboBoxBaseEntity.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                isCtrlADown = false;
            }
        }

        public void SetEntity(DataModelEntitySync entity)
        {
            _Entity = entity;
            RefreshSource();
            RefreshControls();
        }

        private void RaiseChanged()
        {
            OnChanged?.Invoke();
        }

        private void ComboBoxBaseEntity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refresh)
            {
                return;
            }

            // With no source model loaded, the selection changes nothing and OnChanged is not
            // raised.
            var list = GetSourceActions();
            if (list == null)
            {
                return;
            }

            var actionName = comboBoxBaseEntity.Text;
            if (_Entity != null)
            {
                // Choosing the placeholder, or any text that is not a table name, clears the
                // source to null.
                _Entity.SourceEntity = list.Contains(actionName) ? actionName : null;
            }

            RaiseChanged();
        }

        public void RefreshSource()
        {
            try
            {
                BuildSourceEntityComboBox(comboBoxBaseEntity);
            }
            catch (DbProviderException ex)
            {
                InfoBox.ShowError(ex, Localizable.Messages.ConnectionCouldNotBeEstablishedSourceDataModel.Text);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        protected void BuildSourceEntityComboBox(ComboBox comboBoxEntity)
        {
            comboBoxEntity.Items.Clear();
            // Entries are sorted, so the placeholder is found later by IndexOf and not assumed to
            // be at index 0.
            comboBoxEntity.Items.Add(Localizable.Strings.SelectAnEntity);

            var list = GetSourceActions();
            if (list == null)
            {
                return;
            }

            foreach (var table in list)
            {
                // The combo box starts disabled and is enabled only once at least one table name
                // is added.
                comboBoxBaseEntity.Enabled = true;
                comboBoxEntity.Items.Add(table);
            }
        }

        public IEnumerable<string> GetSourceActions()
        {
            var dmSetting = SyncSettings;
            if (dmSetting == null)
            {
                return null;
            }

            var model = dmSetting.SourceDataModel;
            if (model == null)
            {
                return null;
            }

            // The names are produced on demand from TableInfos, so each enumeration reads the
            // model again.
            return model.TableInfos.Select(item => item.Name);
        }

        protected override void RefreshControls()
        {
            _Refresh = true;
            // With no entity, the box shows a prompt to pick a destination entity.
            txtDestination.Text = _Entity == null ? Localizable.Controls.PleaseselectdestinationentityusingthedataModelBrowser : _Entity.Name;
            if (_Entity == null)
            {
                ClearSelection();
            }
            else
            {
                if (_Entity.SourceEntity == null)
                {
                    // The placeholder marks that no source is chosen.
                    comboBoxBaseEntity.SelectedIndex = comboBoxBaseEntity.Items.IndexOf(Localizable.Strings.SelectAnEntity);
                }
                else
                {
                    comboBoxBaseEntity.Text = _Entity.SourceEntity;
                }
            }
            _Refresh = false;
        }

        internal void ClearSelection()
        {
            // An index of -1 means nothing is selected, and it is left that way.
            if (comboBoxBaseEntity.SelectedIndex != -1)
            {
                comboBoxBaseEntity.SelectedIndex = comboBoxBaseEntity.Items.IndexOf(Localizable.Strings.SelectAnEntity);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label2.Text = Localizable.Controls.labelBaseSourceEntity;
            label3.Text = Localizable.Controls.DestinationEntity;
            // Localizing resets the destination box to the prompt, even when an entity is shown;
            // the next RefreshControls shows the entity's name again.
            txtDestination.Text = Localizable.Controls.PleaseselectdestinationentityusingthedataModelBrowser;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label2 = new Label();
            comboBoxBaseEntity = new ComboBox();
            label3 = new Label();
            txtDestination = new TextBox();
            SuspendLayout();
            // 
            // label2
            // 
            label2.AutoEllipsis = true;
            label2.BackColor = SystemColors.Window;
            label2.Location = new Point(3, 30);
            label2.Name = "label2";
            label2.Size = new Size(115, 21);
            label2.TabIndex = 17;
            label2.Text = "Source Entity:";
            // 
            // comboBoxBaseEntity
            // 
            comboBoxBaseEntity.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBoxBaseEntity.AutoCompleteSource = AutoCompleteSource.ListItems;
            comboBoxBaseEntity.BackColor = SystemColors.Window;
            comboBoxBaseEntity.Enabled = false;
            comboBoxBaseEntity.FormattingEnabled = true;
            comboBoxBaseEntity.Location = new Point(189, 30);
            comboBoxBaseEntity.Name = "comboBoxBaseEntity";
            helpProvider.SetShowHelp(comboBoxBaseEntity, false);
            comboBoxBaseEntity.Size = new Size(348, 21);
            comboBoxBaseEntity.Sorted = true;
            comboBoxBaseEntity.TabIndex = 18;
            // 
            // label3
            // 
            label3.AutoEllipsis = true;
            label3.BackColor = SystemColors.Window;
            label3.Location = new Point(3, 9);
            label3.Name = "label3";
            label3.Size = new Size(115, 21);
            label3.TabIndex = 20;
            label3.Text = "Destination Entity:";
            // 
            // txtDestination
            // 
            txtDestination.Enabled = false;
            txtDestination.Location = new Point(189, 6);
            txtDestination.Name = "txtDestination";
            txtDestination.ReadOnly = true;
            txtDestination.Size = new Size(348, 20);
            txtDestination.TabIndex = 21;
            txtDestination.Text = "Please select destination entity using the Data Model Browser";
            // 
            // SyncMapDataMappingSourceControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(txtDestination);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(comboBoxBaseEntity);
            Name = "SyncMapDataMappingSourceControl";
            Size = new Size(543, 54);
            Controls.SetChildIndex(comboBoxBaseEntity, 0);
            Controls.SetChildIndex(label2, 0);
            Controls.SetChildIndex(label3, 0);
            Controls.SetChildIndex(txtDestination, 0);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
