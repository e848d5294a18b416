/*
 * Stores the authentication settings of the selected API set's shared connection on the set
 * itself, with the credential values removed. It looks up the connection by name and warns and
 * stops if it is gone. It asks the user to confirm before changing anything. On Yes it puts a
 * member-by-member copy of the connection's authentication object on the set and nulls the client
 * id, secret, password, username, value and token. It then saves the set and marks user options as
 * needing to be saved.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
    internal class ApiBrowserCommandGetAuthenticationInfo : ApiBrowserCommandBase
    {
        public override bool PopupEnabled => ((ApiBrowsersControl)IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser")).IsRemoveTreeCommandApplicable;
        public ApiBrowserCommandGetAuthenticationInfo()
        {
            Name = "SaveAuthenticationInfoToCapi";
            Descriptor = Localizable.Commands.ApiBrowserCommandSaveAuthenticationInfoToCapi;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ApiSaveInfo);
        }

        protected override void Perform()
        {
            try
            {
                var apiBrowserControl = (ApiBrowsersControl)IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser");
                // The connection name is taken from the selected tree's set, while the set that is
                // changed comes from GetSelectedPaneApiSet.
                var sharedApiInfo = IdeManager.Instance.ProjectController.GetApiSharedConnection(apiBrowserControl?.SelectedControlTree?.ApiSet?.ApiSharedConnection);
                var parentApiSet = apiBrowserControl.GetSelectedPaneApiSet();

                if (sharedApiInfo == null)
                {
                    // The message names the set's file without folder or extension, so a Fullpath
                    // ending in "Orders.ext" shows as "Orders".
                    InfoBox.ShowValidation(string.Format(Localizable.Messages.RESTConnectionHasBeenDelete.Text, Path.GetFileNameWithoutExtension(parentApiSet?.Fullpath)));
                    return;
                }
                // Names the connection in the warning, falling back to the set's title when the
                // set has no connection name.
                var result = InfoBox.ShowYesNo(ContextControl, string.Format(Localizable.Messages.CautionForSaveIntoCapiCommand.Text,
                    parentApiSet.ApiSharedConnection ?? parentApiSet.Title));
                if (result == DialogResult.Yes)
                {

                    // This assigns a copy of the connection's object, so clearing the fields below
                    // leaves the connection's own settings untouched.
                    parentApiSet.AuthInfo = ShallowCopy(sharedApiInfo.AuthenticationInfo);
                    parentApiSet.AuthInfo.ClientId = null;
                    parentApiSet.AuthInfo.ClientSecret = null;
                    parentApiSet.AuthInfo.Password = null;
                    parentApiSet.AuthInfo.Username = null;
                    parentApiSet.AuthInfo.Value = null;
                    parentApiSet.AuthInfo.Token = null;
                    // Saving happens only after confirmation; a No answer leaves the set and the
                    // options flag unchanged.
                    IdeManager.Instance.ProjectController.AddUpdateRestApi(parentApiSet, false);
                    UserOptions.NeedsSaving = true;
                }
            }
            catch (Exception exception)
            {
                InfoBox.ShowError(exception);
            }
        }

        /// <summary>
        /// Calls object.MemberwiseClone through reflection because that method is protected; a null
        /// source returns null without reflection.
        /// </summary>
        private static T ShallowCopy<T>(T source) where T : class
        {
            if (source == null)
                return null;
            var clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return (T)clone.Invoke(source, null);
        }
    }
}
