/*
 * Contract for an editor helper fed typed text, key presses and selection changes, which also
 * supplies a token list.
 */
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;

namespace Selmerel.WindowsControls
{
    public interface IIntellisenseHelper
    {
        void KeyTyped(EditorSnapshotChangedEventArgs e);

        void KeyDown(KeyEventArgs keyPress);

        EditorTokenList GetTokenList();

        void SelectionChanged();
    }
}
