/*
 * Lets the user choose entities and options for building a dimensional model, and can ask the
 * current server to mark facts and dimensions for the chosen entities. The entity-select control's
 * ButtonClicked runs InferWithAi. It drops fact entities from the selection, turns the rest of
 * Model into a string, sends it to the server and hands the returned entity list back to the
 * control for auto-selection. While that call runs, a one-second timer shows a progress window as
 * long as the shared _showProgressBar flag is set, and the window is closed when inference ends.
 * Reading dimensionalModelBuilderOptions builds a new options object from the option and entity
 * controls, and OK is accepted only when a fact entity is marked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.Localization;
using Selmerel.TransferControls.Utilities;
using Selmerel.WindowsControls;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.DataModel.Diagram;
using Selmerel.Transfer;
using Timer = System.Timers.Timer;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormConfigureDimensionModelBuilderWpf.xaml
    /// </summary>
    public partial class FormConfigureDimensionModelBuilderWpf : OKCancelDialogFormWPF
    {
        /// <summary>
        /// Set only while inference runs; the timer tick reads it on a thread-pool thread to decide
        /// whether to show the progress window.
        /// </summary>
        private bool _showProgressBar;
        private Timer progressBarTimer;

        public FormConfigureDimensionModelBuilderWpf()
        {
            InitializeComponent();
            _dimensionalModelEntitySelectControl.ButtonClicked += InferWithAi;
            Icon = IconManager.GetImage(Localizable.Images.DataModelDimension);
        }

        public DimensionalModelBuilderOptions dimensionalModelBuilderOptions => GetDimensionalModelBuilderOptions();
        public DataModelDocumentBase Model { get; set; }

        public List<FlowDocumentItemAction> Entities
        {
            get => _dimensionalModelEntitySelectControl.Entities;
            set => _dimensionalModelEntitySelectControl.Entities = value;
        }

        /// <summary>
        /// The progress window is created before the selection check but shown only after it, so
        /// with no non-fact entity selected an error appears and no timer starts.
        /// </summary>
        private async void InferWithAi(object sender, EventArgs e)
        {
            var progress = InitializeProgressForm();

            var selectedEntities = GetSelectedEntities();

            // Check if no entities are selected
            if (selectedEntities.Length == 0)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.PleaseSelectAtLeastOneEntity.Text);
                return;
            }

            ShowProgressForm(progress);

            await ProcessDimentionalModelInference(selectedEntities);

            UpdateAndCloseProgressForm(progress, "Done!", 100);
        }

        /// <summary>
        /// Any exception here is shown in an error box instead of propagating, so InferWithAi still
        /// goes on to close the progress window. That includes a null or empty result, a Model that
        /// is not a DataModelDocument, or a server error.
        /// </summary>
        private async Task ProcessDimentionalModelInference(string[] selectedEntities)
        {
            _showProgressBar = true;

            try
            {
                string model = ConvertModelToString(selectedEntities);
                var listOfDimensionalModelEntities = await BuildDimensionalModelAsync(model);
                if (listOfDimensionalModelEntities == null || listOfDimensionalModelEntities.Count <= 0)
                {
                    throw new Exception(Localizable.Messages.FactsAndDimensionsCouldNotBeIdentified.Text);
                }

                _dimensionalModelEntitySelectControl.AutoSelectEntitiesWithAi(listOfDimensionalModelEntities);
            }
            catch (Exception ex)
            {
                _showProgressBar = false;
                InfoBoxWPF.ShowError(
                    $"{ex.Message}");
            }

            _showProgressBar = false;
        }

        private void UpdateAndCloseProgressForm(FormShowProgressWPF progress, string text, int value)
        {
            // _showProgressBar is already false here, so a tick still pending does not reopen the
            // window after it closes.
            Dispatcher.Invoke(() =>
            {
                progressBarTimer.Stop();
                progress.UpdateProgressBar(text, value);
                progress.Close();
            });
        }

        private FormShowProgressWPF InitializeProgressForm()
        {
            FormShowProgressWPF progress = new FormShowProgressWPF();
            progress.ButtonCancel.Visibility = Visibility.Hidden;
            // Bar bounds start at 1; the real text and value arrive later through
            // UpdateProgressBar, 50 while waiting and 100 at the end.
            progress.Bar.Minimum = 1;
            progress.Bar.Value = 1;
            progress.Bar.Maximum = 1;

            return progress;
        }

        private void ShowProgressForm(FormShowProgressWPF progress)
        {
            // Elapsed fires on a thread-pool thread every 1000 ms, so the window appears only
            // after about a second of work, and each tick while the flag is set re-shows it at 50
            // through the dispatcher.
            progressBarTimer = new Timer(1000);
            progressBarTimer.Elapsed += delegate
            {
                if (_showProgressBar)
                {
                    Dispatcher.Invoke(() =>
                    {
                        progress.Show();
                        progress.UpdateProgressBar(Localizable.Messages.PleasewaitwhileSelmerelNorthStarworksonyourtasks.Text, 50);
                    });
                }
            };
            progressBarTimer.Start();
        }

        private string[] GetSelectedEntities()
        {
            // Fact entities are dropped by name, so only non-fact selections are sent for
            // inference.
            return _dimensionalModelEntitySelectControl.GetSelectedEntities()
                .Where(en => !IsFactEntity(en))
                .ToArray();
        }
        private string ConvertModelToString(string[] selectedEntities)
        {
            return new DataModelGPTStringConverter((DataModelDocument)Model, selectedEntities).Stringify();
        }
        private async Task<List<DimModelEntity>> BuildDimensionalModelAsync(string modelString)
        {
           return await JaldaLinContext.Client.Servers.CurrentAsync.BuildDimensionalModel(modelString);
        }

        private bool IsFactEntity(string arg)
        {
            // Exact name match against Model's entities whose IsFactEntity() is true; the fact
            // name list is rebuilt on each call.
            return Model.Entities.Where(e => e.IsFactEntity()).Select(e => e.Name).Contains(arg);
        }

        /// <summary>
        /// Rebuilt from the controls on each call; EntitiesToUse takes the control's selection
        /// unfiltered, so unlike GetSelectedEntities it keeps fact entities.
        /// </summary>
        private DimensionalModelBuilderOptions GetDimensionalModelBuilderOptions()
        {
            var options = new DimensionalModelBuilderOptions()
            {
                AddSystemGeneratedKey = optionConfigControl.SystemGeneratedKey,
                AddSurrogateKey = optionConfigControl.SurrogateKey,
                NumericFactFieldOnly = optionConfigControl.NumericFactField
            };

            // Each switch turns one choice into flags, and the range choice further down sets both
            // date flags. Values not listed, here and below, leave the flags as the new object had
            // them.
            switch (optionConfigControl.SelectedFactOperations)
            {
                case FactOperations.MergeIntoParentFact:
                    options.MergeAdjacentFact = true;
                    break;
                case FactOperations.TreatThemAsSeparateFact:
                    options.SeparateAdjacentFact = true;
                    break;
            }

            switch (optionConfigControl.SelectedRowIdentifier)
            {
                case RowIdentifier.CurrentRecordDesignator:
                    options.AddCurrentRecordDesignator = true;
                    break;
                case RowIdentifier.VersionNumber:
                    options.AddVersionNumber = true;
                    break;
                case RowIdentifier.EffectiveDate:
                    options.AddEffectiveDate = true;
                    break;
                case RowIdentifier.ExpiryDate:
                    options.AddExpirationDate = true;
                    break;
                case RowIdentifier.EffectiveExpirationRange:
                    options.AddExpirationDate = true;
                    options.AddEffectiveDate = true;
                    break;
            }

            switch (optionConfigControl.SelectedDateTimeRelationships)
            {
                case DateTimeRelationships.DateTimeRelationships:
                    options.BuildDateTimeDimensionRelationships = true;
                    break;
                case DateTimeRelationships.DateRelationships:
                    options.BuildDateDimensionRelationships = true;
                    break;
                case DateTimeRelationships.TimeRelationships:
                    options.BuildTimeDimensionRelationships = true;
                    break;
            }

            // Retrieve the selected entities
            options.EntitiesToUse = _dimensionalModelEntitySelectControl.GetSelectedEntities();
            options.EntityOptions = _dimensionalModelEntitySelectControl.GetEntityOptions();
            return options;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // OK closes the dialog only when the control reports a marked fact; otherwise an error
            // is shown and the dialog stays open.
            if (_dimensionalModelEntitySelectControl.IsFactMarked)
            {
                base.bitmapButtonOK_Click(sender, e);
            }
            else
            {
                InfoBoxWPF.ShowError(Localizable.Messages.PleaseSelectAtLeastOneFactEntityForDimensionalModel.Text);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Title = Localizable.Strings.BuildDimensionModel;
        }
    }
}
