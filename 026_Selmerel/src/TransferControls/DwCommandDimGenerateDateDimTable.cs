/*
 * Builds a dataflow that fills a date dimension table, uploads it to the cluster staging directory
 * and starts it as a transfer. Two checks must pass first, in this order: the cluster settings
 * check, then a minimal model verification. The command label is chosen at construction from the
 * kind of date dimension item selected. Errors from building, uploading or starting are shown in
 * an error dialog.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    using ServerManager;

    internal class DwCommandDimGenerateDateDimTable : DwCommandModelGeneratorBase
    {
        public DwCommandDimGenerateDateDimTable()
        {
            // Without a selected action the generic date dimension label is used; otherwise the
            // label depends on the item type.
            Descriptor = SelectedAction == null
                             ? Localizable.Commands.DatamodelCommandGenerateDateDimTable
                             : GetDateDimensionDisect();

            IsAsync = true;
        }

        public override bool PopupEnabled => SelectedAction != null;

        protected override async Task PerformAsync()
        {
            // A failed cluster settings check ends the command here without verifying the model.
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
                // Work runs only for date dimension items on a document with database info. Any
                // other selection ends the command silently.
                if (DataModelDocument?.DbInfo != null && SelectedAction.ItemData is AbstractDataModelItemDataDateDimension dateDim)
                {
                    // The output window may be absent, so the start notice is written only when it
                    // exists.
                    IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.DataModel,
                                                         Localizable.Messages.DateDimCreationHasStartedInBackground.Text);

                    var builder = new DateDimensionLoadDataflowBuilder(dateDim);
                    // The builder returns both the dataflow document and the local path of its
                    // saved file.
                    var (dataflow, dataflowPath) = await builder.BuildAsync();

                    var server = Server.ClusterSettings;
                    // The destination joins the staging directory's UNC path with the file name
                    // taken from the local dataflow path.
                    var destPath = Path.Combine(server.StagingDirectory.UncPath, FilePath.GetFileName(dataflowPath));

                    //upload scripts to server environment staging.
                    var settings = new FileUploadSettings(dataflowPath, FileType.Df, destPath);
                    // The upload is awaited, so the transfer starts only once the file is in
                    // staging.
                    await ServerAsync!.UploadFileOnCluster(settings);

                    // The dataflow's own name is used as the transfer name.
                    await TransferStarter.StartAsync(dataflow, dataflow.Name);
                }
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        /// <summary>
        /// Maps the selected item's dimension type to its command label. Types matching no arm fall
        /// back to the generic date dimension label.
        /// </summary>
        private LocalizableCommand GetDateDimensionDisect()
        {
            var itemData = SelectedAction.ItemData;

            return itemData switch
            {
                DataModelItemDataDateDimension => Localizable.Commands.DatamodelCommandGenerateDateDimTable,
                DataModelItemDataDateMonthDimension => Localizable.Commands.DatamodelCommandFillMonthDimTable,
                DataModelItemDataDateYearDimension => Localizable.Commands.DatamodelCommandFillYearDateDimTable,
                DataModelItemDataDateWeekDimension => Localizable.Commands.DatamodelCommandFillWeekDateDimTable,
                DataModelItemDataDateQuarterDimension => Localizable.Commands.DatamodelCommandFillQuarterDateDimTable,
                _ => Localizable.Commands.DatamodelCommandGenerateDateDimTable,
            };
        }
    }

}
