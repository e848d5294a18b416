/*
 * Query editor command named Options that is always enabled. When performed, it opens the user
 * options window modally; ShowDialog blocks until that window closes, and nothing is read back
 * from it.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    class QueryFormCommandOptions : QueryEditorCommandBase
    {
        public QueryFormCommandOptions()
        {
            Name = "Options";
            Descriptor = Localizable.Commands.QueryFormCommandOptions;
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
            var form = new FormUserOptionsWpf();
            form.ShowDialog();
        }
    }
}
