using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;

namespace Selmerel.TransferControls.TextReport
{
    /// <summary>
    /// Stacks the pattern line editors of a layout, one per pattern line, plus the optional
    /// multi-column divider, and keeps them by name.
    /// </summary>
    public class PatternLinesEditorWPF : UserControl
    {
        public SyntaxEditor PatternLineEditor1 { get; }

        /// <summary>
        /// The number of pattern line editors; the first one always counts.
        /// </summary>
        public int _PatternLineCount = 1;

        public Dictionary<string, SyntaxEditor> Controls { get; } = new Dictionary<string, SyntaxEditor>();

        public StackPanel Container { get; } = new StackPanel();

        public PatternPropertiesEditorWPF parentControl;

        public event EventHandler<EventArgs> ShowPopupMenu;

        public PatternLinesEditorWPF()
        {
            Content = Container;
            PatternLineEditor1 = new SyntaxEditor { Name = "PatternLineEditor1" };
            AddControl(PatternLineEditor1, "");
            MouseRightButtonUp += (sender, e) => ShowPopupMenu?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds the editor below the others; an empty name keys it by the editor's own name.
        /// </summary>
        public void AddControl(SyntaxEditor editor, string name)
        {
            Controls[string.IsNullOrEmpty(name) ? editor.Name : name] = editor;
            Container.Children.Add(editor);
        }

        public void RemoveControl(SyntaxEditor editor)
        {
            foreach (var key in Controls.Where(pair => pair.Value == editor).Select(pair => pair.Key).ToList())
            {
                Controls.Remove(key);
            }

            Container.Children.Remove(editor);
        }
    }
}
