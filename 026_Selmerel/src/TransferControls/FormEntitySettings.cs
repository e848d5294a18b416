/*
 * Edits one entity's sync settings on a copy of the load settings browser's sync setting, and
 * writes the copy back only when OK passes validation. The constructor clones the setting and
 * makes sure the entity named by the browser's selected node exists in it. It then gives that
 * entity and the destination and source element lists to the embedded editor. OK checks custom
 * flow paths, replaces the browser's setting with the edited copy, and refreshes the sync map for
 * the same entity.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.WindowsControls;
using Selmerel.Core;
using System.IO;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class FormEntitySettings : OKCancelDialogForm
    {
        private DataModelSyncSetting _Sync;
        private DataModelEntitySync _Entity;
        private System.ComponentModel.IContainer components;
        protected FileTextBoxWithButtonControl fileTextBoxWithButtonControl;
        private EntitySettings entitySettings1;

        public LoadSettingsBrowserControl LoadSettingsBrowser => IDE.IdeManager.Instance.GetDockableWindowInnerControl("LoadSettingsBrowser") as LoadSettingsBrowserControl;

        public FormEntitySettings()
        {
            InitializeComponent();

            // Working on an XML-serialized clone means Cancel leaves the browser's setting
            // untouched.
            _Sync = LoadSettingsBrowser.SyncSetting.CloneWithXmlSerialization();

            var entityName = LoadSettingsBrowser?.EntityNode.Text;

            // Without destination connection detail the entity is never bound and _Entity stays
            // null, so the OK check is skipped and the clone is committed as it was cloned.
            if (!string.IsNullOrEmpty(_Sync.DestinationDataModel?.DbInfo.GetDetail(true)))
            {
                _Sync.AddEntityIfNotExist(new DataModelEntitySync {Name = entityName});
                _Entity = _Sync.Entities[entityName];

                var sourceElements = _Entity.SourceEntity != null ? _Sync.SourceDataModel?.MetaObjects[_Entity.SourceEntity]?.Elements : null;
                entitySettings1.SetEntity(_Entity, _Sync.DestinationDataModel.MetaObjects[entityName].Elements, sourceElements, _Sync.SourceDataModel);
            }

            // Appends the entity name to the title, e.g. "Entity Settings" becomes "Entity
            // Settings (Orders)".
            Text = Text + " (" + entityName + ")";
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            if (_Entity?.SyncType == DataModelEntitySyncSourceType.Custom && (string.IsNullOrEmpty(_Entity.UserCreatedFlowPath.Path) || !_Entity.UserCreatedFlowPath.FileExists(false)))
            {
                InfoBox.ShowValidation(Localization.Localizable.Messages.CustomDataflowPathIsNotValidFilePathOrDoesNotExist.Text);
                // Setting DialogResult to None keeps the dialog open so the user can correct the
                // path.
                DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }

            LoadSettingsBrowser.SyncSetting = _Sync;
            LoadSettingsBrowser.SyncMapControl?.SetEntity(LoadSettingsBrowser?.EntityNode.Text);

            base.bitmapButtonOK_Click(sender, e);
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
            entitySettings1 = new EntitySettings();
            panelBody.SuspendLayout();
            SuspendLayout();

            panelBody.Controls.Add(entitySettings1);
            panelBody.Size = new Size(694, 271);

            entitySettings1.AllowSkinning = true;
            entitySettings1.ApplyControlFormatting = false;
            entitySettings1.AutoScroll = true;
            entitySettings1.Location = new Point(0, -6);
            entitySettings1.Name = "entitySettings1";
            entitySettings1.Size = new Size(733, 277);
            entitySettings1.TabIndex = 0;

            AutoScaleDimensions = new SizeF(6f, 13f);
            ClientSize = new Size(694, 294);
            helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            MinimumSize = new Size(710, 333);
            Name = "FormEntitySettings";
            ShowCancel = true;
            helpProvider.SetShowHelp(this, true);
            Text = "Entity Settings";

            panelBody.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
