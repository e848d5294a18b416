using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Uncomment command object.
    /// </summary>
    public class QueryEditorCommandUncomment : QueryEditorCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the QueryEditorCommandUncomment class.
        /// </summary>
        public QueryEditorCommandUncomment() : base()
        {
            // Ctrl+Shift+U is registered as the shortcut; Comment uses Ctrl+Shift+C.
            Name = "Uncomment";
            Descriptor = Localization.Localizable.Commands.QueryEditorCommandUncomment;
            ShortcutKeys.Add(AKeys.U | AKeys.Shift | AKeys.Control);
            ToolbarImage = MenuImage = GetImage(Localization.Localizable.Images.Uncomment16_Image);
        }

        /// <summary>
        /// Returns a flag indicating if the command is available.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Enabled only while an editor exists. Perform dereferences Editor without a null
                // check.
                return (Editor != null);
            }
        }

        /// <summary>
        /// Performs the action.
        /// </summary>
        protected override void Perform()
        {
            // Removes comment markers from the editor's text or selection.
            Editor.Uncomment();
        }
    }
}
