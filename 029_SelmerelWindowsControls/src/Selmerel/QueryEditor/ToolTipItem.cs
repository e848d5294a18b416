/*
 * Immutable pair of a tooltip title and tooltip text, both fixed at construction.
 */
namespace Selmerel.QueryEditor
{
    public class ToolTipItem
    {

        public ToolTipItem(string toolTipTitle, string toolTipText)
        {
            ToolTipTitle = toolTipTitle;
            ToolTipText = toolTipText;
        }

        string ToolTipTitle
        {
            get;
        }

        string ToolTipText
        {
            get;
        }
    }
}
