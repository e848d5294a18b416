/*
 * Holds two pieces of the data model browser. The first is a command that generates a DDL create
 * script for the selected sync settings node. The second is a toolbar builder that puts a
 * create-script split button, with a diff link, on the browser toolbar. The command builds a
 * DataModelSyncGenerator from the selected node's sync setting and needs an open project. It runs
 * generation asynchronously.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;

namespace Selmerel.TransferControls
{
    public class DataModelBrowserGenerateCreateScript : DataModelBrowserGeneralCommandBase
    {
        public DataModelBrowserGenerateCreateScript()
        {
            Descriptor = Localizable.Commands.DatamodelCommandGenerateDDLScript;
            var image = IconManager.GetImage(Localizable.Images.Script);
            ToolbarImage = image;
            MenuImage = image;
            IsAsync = true;
        }

        /// <summary>
        /// The command is always available. The selected node type is not checked until the command
        /// runs.
        /// </summary>
        public override bool Enabled => true;

        public override bool PopupEnabled => true;

        protected override async Task PerformAsync()
        {
            // The cast requires the selected node to be a SyncSettingsNode. Any other node throws
            // InvalidCastException here, before the project check.
            var generator = new DataModelSyncGenerator(((TransferFlowUI.SyncSettingsNode)BrowserBaseControl.SelectedNode).SyncSetting);
            if (IdeManager.Instance.ProjectController?.CurrentProjectPath == null)
            {
                InfoBoxWPF.ShowError(Localizable.Messages
                    .AProjectMustBeOpenToExecuteThisCommandAndDocumentShouldBePartOfTheProject.Text);
                return;
            }

            // AbortGenerationException ends generation silently. Every other exception is shown in
            // an error box.
            try
            {
                await generator.GenerateAsync();
            }
            catch (AbortGenerationException)
            {
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class DataModelBrowserGeneralToolbarBuilder : DatamodelBrowserToolbarBuilder
    {
        public override void BuildBrowserToolBar(ISelmerelToolBar toolbar)
        {
            // The create-script command is the split button's default command, and the diff
            // command is added to its DefaultCommandLinks.
            var button =
                new ToolBarSplitButtonCommand(CreateCommand(typeof(DwCommandDataModelGenerateCreateScript)));

            AddLink(button.DefaultCommandLinks, typeof(DwCommandDataModelGenerateDiff));

            toolbar.CommandLinks.Add(button.CreateCommandLink());

            // The base builder runs after the split button is added, so the button comes before
            // whatever the base adds.
            base.BuildBrowserToolBar(toolbar);
        }
    }
}
