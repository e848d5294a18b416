/*
 * Edits a prompt generator configuration through three child controls. Each child gets one part of
 * the PromptGeneratorConfigViewModel held in CurrentInstance. RefreshView hands each child its
 * part, then sets the view model as DataContext. The save handler copies the view model's config
 * into the template document's PromptBuilderSettings. The view model wraps a PromptGeneratorConfig
 * and exposes its builder, validation and execution parts as wrapper view models built on each
 * read.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.AI.Views
{
    public partial class TemplateBuilderView : PromptTemplateViewBase, IPromptTemplateView
    {
        public PromptTreeBrowser PromptTreeBrowser { get; set; }

        public TemplateBuilderView()
        {
            InitializeComponent();
            // The IDE looks the control up by window name, and the as cast gives null when the
            // result is not a PromptTreeBrowser.
            PromptTreeBrowser = IdeManager.Instance.GetDockableWindowInnerControl("PromptTreeBrowser") as
                PromptTreeBrowser;
        }

        private async void BtnSaveConfiguration_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is stored unless there is both a view model with a config and a template
            // document.
            if (PromptControlModel?.Model == null)
            {
                return;
            }

            if (TemplateDocument != null)
            {
                TemplateDocument.PromptBuilderSettings = PromptControlModel.Model;
            }
        }

        public PromptGeneratorConfigViewModel PromptControlModel => (PromptGeneratorConfigViewModel)CurrentInstance;
        private bool _ModifiedByRefresh;

        public override void RefreshItems(Transfer.AiTemplateDocumentTransaction adt)
        {
            RefreshView();
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;
            base.RefreshView();
            PromptBuilderControl.CurrentInstance = PromptControlModel?.PromptBuilderModel;
            PromptExecutionSettingControl.CurrentInstance = PromptControlModel?.PromptExecutionSettingsModel;
            PromptValidationControl.CurrentInstance = PromptControlModel?.PromptValidatorModel;
            // The children were assigned before this line, so when CurrentInstance was null they
            // received null, while a new default view model becomes both CurrentInstance and
            // DataContext.
            DataContext = (CurrentInstance ??= new PromptGeneratorConfigViewModel());
            _ModifiedByRefresh = false;
        }
    }

    public class PromptGeneratorConfigViewModel : ViewModelBase
    {
        public PromptGeneratorConfig Model;

        public PromptGeneratorConfigViewModel()
        {
            Model = new PromptGeneratorConfig();
        }

        public PromptGeneratorConfigViewModel(PromptGeneratorConfig model)
        {
            Model = model;
        }

        public PromptBuilderSettingsViewModel PromptBuilderModel
        {
            // Each read builds a new wrapper around the current Model.PromptBuilder, so two reads
            // give two distinct objects.
            get => new PromptBuilderSettingsViewModel(Model.PromptBuilder);
            set
            {
                // The wrapper read before the assignment and the one read after it are both passed
                // to OnPropertyChanged.
                var temp = PromptBuilderModel;
                Model.PromptBuilder = value.Model;
                OnPropertyChanged(temp, PromptBuilderModel);
            }
        }

        public PromptValidationViewModel PromptValidatorModel
        {
            get => new PromptValidationViewModel(Model.PromptValidationSettings);
            set
            {
                var temp = PromptValidatorModel;
                Model.PromptValidationSettings = value.Model;
                OnPropertyChanged(temp, PromptValidatorModel);
            }
        }

        public PromptExecutionSettingsViewModel PromptExecutionSettingsModel
        {
            get => new PromptExecutionSettingsViewModel(Model.PromptExecutionSettings);
            set
            {
                var temp = PromptExecutionSettingsModel;
                Model.PromptExecutionSettings = value.Model;
                OnPropertyChanged(temp, PromptExecutionSettingsModel);
            }
        }
    }
}
