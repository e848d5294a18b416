using Selmerel.WindowsControls.Sql_Editor;

namespace Selmerel.WindowsControls.Sql_Editor
{
    /// <summary>
    /// Interface for objects that need a SyntaxEditorWPF control.
    /// </summary>
    public interface INeedSyntaxEditor
    {
        /// <summary>
        /// Gets the SyntaxEditorWPF control.
        /// </summary>
        EditorBaseWPF Editor { get; }
    }
}
