/*
 * Document window that hosts a ServerProfilesControl and passes saving, loading and the saveable
 * check straight to it. The header shows the localized title alone until cluster info arrives.
 * After that it shows the title followed by the cluster's display name, and the control is given
 * the same cluster info.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
    public class DocumentWindowServerProfiles : DocumentWindowCustomPersistable, IClusterWindow, ISupportsSaveAsync, ISupportsSave
    {
        public DocumentWindowServerProfiles()
        {
            InitializeComponent();

            // The null fallback keeps the header text non-null before any cluster is known.
            string title = string.Format(Strings.ServerProfiles ?? "");
            serverProfilesControl.SetHeader(title);
        }

        protected override void OnClusterInfoSet()
        {
            base.OnClusterInfoSet();

            serverProfilesControl.ClusterInfo = ClusterInfo;

            // The display name is appended right after the localized title with no separator.
            string title = string.Format(Strings.ServerProfiles + ClusterInfo.DisplayName);
            serverProfilesControl.SetHeader(title);
        }

        public async Task <bool> SaveAsync()
        {
            return await serverProfilesControl.SaveProfileAsync();
        }

        public override bool Save()
        {
            return serverProfilesControl.SaveProfile();
        }

        public async Task ShowDataAsync()
        {
            await serverProfilesControl.ShowListAsync();
        }

        /// <summary>
        /// Read from the control's IsProfileSaveable on every access, so this window stores no save
        /// flag of its own.
        /// </summary>
        public override bool CanSave => serverProfilesControl.IsProfileSaveable;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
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
            serverProfilesControl = new Selmerel.ServerManager.ServerProfilesControl();
            this.SuspendLayout();
            // 
            // selmerelToolbarMesg
            // 
            this.selmerelToolbarMesg.Location = new System.Drawing.Point(0, 493);
            this.selmerelToolbarMesg.Size = new System.Drawing.Size(726, 25);
            this.selmerelToolbarMesg.Visible = false;
            // 
            // serverEventListControl
            // 
            this.serverProfilesControl.AllowSkinning = true;
            this.serverProfilesControl.BackColor = System.Drawing.SystemColors.Window;
            this.serverProfilesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serverProfilesControl.Location = new System.Drawing.Point(0, 38);
            this.serverProfilesControl.Name = "serverEventListControl";
            this.serverProfilesControl.Size = new System.Drawing.Size(726, 396);
            this.serverProfilesControl.TabIndex = 0;
            // 
            // DocumentWindowServerEvents
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.serverProfilesControl);
            this.Text = "Server Profiles";
            this.Name = "DocumentWindowServerEvents";
            this.Size = new System.Drawing.Size(726, 518);
            this.ResumeLayout(false);

        }

        #endregion

        #region Generated UI Controls

        private System.ComponentModel.IContainer components;

        internal ServerProfilesControl serverProfilesControl;

        #endregion
    }
}
