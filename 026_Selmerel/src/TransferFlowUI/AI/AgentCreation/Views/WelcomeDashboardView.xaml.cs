/*
 * Code-behind for the agent creation wizard's welcome dashboard. The constructor loads icons into
 * the named image elements. One mouse handler opens a recent item, first its project if one is
 * recorded and then its file, and closes the wizard. Another runs a view-model creation command
 * chosen by the clicked element's Tag. Both handlers do nothing unless the DataContext is an
 * AgentCreationWizardViewModel.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI.AI.AgentCreation.ViewModels;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Views
{
    public partial class WelcomeDashboardView : BaseUserControlWPF
    {
        public WelcomeDashboardView()
        {
            // This must run first, because it creates the named image elements set below.
            InitializeComponent();

            StartAgentFromPreBuildTemp.Source = IconManager.GetImage(Localizable.Images.StartAgentFromPreBuildTemp);
            StartAgentFromScratch.Source = IconManager.GetImage(Localizable.Images.StartAgentFromScratch);
            StartAgentMagicIcon.Source = IconManager.GetImage(Localizable.Images.StartAgentMagicIcon);
            StartAgentArrowIcon.Source = IconManager.GetImage(Localizable.Images.StartAgentArrowIcon);
            CreateAiFlowIcon.Source = IconManager.GetImage(Localizable.Images.CreateAiAgentIcon);
            // The AI flow option and the AI agent template option use the same icon.
            CreateAiAgentTemplateIcon.Source = IconManager.GetImage(Localizable.Images.CreateAiAgentIcon);
            CreateNewToolIcon.Source = IconManager.GetImage(Localizable.Images.CreateNewToolIcon);
            NoAiToolsFlowIcon.Source = IconManager.GetImage(Localizable.Images.NoAiToolsFlowIcon4x);
            NoRecentAgentIcon.Source = IconManager.GetImage(Localizable.Images.NoRecentAgentsIcon4x);
        }

        private async void RecentObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not FrameworkElement element) return;

            if (element.DataContext is not MruItem recentObject) return;

            if (DataContext is not AgentCreationWizardViewModel viewModel) return;

            // The same resource catalog context is passed to both the project open and the file
            // open.
            IFileContext fileContext = JaldaLinContext.Client.ResourceCatalogContext;

            // A recent item without a name opens nothing and leaves the wizard open.
            if (string.IsNullOrEmpty(recentObject.Name)) return;

            // AdditionalInfo is taken as a project path. Opening the project is awaited before the
            // file is opened.
            if (!string.IsNullOrWhiteSpace(recentObject.AdditionalInfo))
            {
                var projectController = JaldaLinContext.Client.ProjectController;
                if (projectController != null)
                    await projectController.OpenProjectAsync(recentObject.AdditionalInfo, fileContext, true, true);
            }

            // The recent item's Name is used as the file path.
            await OpenFileAsync(recentObject.Name, fileContext);

            // The wizard closes only after both opens have finished.
            viewModel.CloseWizardCommand.Execute(null);
        }

        private async Task<IDocumentWindowContentControl> OpenFileAsync(string filePath, IFileContext context = null)
        {
            return await IdeManager.Instance.CreateFileDocumentAndOpenAsync(filePath, context);
        }

        private void CreationOption_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not FrameworkElement element) return;

            if (DataContext is not AgentCreationWizardViewModel viewModel) return;

            // Tag strings are compared exactly, case-sensitively. Any other Tag, or none, does
            // nothing.
            switch (element.Tag?.ToString())
            {
                case "AiTemplate":
                    viewModel.CreateAiAgentTemplateCommand.Execute(null);
                    break;
                case "AiFlow":
                    viewModel.CreateAiAgentFlowCommand.Execute(null);
                    break;
                case "NewTool":
                    viewModel.CreateNewToolCommand.Execute(null);
                    break;
            }
        }
    }
}
