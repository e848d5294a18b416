using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using System;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
    public class DocumentWindowClusterSettings : DocumentWindowServerBase, IClusterWindow, ISupportsSaveAsync, ISupportsSave
    {
        #region ISupports

        /// <summary>
        /// Starts as true. It is cleared while an async save runs and set again when that save
        /// finishes, whether or not it succeeded.
        /// </summary>
        public bool CanSave { get; private set; } = true;

        #endregion

        public DocumentWindowClusterSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Determine whether the document on this tabbed MDI window can be closed.
        /// </summary>
        public override bool CanCloseWindow
        {
            // Closing is allowed only when the settings control agrees, so an unfinished edit can
            // keep the tab open.
            get { return clusterSettingsControl.CanClose(); }
        }

        /// <summary>
        /// Gets or sets the file context of this window.
        /// </summary>
        public IFileContext Context { get; set; }

        #region ISupportsSave

        /// <summary>
        /// Saves the cluster settings and reloads them on success,
        /// returns the value indicating whether saving was successful.
        /// </summary>
        public bool Save()
        {
            // The synchronous path does not change CanSave; only SaveAsync does.
            var result = clusterSettingsControl.Save();

            if (result)
            {
                // After a successful save the settings are read back so the display matches what
                // was stored.
                ShowData();
            }

            return result;
        }

        /// <summary>
        /// Saves the cluster settings asynchronously and reloads them on success,
        /// returns the value indicating whether saving was successful.
        /// </summary>
        public async Task<bool> SaveAsync()
        {
            // Cleared first so the save command is turned off and a second save cannot start while
            // this one is awaited.
            CanSave = false;
            try
            {
                bool wasSaved = await clusterSettingsControl.SaveAsync();

                if (wasSaved)
                {
                    // The reload is awaited before CanSave is set again, so saving stays off until the
                    // fresh data is displayed.
                    await ShowDataAsync();
                }

                // A failed save sets CanSave again so the user can retry.
                return wasSaved;
            }
            finally
            {
                CanSave = true;
            }
        }
        #endregion

        #region ISupportsSaveStateEvent

        /// <summary>
        /// Notifies subscribers about document being saved.
        /// </summary>
        public event EventHandler Saving;

        /// <summary>
        /// Notifies subscribers about document already saved.
        /// </summary>
        public event EventHandler Saved;

        /// <summary>
        /// Raises the <see cref="Saving"/> event.
        /// </summary>
        public void RaiseSaving()
        {
            // Saving and Saved are raised only when called from outside; Save and SaveAsync do not
            // raise them.
            Saving?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="Saved"/> event. 
        /// </summary>
        public void RaiseSaved()
        {
            Saved?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Interface Implentations

        protected override void OnClusterInfoSet()
        {
            base.OnClusterInfoSet();

            // The control receives the cluster before any ShowData call, because that is where it
            // reads repository properties from.
            clusterSettingsControl.ClusterInfo = ClusterInfo;
            Text = string.Format(Strings.ClusterSettings);
        }
        /// <summary>
        /// Raises the <see cref="Saving"/> event.
        /// </summary>
        protected virtual void OnSaving()
        {
            Saving?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region IClusterWindow
        public async Task ShowDataAsync()
        {
            await clusterSettingsControl.ShowRepositoryPropertiesAsync();
        }
        public void ShowData()
        {
            clusterSettingsControl.ShowRepositoryProperties();
        }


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
            this.clusterSettingsControl = new ClusterSettingsControl();
            this.SuspendLayout();
            // 
            // selmerelToolbarMesg
            // 
            this.selmerelToolbarMesg.Location = new System.Drawing.Point(0, 493);
            this.selmerelToolbarMesg.Size = new System.Drawing.Size(726, 25);
            this.selmerelToolbarMesg.Visible = false;
            // 
            // repositoryPropertiesControl
            // 
            this.clusterSettingsControl.AllowSkinning = true;
            this.clusterSettingsControl.BackColor = System.Drawing.SystemColors.Window;
            this.clusterSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clusterSettingsControl.Location = new System.Drawing.Point(0, 38);
            this.clusterSettingsControl.Name = "repositoryPropertiesControl";
            this.clusterSettingsControl.Size = new System.Drawing.Size(726, 396);
            this.clusterSettingsControl.TabIndex = 0;
            // 
            // DocumentWindowServerEvents
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.clusterSettingsControl);
            this.Name = "DocumentWindowServerEvents";
            this.Size = new System.Drawing.Size(726, 518);
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;

        internal ClusterSettingsControl clusterSettingsControl;

        #endregion
    }
}
