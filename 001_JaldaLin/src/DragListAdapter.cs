/*
 * Wraps a ListView's existing adapter, passing every adapter call through to it, and adds
 * drag-to-reorder on top. A long press starts a drag that carries a DragItem with the row's
 * positions. Each row view returned by GetView listens for drag events; when the drag enters a
 * row, that row slides one row height aside and the DragItem's target index is updated. When the
 * drag drops or ends on the ListView itself, the shifted rows are reset and, if the bound items
 * source implements IOrderable, ChangeOrdinal moves the item.
 */
using Android.Animation;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Microsoft.Maui.Graphics.Platform;
using View = Android.Views.View;
using ListView = Android.Widget.ListView;

namespace JaldaLin;

public class DragListAdapter : BaseAdapter, IWrapperListAdapter, View.IOnDragListener, AdapterView.IOnItemLongClickListener
{
    #region Private
    private IListAdapter _listAdapter;
    private ListView _listView;
    private Microsoft.Maui.Controls.ListView _element;
    private ObjectAnimator _moveCellAnimation;
    private List<View> _translatedItems = new List<View>();

    private Android.Database.DataSetObserver _observer;
    private DragItem _dragItem;
    #endregion

    #region Constructor
    public DragListAdapter(ListView listView, Microsoft.Maui.Controls.ListView element)
    {
        _listView = listView;
        // Captures the adapter the list had before this one replaces it, so it must be read before
        // the ListView's Adapter is reassigned.
        _listAdapter = _listView.Adapter;
        _element = element;
    }
    #endregion

    #region Validation
    public Android.Widget.IListAdapter WrappedAdapter => _listAdapter;
    #endregion

    #region DragDrop Properies
    public bool DragDropEnabled { get; set; }
    #endregion

    #region Overrided methods
    public override int Count => WrappedAdapter.Count;

    public override bool HasStableIds => WrappedAdapter.HasStableIds;

    public override bool IsEmpty => WrappedAdapter.IsEmpty;

    public override int ViewTypeCount => WrappedAdapter.ViewTypeCount;

    public override bool AreAllItemsEnabled()
    {
        return WrappedAdapter.AreAllItemsEnabled();
    }

    public override Java.Lang.Object GetItem(int position)
    {
        return WrappedAdapter.GetItem(position);
    }

    public override long GetItemId(int position)
    {
        return WrappedAdapter.GetItemId(position);
    }

    public override int GetItemViewType(int position)
    {
        return WrappedAdapter.GetItemViewType(position);
    }

    public override View GetView(int position, View convertView, ViewGroup parent)
    {
        var view = WrappedAdapter.GetView(position, convertView, parent);

        // Every row view handed out, reused ones included, gets this adapter as its drag listener,
        // so Entered and Exited events for each row reach OnDrag.
        view.SetOnDragListener(this);

        return view;
    }

    public override bool IsEnabled(int position)
    {
        return WrappedAdapter.IsEnabled(position);
    }

    public override void RegisterDataSetObserver(Android.Database.DataSetObserver observer)
    {
        _observer = observer;

        base.RegisterDataSetObserver(observer);
        // The observer is registered on both adapters, so change notifications raised by the
        // wrapped adapter also reach the ListView.
        WrappedAdapter.RegisterDataSetObserver(observer);
    }

    public override void UnregisterDataSetObserver(Android.Database.DataSetObserver observer)
    {
        base.UnregisterDataSetObserver(observer);
        WrappedAdapter.UnregisterDataSetObserver(observer);
    }
    #endregion

    #region Event Handlers
    public bool OnDrag(View v, DragEvent e)
    {
        switch (e.Action)
        {
            case DragAction.Entered:
                if (v is ListView) break;
                // On API 24 and later the DragItem arrives as the event's LocalState; on older
                // versions it is held in _dragItem, because StartDrag is given the row id as its
                // local state instead.
                var targetItem = _dragItem ?? (DragItem)e.LocalState;
                var index = InsertOntoView(v, targetItem);

                targetItem.Index = index;
                _translatedItems.Add(v);

                _listView.Invalidate();

                break;

            case DragAction.Exited:
                if (v is ListView) break;

                var position = GetListPositionForView(v);
                var item = _listAdapter.GetItem(position);

                break;

            case DragAction.Drop:
            case DragAction.Ended:
                // On API 24 and later _dragItem stays null, so Drop is skipped and the reset and
                // reorder run on Ended.
                if (e.Action == DragAction.Drop && _dragItem == null) break;
                // Only the ListView's own listener finishes the drag; a row view's listener
                // returns false for Drop and Ended.
                if (v is not ListView) return false;

                var wrapped = _dragItem ?? (DragItem)e.LocalState;

                wrapped.View.Visibility = ViewStates.Visible;
                foreach (var tv in _translatedItems)
                {
                    tv.TranslationY = 0;
                }
                _translatedItems.Clear();

                if (_element.ItemsSource is IOrderable source)
                {
                    _moveCellAnimation?.Cancel();
                    // Both positions are lowered by one before the call. For example, a row that
                    // started at 3 and was dropped at 1 calls ChangeOrdinal(2, 0).
                    source.ChangeOrdinal(wrapped.OriginalIndex - 1, wrapped.Index - 1);
                }
                break;
        }

        return true;
    }

    public bool OnItemLongClick(AdapterView parent, View view, int position, long id)
    {
        // The long-press id is used as an index into ItemsSource, which therefore has to implement
        // IList.
        var item = ((System.Collections.IList)_element.ItemsSource)[(int)id];

        // Positions exclude header rows: with one header, list position 4 becomes 3.
        var dragItem = new DragItem(NormalizeListPosition(position), view, item);

        ClipData clipData = ClipData.NewPlainText(string.Empty, string.Empty);
        View.DragShadowBuilder shadow = new View.DragShadowBuilder(view);
        // The original row is hidden while its shadow is dragged and is made visible again on Drop
        // or Ended.
        view.Visibility = ViewStates.Invisible;

        if ((int)Android.OS.Build.VERSION.SdkInt >= 24)
        {
            view.StartDragAndDrop(clipData, shadow, dragItem, 0);
        }
        else
        {
            _dragItem = dragItem;
            view.StartDrag(clipData, shadow, id, 0);
        }

        return true;
    }
    #endregion
    #region Private methods
    /// <summary>
    /// Example: with item.Index 2 and an unshifted row at position 5 being entered, move is -1, the
    /// row slides up by one item height over 100 ms, and 5 becomes the new target index.
    /// </summary>
    private int InsertOntoView(View view, DragItem item)
    {
        var position = GetListPositionForView(view);

        // moving up
        if (view.TranslationY > 0)
            position++;
        else if (view.TranslationY < 0) // moving down
            position--;

        var move = item.Index > position ? 1 : -1;
        var ty = view.TranslationY + (move * item.View.Height);
        // The animation is kept in a field so that it can be cancelled before the reorder is
        // applied at the end of the drag.
        _moveCellAnimation = ObjectAnimator.OfFloat(view, "TranslationY", view.TranslationY, ty);
        _moveCellAnimation.SetDuration(100);
        _moveCellAnimation.Start();

        return position;
    }
    
    private int GetListPositionForView(View view) => NormalizeListPosition(_listView.GetPositionForView(view));
    private int NormalizeListPosition(int position) => position - _listView.HeaderViewsCount;
    #endregion
}
