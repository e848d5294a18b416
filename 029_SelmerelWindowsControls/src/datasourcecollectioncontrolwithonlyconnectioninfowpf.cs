/*
 * Narrows the data-source collection control so that its details area is a
 * ConnectionInfoControlWPF, and forwards the filter and display settings to that child. The base
 * constructor calls AddDetailsControl to create the child, and the base Loaded handler calls
 * AddDelegates to subscribe to its DBInfoReplaced event. DbInfo is therefore only usable outside
 * design mode, where the base constructor skips both. Most wrappers ignore setters in design mode
 * and return false from getters there. TestConnection differs from the base version only by
 * passing AskForDatabaseName into verification.
 */
using System;
using System.Collections.Generic;
using Selmerel.UserInterface;
using Selmerel.BaseControls;
using Selmerel.Persistence;
using Selmerel.Core;


namespace Selmerel.WindowsControls
{
    public class DataSourceCollectionControlWithOnlyConnectionInfoWPF : DataSourceCollectionControlWPF
    {
        #region constructors
        public DataSourceCollectionControlWithOnlyConnectionInfoWPF()  
        {            
            InitializeComponent();
        }
        #endregion

        #region properties
        /// <summary>
        /// The `as` cast yields null when no details control was created, which happens in design
        /// mode, or when the control is of another type.
        /// </summary>
        public ConnectionInfoControlWPF DbInfo {
           get
           {  return dbInfoControl as ConnectionInfoControlWPF; }                
        }      
        /// <summary>
        /// The getter reads from the child. The setter also goes through the base, which rebuilds
        /// WhereClause, so the stored query and the child's provider list use the same filter.
        /// </summary>
        public override List<DataProviderType> DataProviderTypeFilter
        {
            get
            { return DbInfo.DataProviderTypeFilter; }
            set 
            {
                base.DataProviderTypeFilter = value;
                DbInfo.DataProviderTypeFilter = value;
            }
        }

        public override bool DisableProviderTypeCombo
        {
            get
            {
                if (DesignMode == false)
                    return DbInfo.DisableProviderTypeCombo;
                else
                    return false;
            }
            set
            {
                if (DesignMode == false)
                    DbInfo.DisableProviderTypeCombo = value;
            }
        }

        public override bool ShowAdditionalAttributes
        {
            get {
                if (DesignMode == false)
                    return DbInfo.ShowAdditionalInfo; 
                else
                    return false;
            }
            set {
                if (DesignMode == false)
                    DbInfo.ShowAdditionalInfo = value; 
            }
        }

        public override bool ShowSchema
        {
            get {
                return DbInfo.ShowSchema;                
            }
            set {
                DbInfo.ShowSchema = value;               
            }
        }

        public bool AskForDatabaseName
        {
            get
            {
                if (DesignMode == false)
                    return DbInfo.AskForDatabaseName; 
                else
                    return false;
            }
            set
            {
                if (DesignMode == false)
                    DbInfo.AskForDatabaseName = value; 
            }
        }
        #endregion

        /// <summary>
        /// Runs from the base constructor, before Loaded. It only creates and configures the child;
        /// the base adds it to the panel later, on load.
        /// </summary>
        protected override void AddDetailsControl() 
        {
            dbInfoControl = new ConnectionInfoControlWPF();
            DbInfo.DisableProviderTypeCombo = false;
            DbInfo.Name = "databaseInfoControl";
            DbInfo.TabIndex = 0;
        }

        /// <summary>
        /// Routes replacements of the connection details in the child into the base handler, which
        /// copies them into CurrentInstance and refreshes.
        /// </summary>
        protected override void AddDelegates()
        {
            DbInfo.DBInfoReplaced += dBInfoReplaced; 
        }

        private void DataSourceCollectionControlWithOnlyConnectionInfo_CurrentDataProviderReplaced(object sender, DataProviderTypeEventArgs e)
        { }

        protected override void EnableConnectionInfoControl(bool yes)
        {
            DbInfo.IsEnabled = yes;
        }


        /// <summary>
        /// Verification messages are joined with no separator. If verification passes, a provider
        /// is still created, and any exception from that step returns false with its message. With
        /// checkForDatabase set, a null provider or a null table list also gives false.
        /// </summary>
        public override bool TestConnection(out string messages, bool checkForDatabase = false)
        {
            messages = string.Empty;
            if (CurrentInstance == null)
                return false;
            VerificationContext lContext = new VerificationContext();
            CurrentInstance.DatabaseInfo.Verify(lContext, AskForDatabaseName); 
            if (lContext.Messages.Count > 0)
            {
                foreach (VerificationError val in lContext.Messages)
                    messages += val.Message;
                return false;
            }
            else
            {
                try
                {
                    var provider = CurrentInstance.DatabaseInfo.GetProvider();
                    return !checkForDatabase ||
                           provider?.GetTables(CurrentInstance.DatabaseInfo, TableObjectTypes.Table) != null;
                }
                catch (Exception ex)
                {
                    messages += ex.Message;  
                    return false;
                }
            }            
        }
    }
}
