/*
 * A base for list editor commands; it sets their category and holds their target editor.
 */
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    public abstract class ListEditorCommandBase : CommandBaseWPF
    {
        public ListEditorCommandBase()
        {
            Category = "ListEditor";
        }

        public IListEditorControl ListEditorControl { get; set; }
    }
}
