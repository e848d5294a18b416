/*
 * Edits a join step by pairing a read control, which defines the dataset joined in, with a
 * properties control holding the join type and key pairs. Assigning JoinControlProperties rebuilds
 * both. The stored AtlJoin's data source is handed to ReadControl.BuildControl, and the resulting
 * read control is moved into Container. That control is hooked so metadata changes refresh the
 * right-hand key columns and the dataset name. BuildJoinCommand reads the current read command and
 * the grid keys back into a new AtlJoin, keeping only complete key pairs. IsPanelValid combines
 * the checks of both child controls.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.DataTransfer.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.ReadFromFileControlsWPF;
using System.Windows;
using Selmerel.Localization;
using AtlJoin = Selmerel.Parsers.Atl.AtlJoin;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepJoin
{
    public partial class DataPrepJoinControlWPF : BaseDataFlowItemEditorControlWPF, ISupportVariableData
    {
        #region Private Members
        /// <summary>
        /// Read through ReadControl on every access; null until BuildControl has produced a
        /// concrete read control.
        /// </summary>
        private DataPrepReadControlBaseWPF CurrentReadControl => ReadControl.CurrentReadControl;
        private JoinControlProperties _JoinControlProperties;
        #endregion

        #region Public Members

        /// <summary>
        /// Sets or gets the data required by the control.
        /// </summary>

        public JoinControlProperties JoinControlProperties
        {
            get => _JoinControlProperties;
            set
            {
                // A null assignment is ignored, so the previous properties stay and no rebuild
                // happens.
                if (value == null)
                {
                    return;
                }
                _JoinControlProperties = value;
                UpdateJoinControl();
            }
        }

        public Selmerel.Core.IDataObject VariableData { get; set; }

        #endregion

        #region Constructor
        public DataPrepJoinControlWPF()
        {
            InitializeComponent();

            Initialize();
        }

        #endregion

        #region Methods
        private void Initialize()
        {
            ReadControl.AllowSkinning = true;
            ReadControl.ApplyControlFormatting = false;
            ReadControl.DocumentMetaObject = null;
            ReadControl.ShowLookUpSources = false;
            ReadControl.TabIndex = 0;

            JoinControl.AllowSkinning = true;
            JoinControl.ApplyControlFormatting = false;
            JoinControl.DesignerContext = null;
            // Placeholder properties give the join grid a left column with no values and no key
            // rows until real properties are assigned.
            JoinControl.JoinProperties = new JoinCommandProperties();
            JoinControl.TabIndex = 1;
            JoinControl.Title = null;
        }

        private void UpdateJoinControl()
        {
            // The read control must be built first, because UpdateJoinControlProperties reads the
            // new CurrentReadControl's metadata and returns early while it is null.
            UpdateReadControlProperties();
            UpdateJoinControlProperties();
        }

        public AtlCommand BuildJoinCommand()
        {
            var leftDataset = ReadControl.CurrentCommandInstance as AtlRead;

            // A null or non-AtlRead current command yields an AtlNullCommand instead of a join.
            if (leftDataset == null) return new AtlNullCommand();

            leftDataset.IsEmbedded = true;

            var joinKeys = JoinControl.JoinProperties.JoinKeys;
            var joinType = JoinControl.JoinProperties.JoinType;
            // The destination chosen in the read control becomes the join's destination; a null or
            // empty token leaves the join with none.
            var specifiedDestinationDataset = leftDataset.DestinationDataset?.Token;
            var isDestinationDatasetEmpty = string.IsNullOrEmpty(specifiedDestinationDataset);

            var joinKeysList = new AtlSelectedKeys();

            // Incomplete rows are dropped: keys (Id,Id) and (Name,"") produce a list holding only
            // (Id,Id).
            for (int i = 0; i < joinKeys.Nodes.Count; i++)
            {
                var join = joinKeys.Nodes[i];
                var left = join.LeftSelectedKey;
                var right = join.RightSelectedKey;
                var leftKeyColumnPresent = !string.IsNullOrEmpty(left.Column.Name.Token);
                var rightKeyColumnPresent = !string.IsNullOrEmpty(right.Column.Name.Token);

                if (leftKeyColumnPresent && rightKeyColumnPresent)
                {
                    joinKeysList.Nodes.Add(join);
                }
            }

            // The read command is passed as the AtlJoin's first argument, which is where
            // UpdateReadControlProperties later finds it as DataSource.
            var joinCommand = new AtlJoin(leftDataset, joinKeysList, joinType)
            {
                DestinationDataset = isDestinationDatasetEmpty
                    ? null
                    : new AeIdentifier(specifiedDestinationDataset)
            };

            return joinCommand;
        }

        private UIElementCollection Controls => Container.Children;

        private void UpdateReadControlProperties()
        {
            // Nothing is rebuilt without stored right-dataset info.
            if (JoinControlProperties?.AtlRightDataset is not { } atlDatasetInfo)
            {
                return;
            }

            // Command is cast directly, so info holding any other command type throws
            // InvalidCastException.
            var command = (AtlJoin)atlDatasetInfo.Command;
            var read = command.DataSource;
            // The join's destination is copied onto the read so the read control shows it;
            // BuildJoinCommand reads it back from the read.
            read.DestinationDataset = command.DestinationDataset;

            AtlDatasetInfo dataset = atlDatasetInfo.Dataset;

            AtlMetaObject atlVariables = atlDatasetInfo.Variables;
            AtlDatasetInfoList datasets = atlDatasetInfo.NamedDatasets;
            // Wraps the read in new command info with the same dataset, named datasets and
            // variables as the stored join.
            var readAtlDatasetInfo = new AtlCommandInfo(read, dataset, datasets, atlVariables);

            ReadControl.DesignerContext = DesignerContext;
            ReadControl.VariableData = VariableData;
            ReadControl.RequiresAdditionalFileOptions = true;
            ReadControl.BuildControl(readAtlDatasetInfo);

            // If no read control was built, events and layout are skipped, and
            // UpdateJoinControlProperties will also return early.
            if (CurrentReadControl == null)
            {
                return;
            }

            CurrentReadControl.RequiresMeta = true;
            // Metadata changes in the read control flow to ReadMetaUpdated, which renames the
            // dataset and refreshes the right key column.
            CurrentReadControl.ReadMetaUpdated += ReadMetaUpdated;

            // The destination name only fills a blank dataset name; see the overload below.
            UpdateDatasetName(command.DestinationDataset);

            // Remove join dynamic controls...
            for (int i = Controls.IndexOf(JoinControl), count = Controls.Count - 1; count > i; count--)
            {
                if (count != i)
                {
                    // Removing from the last index down keeps the remaining indexes valid; with
                    // JoinControl at index 1 and four children, indexes 3 and then 2 are removed.
                    Controls.RemoveAt(count);
                }
            }

            // Empties the read control's own panel so CurrentReadControl, if hosted there, can be
            // added to Container; a WPF element can have only one logical parent.
            ReadControl.ReadControl.Children.Clear();

            // NaN width and height mean automatic sizing in WPF.
            CurrentReadControl.Width = Double.NaN;
            CurrentReadControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            CurrentReadControl.Height = Double.NaN;
            Controls.Add(CurrentReadControl);
            Grid.SetRow(element: CurrentReadControl, value: 0);

            //update dataset label to be the second dataset.
            CurrentReadControl.DatasetLabel = Localizable.Controls.JoinDataset;
        }

        private void UpdateJoinControlProperties()
        {
            if (CurrentReadControl == null)
            {
                return;
            }

            // Resolves to the same instance as CurrentReadControl.
            var readControl = ReadControl?.CurrentReadControl;

            // An empty MetaObject stands in for missing metadata, leaving the right column without
            // values.
            JoinControl.UpdateRightDataset(readControl?.Meta ?? new MetaObject());
            // Applied after the right dataset so the stored keys replace any keys auto-proposed
            // from shared field names.
            JoinControl.JoinProperties = JoinControlProperties?.JoinCommandProperties ?? new JoinCommandProperties();
        }

        public void SetCloudControl(DesignerContext designerContext)
        {
            DesignerContext = designerContext;
            ReadControl.DesignerContext = designerContext;
        }

        private void ReadMetaUpdated(object sender, IMetaObject e)
        {
            // Changes raised during a refresh are ignored.
            if (this._ModifiedByRefresh)
            {
                return;
            }

            UpdateDatasetName();
            JoinControl.UpdateRightDataset(sender, e);
        }

        /// <summary>
        /// Generate unique dataset name 
        /// </summary>
        public void UpdateDatasetName()
        {
            // Requires JoinControlProperties and its JoinCommandProperties to be set; otherwise
            // this throws NullReferenceException.
            string fixedLeft = JoinControlProperties.JoinCommandProperties.LeftDatasetName;
            // Data set names are expected to be: {LeftDataset}_Join_{RightDataset}
            var readDatasetName = DatasetNameHelpers.GetRightDatasetName(CurrentReadControl.DatasetName, "Join");
            // When no right-hand name can be derived, the current name is left unchanged.
            if (string.IsNullOrEmpty(readDatasetName))
            {
                return;
            }

            var fixedName = fixedLeft + "Join".SurroundWith("_") + readDatasetName;

            CurrentReadControl.DatasetName = CurrentReadControl.GetUniqueDatasetName(fixedName);
        }

        public void UpdateDatasetName(AeIdentifier destinationDataset)
        {
            // Only metadata that exists but has no elements takes this branch; a null Meta
            // compares as not equal to zero and falls through.
            if (CurrentReadControl.Meta?.Elements.Count == 0)
            {
                // File-read controls keep their name even when their metadata is empty; other read
                // controls are blanked.
                if (this.CurrentReadControl is not DataPrepReadFromFileControlWPF)
                {
                    CurrentReadControl.DatasetName = string.Empty;
                }

                return;
            }

            if (destinationDataset == null)
            {
                return;
            }

            // A name already present wins over the stored destination.
            if (!string.IsNullOrEmpty(CurrentReadControl.DatasetName))
            {
                return;
            }

            CurrentReadControl.DatasetName = destinationDataset.Token;
        }

        public bool IsPanelValid()
        {
            // Both checks run so that each child shows its own errors; the panel counts as valid
            // only when both calls return true.
            var hasReadPanelError = ReadControl.isPanelValid();
            var hasJoinControlError = JoinControl.ValidateGridControl();

            return hasReadPanelError && hasJoinControlError;
        }

        public void CancelEditMode()
        {
            JoinControl.CancelEditMode();
        }
        #endregion

    }
}
