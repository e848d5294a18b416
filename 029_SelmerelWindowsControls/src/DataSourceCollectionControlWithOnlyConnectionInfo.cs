/*
 * Uses a ConnectionInfoControl as the details control of a data-source collection control, for
 * cases where only connection details such as provider and login are collected. AddDetailsControl
 * creates it in the inherited dbInfoControl field, and DbInfo exposes it with its own type. The
 * properties pass through to that child, and several of them are bypassed while the control is in
 * the Windows Forms designer. TestConnection checks the current instance in stages: it verifies
 * the database info, then obtains a provider and, when asked, lists the tables.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// A control that collects only database information such as data provider, login etc. 
    /// </summary>
    public class DataSourceCollectionControlWithOnlyConnectionInfo : DataSourceCollectionControl
    {
        /// <summary>
        /// Yields null while dbInfoControl is unset or holds another type, so every member using it
        /// relies on AddDetailsControl having run first.
        /// </summary>
        public ConnectionInfoControl DbInfo => dbInfoControl as ConnectionInfoControl;

        public DataSourceCollectionControlWithOnlyConnectionInfo()
        {
            InitializeComponent();
        }

        public override List<DataProviderType> DataProviderTypeFilter
        {
            get { return DbInfo.DataProviderTypeFilter; }

            set
            {
                base.DataProviderTypeFilter = value;
                DbInfo.DataProviderTypeFilter = value;
            }
        }

        /// <summary>
        /// In design mode these guarded getters return false and their setters do nothing, so
        /// values set in the designer never reach the child control.
        /// </summary>
        public override bool DisableProviderTypeCombo
        {
            get { return (DesignMode == false) && DbInfo.DisableProviderTypeCombo; }
            set
            {
                if (DesignMode == false)
                    DbInfo.DisableProviderTypeCombo = value;
            }
        }

        public override bool ShowAdditionalAttributes
        {
            get { return (DesignMode == false) && DbInfo.ShowAdditionalInfo; }
            set
            {
                if (DesignMode == false)
                    DbInfo.ShowAdditionalInfo = value;
            }
        }

        public override bool ShowSchema
        {
            get { return DbInfo.ShowSchema; }
            set { DbInfo.ShowSchema = value; }
        }

        /// <summary>
        /// This value is passed to DatabaseInfo.Verify in TestConnection.
        /// </summary>
        public bool AskForDatabaseName
        {
            get { return (DesignMode == false) && DbInfo.AskForDatabaseName; }
            set
            {
                if (DesignMode == false)
                    DbInfo.AskForDatabaseName = value;
            }
        }


        protected override void AddDetailsControl()
        {
            dbInfoControl = new ConnectionInfoControl();

            DbInfo.DisableProviderTypeCombo = false;
            DbInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            DbInfo.Location = new System.Drawing.Point(0, 0);
            DbInfo.Name = "databaseInfoControl";
            DbInfo.Size = new System.Drawing.Size(451, 447);
            DbInfo.TabIndex = 0;
        }

        protected override void AddDelegates()
        {
            DbInfo.DBInfoReplaced += dBInfoReplaced;
        }

        private void DataSourceCollectionControlWithOnlyConnectionInfo_CurrentDataProviderReplaced(object sender, DataProviderTypeEventArgs e)
        {
        }

        protected override void EnableConnectionInfoControl(bool yes)
        {
            DbInfo.Enabled = yes;
        }

        public override bool TestConnection(out string messages, bool checkForDatabase = false)
        {
            // Messages start empty so that each failure path can append to them; a missing
            // CurrentInstance fails with no message.
            messages = string.Empty;

            if (CurrentInstance == null)
                return false;

            var context = new VerificationContext();

            // Problems are gathered in context, and any entry fails the test with all messages
            // joined without separators, so errors A and B give AB.
            CurrentInstance.DatabaseInfo.Verify(context, AskForDatabaseName);

            if (context.Messages.Count > 0)
            {
                foreach (VerificationError item in context.Messages)
                {
                    messages += item.Message;
                }
                return false;
            }
            try
            {
                // Any exception from obtaining the provider or listing the tables becomes a failed
                // test, with its message appended.
                var provider = CurrentInstance.DatabaseInfo.GetProvider();
                if (checkForDatabase)
                    return provider?.GetTables(CurrentInstance.DatabaseInfo) != null;
                return true;
            }
            catch (Exception ex)
            {
                messages += ex.Message;

                return false;
            }
        }

        /// <summary>
        /// components is released only on an explicit Dispose, and base disposal follows in both
        /// cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This is designer layout: it resizes the inherited combo boxes and sets this control's
        /// scaling, margin and size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // comboBoxRecent
            // 
            this.comboBoxRecent.Size = new System.Drawing.Size(389, 24);
            // 
            // comboBoxDataSource
            // 
            this.comboBoxDataSource.Size = new System.Drawing.Size(389, 24);
            // 
            // DataSourceCollectionControlWithOnlyConnectionInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.Name = "DataSourceCollectionControlWithOnlyConnectionInfo";
            this.Size = new System.Drawing.Size(656, 570);
            this.ResumeLayout(false);

        }
    }
}
