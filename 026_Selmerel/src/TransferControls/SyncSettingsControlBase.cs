/*
 * Base for dockable controls that edit one DataModelSyncSetting. The SyncSettings setter stores
 * the value. When DoRefresh is true and the value is not null, it then calls the Init and
 * RefreshControls hooks, in that order. Finally it raises SyncSettingsModified. Subclasses
 * override the two hooks and share the protected _Refresh flag, and LoadSettingsBrowser gives them
 * the load-settings browser window.
 */
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class SyncSettingsControlBase : BaseDockableControlWithBanner
    {
        /// <summary>
        /// Clearing this lets SyncSettings be assigned without running Init and RefreshControls;
        /// the modified event still fires.
        /// </summary>
        public bool DoRefresh = true;
        private DataModelSyncSetting _DataModelSyncSettings;
        protected bool _Refresh = false;
        private IContainer components;
        private EntityListControl entityListControl1;

        public SyncSettingsControlBase()
        {
        }

        [System.ComponentModel.Browsable(false)]
        public DataModelSyncSetting SyncSettings
        {
            get => _DataModelSyncSettings;
            set
            {
                // Returns early only when the same instance is assigned again and its Name differs
                // from the selected document's file name. For example, reassigning settings named
                // "a.sync" while "a.sync" is the selected document passes the check and reruns the
                // refresh.
                if (_DataModelSyncSettings == value && _DataModelSyncSettings?.Name != IdeManager.Instance.SelectedDocument?.FileName)
                {
                    return;
                }

                _DataModelSyncSettings = value;

                if (DoRefresh && value != null)
                {
                    Init();
                    RefreshControls();
                }

                RaiseSyncSettingsModifiedEvent();
            }
        }

        public event EventHandler<EventArgs> SyncSettingsModified;

        private LoadSettingsBrowserControl _loadSettingsBrowser;

        /// <summary>
        /// Gets <see cref="LoadSettingsBrowserControl"/> dockable window.
        /// </summary>
        /// <returns>
        /// <see cref="LoadSettingsBrowserControl"/>
        /// </returns>
        public LoadSettingsBrowserControl LoadSettingsBrowser
        {
            get
            {
                // In the designer no lookup is made. Otherwise an explicitly set control wins, and
                // without one the window is looked up again on every get rather than cached.
                if (DesignMode)
                {
                    return null;
                }
                else if (_loadSettingsBrowser != null)
                {
                    return _loadSettingsBrowser;
                }
                else
                {
                    return IdeManager.Instance.GetDockableWindowInnerControl(
                        "LoadSettingsBrowser") as LoadSettingsBrowserControl;
                }
            }

            set
            {
                _loadSettingsBrowser = value;
            }
        }

        protected virtual void Init() { }

        protected virtual void RefreshControls() { }

        private void RaiseSyncSettingsModifiedEvent()
        {
            SyncSettingsModified?.Invoke(this, EventArgs.Empty);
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
            this.entityListControl1 = new EntityListControl();
            this.SuspendLayout();
            // 
            // entityListControl1
            // 
            this.entityListControl1.AllowSkinning = true;
            this.entityListControl1.BackColor = SystemColors.Window;
            this.entityListControl1.Dock = DockStyle.Fill;
            this.entityListControl1.HeaderText = "Destination Entities";
            this.entityListControl1.Location = new Point(0, 0);
            this.entityListControl1.Name = "entityListControl1";
            this.entityListControl1.Size = new Size(437, 344);
            this.entityListControl1.TabIndex = 0;
            // 
            // SyncSettingsControlBase
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.entityListControl1);
            this.Name = "SyncSettingsControlBase";
            this.Size = new Size(437, 344);
            this.ResumeLayout(false);
        }
    }
}
