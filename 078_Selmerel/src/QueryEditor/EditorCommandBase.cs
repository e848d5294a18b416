using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Base class for Editor command objects.
    /// </summary>
    public abstract class EditorCommandBase : CommandBase
    {
        /// <summary>
        /// Initializes a new instance of the EditorCommandBase class.
        /// </summary>
        public EditorCommandBase() : base()
        {
            // Subclasses may override this category after calling base.
            Category = "Edit";
        }

        /// <summary>
        /// Returns a flag indicating if the selected document window is an editor document window.
        /// </summary>
        protected bool SelectedWindowIsEditor
        {
            get
            {
                // Derived editor windows also count as editors.
                return (IdeManager.SelectedDocument is DocumentWindowEditorBase);
            }
        }

        /// <summary>
        /// Returns a flag indicating if the command is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Subclasses that override Enabled also change PopupEnabled, because PopupEnabled
                // defers to Enabled.
                return SelectedWindowIsEditor;
            }
        }

        /// <summary>
        /// Returns a flag indicating if this command is enabled to be shown in popup menus.
        /// </summary>
        public override bool PopupEnabled
        {
            get
            {
                return Enabled;
            }
        }

        /// <summary>
        /// Gets the selected editor.
        /// </summary>
        /// <returns>DocumentWindowEditorBase</returns>
        protected DocumentWindowEditorBase GetEditor()
        {
            // A direct cast, so this throws if the selection is not an editor. Check
            // SelectedWindowIsEditor first.
            return (DocumentWindowEditorBase)IdeManager.SelectedDocument;
        }
    }
}
