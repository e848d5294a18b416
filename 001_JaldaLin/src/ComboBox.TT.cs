/*
 * A generic drop-down picker keyed by comparable values. One persistent view shows the view model
 * of the current key, and a tap opens a ComboBoxOverlay with a freshly built view for every
 * selectable key. Tapping one of those views sets the value and closes the overlay. Data must be
 * assigned before Value, because SetValue throws without it and the Data setter makes the first
 * key the non-selectable placeholder. The _valueChanged flag lives from Show to Hide and decides
 * whether Hide raises ValueChanged. Any size change closes an open overlay through the sizer
 * mixin.
 */
using System.Diagnostics;

namespace JaldaLin;

public abstract class ComboBox<TValue, TViewModel, TView> : ComboBox, ISizeAllocatedMixinClient
	where TValue : IComparable
	where TView : View
{
	ComboBoxOverlay _overlay;
	readonly SizeAllocatedMixin _sizer;
	readonly TView _currentView;
	Dictionary<TView, TValue> _views;
	TViewModel _selectedItem;
	Dictionary<TValue, TViewModel> _data;
	bool _valueChanged;
	TValue _value;
	Color _color = SelmerelColors.Transparent;
	/// <summary>
	/// The overlay exists only between Show and Hide, so a null overlay means closed.
	/// </summary>
	bool Shown => _overlay != null;

	protected Color Color
	{
		get => _color;
		set
		{
			_color = value;
			// The base constructor assigns Color before _currentView exists, so this null check is
			// what keeps that first assignment from failing.
			if (_currentView != null)
			{
				_currentView.BackgroundColor = value;
			}
		}
	}
	public Color AccentColor { get; set; }
	public event EventHandler<ValueChangingEventArgs> ValueChanging;
	public event Action ValueChanged;

	public TValue NoSelectableValue { get; set; }
	public TValue AlwaysSelectableValue { get; set; }

	public Dictionary<TValue, TViewModel> Data
	{
		get => _data;
		set
		{
			if (value == null)
			{
				Debugger.Break();
				throw new Exception("value can not be null");
			}
			if (value.Count == 0)
			{
				Debugger.Break();
				throw new Exception("value can not be empty");
			}

			// Reads the old dictionary before it is replaced, so the first assignment never counts
			// as a reset.
			var isDataBeingReset = Data != null;
			object dataValue = null;

			if (isDataBeingReset)
			{
				// Except compares whole key/value pairs, so a changed view model under an
				// unchanged key still counts as a difference; identical contents return early
				// without touching the value.
				var removedItem = Data.Except(value).Any();
				var addedItem = value.Except(Data).Any();
				if (!removedItem && !addedItem)
				{
					return;
				}

				dataValue = Value;
			}

			_data = value;
			// Whatever key enumerates first becomes the placeholder. For keys {0, 1, 2}, key 0 is
			// never listed, and a fresh value defaults to 1.
			NoSelectableValue = _data.Keys.First();
			var hasSelectableItems = _data.Keys.Any(IsSelectable);
			// Preserve value if present in new data set
			if (isDataBeingReset && dataValue is TValue newDataValue && Data.ContainsKey(newDataValue))
			{
				Value = newDataValue;
			}
			else if (hasSelectableItems)
			{
				Value = _data.Keys.First(IsSelectable);
			}

			// Forced, because the same key may now map to a different view model.
			UpdateCurrentView(true);
		}
	}

	public virtual TValue Value
	{
		get => _value;
		set
		{
			// While the list is open and the user has already picked, outside assignments are
			// ignored, so they cannot overwrite the pick before Hide reports it.
			if (Shown && _valueChanged) return;

			SetValue(value);
		}
	}

	void SetValue(TValue value)
	{
		if (Data == null)
		{
			Debugger.Break();
			throw new Exception("Data can not be null");
		}

		// An unknown key falls back to the first key, the placeholder, rather than failing.
		if (Data.ContainsKey(value))
		{
			_value = value;
		}
		else
		{
			// Default to the first value in the dictionary
			_value = Data.Keys.First();
		}

		UpdateCurrentView();
	}

	protected abstract TView GetView();
	protected abstract void UpdateView(TView view, TViewModel viewModel);

	protected ComboBox()
	{
		_sizer = new SizeAllocatedMixin(this, 20);

		HeightRequest = SelmerelSizes.StandardHeight;

		Color = SelmerelColors.GrayColor;
		AccentColor = SelmerelColors.AccentColor;

		BackgroundColor = Color;
		IsClippedToBounds = false;

		var tap1 = new TapGestureRecognizer();
		GestureRecognizers.Add(tap1);
		tap1.Tapped += ComboBoxTappedHandler;

		// GetView runs from this base constructor, before any derived constructor body, so an
		// override can only rely on state set above, such as Color.
		_currentView = GetView();

		_currentView.InputTransparent = true;
		_currentView.BackgroundColor = Color;
		Content = _currentView;
	}

	void ChangeValue(TView view)
	{
		// Any subscriber can cancel. The value and _valueChanged then stay as they were, but the
		// tap handler still recolours and closes.
		if (ValueChanging != null)
		{
			var args = new ValueChangingEventArgs();
			ValueChanging.Invoke(this, args);
			if (args.Cancel)
			{
				return;
			}
		}

		var value = _views[view];
		// Calls SetValue directly, which bypasses the Value setter's guard that would otherwise
		// ignore this pick.
		SetValue(value);
		_valueChanged = true;
	}

	void UpdateCurrentView(bool forceUpdate = false)
	{
		// If _value is not a key (for example, while it still holds its default), the displayed
		// view is left unchanged.
		if (!Data.ContainsKey(_value))
		{
			return;
		}

		var viewModel = Data[_value];

		//Don't update if data source is the same and is not forced update
		if (viewModel.Equals(_selectedItem) && !forceUpdate)
		{
			return;
		}

		_selectedItem = viewModel;

		UpdateView(_currentView, _selectedItem);
	}

	void Show()
	{
		if (Data == null)
		{
			Debugger.Break();
			return;
		}

		if (Shown)
		{
			Debugger.Break();
			return;
		}

		_overlay = new ComboBoxOverlay(this);

		_views = [];

		// The placeholder key is excluded. Each row is sized to this control's own width and
		// height so the list rows match it, and the current value is highlighted.
		foreach (var p in Data.Where(p => IsSelectable(p.Key)))
		{
			var view = GetView();
			UpdateView(view, p.Value);
			_views.Add(view, p.Key);

			if (p.Key.Equals(Value))
			{
				view.BackgroundColor = AccentColor;
			}

			var tap = new TapGestureRecognizer();
			tap.Tapped += ItemTappedHandler;

			view.GestureRecognizers.Add(tap);
			view.AutomationId = AutomationId;
			view.WidthRequest = Width;
			view.HeightRequest = Height;

		}

		var views = _views.Select(kvp => kvp.Key).Cast<View>();
		_overlay.Show(views);

		// Cleared on each opening, so only picks made during this opening count.
		_valueChanged = false;
	}

	bool IsSelectable(TValue value)
	{
		return value.CompareTo(NoSelectableValue) != 0;
	}

	void Hide(bool isBackgroundTouch = false)
	{
		if (!Shown) return;

		if (_overlay == null)
		{
			Debugger.Break();
			return;
		}

		_overlay.Hide();
		UIUtils.RemoveFromParent(_overlay);
		_overlay = null;
		_views = null;

		// Should call ValueChanged if (1)'s and (2)'s condition are true or (3) is true.
		// (3) check alwaysSelectableValue to delete items by any constant key value.
		if (!isBackgroundTouch && (_valueChanged || Value.Equals(AlwaysSelectableValue)))
		{
			ValueChanged?.Invoke();
		}

		_valueChanged = false;
	}

	protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
	{
		base.OnPropertyChanged(propertyName);

		if (propertyName == nameof(IsEnabled))
		{
			// Disabled boxes are dimmed to half opacity; the tap handler also refuses to open
			// them.
			Opacity = IsEnabled ? 1 : 0.5;
		}
	}

	void ComboBoxTappedHandler(object sender, EventArgs e)
	{
		if (!IsEnabled) return;

		if (!Shown)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	void ItemTappedHandler(object sender, EventArgs e)
	{
		if (sender is not TView view)
		{
			Debugger.Break();
			return;
		}

		ChangeValue(view);

		// Resets every row to the base colour before highlighting the tapped one.
		foreach (var v in _views.Keys)
		{
			v.BackgroundColor = Color;
		}

		view.BackgroundColor = AccentColor;

		Hide();
	}

	public override void BackgroundTouchHandler()
	{
		// Called by the overlay when its backdrop is tapped.
		Hide(isBackgroundTouch: true);
	}

	protected override void OnSizeAllocated(double width, double height)
	{
		base.OnSizeAllocated(width, height);

		_sizer.OnSizeAllocated();
	}

	void ISizeAllocatedMixinClient.OnSizeAllocatedMixin(double width, double height)
	{
		// A resize closes the list, since its position and row sizes were computed for the old
		// layout.
		Hide();
	}

	double ISizeAllocatedMixinClient.Height => Height;
}
