/*
 * Column definition list that can also find a column by its Sequence value.
 */
namespace Selmerel.WindowsControls
{
    public class EditorGridColumnList : System.Collections.Generic.List<EditorGridColumn>
    {
        public EditorGridColumn GetAtDisplayIndex(int displayIndex)
        {
            // Find returns null when no Sequence matches.
            return Find(column => column.Sequence == displayIndex);
        }
    }
}
