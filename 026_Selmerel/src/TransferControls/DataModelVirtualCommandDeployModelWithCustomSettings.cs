using System;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
/// Deploys the saved data model as a virtual model, with the name, views and configuration file chosen in the
/// deployment dialog. One deployment is made per view; they run as a background task.
/// </summary>
public class DataModelVirtualCommandDeployModelWithCustomSettings : DataModelGeneralCommandBase
{
    public DataModelVirtualCommandDeployModelWithCustomSettings()
    {
        Name = "DataModelVirtualCommandDeployModelWithCustomSettings";
        Descriptor = Localizable.Commands.DataModelVirtualCommandDeployModelWithCustomSettings;
        var image = IconManager.GetImage(Localizable.Images.DataModelDeploy);
        ToolbarImage = image;
        MenuImage = image;
    }

    protected override void Perform()
    {
        if (DataModelDocument.CheckIfDirty())
        {
            throw new CPException(Localizable.Messages.PleaseSaveVirtualModelBeforeDeploying.Text);
        }

        var form = new FormEditNewVirtualModelDeploymentWpf(DataModelDocument);
        if (form.ShowDialog() != true)
        {
            return;
        }

        Deploy(DataModelDocument, form.CurrentInstance);
    }

    private async void Deploy(DataModelDocument document, DeploymentInfo settings)
    {
        try
        {
            var deployments = await ModelDeploymentSupport.CreateDeploymentsAndSaveCarFile(settings.DeploymentName, document,
                JaldaLinContext.Client.ProjectController?.CurrentProjectPath, settings.Views);

            deployments.ForEach(deployment => deployment.ConfigFilePath = settings.ConfigFilePath);

            new DataModelDeploymentBackgroundTask(new DataModelDeploymentContext { Deployments = deployments, Document = document })
                .StartTask();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}
