using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Window that handles server connection properties.
    /// </summary>
    public class DocumentWindowServerConnectionProperties : DocumentWindowCustomPersistable, ISupportsSaveAsync, ISupportsSave
    {
        /// <summary>
        /// The container for all components used by all controls in the this window.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The server connection properties control used by this window.
        /// </summary>
        private ServerConnectionPropertiesControl serverConnectionControl;

        /// <summary>
        /// Initializes a new instance of the DocumentWindowServerConnectionProperties class.
        /// </summary>
        public DocumentWindowServerConnectionProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called from the IDE to load data for this window
        /// </summary>
        /// <returns>A Task object to facilitate async operations</returns>
        public async Task ShowData()
        {
            try
            {
                // The title is set before the load so it shows even when loading throws.
                Text = string.Format(Localizable.Strings.ServerConnectionPropertiesP0, Server.Name);

                var serverConnectProperties = await ServerAsync.LoadServerConnectPropertiesAsync();

                // A missing stored record is treated as an empty set of properties, so the control
                // always receives an instance.
                if (serverConnectProperties == null)
                {
                    serverConnectProperties = new ServerConnectProperties();
                }

                serverConnectionControl.CurrentInstance = serverConnectProperties;
            }
            catch (ServerException exception)
            {
                // Only ServerException is caught and shown; any other exception propagates to the
                // caller.
                InfoBox.ShowError(exception);
            }
        }

        /// <summary>
        /// Cancels or allows the save operations based on the user's selection when
        /// they are asked whether or not to save the incomplete information. 
        /// </summary>
        /// <returns>True if the user has provided confirmation</returns>
        public override bool CanCloseWindow
        {
            get
            {
                bool cancel = false;

                // Changes on the diagnostic options page count only while that page is the
                // control's active control.
                if (serverConnectionControl.AnyChanges || 
                    (serverConnectionControl.ActiveControl is ServerDiagnosticOptionsControl control && control.AnyChanges))
                {
                    var message = string.Format(Localizable.Messages.DoYouWantToSaveChangesToP0.Text, Text);
                    // Yes saves, No closes without saving, and Cancel keeps the window open.
                    var dialogResult = InfoBox.ShowYesNoWithCancel(FindForm(), message, MessageBoxDefaultButton.Button1);
                    if (dialogResult == DialogResult.Cancel)
                    {
                        // Return false to cancel the closing of the window
                        return false;
                    }
                    else if (dialogResult == DialogResult.No)
                    {
                        // Return true without saving when the user indicates
                        cancel = true;
                    }
                    else
                    {
                        // The window closes only when the save succeeds; a refused restart or a
                        // missing cluster database keeps it open.
                        return Save();
                    }
                }

                // Reached when there were no changes or the user chose No; either way the window
                // may close.
                return cancel ? true : serverConnectionControl.AnyChanges ? false : true;
            }
        }

        /// <summary>
        /// Save server connection properties
        /// </summary>
        public override bool Save()
        {
            // Nothing is saved without a cluster database, and the user is not asked about the
            // restart in that case.
            if (!serverConnectionControl.IsClusterDbConfigured())
            {
                InfoBox.ShowValidation(Localizable.Messages.ThisDatabaseDoesNotAppearToHaveAClusterDatabase_PleaseBuildTheClusterDatabaseUsingTheCommandUnderServerTopMenuItemAndTryAgain.Text);
                return false;
            }

            // The restart prompt comes after the cluster check, so the user is asked only when a
            // save can proceed.
            if (InfoBox.ShowYesNo(Localizable.Messages.ThisactionwillresultinarebootoftheserverandanyrunningjobswillbeterminatedDoyouwishtocontinue.Text) == DialogResult.No)
            {
                return false;
            }

            return serverConnectionControl.Save();
        }

        /// <summary>
        /// Runs the same checks in the same order as Save, but awaits the control's asynchronous
        /// save.
        /// </summary>
        public async Task<bool> SaveAsync()
        {
            if (!serverConnectionControl.IsClusterDbConfigured())
            {
                InfoBox.ShowValidation(Localizable.Messages.ThisDatabaseDoesNotAppearToHaveAClusterDatabase_PleaseBuildTheClusterDatabaseUsingTheCommandUnderServerTopMenuItemAndTryAgain.Text);
                return false;
            }

            if (InfoBox.ShowYesNo(Localizable.Messages.ThisactionwillresultinarebootoftheserverandanyrunningjobswillbeterminatedDoyouwishtocontinue.Text) == DialogResult.No)
            {
                return false;
            }

            return await serverConnectionControl.SaveAsync();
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
            this.serverConnectionControl = new ServerConnectionPropertiesControl();
            this.SuspendLayout();
            // 
            // selmerelToolbarMesg
            // 
            selmerelToolbarMesg.Location = new System.Drawing.Point(0, 563);
            selmerelToolbarMesg.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            selmerelToolbarMesg.Size = new System.Drawing.Size(878, 40);
            // 
            // serverConnectionControl
            // 
            this.serverConnectionControl.AllowSkinning = true;
            this.serverConnectionControl.ApplyControlFormatting = false;
            this.serverConnectionControl.AutoScroll = true;
            this.serverConnectionControl.BackColor = System.Drawing.SystemColors.Window;
            this.serverConnectionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serverConnectionControl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.serverConnectionControl.Location = new System.Drawing.Point(0, 0);
            this.serverConnectionControl.Margin = new System.Windows.Forms.Padding(18, 17, 18, 17);
            this.serverConnectionControl.Name = "serverConnectionControl";
            this.serverConnectionControl.Size = new System.Drawing.Size(878, 603);
            this.serverConnectionControl.TabIndex = 0;
            // 
            // DocumentWindowServerConnectionProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.serverConnectionControl);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "DocumentWindowServerConnectionProperties";
            this.Size = new System.Drawing.Size(878, 603);
            this.Controls.SetChildIndex(this.serverConnectionControl, 0);
            this.Controls.SetChildIndex(this.selmerelToolbarMesg, 0);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
