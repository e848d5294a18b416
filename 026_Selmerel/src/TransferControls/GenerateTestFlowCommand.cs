/*
 * Generates a REST test flow from the current API flow document on a separate STA thread. The
 * command is enabled only when the base allows it, deployment can be shown, and the selected
 * document's file belongs to the project.
 */
using System;
using System.Threading;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class GenerateTestFlowCommand : ApiFlowCommandBase
    {
        /// <summary>
        /// Initializes an instance of <see cref="GenerateTestFlowCommand"/> class.
        /// </summary>
        public GenerateTestFlowCommand()
        {
            Name = "GenerateTestFlowCommand";
            Descriptor = Localizable.Commands.DeploymentCommandGenerateTestFlow;

            var image = IconManager.GetImage(Localizable.Images.GenerateApiTestFlow24);
            ToolbarImage = image;
            MenuImage = image;
        }
		
        /// <summary>
        /// Gets a value indicating whether the command is currently enabled.
        /// </summary>
        public override bool Enabled => base.Enabled && CanShowDeploy() && DeploymentCommandsHandler
            .IsInProject(IdeManager.Instance.SelectedDocument.FileName);

        /// <summary>
        /// Performs this command.
        /// </summary>
        protected override void Perform()
        {
            try
            {
                // The generator runs on a new thread, so Perform returns at once; errors are
                // caught inside the thread because the outer catch sees only failures in creating
                // or starting it.
                var thread = new Thread(
                    () =>
                    {
                        try
                        {
                            // The document is cast to RDataflowDocument; any other type throws
                            // InvalidCastException, which the catch below reports.
                            var generator = new RestTestFlowGenerator((RDataflowDocument)GetDocument());
                            generator.Process();
                        }
                        catch (Exception ex)
                        {
                            InfoBoxWPF.ShowError(ex);
                        }
                    }
                );

                // The apartment state has to be set before Start, because it cannot be changed
                // once the thread runs; the WPF error box shown from this thread needs STA.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
