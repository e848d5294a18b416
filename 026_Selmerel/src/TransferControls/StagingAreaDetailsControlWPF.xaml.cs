/*
 * Edits the settings used to build a staging area data model from a source model, showing and
 * editing one active DataModelStagingModelBuilderOptions instance. The constructor lays out the
 * controls, wires the change handlers, applies defaults, caches the connection info of the
 * project's other model files and fills the combo boxes. Each handler copies one control's value
 * into BuilderOptions and most then call RefreshView, which writes every option back into the
 * controls. While RefreshView runs, _ModifiedByRefresh makes the handlers return at once, so
 * control changes made by the refresh are not copied back or refreshed again. Switching between
 * new and existing staging area swaps in a second options instance, so each mode keeps its own
 * settings.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for StagingAreaDetailsControlWPF.xaml
    /// </summary>
    public partial class StagingAreaDetailsControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Set only while RefreshView writes options into controls; every handler checks it first
        /// to ignore the events that writing raises.
        /// </summary>
        private bool _ModifiedByRefresh;
        private readonly DiagramViewDataModelGeneralWpf _dataModelView;

        int MARGIN = 10;
        /// <summary>
        /// Order matters: RefreshView and the selection handler convert between SaJobType and this
        /// list's index, so entry positions must match the enum's numeric values.
        /// </summary>
        List<string> stagingModelOptions = [
            "Create Data Model",
            "Create Data Model and Forward Engineer",
            "Create Data Model, Forward Engineer and Create Flows"
        ];

        /// <summary>
        /// Connection info for each other data model in the project, keyed by file name without
        /// extension, used when an existing staging area is picked.
        /// </summary>
        private readonly Dictionary<string, DatabaseInfo> _dbInfos = new Dictionary<string, DatabaseInfo>();

        public DataModelStagingModelBuilderOptions BuilderOptions
        {
            get => _current;
            set => _current = value;
        }

        /// <summary>
        /// _current is the active instance behind BuilderOptions; _previous holds the settings of
        /// the staging area mode not currently shown.
        /// </summary>
        private DataModelStagingModelBuilderOptions _current = new DataModelStagingModelBuilderOptions();
        private DataModelStagingModelBuilderOptions _previous = new DataModelStagingModelBuilderOptions();


        public StagingAreaDetailsControlWPF(DataModelStagingModelBuilderOptions options, DiagramViewDataModelGeneralWpf diagramView)
        {
            InitializeComponent();

            BuilderOptions = options;
            // InitializeCustomLayout runs before AddDelegates, so the radio button it checks
            // raises no handler and no instance swap happens during setup.
            InitializeCustomLayout();
            AddDelegates();
            _dataModelView = diagramView;
            _ModifiedByRefresh = false;
            // Runs after the layout has checked the new-area radio button, so the defaults start
            // with CreateNewStagingArea true.
            InitializeDefaults(options);
            InitializeStagingNameComboBox();

            comboBox1.ItemsSource = EnumProcessor.GetDescriptions(
                typeof(PrefexOptions)).Cast<object>().ToArray();

            // The handlers are already wired, so this selection raises
            // ComboBox1_SelectedIndexChanged, which stores the first description's enum value in
            // PrefexOptions and refreshes.
            comboBox1.SelectedIndex = 0;

            RefreshView();
        }

        private void InitializeDefaults(DataModelStagingModelBuilderOptions options)
        {
            // Both _current and BuilderOptions now refer to the caller's options object, which
            // receives the defaults below.
            _current = options;

            BuilderOptions.SaJobType = SAJobType.CreateDataModel;
            BuilderOptions.CreateNewStagingArea = newStagingAreaRadioButton1.IsChecked ?? false;
            BuilderOptions.AllowNull = true;
            BuilderOptions.RemoveSysGenCheck = true;

            // The data provider stays NullProvider until the user picks a connection or an
            // existing staging model.
            BuilderOptions.DbInfo = new DatabaseInfo
            {
                DataProvider = DataProviderType.NullProvider
            };

            // The instance produced by CloneWithXmlSerialization becomes the alternate settings
            // swapped in when the user changes staging area mode.
            _previous = options.CloneWithXmlSerialization();
        }


        private void InitializeStagingNameComboBox()
        {
            // Each listed file is loaded as a flow document and read as a DataModelDocument to get
            // its DbInfo.
            var fileList = GetDataModelNames();

            fileList.ForEach(filePath =>
            {
                var doc = FlowDocument.Load(filePath);
                var dbInfo = ((DataModelDocument)doc).DbInfo;
                string fileName = Path.GetFileNameWithoutExtension(filePath);

                // TryAdd keeps the first entry, so two files with the same name in different
                // folders share the first file's connection info.
                _dbInfos.TryAdd(fileName, dbInfo);
            });

            stagingModelNameComboBox.ItemsSource = fileList
                .Select(Path.GetFileNameWithoutExtension)
                .ToArray();

            stagingModelOptionsComboBox1.ItemsSource = stagingModelOptions.ToArray();
        }

        private List<string> GetDataModelNames()
        {
            var projectFiles = JaldaLinContext.ProjectController.FindFilesForExtension("mdl");
            // Entries whose path equals the source data model's Name are left out.
            return projectFiles.Select(f => f.Path).Where(p => p != BuilderOptions.SourceDataModel.Name).ToList();
        }

        void InitializeCustomLayout()
        {
            // Each radio button gets a third of the control width less four margins; a width of
            // 600 gives 600 / 3 - 40 = 160.
            newStagingAreaRadioButton1.Width = Width / 3 - (MARGIN * 4);
            existingStagingAreaRadioButton1.Width = Width / 3 - (MARGIN * 4);
            EnableTextBox();
            ToggleJobConfigurationOptions(true);
            schemaTextBox.IsEnabled = overwriteSchemaCheckBox.IsChecked ?? false;
            newStagingAreaRadioButton1.IsChecked = true;
            // This runs after EnableTextBox cleared IsReadOnly, so the database box starts
            // read-only.
            stagingDatabaseTextBox1.IsReadOnly = true;

            collapsibleGroupBox1.IsExpanded = false;
        }

        /// <summary>
        /// Only the workflow and schedule choices are toggled; RefreshView enables them just for
        /// the FEAndCreateFlows job type.
        /// </summary>
        private void ToggleJobConfigurationOptions(bool enable)
        {
            createWorkFlowRadioButton.IsEnabled = enable;
            createAndScheduleRadioButton.IsEnabled = enable;
            jobConfigLabel.IsEnabled = enable;
        }

        /// <summary>
        /// Both Checked and Unchecked are wired for the checkbox and radio buttons, so every toggle
        /// reaches the handler.
        /// </summary>
        private void AddDelegates()
        {
            newStagingAreaRadioButton1.Checked += NewStagingAreaRadioButton1_CheckedChanged;
            newStagingAreaRadioButton1.Unchecked += NewStagingAreaRadioButton1_CheckedChanged;
            overwriteSchemaCheckBox.Checked += overwriteSchemaCheckBox_CheckedChanged;
            overwriteSchemaCheckBox.Unchecked += overwriteSchemaCheckBox_CheckedChanged;
            stagingModelNameTextBox.TextChanged += stagingModelNameTextBox_TextChanged;
            stagingModelNameComboBox.SelectionChanged += stagingModelNameComboBox_SelectedIndexChanged;
            schemaTextBox.TextChanged += schemaTextBox_TextChanged;
            virtualRelationshipCheckBox3.Checked += VirtualRelationshipCheckBox3_CheckedChanged;
            virtualRelationshipCheckBox3.Unchecked += VirtualRelationshipCheckBox3_CheckedChanged;
            forwardIndexesCheckBox.Checked += ForwardIndexesCheckBoxCheckedChanged;
            forwardIndexesCheckBox.Unchecked += ForwardIndexesCheckBoxCheckedChanged;
            stagingModelOptionsComboBox1.SelectionChanged += StagingModelOptionsComboBox1_SelectedIndexChanged;
            createWorkFlowRadioButton.Checked += CreateWorkFlowRadioButton_CheckedChanged;
            createWorkFlowRadioButton.Unchecked += CreateWorkFlowRadioButton_CheckedChanged;
            bitmapButtonDbConn.Click += BitmapButtonDbConnection1_Click;
            checkBoxAllowNull.Checked += CheckBoxAllowNull_CheckedChanged;
            checkBoxAllowNull.Unchecked += CheckBoxAllowNull_CheckedChanged;
            checkBoxIdentityInsert.Checked += CheckBoxIdentityInsert_CheckedChanged;
            checkBoxIdentityInsert.Unchecked += CheckBoxIdentityInsert_CheckedChanged;
            comboBox1.SelectionChanged += ComboBox1_SelectedIndexChanged;

        }

        private void ComboBox1_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            // Maps the shown description back to its PrefexOptions value; an empty string is
            // passed when ToString returns null.
            BuilderOptions.PrefexOptions = (PrefexOptions)EnumProcessor.GetValueForDescription(typeof(PrefexOptions), comboBox1.SelectedItem.ToString() ?? string.Empty);
            RefreshView();
        }

        private void CheckBoxIdentityInsert_CheckedChanged(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            BuilderOptions.RemoveSysGenCheck = checkBoxIdentityInsert.IsChecked == true;
            RefreshView();
        }

        private void CheckBoxAllowNull_CheckedChanged(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            BuilderOptions.AllowNull = checkBoxAllowNull.IsChecked == true;
            RefreshView();
        }

        private void stagingModelNameComboBox_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The name is looked up in _dbInfos, which was filled from the same file list as the
            // combo items.
            BuilderOptions.StagingAreaName = stagingModelNameComboBox.SelectedItem.ToString();
            if (BuilderOptions.StagingAreaName != null)
                BuilderOptions.DbInfo = _dbInfos[BuilderOptions.StagingAreaName];

            RefreshView();
        }

        /// <summary>
        /// Writes every option into its control and recomputes enabled and visible state; the
        /// handlers below rely on it to keep the form in step after each change.
        /// </summary>
        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            newStagingAreaRadioButton1.IsChecked = BuilderOptions.CreateNewStagingArea;
            existingStagingAreaRadioButton1.IsChecked = !BuilderOptions.CreateNewStagingArea;
            stagingModelNameTextBox.Text = BuilderOptions.StagingAreaName;
            schemaTextBox.Text = BuilderOptions.StagingAreaSchema;

            RefreshCheckBoxes();

            //set combobox selections for creating flows from the data model
            comboBox1.SelectedIndex = (int)BuilderOptions.PrefexOptions;

            stagingModelOptionsComboBox1.SelectedIndex = (int)BuilderOptions.SaJobType;

            createWorkFlowRadioButton.IsChecked = BuilderOptions.SaJobConfig == SAJobConfig.CreateWfs;

            stagingDatabaseTextBox1.Text = BuilderOptions.DbInfo?.ToString();

            schemaTextBox.IsEnabled = BuilderOptions.OverwriteSchema;

            SetComboBoxVisibility();

            virtualRelationshipCheckBox3.IsEnabled = true;

            // RefreshCheckBoxes has already set this checkbox from OverwriteSchema, so a schema is
            // cleared whenever overwrite is off.
            if (overwriteSchemaCheckBox.IsChecked == false) BuilderOptions.StagingAreaSchema = "";

            ToggleJobConfigurationOptions(BuilderOptions.SaJobType == SAJobType.FEAndCreateFlows);
            // The label is shown for both job types that create flows, while the job configuration
            // choices above need FEAndCreateFlows.
            label1.Visibility = BuilderOptions.SaJobType is SAJobType.CreateFlows or SAJobType.FEAndCreateFlows
                ? Visibility.Visible
                : Visibility.Collapsed;

            _ModifiedByRefresh = false;
        }

        private void RefreshCheckBoxes()
        {
            forwardIndexesCheckBox.IsChecked = BuilderOptions.ForwardIndexes;
            overwriteSchemaCheckBox.IsChecked = BuilderOptions.OverwriteSchema;
            checkBoxAllowNull.IsChecked = BuilderOptions.AllowNull;
            checkBoxIdentityInsert.IsChecked = BuilderOptions.RemoveSysGenCheck;
        }

        private void SetComboBoxVisibility()
        {
            // With no staging area name, the existing-model combo is cleared so it shows no
            // earlier selection.
            if (string.IsNullOrEmpty(BuilderOptions.StagingAreaName))
            {
                this.stagingModelNameComboBox.Text = String.Empty;
                this.stagingModelNameComboBox.SelectedIndex = -1;
            }

            stagingModelNameComboBox.Visibility = GetVisibility(existingStagingAreaRadioButton1.IsChecked ?? false);
            stagingModelNameComboBox.IsEnabled = existingStagingAreaRadioButton1.IsChecked ?? false;

            stagingModelNameTextBox.Visibility = GetVisibility(newStagingAreaRadioButton1.IsChecked ?? false);
            stagingModelNameTextBox.IsEnabled = newStagingAreaRadioButton1.IsChecked ?? false;
        }

        private void BitmapButtonDbConnection1_Click(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            var flowDocument = _dataModelView.DataModel.FlowDocument;

            // The dialog lists only providers that support forward engineering and asks for a
            // database name.
            var formConnCollWpf = new FormConnectionCollWPF
            {
                AskForDatabaseName = true,
                DataProviderTypeFilter = Common.GetForwardEngineeringSupportedProviders(),
                UseTransaction = true,
                ShowSharedConnections = true,
                ShowTestConnectionButton = true
            };

            formConnCollWpf.LoadDataSourcesFromRepository();
            formConnCollWpf.FileContextProvider = flowDocument.GetDesignerContext();
            // Shared connections are turned off again once the repository data sources are loaded.
            formConnCollWpf.ShowSharedConnections = false;

            // Seeds the dialog with the current connection or an empty DatabaseInfo when none is
            // set.
            formConnCollWpf.CurrentInstance = BuilderOptions.DbInfo == null
                ? new DataSource(new DatabaseInfo())
                : new DataSource(BuilderOptions.DbInfo);

            formConnCollWpf.ShowSchema = true;

            formConnCollWpf.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            formConnCollWpf.MruTag = DefaultManager.ConnectionMru;

            // Cancelling, or confirming with no instance, leaves DbInfo unchanged and skips the
            // refresh.
            if (formConnCollWpf.ShowDialog().GetValueOrDefault())
            {
                if (formConnCollWpf.CurrentInstance == null)
                {
                    return;
                }
                BuilderOptions.DbInfo = formConnCollWpf.CurrentInstance.DatabaseInfo;
                RefreshView();
            }
        }

        void schemaTextBox_TextChanged(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Typed schema text is kept only while overwriting the schema is checked; like the
            // name text box handler, this updates the option without a refresh.
            if (overwriteSchemaCheckBox.IsChecked == true)
                BuilderOptions.StagingAreaSchema = schemaTextBox.Text;
        }

        void overwriteSchemaCheckBox_CheckedChanged(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            schemaTextBox.IsEnabled = overwriteSchemaCheckBox.IsChecked == true;
            BuilderOptions.OverwriteSchema = overwriteSchemaCheckBox.IsChecked == true;
        }

        void stagingModelNameTextBox_TextChanged(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            BuilderOptions.StagingAreaName = stagingModelNameTextBox.Text;
        }

        /// <summary>
        /// Only the new-area button's events are wired, so each switch between the two modes swaps
        /// once, and switching back restores the settings left in that mode.
        /// </summary>
        private void NewStagingAreaRadioButton1_CheckedChanged(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            SwapInstances();
            // This writes the mode into the instance just swapped in, so it matches the radio
            // button.
            BuilderOptions.CreateNewStagingArea = newStagingAreaRadioButton1.IsChecked ?? false;
            if (newStagingAreaRadioButton1.IsChecked ?? false)
            {
                EnableTextBox();
            }
            else
            {
                EnableComboBox();
            }

            RefreshView();
        }

        /// <summary>
        /// BuilderOptions always returns _current, so after a swap it names the other instance; a
        /// caller still holding the object passed to the constructor may have the inactive one.
        /// </summary>
        void SwapInstances()
        {
            var tmp = _previous;
            _previous = _current;
            _current = tmp;
        }

        #region Miscellaneous methods
        private Visibility GetVisibility(bool condition)
        {
            return condition ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// New-area mode: the name is typed and the connection can be chosen with the button.
        /// </summary>
        private void EnableTextBox()
        {
            stagingModelNameComboBox.IsEnabled = false;
            stagingModelNameComboBox.Visibility = GetVisibility(false);


            stagingModelNameTextBox.IsEnabled = true;
            stagingModelNameTextBox.Visibility = GetVisibility(true);

            stagingDatabaseTextBox1.IsEnabled = true;
            stagingDatabaseTextBox1.IsReadOnly = false;
            bitmapButtonDbConn.IsEnabled = true;
        }

        /// <summary>
        /// Existing-area mode: the name is picked from the combo and the connection comes from that
        /// model's cached info, so the button is disabled and the database box is read-only.
        /// </summary>
        private void EnableComboBox()
        {
            stagingModelNameComboBox.IsEnabled = true;
            stagingModelNameComboBox.Visibility = GetVisibility(true);


            stagingDatabaseTextBox1.IsEnabled = true;
            stagingDatabaseTextBox1.IsReadOnly = true;
            bitmapButtonDbConn.IsEnabled = false;

            stagingModelNameTextBox.IsEnabled = false;
            stagingModelNameTextBox.Visibility = GetVisibility(false);
        }

        void CreateWorkFlowRadioButton_CheckedChanged(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Unchecked means the other choice was taken, which maps to creating workflows with
            // schedules.
            BuilderOptions.SaJobConfig = createWorkFlowRadioButton.IsChecked == true ? SAJobConfig.CreateWfs : SAJobConfig.CreateWfsAndSchd;

            RefreshView();
        }

        void StagingModelOptionsComboBox1_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The selected index is cast straight to SAJobType, relying on the order of
            // stagingModelOptions.
            BuilderOptions.SaJobType = (SAJobType)stagingModelOptionsComboBox1.SelectedIndex;
            RefreshView();
        }

        void ForwardIndexesCheckBoxCheckedChanged(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            BuilderOptions.ForwardIndexes = forwardIndexesCheckBox.IsChecked == true;
        }

        void VirtualRelationshipCheckBox3_CheckedChanged(object? sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
        }
    }
}
