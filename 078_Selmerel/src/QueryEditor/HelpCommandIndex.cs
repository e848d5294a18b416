/*
 * Always-enabled command that opens the help file's index tab using the IDE form's help namespace;
 * if Form is not an IdeForm, the namespace passed is null.
 */
using System.Windows.Forms;
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
    internal class HelpCommandIndex : QueryEditorCommandBase
    {
        public HelpCommandIndex()
        {
            Name = "Index";
            Descriptor = Localization.Localizable.Commands.HelpCommandIndex;
        }

        public override bool Enabled => true;

        protected override void Perform()
        {
            var ns = (Form as IdeForm)?.helpProvider.HelpNamespace;
            Help.ShowHelp(Form as IdeForm, ns, HelpNavigator.Index);
        }
    }
}
