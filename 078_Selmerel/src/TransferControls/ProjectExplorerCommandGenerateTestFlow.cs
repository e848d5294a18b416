/*
 * Generates a test flow from the selected API flow file. Perform loads the file as a dataflow
 * document on the invoking thread. It throws a localized error when the document is null or has no
 * actions. Otherwise RestTestFlowGenerator runs on a new STA thread and the command returns at
 * once. Errors on either thread are shown in an error box.
 */
using System;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Versioning;

using Selmerel.WindowsControls;
using Selmerel.ServerManager;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandGenerateTestFlow : ProjectExplorerFileCommandBase
    {
        public ProjectExplorerCommandGenerateTestFlow()
        {
            Descriptor = Commands.DeploymentCommandGenerateTestFlow;
            var image = IconManager.GetImage(Images.GenerateApiTestFlow24);
            MenuImage = image;
            ToolbarImage = image;
        }

        /// <summary>
        /// Set at the start of each Perform and then read by IsEnable and by the worker thread's
        /// closure.
        /// </summary>
        private RDataflowDocument CurrentApiFile;

        protected override void Perform()
        {
            try
            {
                CurrentApiFile = GetDocument();

                if(!IsEnable())
                {
                    throw new Exception(Messages.APIFlowMustContainARequestResponsesObject.Text);
                }

                var thread = new Thread(() =>
                {
                    try
                    {
                        var generator = new RestTestFlowGenerator(CurrentApiFile);
                        generator.Process();
                    }
                    catch (Exception ex)
                    {
                        InfoBoxWPF.ShowError(ex);
                    }
                });
                // WPF components such as the InfoBoxWPF box in the catch need an STA thread, and
                // the apartment state can only be set before Start.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();

            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        private RDataflowDocument GetDocument()
        {
            var filePath = ProjectController.Instance.Project.GetPath(CurrentItem as ProjectItemFile);
            var persister = new RDataflowPersister(null);
            var dataflow = persister.LoadXmlFromFile(filePath);
            // The document's Name is replaced with its full file path.
            dataflow.Name = filePath;
            return dataflow;
        }

        private bool IsEnable()
        {
            // False when no document was loaded or the document has no actions.
            return CurrentApiFile != null && CurrentApiFile.Actions.Any();
        }

    }
}
