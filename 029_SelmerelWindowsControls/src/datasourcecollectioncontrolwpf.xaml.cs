/*
 * A WPF user control for choosing a database connection in one of three ways: from a combo of
 * saved data sources, from a recently-used combo, or by entering details in a child details
 * control that subclasses supply. The chosen DataSource lives in CurrentInstance. Setting it runs
 * RefreshInstance, which pushes its DatabaseInfo into the details control and syncs the
 * saved-source combo and the "specify" checkbox. _ModifiedByRefresh is raised around programmatic
 * checkbox changes so that the checkbox handler ignores them. Subclasses must override
 * AddDetailsControl to set dbInfoControl, and must override AddDelegates and
 * EnableConnectionInfoControl, because load and the selection handlers call them and the base
 * versions throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.UserInterface;
using Selmerel.BaseControls;
using Selmerel.Persistence;
using Selmerel.Core;
using System.ComponentModel;

using static Selmerel.Localization.Localizable;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public partial class DataSourceCollectionControlWPF : BaseUserControlWPF
    {
        #region member variables
        /// <summary>
        /// Saved sources shown in comboBoxDataSource; GetDataSourceFromName searches this list.
        /// </summary>
        private List<DataSource> _DataSources = new List<DataSource>();
        private DataSource _CurrentInstance;
        private readonly int comboxRecentDefaultWidth = 360;
        private List<DataSource> _RecentlyUsed = new List<DataSource>();
        private bool _DataSourcesVisible = true;
        /// <summary>
        /// Set by a subclass in AddDetailsControl. RefreshInstance and the load handler dereference
        /// it.
        /// </summary>
        protected Selmerel.UserInterface.IDatabaseInfoControl dbInfoControl;
        /// <summary>
        /// Defaults to every DataProviderType value. The field is assigned directly rather than
        /// through the property setter, so WhereClause stays null until DataProviderTypeFilter is
        /// set. When there is no current DatabaseInfo, CreateInstance takes the first entry as the
        /// default provider.
        /// </summary>
        protected List<DataProviderType> _DataProviderTypeFilter =
            EnumProcessor.GetAllValues(typeof(DataProviderType)).ToList().ConvertAll(DataProviderTypeConverter);
        /// <summary>
        /// While true, checkBoxSpecify_CheckedChanged returns at once, so code can set the checkbox
        /// without starting a new blank instance.
        /// </summary>
        protected bool _ModifiedByRefresh = false;
        #endregion

        #region constructors
        /// <summary>
        /// In design mode only the XAML is loaded: no details control and no handlers. The final
        /// step collapses the saved-source combo and checks "specify" under the flag, so the
        /// control starts in manual-entry mode.
        /// </summary>
        public DataSourceCollectionControlWPF()
        {
            InitializeComponent();
            if (DesignMode == true)
                return;
            AddDetailsControl();                       
            Loaded += DataSourceCollectionControl_Load;                       
            comboBoxRecent.SelectionChanged += comboBoxRecent_SelectedIndexChanged;
            comboBoxDataSource.SelectionChanged += comboBoxDataSource_SelectedIndexChanged;
            DataSourcesVisible = false;
        }
        

        #endregion

        #region properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<DataSource> DataSources
        {
            get { return _DataSources; }
            // A null list leaves the combo empty.
            set 
            { 
                _DataSources = value;
                PopulateAllDataSourcesCombo();
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DbConnectionTesterWPF ConnectionTester
        {
            // The direct cast requires the details control to be a ConnectionInfoControlWPF.
            get { return ((ConnectionInfoControlWPF)dbInfoControl).ConnectionTester; }
            set { ((ConnectionInfoControlWPF)dbInfoControl).ConnectionTester = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<DataSource> RecentlyUsed
        {
            get { return _RecentlyUsed; }
            // The list is filtered by DataProviderTypeFilter at the moment of assignment. Changing
            // the filter later does not repopulate the combo.
            set 
            { 
                _RecentlyUsed = value;                
                PopulateRecentDataSourcesCombo();
            }
        }

        public int SetPanelHeight
        {
            set {  panelTop.Height = value; }
        }

        public bool DataSourcesVisible
        {
            get { return _DataSourcesVisible; }
            // Does nothing in design mode or when the value is unchanged. labelAll is collapsed
            // either way. Hiding the combo forces manual entry by checking "specify" under the
            // flag; showing it again leaves the checkbox as it is.
            set
            {
                if (this.DesignMode == true)
                    return;
                if (_DataSourcesVisible != value)
                {
                    _DataSourcesVisible = value;
                    
                    checkBoxSpecify.Visibility = value ? Visibility.Visible : Visibility.Collapsed; 
                    comboBoxDataSource.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                    labelAll.Visibility = Visibility.Collapsed;
                                        
                    if (value == false)
                    {
                        _ModifiedByRefresh = true;
                        this.checkBoxSpecify.IsChecked = true;
                        _ModifiedByRefresh = false;
                    }
                }
            }
        }

        public bool IsServerConnection { get; set; }


        public void LoadDataSourcesFromRepository()
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataSource CurrentInstance
        {
            // In design mode each call returns a new empty DataSource instead of the stored one.
            get 
            {
                if (this.DesignMode == true)
                    return new DataSource();
                return _CurrentInstance;
            }
            // Null is replaced with an empty DataSource so that later code can dereference
            // CurrentInstance. RefreshInstance then supplies a DatabaseInfo if it is missing.
            set 
            {
                if (this.DesignMode == true)
                    return;
                _CurrentInstance = value;
                if (value == null)
                    _CurrentInstance = new DataSource();
                RefreshInstance(); 
            }
        }

        public Selmerel.Core.IProvidesFileContext FileContextProvider { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DataSourceName
        {
            get 
            {
                if (this.DesignMode == true)
                    return null;
                return CurrentInstance.DatabaseInfo.DataSource;
            }
            // Throws CPException if no saved source has that name. Selecting the item raises the
            // saved-combo handler, which makes it CurrentInstance. The details control is then
            // disabled, because a named source is not edited by hand.
            set 
            {
                if (this.DesignMode == true)
                    return;

                if (GetDataSourceFromName(value) == null)
                    throw new CPException(Messages.DatasourceNotFoundInTheRespository.Text); 
                comboBoxDataSource.SelectedItem = GetDataSourceFromName(value);
                EnableConnectionInfoControl(false);
            }
        }
        #endregion

	    public void RefreshView()
	    {
		    RefreshInstance();
	    }

        /// <summary>
        /// Persistence filter built by SetWhereClause, in the form DataProviderType in ('...').
        /// </summary>
        public string WhereClause { get; set; }

        /// <summary>
        /// Messages from verification are joined with no separator. Even when checkForDatabase is
        /// false, GetProvider still runs, so an exception there returns false with its message.
        /// With checkForDatabase true, the result is true only when a provider exists and its
        /// GetTables returns a non-null list.
        /// </summary>
        public virtual bool TestConnection(out string messages, bool checkForDatabase = false)
        {
            messages = string.Empty;
            if (CurrentInstance == null)
                return false;
            VerificationContext lContext = new VerificationContext();
            CurrentInstance.DatabaseInfo.Verify(lContext); 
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

        /// <summary>
        /// Unboxing cast used by ConvertAll; it throws InvalidCastException for any element that is
        /// not a DataProviderType.
        /// </summary>
        private static DataProviderType DataProviderTypeConverter(object input)
        {
            return (DataProviderType)input;
        }


        /// <summary>
        /// Setting the filter rebuilds WhereClause but does not repopulate either combo.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual List<DataProviderType> DataProviderTypeFilter 
        {
            get
            { return _DataProviderTypeFilter; }
            set 
            {
                _DataProviderTypeFilter = value;
                SetWhereClause(value);
            }
        }

        /// <summary>
        /// The base control has no details settings, so these three properties throw unless a
        /// subclass overrides them.
        /// </summary>
        public virtual bool ShowSchema
        { 
            get { throw (new NotSupportedException()); }
            set { throw (new NotSupportedException()); }
        }
        
        public virtual bool ShowAdditionalAttributes
        { 
            get { throw (new NotSupportedException()); }
            set { throw (new NotSupportedException()); }
        }
     
        public virtual bool DisableProviderTypeCombo 
        { 
            get { throw (new NotSupportedException()); }
            set { throw (new NotSupportedException()); }
        }

        /// <summary>
        /// The selection handlers and DataSourceName call this, so subclasses must override it.
        /// </summary>
        protected virtual void EnableConnectionInfoControl(bool yes)
        { throw (new Exception(Messages.TheMethodOrOperationIsNotImplemented.Text)); }

        /// <summary>
        /// The load handler calls this, so a subclass that does not override it fails on load.
        /// </summary>
        protected virtual void AddDelegates()
        {throw (new Exception(Messages.TheMethodOrOperationIsNotImplemented.Text)); }


        /// <summary>
        /// Called from the constructor. An override must assign dbInfoControl.
        /// </summary>
        protected virtual void AddDetailsControl()
        {
          
        }

        /// <summary>
        /// Example: a filter holding two values whose names are A and B gives "DataProviderType in
        /// ('A','B')". An empty filter gives "DataProviderType in ()".
        /// </summary>
        private void SetWhereClause(List<DataProviderType> filter)
        {
            WhereClause = "DataProviderType in (";
            for (int i = 0; i < filter.Count; i++)
            {
                if (i > 0) { WhereClause += ",";  }
                WhereClause += "'" + EnumProcessor.GetName(typeof(DataProviderType), filter[i]) + "'";                
            }
            WhereClause += ")";
        }

        /// <summary>
        /// Linear search by exact, case-sensitive equality of DatabaseInfo.DataSource. It returns
        /// the first match, or null when none match; the object return type lets the result go
        /// straight into SelectedItem.
        /// </summary>
        private object GetDataSourceFromName(string value)
        {
            foreach (DataSource ds in DataSources)
            {
                if (ds.DatabaseInfo.DataSource == value)
                    return ds;                
            }
            return null;
        }

        /// <summary>
        /// Reached through subclass subscriptions. The new DatabaseInfo replaces the current
        /// source's one, and the view is refreshed. It is ignored while there is no current
        /// instance.
        /// </summary>
        protected void dBInfoReplaced(object sender, DatabaseInfoEventArgs e)
        {
            if (CurrentInstance == null)
                return;
            CurrentInstance.DatabaseInfo = e.DataBaseInfo;
            RefreshInstance();
        }
        #region private methods
        /// <summary>
        /// The Contains check keeps the control from being added a second time when Loaded fires
        /// again.
        /// </summary>
        private void ProcessDetailsControl()
        {
            if (panelBody.Children.Contains(dbInfoControl as UserControl) == false)
                panelBody.Children.Add(dbInfoControl as UserControl);
        }

        /// <summary>
        /// DisplayMemberPath "Name" makes the combo show each DataSource's Name.
        /// </summary>
        private void PopulateAllDataSourcesCombo()
        {
            comboBoxDataSource.Items.Clear();
            comboBoxDataSource.DisplayMemberPath = "Name";
            if (_DataSources != null)
            {
                foreach (var source in _DataSources)
                    comboBoxDataSource.Items.Add(source);
            }
        }

        /// <summary>
        /// Only sources whose provider is in the current filter are listed.
        /// </summary>
        private void PopulateRecentDataSourcesCombo()
        {
            comboBoxRecent.Items.Clear();
            if (_RecentlyUsed != null)
            {                
                foreach (DataSource source in _RecentlyUsed)
                {
                    if (DataProviderTypeFilter.Contains(source.DatabaseInfo.DataProvider) == true)
                        comboBoxRecent.Items.Add(source);
                }
            }
        }

        private List<DataSource> GetDataSources()
        {
            DataSourcePersister dsp = new DataSourcePersister();
            List<DataSource> listDSE = new List<DataSource>();

            if (this.DesignMode != true)
            {
                List<PersistableBase> listOfDs = dsp.GetList(null, this.WhereClause);
                foreach (var item in listOfDs)
                {
                    DataSource ds = dsp.Load(item.Id);
                    listDSE.Add(ds);
                }
            }

            return listDSE;
        }

        /// <summary>
        /// FileContextProvider is passed before the instance so the details control already has it
        /// when it loads the DatabaseInfo. On DbProviderException the error is shown, the
        /// DatabaseInfo is dropped and null is pushed to the control. A fresh DatabaseInfo is then
        /// stored on the instance only. An empty data source name switches to manual entry.
        /// Otherwise the matching saved source is selected, and a name that is not found clears the
        /// selection.
        /// </summary>
        protected void RefreshInstance()
        {
            _ModifiedByRefresh = true;
            dbInfoControl.FileContextProvider = FileContextProvider;
            try
            {
                dbInfoControl.CurrentInstance = CurrentInstance.DatabaseInfo;
            }
            catch (DbProviderException ex)
            {
                InfoBoxWPF.ShowError(ex);
                CurrentInstance.DatabaseInfo = null;
                dbInfoControl.CurrentInstance = CurrentInstance.DatabaseInfo;

            }
            if (CurrentInstance.DatabaseInfo == null)
                CurrentInstance.DatabaseInfo = new DatabaseInfo();

            if (String.IsNullOrEmpty(CurrentInstance.DatabaseInfo.DataSource) == true)
            {
                checkBoxSpecify.IsChecked = true;
            }
            else
            {
                comboBoxDataSource.SelectedItem = GetDataSourceFromName(CurrentInstance.DatabaseInfo.DataSource); 
            }

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// The new DatabaseInfo keeps the current provider; for example, a current Teradata
        /// instance yields a blank Teradata instance. With no current DatabaseInfo it falls back to
        /// the first filter entry, so the filter must not be empty in that case.
        /// </summary>
        protected DataSource CreateInstance()
        {
            DataSource result = new DataSource();
            result.DatabaseInfo = new DatabaseInfo();
            if (CurrentInstance != null && CurrentInstance.DatabaseInfo != null)
            {
                result.DatabaseInfo.DataProvider = CurrentInstance.DatabaseInfo.DataProvider; 
            }
            else
            {
                result.DatabaseInfo.DataProvider = _DataProviderTypeFilter[0];
            }
            return result;
        }
        #endregion

        #region events delegates helpers
        /// <summary>
        /// Picking a saved source clears the recent selection, makes that source current and locks
        /// manual editing. Clearing the selection leaves an empty DataSource, because the setter
        /// replaces null. Either way "specify" is unchecked under the flag, so its handler does not
        /// react.
        /// </summary>
        private void comboBoxDataSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxDataSource.SelectedItem != null)
            {
                comboBoxRecent.SelectedItem = null;
                CurrentInstance = comboBoxDataSource.SelectedItem as DataSource;                    
                EnableConnectionInfoControl(false);
            }
            else
            {
                CurrentInstance = null;
            }
            _ModifiedByRefresh = true;
            checkBoxSpecify.IsChecked = false;
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// A null selection is ignored. Clearing the saved combo first may run that combo's
        /// handler. The recent source then becomes current, and manual editing is allowed only when
        /// it has no saved data source name. A DbProviderException raised during the refresh is
        /// shown and the recent selection is cleared.
        /// </summary>
        private void comboBoxRecent_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxRecent.SelectedItem != null)
            {
                comboBoxDataSource.SelectedItem = null;
                try
                {
                    CurrentInstance = comboBoxRecent.SelectedItem as DataSource;
                    EnableConnectionInfoControl(String.IsNullOrEmpty(CurrentInstance.DatabaseInfo.DataSource));
                }
                catch (DbProviderException ex)
                {
                    InfoBoxWPF.ShowError(ex);
                    comboBoxRecent.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// The order matters: the combo is filled, the details control is added, and the subclass
        /// hooks its events. The saved combo is then enabled only when "specify" is unchecked, and
        /// the constructor leaves it checked.
        /// </summary>
        private void DataSourceCollectionControl_Load(object sender, EventArgs e)
        {
            if (this.DesignMode == true)
                return;
            PopulateAllDataSourcesCombo();
            ProcessDetailsControl();
            AddDelegates();
            EnableDisbaleCombos(!checkBoxSpecify.IsChecked.GetValueOrDefault());
        }

        /// <summary>
        /// Checking the box starts a fresh manual instance; unchecking it re-enables the saved
        /// combo.
        /// </summary>
        private void checkBoxSpecify_CheckedChanged(object sender, EventArgs e)
        {
            if (this.DesignMode == true)
                return;

            if (_ModifiedByRefresh == true)
                return;

            if (checkBoxSpecify.IsChecked.GetValueOrDefault())
            {
                InitializeCurrentInstance();
            }
            else EnableDisbaleCombos(true);
        }

        /// <summary>
        /// Both selections are cleared before CreateInstance, so the new instance takes its
        /// provider from whatever CurrentInstance is after those handlers have run.
        /// </summary>
        public void InitializeCurrentInstance()
        {

            EnableDisbaleCombos(false);
            comboBoxDataSource.SelectedItem = null;
            comboBoxRecent.SelectedItem = null;
            CurrentInstance = CreateInstance();
            EnableConnectionInfoControl(true);
        }

        /// <summary>
        /// Only the saved-source combo is toggled; the recent combo stays enabled.
        /// </summary>
        private void EnableDisbaleCombos(bool val)
        {
            this.comboBoxDataSource.IsEnabled = val;
        }
        #endregion

        /// <summary>
        /// The base strings are localized first, then this control's label and checkbox texts.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelRecentlyUsed.Text = Selmerel.Localization.Localizable.Controls.DataSourceCollectionControl_labelRecentlyUsed_Text;
            labelAll.Text = Selmerel.Localization.Localizable.Controls.DataSourceCollectionControl_labelAll_Text;
            checkBoxSpecify.Content = Selmerel.Localization.Localizable.Controls.DataSourceCollectionControl_checkBoxSpecify_Text;
        }
    }
}
