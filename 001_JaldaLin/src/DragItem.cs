/*
 * Holds a dragged list row: its view, its data item, the position it started from and the position
 * it has been moved to.
 */
using Android.Views;
using Java.Lang;
using View = Android.Views.View;

namespace JaldaLin;

public class DragItem : Java.Lang.Object
{
    public DragItem(int index, View view, object dataItem)
    {
        Index = OriginalIndex = index;
        View = view;
        Item = dataItem;
    }

    public int Index { get; set; }
    public int OriginalIndex { get; }
    public object Item { get; }
    public View View { get; }
}
