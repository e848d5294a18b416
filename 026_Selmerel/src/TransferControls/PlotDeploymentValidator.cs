/*
 * Static checks run before a plot deployment. They throw an exception with a localized message
 * when the cluster directories are not configured, the flow is unsaved, or the selected document
 * is outside a project. A separate helper offers to save a modified flow window.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System.Windows;

namespace Selmerel.TransferControls
{
    public class PlotDeploymentValidator
    {
        public static void ValidateCluster()
        {
            var clusterSettings = JaldaLinContext.Client.Servers.Current.ClusterSettings;
            // Fails both when there are no cluster settings and when the settings exist but have
            // no directory set.
            if (clusterSettings is null || (clusterSettings is not null && !clusterSettings.IsClusterDirectorySet()))
            {
                throw new Exception(Localizable.Messages.ClusterDeploymentAndStagingisnotspecifiedPleasespecifydeploymentAndStagingdirectoryinClusterSettings.Text);
            }
        }

        public static void Validate(DataflowDocument doc)
        {
            if (string.IsNullOrWhiteSpace(doc.Name))
                throw new Exception(Localizable.Messages.ThrowUnsaved.Text);

            // This test uses the IDE's currently selected document, not the doc argument.
            if(!DeploymentCommandsHandler.IsInProject(IdeManager.Instance.SelectedDocument.FileName))
                throw new Exception(Localizable.Strings.PleaseAddTheFlowToAProjectAndReopenItBeforeDeployingPlot);
        }

        /// <summary>
        /// Does not throw. If the user answers No, the window stays unsaved and the method simply
        /// returns.
        /// </summary>
        public static void ValidatedDirtyFlag(DocumentWindowDataflowWpf window)
        {
            if (window.IsDirty)
            {
                if (InfoBoxWPF.ShowYesNo(Localizable.Messages.AreYouSureYouWantToSaveTheDocument.Text) == MessageBoxResult.Yes)
                    window.Save();
            }
        }
    }
}
