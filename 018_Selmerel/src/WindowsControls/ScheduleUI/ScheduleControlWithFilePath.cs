/*
 * Edits one ScheduledJob in a WinForms user control. Assigning ScheduleItem runs RefreshView,
 * which copies the job's fields into the controls while _Refreshing is set, so the change handlers
 * do not write those values back; after that, each handler writes its control's value straight
 * into the job. A file source of type DataModel or LorlaviaArchiveSqlite is opened to list its
 * start items, kept in a map from display name to item path. A deployment source loads the
 * server's deployments on a background task and hands them to the selection control on the UI
 * thread. IsRealTimeMode chooses between the real-time and frequency schedule editors, and changes
 * to path, start item or deployment are reported through ScheduledItemPathModified.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public partial class ScheduleControlWithFilePath : BaseUserControl
    {

        /// <summary>
        /// Lets FillServerDeploymentDetails pass the loaded deployments back to the UI thread
        /// through Invoke.
        /// </summary>
        private delegate void AssignDeploymentsAndScheduleDelegate(Deployment[] deployments);

        /// <summary>
        /// Handlers are wired only after InitializeComponent, so the values the designer sets raise
        /// none of them.
        /// </summary>
        public ScheduleControlWithFilePath()
        {
            InitializeComponent();

            // In the designer there is no job or license context, so setup stops before any
            // handler is wired.
            if (DesignMode)
                return;

            // Starts with the real-time editor; CreateScheduleControlBasedOnFlowType reassigns
            // scheduleControl once a job is shown.
            scheduleControl = scheduleControlRealTime1;
            scheduleControl.InstanceChanged += scheduleControl_InstanceChanged;
            fileTextBoxFileLocation.FilePathChanged += fileTextBoxWithButton_FilePathChanged;
            fileTextBoxFileLocation.FileTypes = SupportedFileTypes.SchedulableFileTypes;
            fileTextBoxFileLocation.FileContext = new GlobalFileContext();
            checkBoxPushdown.CheckedChanged += CheckBoxPushdown_CheckedChanged;
            textBoxName.TextChanged += TextBoxName_TextChanged;
            checkBoxIsActive.CheckedChanged += CheckBoxIsActive_CheckedChanged;
            radioButtonFile.CheckedChanged += RadioButtonFile_CheckedChanged;
            radioButtonDeployment.CheckedChanged += RadioButtonDeployment_CheckedChanged;
            deploymentSelectionControl1.OnDeploymentSelected += DeploymentSelectionControl1_OnDeploymentSelected;
            comboBoxStartItem.SelectedIndexChanged += comboBoxStartItem_SelectedIndexChanged;
            comboBoxStartItem.DropDownClosed += comboBoxStartItem_DropDownClosed;
            checkBoxRunOnSameServer.CheckedChanged += CheckBoxRunOnSameServer_CheckedChanged;
            checkBoxSkipIfRunning.CheckedChanged += checkBoxSkipIfRunning_CheckedChanged;
            if (!DesignMode)
            {
                // The pushdown option can be used only when the current license package includes
                // the "Pushdown" item.
                checkBoxPushdown.Enabled = JaldaLinContext.LicenseManager.CurrentPackage
                                                           .IsItemLicensed("Pushdown");
            }
        }

        /// <summary>
        /// Like the other CheckedChanged and TextChanged handlers here, this returns while
        /// RefreshView fills the controls, so only user edits reach _ScheduleItem.
        /// </summary>
        private void CheckBoxRunOnSameServer_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            _ScheduleItem.RunAllJobsOnSameServer = checkBoxRunOnSameServer.Checked;
        }

        /// <summary>
        /// Runs a selection that was put off while the list was open; selectionChanged is set only
        /// by comboBoxStartItem_SelectedIndexChanged.
        /// </summary>
        private void comboBoxStartItem_DropDownClosed(object sender, EventArgs e)
        {
            if (selectionChanged == false)
                return;

            UpdateSelection();
        }

        private void comboBoxStartItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // While the list is open, the index changes as the user moves through the items, so
            // the update waits for DropDownClosed and the schedule control is rebuilt once.
            if (comboBoxStartItem.DroppedDown)
            {
                selectionChanged = true;
                return;
            }

            UpdateSelection();
        }

        /// <summary>
        /// Writes the chosen start item into the job, rebuilds the schedule editor for it, tells
        /// listeners and then clears the pending-selection flag.
        /// </summary>
        private void UpdateSelection()
        {
            // Combo items are the map's display keys, so the key is turned back into the stored
            // start-item path; with nothing selected the start item becomes null.
            _ScheduleItem.ArchiveStartItem = comboBoxStartItem.SelectedItem == null
                ? null
                : _ArchiveStartItemMap[comboBoxStartItem.SelectedItem.ToString()];

            AssignScheduleToControl();

            ScheduledItemPathModified?.Invoke(this, new EventArgs());

            selectionChanged = false;
        }

        private void CheckBoxIsActive_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            _ScheduleItem.IsActive = checkBoxIsActive.Checked;
        }

        private void TextBoxName_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            _ScheduleItem.Name = textBoxName.Text;
        }

        private void RadioButtonDeployment_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // Reached when the deployment button changes while File is checked, that is, when the
            // user moves to File: the deployment path, id and start item are cleared so no
            // deployment data stays in the job.
            if (radioButtonFile.Checked)
            {
                _ScheduleItem.FilePathResolved = new FilePath("", true);
                _ScheduleItem.DeploymentId = 0;
                _ScheduleItem.ArchiveStartItem = "";

                ScheduledItemPathModified?.Invoke(this, new EventArgs());
            }

            UpdateFileTypeSelection();
        }

        private void RadioButtonFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // The reverse case: Deployment is now checked, so the job takes the current
            // deployment's cluster archive path when one is selected.
            if (radioButtonDeployment.Checked)
            {
                AssignScheduleToControl();

                if (deploymentSelectionControl1.CurrentDeployment != null)
                {
                    ScheduleItem.FilePathResolved = new FilePath(deploymentSelectionControl1.CurrentDeployment.ClusterArchiveFilePath, true);
                }

                ScheduledItemPathModified?.Invoke(this, new EventArgs());
            }

            UpdateFileTypeSelection();
        }

        /// <summary>
        /// Called by both radio handlers and by RefreshView; it stores the mode in IsFile and shows
        /// only the matching panel.
        /// </summary>
        private void UpdateFileTypeSelection()
        {
            _ScheduleItem.IsFile = radioButtonFile.Checked;

            if (radioButtonFile.Checked)
            {
                panelFile.Visible = true;
                PanelDeployment.Visible = false;

                // Puts the job's path back into the text box and relists start items for it.
                fileTextBoxFileLocation.FilePath = _ScheduleItem.FilePathResolved;

                FillStartItems();
            }
            else if (radioButtonDeployment.Checked)
            {
                panelFile.Visible = false;
                // Deployments have no start-item list, so that row is hidden.
                labelStartItem.Visible = comboBoxStartItem.Visible = false;
                PanelDeployment.Visible = true;

                // Deployments load off the UI thread; the OnlyOnFaulted continuation runs on the
                // UI context and only reports an error.
                Task.Run(FillServerDeploymentDetails).
                    ContinueWith(t => InfoBox.ShowError(t.Exception), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                // Reached when neither button is checked; both source panels stay hidden.
                panelFile.Visible = false;
                PanelDeployment.Visible = false;
            }
        }

        /// <summary>
        /// Stores the chosen deployment id, rebuilds the schedule editor and raises
        /// ScheduledItemPathModified.
        /// </summary>
        private void DeploymentSelectionControl1_OnDeploymentSelected(long id)
        {
            if (_Refreshing)
                return;

            _ScheduleItem.DeploymentId = id;

            AssignScheduleToControl();

            ScheduledItemPathModified?.Invoke(this, new EventArgs());
        }

        private void CheckBoxPushdown_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            _ScheduleItem.JobOptions.UsePushdownOptimization = checkBoxPushdown.Checked;
        }

        private void checkBoxSkipIfRunning_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            _ScheduleItem.SkipIfRunning = checkBoxSkipIfRunning.Checked;
        }

        /// <summary>
        /// Hidden from the property grid and designer serialization; each set reloads all controls
        /// from the new job.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ScheduledJob ScheduleItem
        {
            get { return _ScheduleItem; }
            set
            {
                _ScheduleItem = value;
                RefreshView();
            }
        }

        public ClusterInfo ClusterInfo
        {
            get { return _clusterInfo; }
            set { _clusterInfo = value; }
        }

        /// <summary>
        /// Copies the job into the controls while _Refreshing is true, so no handler writes back
        /// during the copy.
        /// </summary>
        private void RefreshView()
        {
            _Refreshing = true;

            if (_ScheduleItem != null)
            {
                labelCacheOrNot.Text = _ScheduleItem.IsVirtualModelCacheJob ? Strings.VirtualEntityCacheSchedule : Strings.UserJob;
                checkBoxIsActive.Checked = _ScheduleItem.IsActive;
                checkBoxRunOnSameServer.Checked = _ScheduleItem.RunAllJobsOnSameServer;
                textBoxName.Text = _ScheduleItem.Name;
                fileTextBoxFileLocation.FilePath = _ScheduleItem.FilePathResolved;

                if (_ScheduleItem.IsFile)
                    radioButtonFile.Checked = true;
                else
                    radioButtonDeployment.Checked = true;

                // Called directly because the radio handlers return while _Refreshing is set.
                UpdateFileTypeSelection();

                // Loads deployments in both modes, so the selection control also receives the job
                // when File is chosen.
                Task.Run(FillServerDeploymentDetails).ContinueWith(t => InfoBox.ShowError(t.Exception), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());

                AssignScheduleToControl();
            }
            else
            {
                // With no job, the control is disabled and shows an empty path and a new
                // DailySchedule.
                Enabled = false;
                fileTextBoxFileLocation.FilePath = new FilePath();
                scheduleControl.Schedule = new DailySchedule();
            }

            _Refreshing = false;
        }

        /// <summary>
        /// Returns without loading when no server is set. Because it runs under Task.Run, the
        /// result may arrive on a pool thread, so it is marshalled with Invoke when InvokeRequired.
        /// </summary>
        private async Task FillServerDeploymentDetails()
        {
            if (Server == null)
                return;

            var deployments = await ServerAsync.LoadDeploymentsAsync();

            if (InvokeRequired)
                Invoke(new AssignDeploymentsAndScheduleDelegate(AssignDeploymentsAndSchedule), new object[] { deployments });
            else
                AssignDeploymentsAndSchedule(deployments);
        }

        private void AssignDeploymentsAndSchedule(Deployment[] deployments)
        {
            deploymentSelectionControl1.Deployments = deployments;
            deploymentSelectionControl1.ScheduleItem = _ScheduleItem;
        }

        /// <summary>
        /// Hides the row and empties the combo first, so every early return leaves no stale start
        /// items. Only DataModel and LorlaviaArchiveSqlite files are opened, and each is cast to
        /// the archive class matching its type.
        /// </summary>
        private void FillStartItems()
        {
            try
            {
                labelStartItem.Visible = comboBoxStartItem.Visible = false;

                comboBoxStartItem.Items.Clear();
                if (string.IsNullOrEmpty(_ScheduleItem.FilePath))
                    return;

                if (_ScheduleItem.FilePath.GetFileType() != FileTypes.DataModel && _ScheduleItem.FilePath.GetFileType() != FileTypes.LorlaviaArchiveSqlite)
                    return;

                using (var archive = LorlaviaArchive.Create(_ScheduleItem.FilePath, true, false))
                {
                    if (_ScheduleItem.FilePath.GetFileType() == FileTypes.DataModel)
                    {
                        var archiveProject = (LorlaviaArchiveProject) archive;
                        LoadProjectItems(archiveProject);
                    }

                    if (_ScheduleItem.FilePath.GetFileType() == FileTypes.LorlaviaArchiveSqlite)
                    {
                        var archiveSqlite = (LorlaviaArchiveSqlite) archive;
                        LoadArchiveItems(archiveSqlite);
                    }

                    // Keys are display names whose file type is checked against the Selmerel
                    // flags. Entries of any other type are dropped before the combo is filled.
                    _ArchiveStartItemMap = GetDisplayItemList(SupportedFileTypes.Selmerel);

                    foreach (var item in _ArchiveStartItemMap)
                    {
                        comboBoxStartItem.Items.Add(item.Key);
                    }

                    archive.Close();

                }

                // The row is shown only after a load succeeds; then the job's saved start item is
                // selected again if it is still in the map.
                labelStartItem.Visible = comboBoxStartItem.Visible = true;

                SelectStartItem();
            }
            catch (CPException ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Looks up a key by value in the map and selects the first key whose value equals the
        /// job's start item. If the map is null or holds no such value, the combo's selection is
        /// left as it is.
        /// </summary>
        public void SelectStartItem()
        {
            if (_ArchiveStartItemMap != null && _ArchiveStartItemMap.ContainsValue(_ScheduleItem.ArchiveStartItem))
            {
                foreach (var item in _ArchiveStartItemMap)
                {
                    if (item.Value == _ScheduleItem.ArchiveStartItem)
                    {
                        comboBoxStartItem.SelectedItem = item.Key;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Filters the current map, so _ArchiveStartItemMap must already be loaded;
        /// Enumerable.Where throws ArgumentNullException on a null source.
        /// </summary>
        public Dictionary<string, string> GetDisplayItemList(FileTypes fileTypes)
        {
            return _ArchiveStartItemMap.Where(item => fileTypes.HasFlag(item.Key.GetFileType()))
                                       .ToDictionary(item => item.Key, item => item.Value);
        }

        /// <summary>
        /// Replaces the map with the display list that the SQLite archive builds for the Selmerel
        /// file types.
        /// </summary>
        private void LoadArchiveItems(LorlaviaArchiveSqlite archiveProject)
        {
            _ArchiveStartItemMap = archiveProject.GetDisplayItemList(SupportedFileTypes.Selmerel);
        }

        /// <summary>
        /// Flattens every non-folder item in the project tree into the map as name to project path.
        /// Names are the keys; an item whose name is already taken is keyed by its project path.
        /// </summary>
        public void LoadProjectItems(LorlaviaArchiveProject archiveProject)
        {
            ProjectItemList projectItemList = archiveProject.ArchiveProject.TopFolder.Members;
            // A new list is made on each load so items from an earlier archive do not pile up.
            this.ProjectItemList = new ProjectItemList();

            GetProjectItemList(projectItemList);

            var path = string.Empty;
            _ArchiveStartItemMap = new Dictionary<string, string>();
            // For example, if two items named Load resolve to paths A/Load and B/Load, the first
            // is stored as Load to A/Load and the second as B/Load to B/Load. A later entry with
            // the same key overwrites the earlier one.
            for (int i = 0; i < this.ProjectItemList.Count; i++)
            {
                path = archiveProject.ArchiveProject.GetPath(this.ProjectItemList[i]);
                var name = this.ProjectItemList[i].Name;
                if (_ArchiveStartItemMap.ContainsKey(name))
                    name = path;
                _ArchiveStartItemMap[name] = path;
            }
        }

        /// <summary>
        /// Walks folders depth-first and appends every non-folder item, in tree order, to the
        /// ProjectItemList field, which must already be created.
        /// </summary>
        public void GetProjectItemList(ProjectItemList projectItemList)
        {
            for (int i = 0; i < projectItemList.Count; i++)
            {
                if (projectItemList[i] is ProjectItemFolder)
                {
                    ProjectItemFolder folder = (ProjectItemFolder)projectItemList[i];
                    GetProjectItemList(folder.Members);
                }
                else
                {
                    ProjectItemList.Add(projectItemList[i]);
                }
            }
        }

        /// <summary>
        /// Setting this narrows the allowed file types only when the value is true.
        /// </summary>
        public bool IsRealTimeMode
        {
            get { return _IsRealTimeMode; }
            set
            {
                _IsRealTimeMode = value;
                ConfigureControls();
            }
        }


        #region File TextBox Event Methods

        /// <summary>
        /// Acts only when a job is set and the new path exists. The job's start item is cleared
        /// because it belonged to the previous file.
        /// </summary>
        private void fileTextBoxWithButton_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            if (ScheduleItem != null && FilePath.FileExists(fileTextBoxFileLocation.FilePath.UncPath, null))
            {
                ScheduleItem.FilePathResolved = fileTextBoxFileLocation.FilePath;
                _ScheduleItem.ArchiveStartItem = null;

                if (ScheduleItem.FilePathResolved.UncPath.GetFileType() != FileTypes.DataModel)
                {
                    labelStartItem.Visible = comboBoxStartItem.Visible = false;
                }

                // Only DataModel files reload the start-item list here; every other type, the
                // SQLite archive included, goes straight to rebuilding the schedule editor and
                // raising ScheduledItemPathModified.
                if (ScheduleItem.FilePathResolved.UncPath.GetFileType() == FileTypes.DataModel)
                    FillStartItems();
                else
                {
                    AssignScheduleToControl();
                    ScheduledItemPathModified?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Copies the edited schedule back into the job. A continuously running schedule disables
        /// Skip-if-running; the null-conditional lets this run with no job.
        /// </summary>
        private void scheduleControl_InstanceChanged(object sender, EventArgs e)
        {
            if (ScheduleItem != null)
                ScheduleItem.Schedule = scheduleControl.Schedule;

            checkBoxSkipIfRunning.Enabled = !(_ScheduleItem?.Schedule is RunContinuouslySchedule);
        }

        /// <summary>
        /// Raised after the job's path, start item or deployment changes, so a host can react to
        /// the new target.
        /// </summary>
        public event EventHandler ScheduledItemPathModified;

        #endregion

        #region Implmementation

        private void ConfigureControls()
        {
            if (IsRealTimeMode)
                fileTextBoxFileLocation.FileTypes = SupportedFileTypes.LongRunAbleFileTypes;
        }

        /// <summary>
        /// Needs a non-null ScheduleItem: it picks the editor, loads the job's schedule into it and
        /// enables the control.
        /// </summary>
        private void AssignScheduleToControl()
        {
            CreateScheduleControlBasedOnFlowType();
            scheduleControl.Schedule = ScheduleItem.Schedule;
            Enabled = true;
        }

        private void CreateScheduleControlBasedOnFlowType()
        {
            if (IsRealTimeMode)
            {
                scheduleControl = scheduleControlRealTime1;
                scheduleControl.Visible = true;
                // A job shown in real-time mode without a real-time schedule gets a new
                // RealTimeJobScheduleRest, which replaces its earlier schedule.
                if (!(ScheduleItem.Schedule is RealTimeScheduleBase))
                    ScheduleItem.Schedule = new RealTimeJobScheduleRest();
                scheduleControlWithFrequency1.Visible = false;
            }
            else
            {
                scheduleControl = scheduleControlWithFrequency1;
                scheduleControl.Visible = true;
                scheduleControlRealTime1.Visible = false;
                // Called right after scheduleControl is set to scheduleControlWithFrequency1, so
                // the cast in SetObjectType holds.
                SetObjectType();
            }

            // Keeps the control's height equal to the table's after one editor is hidden and the
            // other shown.
            Height = tableName.Height;

            scheduleControl.InstanceChanged += scheduleControl_InstanceChanged;

            // The pushdown row is changed only for workflow jobs, named by the path or by the
            // start item. For any other type its visibility is left as it was.
            if (_ScheduleItem.FilePathResolved.UncPath.GetFileType() == FileTypes.WorkflowJob || _ScheduleItem.ArchiveStartItem.GetFileType() == FileTypes.WorkflowJob)
            {
                if (!DesignMode && JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("Pushdown"))
                {
                    labelDataflow.Visible = true;
                    checkBoxPushdown.Visible = true;
                    checkBoxPushdown.Checked = _ScheduleItem.JobOptions.UsePushdownOptimization;
                }
                else
                {
                    labelDataflow.Visible = false;
                    checkBoxPushdown.Visible = false;
                }
            }

            // Matches scheduleControl_InstanceChanged: Skip-if-running cannot apply to a
            // continuously running schedule.
            checkBoxSkipIfRunning.Enabled = !(_ScheduleItem.Schedule is RunContinuouslySchedule);
            checkBoxSkipIfRunning.Checked = _ScheduleItem.SkipIfRunning;
        }

        /// <summary>
        /// Shows transfer options only for an existing, non-empty path whose type is TransferFile;
        /// if the path is missing, the flag keeps its last value.
        /// </summary>
        private void SetObjectType()
        {
            if (!string.IsNullOrEmpty(ScheduleItem.FilePathResolved.UncPath) && ScheduleItem.FilePathResolved.FileExists())
                ((ScheduleControlWithFrequency)scheduleControl).IsShowingTransfer = (ScheduleItem.FilePathResolved.UncPath.GetFileType() == FileTypes.TransferFile);
        }

        #endregion


        /// <summary>
        /// Replaces the designer's English texts with localized ones; labelCacheOrNot is left out
        /// because RefreshView sets it from the job.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            fileTextBoxFileLocation.DirectoryDefaultTag = Localizable.Controls
                .ScheduleControlWithFilePath_fileTextBoxWithButton_DirectoryDefaultTag;

            labelName.Text = Localizable.Controls.ScheduleControlWithFilePath_labelName_Text;
            labelScheduleType.Text = Localizable.Controls.ScheduleControlWithFilePath_labelScheduleType_Text;
            labelServer.Text = Localizable.Controls.ScheduleControlWithFilePath_labelServer_Text;
            labelStartItem.Text = Localizable.Controls.ScheduleControlWithFilePath_labelStartingPoint_Text;
            labelDataflow.Text = Localizable.Controls.ScheduleControlWithFilePath_labelDataflow_Text;
            labelFrequency.Text = Localizable.Controls.ScheduleControlWithFilePath_labelFrequency_Text;
            checkBoxIsActive.Text = Localizable.Controls.ScheduleControlWithFilePath_checkBoxIsActive_Text;
            checkBoxRunOnSameServer.Text = Localizable.Controls.ScheduleControlWithFilePath_checkBoxRunOnSameServer_Text;
            checkBoxPushdown.Text = Localizable.Controls.ScheduleControlWithFilePath_checkBoxPushdownMode_Text;
            radioButtonDeployment.Text = Localizable.Controls.ScheduleControlWithFilePath_radioDeployment_Text;
            radioButtonFile.Text = Localizable.Controls.ScheduleControlWithFilePath_radioFile_Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Members

        bool _IsRealTimeMode = false;
        /// <summary>
        /// True only while RefreshView copies the job into the controls; every change handler
        /// checks it.
        /// </summary>
        public bool _Refreshing = false;
        ScheduledJob _ScheduleItem;
        BaseScheduleControl scheduleControl;

        /// <summary>
        /// Maps display name to start-item path; null until the first start-item load.
        /// </summary>
        private Dictionary<string, string> _ArchiveStartItemMap;

        public ProjectItemList ProjectItemList;

        /// <summary>
        /// Set when the start-item index changes while the list is open, cleared in
        /// UpdateSelection.
        /// </summary>
        private bool selectionChanged;

        private ClusterInfo _clusterInfo;

        #endregion
    }
}
