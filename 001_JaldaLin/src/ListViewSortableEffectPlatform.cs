/*
 * Turns on drag-to-reorder for the native list behind a MAUI ListView by installing a
 * DragListAdapter as its adapter, drag listener and long-click listener. Changes to the sortable
 * attached property are forwarded to the adapter's DragDropEnabled.
 */
using Android.Widget;
using Platform = Microsoft.Maui.Controls.Platform;
using ListView = Microsoft.Maui.Controls.ListView;
namespace JaldaLin;

public class ListViewSortableEffectPlatform : Platform.PlatformEffect
{
    private DragListAdapter _dragListAdapter;

    #region Overrides
    protected override void OnAttached()
    {
        var formsList = Element as ListView;
        var listView = Control as Android.Widget.ListView;

        if (listView != null)
        {
            // The adapter has to be built before the Adapter property is replaced, because its
            // constructor reads the existing adapter in order to wrap it.
            _dragListAdapter = new DragListAdapter(listView, formsList);
            listView.Adapter = _dragListAdapter;
            listView.SetOnDragListener(_dragListAdapter);
            listView.OnItemLongClickListener = _dragListAdapter;
        }
    }

    protected override void OnDetached()
    {
        
    }
    
    protected override void OnElementPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
    {
        if (args.PropertyName == Sorting.IsSortableProperty.PropertyName)
        {
            // Applies the new value of the sortable property when OnAttached created the adapter.
            if (_dragListAdapter != null)
                _dragListAdapter.DragDropEnabled = Sorting.GetIsSortable(Element);
        }
    }
    #endregion
    
}
