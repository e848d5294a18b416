// Stand-in for Mono.Android's Android.Views, Android.Widget and Android.Animation, written from the calls of
// JaldaLin's Android-only files (drag-sortable list, touch effect, picker). Plain objects: nothing is drawn on this
// host.
using System;
using System.Collections.Generic;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum DragAction
    {
        Started = 1,
        Location = 2,
        Drop = 3,
        Ended = 4,
        Entered = 5,
        Exited = 6,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    public enum DescendantFocusability
    {
        BeforeDescendants = 0x20000,
        AfterDescendants = 0x40000,
        BlockDescendants = 0x60000,
    }

    public class DragEvent : Java.Lang.Object
    {
        public DragEvent(DragAction action, Java.Lang.Object localState)
        {
            Action = action;
            LocalState = localState;
        }

        public DragAction Action { get; }
        public Java.Lang.Object LocalState { get; }
    }

    public class MotionEvent : Java.Lang.Object
    {
        private readonly float[] _x;
        private readonly float[] _y;

        public MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            _x = new[] { x };
            _y = new[] { y };
        }

        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        public int ActionIndex => 0;

        public int GetPointerId(int pointerIndex) => pointerIndex;

        public float GetX(int pointerIndex) => _x[pointerIndex];

        public float GetY(int pointerIndex) => _y[pointerIndex];
    }

    public class View : Java.Lang.Object
    {
        private IOnDragListener _dragListener;
        private IOnTouchListener _touchListener;

        public View(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }
        public ViewStates Visibility { get; set; }
        public float TranslationY { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public int Height { get; set; }
        public View Parent { get; internal set; }

        public Android.Graphics.Color BackgroundColor { get; private set; }

        public void SetBackgroundColor(Android.Graphics.Color color) => BackgroundColor = color;

        public void SetOnDragListener(IOnDragListener l) => _dragListener = l;

        public void SetOnTouchListener(IOnTouchListener l) => _touchListener = l;

        public virtual void Invalidate()
        {
        }

        /// <summary>Position of the view on the screen: its offsets summed up the parent chain.</summary>
        public void GetLocationOnScreen(int[] outLocation)
        {
            float x = 0, y = TranslationY;
            for (View v = this; v != null; v = v.Parent)
            {
                x += v.Left;
                y += v.Top;
            }

            outLocation[0] = (int) x;
            outLocation[1] = (int) y;
        }

        public bool StartDragAndDrop(Android.Content.ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) =>
            _dragListener != null;

        public bool StartDrag(Android.Content.ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) =>
            _dragListener != null;

        public interface IOnDragListener
        {
            bool OnDrag(View v, DragEvent e);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public class DragShadowBuilder : Java.Lang.Object
        {
            public DragShadowBuilder(View view)
            {
                View = view;
            }

            public View View { get; }
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Android.Content.Context context) : base(context)
        {
        }

        public DescendantFocusability DescendantFocusability { get; set; }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public void AddView(View child)
        {
            child.Parent = this;
            _children.Add(child);
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public interface IListAdapter
    {
        int Count { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        int ViewTypeCount { get; }
        bool AreAllItemsEnabled();
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        bool IsEnabled(int position);
        void RegisterDataSetObserver(Android.Database.DataSetObserver observer);
        void UnregisterDataSetObserver(Android.Database.DataSetObserver observer);
    }

    public interface IWrapperListAdapter : IListAdapter
    {
        IListAdapter WrappedAdapter { get; }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        private readonly List<Android.Database.DataSetObserver> _observers = new List<Android.Database.DataSetObserver>();

        public abstract int Count { get; }
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual int ViewTypeCount => 1;

        public virtual bool AreAllItemsEnabled() => true;

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public virtual int GetItemViewType(int position) => 0;

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual bool IsEnabled(int position) => true;

        public virtual void RegisterDataSetObserver(Android.Database.DataSetObserver observer) => _observers.Add(observer);

        public virtual void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) => _observers.Remove(observer);
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Android.Content.Context context) : base(context)
        {
        }

        public interface IOnItemLongClickListener
        {
            bool OnItemLongClick(AdapterView parent, View view, int position, long id);
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Android.Content.Context context) : base(context)
        {
        }

        public IListAdapter Adapter { get; set; }

        public IOnItemLongClickListener OnItemLongClickListener { get; set; }

        public int HeaderViewsCount { get; set; }

        /// <summary>Adapter position of a row view (or of the row that holds it); -1 when it is not a row.</summary>
        public int GetPositionForView(View view)
        {
            for (View v = view; v != null; v = v.Parent)
            {
                if (v.Parent == this)
                {
                    for (int i = 0; i < ChildCount; i++)
                        if (GetChildAt(i) == v)
                            return i;
                }
            }

            return -1;
        }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public TextView(Android.Content.Context context) : base(context)
        {
        }

        public Android.Graphics.Typeface Typeface { get; set; }
        public Android.Graphics.Color TextColor { get; private set; }
        public float TextSize { get; private set; }

        public void SetTextColor(Android.Graphics.Color color) => TextColor = color;

        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;
    }

    public class EditText : TextView
    {
        public EditText(Android.Content.Context context) : base(context)
        {
        }
    }

    /// <summary>A wheel of values MinValue..MaxValue shown by their displayed texts.</summary>
    public class NumberPicker : Android.Widget.LinearLayout
    {
        private int _value;
        private string[] _displayedValues;

        public NumberPicker(Android.Content.Context context) : base(context)
        {
        }

        public event EventHandler<ValueChangeEventArgs> ValueChanged;

        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public Android.Graphics.Color TextColor { get; private set; }

        public int Value
        {
            get => _value;
            set
            {
                int newVal = Math.Min(Math.Max(value, MinValue), MaxValue);
                if (newVal == _value)
                    return;

                int oldVal = _value;
                _value = newVal;
                ValueChanged?.Invoke(this, new ValueChangeEventArgs(oldVal, newVal));
            }
        }

        public string[] GetDisplayedValues() => _displayedValues;

        public void SetDisplayedValues(string[] displayedValues) => _displayedValues = displayedValues;

        public void SetTextColor(Android.Graphics.Color color) => TextColor = color;

        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(int oldVal, int newVal)
            {
                OldVal = oldVal;
                NewVal = newVal;
            }

            public int OldVal { get; }
            public int NewVal { get; }
        }
    }

    public class LinearLayout : Android.Views.ViewGroup
    {
        public LinearLayout(Android.Content.Context context) : base(context)
        {
        }
    }
}

namespace Android.Animation
{
    /// <summary>Animates a float property; the stand-in has no frame clock and sets the end value when started.</summary>
    public class ObjectAnimator : Java.Lang.Object
    {
        private object _target;
        private string _propertyName;
        private float[] _values;

        public long Duration { get; private set; } = 300;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) =>
            new ObjectAnimator { _target = target, _propertyName = propertyName, _values = values };

        public ObjectAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public void Start()
        {
            if (_values == null || _values.Length == 0)
                return;

            var property = _target.GetType().GetProperty(_propertyName);
            property?.SetValue(_target, _values[_values.Length - 1]);
        }

        public void Cancel()
        {
        }
    }
}
