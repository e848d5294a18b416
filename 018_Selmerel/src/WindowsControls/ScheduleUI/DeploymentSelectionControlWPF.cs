/*
 * A WPF control with two combo boxes: one for picking a deployment for a scheduled job, and one
 * for picking a start item inside that deployment's archive. Assigning `ScheduleItem` fills the
 * deployment list from `Deployments` and preselects the entry whose `Id` matches the job's
 * `DeploymentId`. A choice made by the user writes the archive path and the start item back into
 * the job and raises `OnDeploymentSelected` with the deployment id. The `_Refresh` flag makes both
 * selection handlers ignore changes that the code makes to the combos itself. A start-item pick
 * made while the drop-down is open is held back until the drop-down closes.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.SchedulerUI;
using Selmerel.Transfer.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public partial class DeploymentSelectionControlWPF : BaseUserControlWPF
    {
        #region Events

        /// <summary>
        /// Receives the `Id` of the deployment that is currently chosen.
        /// </summary>
        public delegate void DeploymentSelected(long id);

        /// <summary>
        /// Raised after the user changes the deployment or the start item. It is not raised by
        /// `RefreshView`, because the handlers are muted while `_Refresh` is set.
        /// </summary>
        public event DeploymentSelected OnDeploymentSelected;

        #endregion Events

        #region Fields

        /// <summary>
        /// Maps each start-item display name, the text shown in the combo, to the value stored on
        /// the job. `UpdateSelection` looks up a value from a name; `FillStartItems` goes the other
        /// way to find the name for the job's stored value.
        /// </summary>
        private Dictionary<string, string> _ArchiveStartItemMap;

        /// <summary>
        /// While true, both selection-changed handlers return at once, so the code can refill or
        /// reset the combos without writing anything back to the job.
        /// </summary>
        private bool _Refresh;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private IScheduledJob _ScheduleItem;

        /// <summary>
        /// The start items offered are those of the file types the job's schedule allows.
        /// </summary>
        private FileType[] DisplayItemFileTypes => _ScheduleItem?.Schedule?.AllowedFileTypes ?? Array.Empty<FileType>();

        /// <summary>
        /// Set when a start item is chosen while the drop-down is open. The close handler then
        /// applies the choice and resets this flag.
        /// </summary>
        private bool selectionChanged;
        /// <summary>
        /// The width the start-item combo is set back to after a deferred selection is applied on
        /// close.
        /// </summary>
        private readonly int comboxStartItemDefaultWidth = 402;
        #endregion Fields

        #region Constructors

        public DeploymentSelectionControlWPF()
        {
            InitializeComponent();

            // The handlers are attached after `InitializeComponent`, so no handler runs while the
            // XAML sets up its initial state.
            comboBoxDeployment.SelectionChanged += ComboBoxDeployment_SelectedIndexChanged;
            comboBoxStartItem.SelectionChanged += comboBoxStartItem_SelectedIndexChanged;
            comboBoxStartItem.DropDownClosed += comboBoxStartItem_DropDownClosed;
        }

        #endregion Constructors

        #region Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Deployment CurrentDeployment { get; set; }

        /// <summary>
        /// Setting this rebuilds the view at once from the current `Deployments`, so `Deployments`
        /// has to be assigned before this property for the list to fill.
        /// </summary>
        public IScheduledJob ScheduleItem
        {
            get => _ScheduleItem;
            set
            {
                _ScheduleItem = value;
                RefreshView();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Deployment[] Deployments { get; set; }

        #endregion Properties

        /// <summary>
        /// Shows a single localized "loading" entry while deployments are being fetched. The guard
        /// flag keeps this change from being treated as a user selection.
        /// </summary>
        public void SetDeploymentLoadingIndicator()
        {
            _Refresh = true;
            comboBoxDeployment.Items.Clear();
            comboBoxDeployment.Items.Add(Localizable.Strings.Loading1);
            _Refresh = false;
        }

        private void ComboBoxDeployment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refresh)
            {
                return;
            }

            // If the user picks the loading placeholder, the selection is cleared under the guard
            // and nothing is written to the job.
            if (comboBoxDeployment.SelectedItem == (object)Localizable.Strings.Loading1)
            {
                _Refresh = true;
                comboBoxDeployment.SelectedItem = null;
                _Refresh = false;
                return;
            }

            // Choosing the deployment that is already current does nothing, so the job's start
            // item is kept.
            if (CurrentDeployment == (Deployment)comboBoxDeployment.SelectedItem)
            {
                return;
            }

            CurrentDeployment = (Deployment)comboBoxDeployment.SelectedItem;

            // The old start item belonged to the previous archive, so it is cleared before the
            // list is refilled for the new deployment.
            _ScheduleItem.ArchiveStartItem = null;
            comboBoxStartItem.SelectedIndex = -1;
            ScheduleItem.FilePathResolved = new FilePath(CurrentDeployment.ClusterArchiveFilePath, true);

            FillStartItems();
            RefreshLabels();
            OnDeploymentSelected?.Invoke(CurrentDeployment.Id);
        }

        protected override void RefreshView()
        {
            // The guard stays set for the whole rebuild, so clearing items and setting
            // `SelectedIndex` here never runs the user-selection logic.
            _Refresh = true;

            if (ScheduleItem != null)
            {
                // Reset first, so if no id matches, the job ends up with no current deployment and
                // the start-item combo is emptied.
                CurrentDeployment = null;

                if (Deployments != null)
                {
                    comboBoxDeployment.Items.Clear();
                    foreach (var deployment in Deployments)
                    {
                        comboBoxDeployment.Items.Add(deployment);
                    }

                    var selectedIndex = -1;

                    // Finds the position of the job's deployment; if several match, the last one
                    // wins. For example, with ids [4, 7, 9] and `DeploymentId` 7, `selectedIndex`
                    // becomes 1.
                    for (var i = 0; i < Deployments.Length; i++)
                    {
                        if (Deployments[i].Id == ScheduleItem.DeploymentId)
                        {
                            selectedIndex = i;
                            CurrentDeployment = Deployments[i];
                        }
                    }

                    if (CurrentDeployment != null)
                    {
                        comboBoxDeployment.SelectedIndex = selectedIndex;

                        RefreshLabels();
                        FillStartItems();
                    }
                    else
                    {
                        comboBoxDeployment.SelectedIndex = -1;
                        comboBoxStartItem.SelectedIndex = -1;
                        comboBoxStartItem.Items.Clear();
                    }
                }
                else
                {
                    // clear all deployments
                    // and this will result in ComboBoxDeployment_SelectedIndexChanged being fired
                    comboBoxDeployment.Items.Clear();
                }
            }

            _Refresh = false;
        }

        private void RefreshLabels()
        {
        }

        /// <summary>
        /// Start items are listed only for archives of type `Car`. For an empty path or any other
        /// file type, the combo is left empty.
        /// </summary>
        private void FillStartItems()
        {
            try
            {
                comboBoxStartItem.Items.Clear();

                if (string.IsNullOrEmpty(CurrentDeployment.ClusterArchiveFilePath) || CurrentDeployment.ClusterArchiveFilePath.GetFileType() != FileType.Car)
                {
                    return;
                }

                // The items come from the server for this deployment's `Id` and the job's allowed
                // file types, not from opening the archive file on this machine.
                FillStartItemsWithRemoteCar();

                // Reverse lookup of the display name whose mapped value equals the job's stored
                // start item. If there is no match, the result is null and nothing is selected.
                var startItem = _ArchiveStartItemMap?.Where(item => string.Equals(item.Value, _ScheduleItem.ArchiveStartItem)).Select(item => item.Key).FirstOrDefault();
                comboBoxStartItem.SelectedItem = startItem;
            }
            catch (CPException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        private void FillStartItemsWithLocalCar()
        {
            using var archive = LorlaviaArchive.Create(CurrentDeployment.ClusterArchiveFilePath);
            _ArchiveStartItemMap = archive.GetDisplayItemList(DisplayItemFileTypes);
            var startItemNameList = _ArchiveStartItemMap.Select(i => i.Key).OrderBy(s => s);

            FillStartItemCombo(startItemNameList.ToArray());

            archive.Close();
        }

        private void FillStartItemsWithRemoteCar()
        {
            // If the server returns null, the method returns without changing the map or adding
            // any items.
            var startItemDictionary = Server.LoadStartItemsForDeployment(CurrentDeployment.Id, DisplayItemFileTypes);

            if (startItemDictionary is null)
            {
                return;
            }

            _ArchiveStartItemMap = startItemDictionary;
            // The names are sorted with the default string comparer before they are added, so the
            // combo lists them alphabetically.
            var startItemNameList = _ArchiveStartItemMap.Select(i => i.Key).OrderBy(s => s);

            FillStartItemCombo(startItemNameList.ToArray());
        }

        private void FillStartItemCombo(string[] startItems)
        {
            foreach (var item in startItems)
            {
                comboBoxStartItem.Items.Add(item);
            }
        }

        /// <summary>
        /// Applies a selection that was held back while the drop-down was open; closing the list
        /// without a change does nothing.
        /// </summary>
        private void comboBoxStartItem_DropDownClosed(object sender, System.EventArgs e)
        {
            if (!this.selectionChanged)
            {
                return;
            }

            UpdateSelection();
            this.comboBoxStartItem.Width = comboxStartItemDefaultWidth;
        }

        private void comboBoxStartItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refresh)
            {
                return;
            }

            // Choices made while the list is still open, for example while arrowing through items,
            // are deferred so the job is updated only once, when the list closes.
            if (comboBoxStartItem.IsDropDownOpen)
            {
                this.selectionChanged = true;
                return;
            }

            UpdateSelection();
        }

        private void UpdateSelection()
        {
            // Converts the chosen display name into its stored value. A name that is not a key in
            // `_ArchiveStartItemMap` would make the indexer throw.
            _ScheduleItem.ArchiveStartItem = comboBoxStartItem.SelectedItem == null
                ? null
                : _ArchiveStartItemMap[comboBoxStartItem.SelectedItem.ToString()];
            if (OnDeploymentSelected != null)
            {
                OnDeploymentSelected(CurrentDeployment.Id);
            }

            this.selectionChanged = false;
        }
        /// <summary>
        /// Sets the captions of the deployment and start-item labels from localized resources.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Content = Localizable.Controls.Deployment;
            labelStart.Content = Localizable.Controls.StartItem;
        }
    }
}
