/*
 * Query editor command named SelectLanguage that is always enabled. When performed, it opens the
 * language selection dialog modally; Perform returns only after the window closes, and no result
 * from the dialog is used here.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.QueryEditor.Dialogs;

namespace Selmerel.QueryEditor
{
    class QueryFormSelectLanguage : QueryEditorCommandBase
    {
        public QueryFormSelectLanguage()
        {
            Name = "SelectLanguage";
            Descriptor = Localizable.Commands.QuerySelectLanguage;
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
            var form = new FormSelectLanguageWPF();
            form.ShowDialog();
        }
    }
}
