using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Insert snippet command object.
    /// </summary>
    public class QueryEditorCommandInsertSnippet : QueryEditorCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the QueryEditorCommandInsertSnippet class.
        /// </summary>
        public QueryEditorCommandInsertSnippet() : base()
        {
            // Ctrl+K is registered as the shortcut.
            Name = "InsertSnippet";
            Descriptor = Localization.Localizable.Commands.QueryEditorCommandInsertSnippet;
            ShortcutKeys.Add(AKeys.K | AKeys.Control);
        }

        /// <summary>
        /// Returns a flag indicating if the command is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Perform assumes this guard has passed, since Editor is used without a null
                // check.
                return (Editor != null);
            }
        }

        /// <summary>
        /// Performs the action.
        /// </summary>
        protected override void Perform()
        {
            // Shows the snippet list in the editor.
            Editor.ShowSnippets();
        }
    }
}
