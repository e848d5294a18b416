/*
 * Creates a custom API set from dropped REST OpenAPI item data and adds it to the project. If a
 * capi file with the same title exists, the user is asked whether to overwrite it. The helper then
 * adds the capi and creates a shared connection (sact) file only when no connection with that name
 * exists yet. Each step is reported through the inherited RaiseProgressEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.Localization;
using Selmerel.QueryEditor.Api_Browser;
using Selmerel.Core;
using System.IO;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class DragDropVoidControlHelper : ShowProgressHelper
    {

        /// <summary>
        /// The title is made a valid name before the existence check, so the check and the
        /// overwrite prompt both use the same cleaned title. A null result means the user chose not
        /// to overwrite.
        /// </summary>
        public RestApiSet CreateNewSet(DataflowItemDataRestOpenApi ItemData)
        {
            var restApiSet = new RestApiSet
            {
                Title = Common.MakeValidName(ItemData.DisplayName),
                IsCustomApiSet = true,
                BaseUrl = ItemData.BaseUrl,
                SecuritySchemes = new List<Core.RestApi.RestApiSecurity>()
            };

            return ValidateExistance(restApiSet);

        }

        private RestApiSet ValidateExistance(RestApiSet restApiSet)
        {
            // When a clash is found, Yes keeps the set so that it overwrites the existing one, and
            // No turns the result into null.
            var exists = CheckCapiExist(restApiSet.Title);

            if (exists)
            {
                var selectedOption = InfoBoxWPF.ShowYesNoWithCaption(string.Format(Localizable.Messages.ApiImport_OverwriteApi_Confirm_P1.Text, restApiSet.Title), Localizable.Controls.FormApiImportWizard_Title);
                if (selectedOption == MessageBoxResult.No)
                    restApiSet = null;
            }

            return restApiSet;
        }
        private bool CheckCapiExist(string name)
        {
            // Compares the file names without their extensions to the title with an ordinal,
            // case-sensitive string.Equals.
            return JaldaLinContext.ProjectController
                .FindFilesForExtension(FileType.Capi.GetExtention()).Any(file => string.Equals(FilePath.GetFileNameWithoutExtension(file.UncPath), name));
        }
        internal void CreateNewCapi(RestApiSet restApiSet)
        {
            // The progress message is raised before AddNewRestApi, so it appears while the capi is
            // being added.
            RaiseProgressEvent(string.Format(Localizable.Strings.AddingCapi, restApiSet.Title), false);
            JaldaLinContext.ProjectController.AddNewRestApi(restApiSet, true);
        }

        internal void CreateNewSact(RestApiSet restApiSet)
        {
            // If a connection with this name already exists, only a message is raised and the set
            // keeps its current connection name.
            if (!CheckSharedConnectionExist(restApiSet.ApiSharedConnection))
            {
                CreateSactFile(restApiSet);
                return;
            }

            RaiseProgressEvent(
                string.Format(Localizable.Strings.AlreadyExistSactFile, restApiSet.ApiSharedConnection));
        }

        private bool CheckSharedConnectionExist(string name)
        {
            IEnumerable<SharedResourceFilePath> sharedPath = JaldaLinContext.ProjectController?.GetAllSharedApiConnections();

            return sharedPath.Any(file => string.Equals(FilePath.GetFileNameWithoutExtension(file.Path), name));
        }

        private void CreateSactFile(RestApiSet restApiSet)
        {
            RaiseProgressEvent(
                 string.Format(Localizable.Strings.AddingSact, restApiSet.ApiSharedConnection));

            var path = ApiBrowserApiSetHandler.SaveApiConnectionAsProjectSharedAction(restApiSet);

            // After saving, ApiSharedConnection is replaced by the saved file's name without its
            // extension, so the set refers to the file that was actually written.
            restApiSet.ApiSharedConnection = Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Sends an arbitrary message through the same progress event that the capi and sact steps
        /// use.
        /// </summary>
        public void RaiseMessage(string msg)
        {
            RaiseProgressEvent(msg);
        }
    }

}
