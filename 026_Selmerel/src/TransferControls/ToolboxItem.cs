/*
 * A leaf toolbox entry holding its name, caption, icon index or image key and tooltip flag. It
 * also holds the ToolboxType describing what it creates, which is fixed at construction.
 */
namespace Selmerel.TransferControls;

public class ToolboxItem : ToolboxItemBase
{
    public ToolboxItem(string name, string caption, int iconIndex, ToolboxType type, bool showToolTip = true, string imageKey = "") 
    {
        Name = name;
        Caption = caption;
        IconIndex = iconIndex;
        ImageKey = imageKey;
        TypeInfo = type;
        ShowToolTip = showToolTip;
    }

    public int IconIndex { get; set; }

    public string ImageKey { get; set; }

    public bool ShowToolTip { get; set; } = true;

    public bool Expanded { get; set; }

    public ToolboxType TypeInfo { get; }
}
