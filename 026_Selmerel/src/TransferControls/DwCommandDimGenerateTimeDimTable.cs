/*
 * Builds a dataflow that loads the time dimension table, uploads it to the cluster staging
 * directory and starts it as a transfer. It checks the cluster settings first and then runs a
 * minimal model verification, as the date dimension command does. Only a selected time dimension
 * item on a document with database info triggers the work. Errors are shown in an error dialog.
 */
using Selmerel.Core;
using System;
using System.IO;
using System.Threading.Tasks;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    using ServerManager;

    internal class DwCommandDimGenerateTimeDimTable : DwCommandModelGeneratorBase
    {
        public DwCommandDimGenerateTimeDimTable()
        {
            Descriptor = Localizable.Commands.DatamodelCommandGenerateTimeDimTable;
            IsAsync = true;

        }

        /// <summary>
        /// The popup entry needs a single selected action, since the work reads its item.
        /// </summary>
        public override bool PopupEnabled => SelectedAction != null;

        protected override async Task PerformAsync()
        {
            // Returns before verification when the cluster settings check fails.
            if (!IsClusterSettingOK())
            {
                return;
            }

            if (!await VerifyModel(DataModelVerifictionMode.Minimal))
            {
                await ShowVerifications(ContextType.DataModels);
                return;
            }

            try
            {
                // Other item types, or a document without database info, end the command without
                // output.
                if (DataModelDocument?.DbInfo != null && SelectedAction.ItemData is DataModelItemDataTimeDimension timeDimension)
                {
                    // The start notice is written before the build begins.
                    IdeManager.Instance.OutputWindow.Add(Localizable.Strings.DataModel,
                        Localizable.Messages.DateDimCreationHasStartedInBackground.Text);


                    var builder = new TimeDimensionLoadDataflowBuilder(timeDimension);
                    (DataflowDocument dataflow, string dataflowPath) = await builder.BuildAsync();


                    var server = Server.ClusterSettings;
                    // The staging destination keeps the local file's name under the staging UNC
                    // path.
                    var destPath = Path.Combine(server.StagingDirectory.UncPath, FilePath.GetFileName(dataflowPath));

                    //upload scripts to server environment staging.
                    await ServerAsync.UploadFileOnCluster(dataflowPath, destPath, FileType.Df, false);

                    // Starts only after the awaited upload, so the transfer finds the dataflow in
                    // staging.
                    await TransferStarter.StartAsync(dataflow, dataflow.Name);
                }
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

    }
}
