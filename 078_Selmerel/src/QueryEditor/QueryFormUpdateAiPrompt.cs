/*
 * Always-enabled query editor command named UpdateAiPrompt that opens the prompt updater window
 * modally when performed.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    class QueryFormUpdateAiPrompt : QueryEditorCommandBase
    {
        public QueryFormUpdateAiPrompt()
        {
            Name       = "UpdateAiPrompt";
            Descriptor = Localizable.Commands.QueryUpdateAiPrompt;
        }

        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        protected override void Perform()
        {
            // Constructing the window and showing it are both inside the try, so a failure in
            // either step becomes an error toast instead of escaping Perform.
            try
            {
                var form = new FormAiPromptUpdaterWPF();
                form.ShowDialog();
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }
    }
}
