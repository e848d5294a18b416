/*
 * Hosts a role-resource editor control as a docked document window and manages its save and close
 * behaviour. Whether the window is dirty is worked out on each read by serializing the editor's
 * current resource list and comparing it with the role's stored XML. Closing a dirty window asks
 * whether to save, and Yes routes through Save. Setting ForceClose first, as CloseRemoveRoleWindow
 * does, skips that prompt entirely.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;

namespace Selmerel.ServerManager
{
    public class DocumentWindowEditResource : DocumentWindowPersistableBase
    {
        private IContainer components;
        private EditRoleResourceControl editRoleResource;

        #region Constructors

        public DocumentWindowEditResource()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        public bool ForceClose { get; private set; }

        public Role _CurrentRoleInformation
        {
            get { return editRoleResource._CurrentRole; }
            set { editRoleResource._CurrentRole = value; }
        }

        #endregion

        #region Function


        /// <summary>
        /// Each call wraps the hosted control in a new EditRoleResourceClickManager and then
        /// reports success, so a Yes answer in CanCloseWindow always lets the window close.
        /// </summary>
        public override bool Save()
        {
            new EditRoleResourceClickManager(editRoleResource).Save();
            return true;
        }

        public override bool SaveAs()
        {
            new EditRoleResourceClickManager(editRoleResource).Save();
            return true;
        }

        #endregion

        #region Events

        public override bool IsDirty => TryDirty();

        public override bool CanCloseWindow
        {
            get
            {
                // ForceClose is set only by CloseRemoveRoleWindow, so the window closes without
                // asking to save.
                if (ForceClose) return true;

                if (IsDirty)
                {
                    var confirmation =
                        string.Format(Localizable.Messages.DoYouWantToSaveChangesToP0.Text, Text);
                    var result =
                        (DialogResult)
                        InfoBox.ShowYesNoWithCancel(FindForm(), confirmation, MessageBoxDefaultButton.Button1);
                    // Cancel keeps the window open, No closes it without saving, and Yes closes it
                    // only when Save returns true.
                    return result != DialogResult.Cancel && (result == DialogResult.No || Save());
                }
                return true;
            }
        }

        #endregion

        #region PrivateMethods

        private bool TryDirty()
        {
            // A new role is never treated as dirty, so it closes without a prompt.
            if (IsNewRole())
            {
                return false;
            }
            else
            {
                // Serializes the live resource list the same way as the stored data; any
                // difference from the role's XmlData string counts as unsaved changes.
                string t = XmlConverter.ClassObjectToXml(editRoleResource._CurrentRoleResources, typeof(List<SecurableResource>));
                return t != _CurrentRoleInformation.XmlData;

            }
        }

        private bool IsNewRole()
        {
            // The null-conditional short-circuits, so a missing control or a null resource list
            // counts as new before XmlData is read.
            return editRoleResource?._CurrentRoleResources == null || (_CurrentRoleInformation.XmlData == null && editRoleResource?._CurrentRoleResources.Count == 0);
        }

        public void InvokeResourceChanged()
        {
            // Re-enters itself on the UI thread through Invoke, because the dialog below must be
            // shown from that thread.
            if (InvokeRequired)
            {
                Invoke(new NoParamDelegate(InvokeResourceChanged));
                return;
            }
            var result = InfoBox.ShowYesNo(this, Localizable.Messages.ResourceInformationIsChanged.Text);
            // The editor's data is reloaded only when the user answers Yes.
            if (result == DialogResult.Yes)
            {
                editRoleResource.InitData();
            }
        }

        public void CloseRemoveRoleWindow()
        {
            // Set before Close so that CanCloseWindow returns true without asking to save.
            ForceClose = true;
            Close(TabbedMdiWindowCloseReason.User);
        }

        private delegate void NoParamDelegate();

        #endregion

        #region Designer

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
            this.editRoleResource = new EditRoleResourceControl();
            this.SuspendLayout();
            // 
            // editRoleResource
            // 
            this.editRoleResource.AllowSkinning = true;
            this.editRoleResource.ApplyControlFormatting = false;
            this.editRoleResource.AutoScroll = true;
            this.editRoleResource.Dock = DockStyle.Fill;
            this.editRoleResource.Location = new Point(0, 0);
            this.editRoleResource.Name = "editRoleResource";
            this.editRoleResource.Size = new Size(546, 428);
            this.editRoleResource.TabIndex = 1;
            // 
            // DocumentWindowEditResource
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.editRoleResource);
            this.Name = "DocumentWindowEditResource";
            this.Text = "Edit Role Resource";
            this.ToolTipText = "Edit Role Resource";
            this.Controls.SetChildIndex(this.editRoleResource, 0);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
