using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Comment command object.
    /// </summary>
    public class QueryEditorCommandComment : QueryEditorCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the QueryEditorCommandComment class.
        /// </summary>
        public QueryEditorCommandComment() : base()
        {
            // Ctrl+Shift+C is registered as the shortcut.
            Name = "Comment";
            Descriptor = Localization.Localizable.Commands.QueryEditorCommandComment;
            ShortcutKeys.Add(AKeys.C | AKeys.Shift | AKeys.Control);
            ToolbarImage = MenuImage = GetImage(Localization.Localizable.Images.Comment16_Image);
        }

        /// <summary>
        /// Returns a flag indicating if the command is available.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Enabled only when a query editor is available. Perform relies on this, because
                // it does not check for null itself.
                return (Editor != null);
            }
        }

        /// <summary>
        /// Performs the action.
        /// </summary>
        protected override void Perform()
        {
            // Comments the editor's current text or selection.
            Editor.Comment();
        }
    }
}
