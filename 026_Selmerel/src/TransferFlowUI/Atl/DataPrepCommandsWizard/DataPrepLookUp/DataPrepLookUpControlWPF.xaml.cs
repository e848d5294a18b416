/*
 * Edits the lookup side of a lookup command. A read control picks and loads the lookup source, and
 * a properties control holds the lookup keys and return columns. Assigning LookUpControlProperties
 * rebuilds both: the read control is built from the stored AtlLookup's source, its active read
 * panel is moved into this control's container, and that panel's metadata is passed to the
 * properties control. Metadata updates from the read panel refresh the dataset name and the
 * right-side columns. A failed data load clears the properties control's items, and
 * BuildLookupCommand reads both controls back into a new AtlLookup.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Visualization;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.ReadFromFileControlsWPF;
using Selmerel.Localization;
using Selmerel.DataTransfer.Atl;
using IDataObject = Selmerel.Core.IDataObject;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepLookUp
{
    public partial class DataPrepLookUpControlWPF : BaseDataFlowItemEditorControlWPF, ISupportVariableData
    {
        private LookUpControlProperties _LookUpControlProperties;

        public LookUpControlProperties LookUpControlProperties
        {
            get
            {
                return _LookUpControlProperties;
            }

            set
            {
                // A null assignment is ignored, so the previous properties stay in place and no
                // rebuild runs.
                if (value == null)
                {
                    return;
                }

                _LookUpControlProperties = value;
                // Every non-null assignment triggers the full rebuild of the read panel, the
                // lookup properties and the localized labels.
                UpdateLookupControl();
            }
        }

        private DataPrepReadControlBaseWPF CurrentReadControl
        {
            get
            {
                return ReadControl.CurrentReadControl;
            }
        }

        public DataPrepLookUpControlWPF()
        {
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// Gives LookUpControl an empty LookUpCommandProperties, so it has a non-null properties
        /// object before any properties are assigned.
        /// </summary>
        private void Initialize()
        {
            ReadControl.AllowSkinning = true;
            ReadControl.ApplyControlFormatting = false;
            ReadControl.TabIndex = 0;

            LookUpControl.AllowSkinning = true;
            LookUpControl.ApplyControlFormatting = false;
            LookUpControl.DesignerContext = null;
            LookUpControl.LookUpProperties = new LookUpCommandProperties();
            LookUpControl.TabIndex = 1;
            LookUpControl.Title = null;
        }

        private void UpdateLookupControl()
        {
            // Order matters here: the read panel must exist first, because the properties control
            // takes its metadata from CurrentReadControl and localization labels that same panel.
            UpdateReadControl();
            UpdateLookupPropertiesControl();
            LocalizeStrings();
        }

        public AtlCommand BuildLookupCommand()
        {
            // Any current command that is not an AtlRead, including null, yields an AtlNullCommand
            // instead of a lookup.
            var command = ReadControl.CurrentCommandInstance as AtlRead;

            if (command == null)
                return new AtlNullCommand();

            // Sets the flag on the read control's own command instance before that instance is
            // wrapped in the AtlLookup.
            command.IsEmbedded = true;

            var lookUpKeys = LookUpControl.LookUpProperties.LookUpKeys;
            var returnColumns = LookUpControl.LookUpProperties.ReturnColumns;

            var destinationDatasetToken = command.DestinationDataset?.Token;
            // A null or empty token leaves the lookup with no destination dataset; otherwise the
            // token becomes a new AeIdentifier.
            var destinationDataset = string.IsNullOrEmpty(destinationDatasetToken)
                ? null
                : new AeIdentifier(destinationDatasetToken);

            return new AtlLookup(command, returnColumns, lookUpKeys) { DestinationDataset = destinationDataset };
        }

        private void UpdateLookupPropertiesControl()
        {
            // Missing metadata falls back to an empty MetaObject, so the right dataset is given no
            // columns rather than null.
            LookUpControl.UpdateRightDataset(ReadControl?.CurrentReadControl?.Meta ?? new MetaObject());
            LookUpControl.LookUpProperties = LookUpControlProperties?.LookUpCommandProperties ?? new LookUpCommandProperties();
            LookUpControl.ClearReturnColumnError();
        }

        private UIElementCollection Controls => Container.Children;

        private void UpdateReadControl()
        {
            var atlLookupCommand = LookUpControlProperties?.AtlRightDataset;

            if (atlLookupCommand == null)
            {
                return;
            }

            // The cast throws if the stored command is not an AtlLookup.
            var atlLookup = (AtlLookup)atlLookupCommand.Command;
            var atlLookupSource = atlLookup.Source;

            // Copies the lookup's destination onto its source before building the read control, so
            // the rebuilt panel starts with that dataset.
            atlLookupSource.DestinationDataset = atlLookup.DestinationDataset;

            AtlCommandInfo atlLookupCommandInfo = new AtlCommandInfo(atlLookupSource, atlLookupCommand.Dataset, atlLookupCommand.NamedDatasets, atlLookupCommand.Variables);

            ReadControl.ShowLookUpSources = true;
            ReadControl.DataLoadSuccessful += LookUpTableControl_DataLoadSuccessful;
            ReadControl.DesignerContext = DesignerContext;
            ReadControl.VariableData = VariableData;
            ReadControl.RequiresAdditionalFileOptions = true;
            ReadControl.BuildControl(atlLookupCommandInfo);

            // Without an active read panel, none of the later steps run: no metadata hookup, no
            // naming and no layout change.
            if (CurrentReadControl == null)
            {
                return;
            }

            CurrentReadControl.RequiresMeta = true;

            CurrentReadControl.ReadMetaUpdated += ReadMetaUpdated;

            UpdateDatasetName(atlLookup.DestinationDataset);

            if (CurrentReadControl is DataPrepReadFromSharedActionControlWPF sa)
            {
                sa.SharedSourceLabel.Content = "Lookup Source";
            }
            // Children after LookUpControl are removed from the end, so each removal leaves the
            // lower indices valid. For example, with LookUpControl at index 1 and four children,
            // indices 3 and then 2 go. If LookUpControl is absent, IndexOf gives -1 and every
            // child is removed.
            var indexOfLookUpSource = Controls.IndexOf(LookUpControl);

            // remove all controls except for lookup source and lookup control				
            for (var i = Controls.Count - 1; i > indexOfLookUpSource; i--)
            {
                if (i != indexOfLookUpSource)
                {
                    Controls.RemoveAt(i);
                }
            }
            // Empties the read control's inner host, so CurrentReadControl can be added to this
            // container, because a WPF element can have only one parent.
            ReadControl.ReadControl.Children.Clear();

            // Update Read Control to design for wizard first controls				
            CurrentReadControl.Width = double.NaN;
            CurrentReadControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            CurrentReadControl.Height = double.NaN;
            Controls.Add(CurrentReadControl);
            // Places the moved read panel in grid row 0 of this container.
            Grid.SetRow(CurrentReadControl, 0);
        }

        protected override void LocalizeStrings()
        {
            if (CurrentReadControl == null)
            {
                return;
            }

            CurrentReadControl.DatasetLabel = Localizable.Controls.LookupDataset;
        }

        public IDataObject VariableData { get; set; }

        public bool IsPanelValid()
        {
            // Both checks run before their results are combined, so the properties control is
            // validated even when the read check fails.
            var lookUpReadsValid = ReadControl.isPanelValid();
            var lookUpPropsValid = LookUpControl.ValidateLookUpControls();

            return lookUpReadsValid && lookUpPropsValid;
          
        }

        public void CancelEditMode()
        {
            LookUpControl.CancelEditMode();
        }

        private void LookUpTableControl_DataLoadSuccessful(object sender, bool successfulConnection)
        {
            // Only a failed load clears anything: the lookup items and the return-column list are
            // emptied.
            if(successfulConnection) return;
            
            LookUpControl.ClearItems();
            LookUpControl.ReturnColsCheckedListBox.Items.Clear();
        }

        public void SetCloudContext(DesignerContext designerContext)
        {
            DesignerContext = designerContext;
            ReadControl.DesignerContext = designerContext;
        }

        private void ReadMetaUpdated(object sender, IMetaObject e)
        {
            // While _ModifiedByRefresh is set, metadata updates change neither the dataset name
            // nor the right dataset.
            if (_ModifiedByRefresh) return;

            UpdateDatasetName();
			LookUpControl.UpdateRightDataset(sender, e);
		}

        public void UpdateDatasetName()
        {
            if (LookUpControlProperties?.AtlRightDataset == null)
            {
                return;
            }
            var destinationDatasetName = LookUpControlProperties?.AtlRightDataset?.Dataset?.Name;

            // An empty suffix leaves the current dataset name unchanged.
            var suffix = DatasetNameHelpers.GetRightDatasetName(CurrentReadControl.DatasetName, "Lookup");

            if (string.IsNullOrEmpty(suffix))
            { 
                return;
            }

            // The name is built from the destination dataset name, "Lookup" passed through
            // SurroundWith, and the suffix. The read panel then makes the result unique.
            var joinName = destinationDatasetName + "Lookup".SurroundWith("_") + suffix;
            CurrentReadControl.DatasetName = CurrentReadControl.GetUniqueDatasetName(joinName);
        }

        public void UpdateDatasetName(AeIdentifier destinationDataset)
        {
            // When Meta is null, the comparison is false, so the method continues. When Meta has
            // no elements, the name is cleared, except for file reads, and nothing else is set.
            if (CurrentReadControl.Meta?.Elements.Count == 0)
            {
                if (!(CurrentReadControl is DataPrepReadFromFileControlWPF)) 
                    CurrentReadControl.DatasetName = string.Empty;

                return;
            }

            if (destinationDataset == null)
            {
                return;
            }

            // An existing name is kept; only an empty name takes the destination token.
            if (!string.IsNullOrEmpty(CurrentReadControl.DatasetName))
            {
                return;
            }

            CurrentReadControl.DatasetName = destinationDataset.Token;
        }
    }
}
