using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Window that handles user management.
    /// </summary>
    public class DocumentWindowUsers : DocumentWindowServerBase, IClusterWindow
    {
       
        /// <summary>
        /// The container for all components used by all controls in the this window.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Fills the window; its cluster info stays null until ShowDataAsync assigns it.
        /// </summary>
        private UsersListManagementControl usersListManagementControl1;


        /// <summary>
        /// Initializes a new instance of the DocumentWindowUsers class, which is the
        /// base document for performing user-related operations.
        /// </summary>
        public DocumentWindowUsers()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the user list for the cluster this window was opened for.
        /// </summary>
        public async Task ShowDataAsync()
        {
            // The cluster info must be assigned before the list loads, because the designer leaves
            // it null.
            usersListManagementControl1.ClusterInfo = ClusterInfo;
            await usersListManagementControl1.LoadListAndRefreshAsync();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Designer Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.usersListManagementControl1 = new Selmerel.ServerManager.UsersListManagementControl();
            this.SuspendLayout();
            // 
            // usersListManagementControl1
            // 
            this.usersListManagementControl1.AllowSkinning = true;
            this.usersListManagementControl1.ApplyControlFormatting = false;
            this.usersListManagementControl1.AutoScroll = true;
            this.usersListManagementControl1.ClusterInfo = null;
            this.usersListManagementControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.usersListManagementControl1.Location = new System.Drawing.Point(0, 0);
            this.usersListManagementControl1.Name = "usersListManagementControl1";
            this.usersListManagementControl1.Size = new System.Drawing.Size(546, 428);
            this.usersListManagementControl1.TabIndex = 1;
            // 
            // DocumentWindowUsers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.usersListManagementControl1);
            this.Name = "DocumentWindowUsers";
            this.Text = "User Management";
            this.ToolTipText = "User Management";
            this.Controls.SetChildIndex(this.selmerelToolbarMesg, 0);
            this.Controls.SetChildIndex(this.usersListManagementControl1, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
