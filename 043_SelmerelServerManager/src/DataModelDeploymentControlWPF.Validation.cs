/*
 * Blocks saving the current deployment while another save is running or when its archive path is
 * blank or not a generic archive file, by throwing a VirtualModelDeploymentException.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public partial class DataModelDeploymentControlWPF
    {
        private void ValidateCurrentDeployment()
        {
            if (_savingCurrentDeployment || ModelDeploymentSupport.SavingDeployment)
            {
                throw new VirtualModelDeploymentException(Localizable.Messages.PleaseWaitTillTheDeplopymentCompletes.Text);
            }

            // The blank check comes first, so GetFileType never sees an empty or whitespace UNC
            // path.
            if (string.IsNullOrWhiteSpace(CurrentDeployment.ArchiveFilePath.UncPath) ||
                CurrentDeployment.ArchiveFilePath.UncPath.GetFileType() != FileType.ArchiveFileGeneric)
            {
                throw new VirtualModelDeploymentException(Localizable.Messages.PleaseProvideAProjectOrArchiveFilePath.Text);
            }
        }
    }
}
