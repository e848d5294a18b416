/*
 * Always-enabled command that opens the help search tab with "Product Overview" as its parameter,
 * using the IDE form's help namespace, which is null when Form is not an IdeForm.
 */
using System.Windows.Forms;
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
    internal class HelpCommandSearch : QueryEditorCommandBase
    {
        public HelpCommandSearch()
        {
            Name = "Search";
            Descriptor = Localization.Localizable.Commands.HelpCommandSearch;
        }

        public override bool Enabled => true;

        protected override void Perform()
        {
            var ns = (Form as IdeForm)?.helpProvider.HelpNamespace;
            Help.ShowHelp(Form as IdeForm, ns, HelpNavigator.Find, "Product Overview");
        }
    }
}
