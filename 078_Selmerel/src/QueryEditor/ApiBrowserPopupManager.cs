/*
 * Wraps the confirmation and validation dialogs used by the API browser control, returning the
 * user's choice as a MessageBoxResult or a bool. The control passed in supplies the selected set
 * for the prompts that name it.
 */
using System.IO;

using System.Windows;

using Selmerel.BaseControls;

using Selmerel.Core;



using static Selmerel.Localization.Localizable;


using Selmerel.WindowsControls;
using Selmerel.DataTransfer.REST;

using Selmerel.QueryEditor.Api_Browser;


namespace Selmerel.QueryEditor
{
    public class ApiBrowserPopupManager
    {
        private readonly ApiBrowsersControlWPF _View;

        public ApiBrowserPopupManager(ApiBrowsersControlWPF control)
        {
            _View = control;
        }

        internal bool CanAdd(DataflowItemDataRestOpenApi itemData)
        {
            if (string.IsNullOrEmpty(itemData.Resource))
            {
                InfoBoxWPF.ShowValidation(Messages.ResourceMustBeSpecified.Text);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A set that is not dirty yields No with no prompt; otherwise the prompt names the file,
        /// e.g. "orders.capi", and offers Cancel only when the call does not come from the project.
        /// </summary>
        internal MessageBoxResult CanSaveFile(RestApiSet apiset, bool fromProject)
        {
            if (!apiset.IsDirty)
                return MessageBoxResult.No;

            string message = string.Format(Messages.DoYouWantToSaveChangesCAPI.Text, Path.GetFileName(apiset.Fullpath));

            if (!fromProject)
                return InfoBoxWPF.ShowYesNoWithCancel(message, MessageBoxResult.Yes);
            return InfoBoxWPF.ShowYesNo(message);
        }

        /// <summary>
        /// Same check as CanSaveFile, but always offers Cancel, defaults to Yes and names the set
        /// by its Title rather than its file.
        /// </summary>
        internal MessageBoxResult CanSave(RestApiSet SelectedPaneApiSet)
        {
            if (!SelectedPaneApiSet.IsDirty)
                return MessageBoxResult.No;

            return InfoBoxWPF.ShowYesNoWithCancel(
                string.Format(Messages.DoYouWantToSaveChangesCAPI.Text,
                    SelectedPaneApiSet.Title),
                MessageBoxResult.Yes);
        }

        internal void PopErrorForDeletedConnection()
        {
            // The message shows the file name without its extension; with no selected set, the
            // name argument is null.
            InfoBoxWPF.ShowValidation(string.Format(Messages.RESTConnectionHasBeenDelete.Text,
                Path.GetFileNameWithoutExtension(_View.SelectedPaneApiSet?.Fullpath)));
        }


        internal bool CanSaveAuth()
        {
            // Names the shared connection, falling back to the set's Title when it has none; true
            // only when the user picks Yes.
            return InfoBoxWPF.ShowYesNo(string.Format(Messages.CautionForSaveIntoCapiCommand.Text, (_View.SelectedPaneApiSet.ApiSharedConnection ?? _View.SelectedPaneApiSet.Title))) == MessageBoxResult.Yes;
        }
    }
}
