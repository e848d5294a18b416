/*
 * Runs the import-API wizard and then marks user options as needing to be saved. Any exception is
 * shown in an error box.
 */
using System;
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    internal class ApiBrowserCommandImportApi : ApiBrowserCommandBase
    {
        private ApiBrowsersControl _ApiBrowsersControl;
        /// <summary>
        /// Overridden to true, so the command stays available whatever the base's enabling rules
        /// say.
        /// </summary>
        public override bool Enabled => true;

        public ApiBrowserCommandImportApi(ApiBrowsersControl apiBrowserControl)
        {
            Name = "ImportApiSet";
            Descriptor = Localizable.Commands.ApiBrowserCommandImportApi;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ApiImport);
            _ApiBrowsersControl = apiBrowserControl;
        }

        protected override void Perform()
        {
            try
            {
                ApiBrowserHelper.RunImportApiWizard();
                // Set once the helper returns, which also happens when the wizard was cancelled or
                // no project is open.
                UserOptions.NeedsSaving = true;
            }
            catch (Exception exception)
            {
                InfoBox.ShowError(exception);
            }
        }
    }
}
