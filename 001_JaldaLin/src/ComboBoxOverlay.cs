/*
 * A full-page layer that the combo box adds to its page. It holds a scrolling stack of item views,
 * placed below or above the box depending on which side has more room. Show positions everything
 * from the box's page location and height, then adds the layer to the page. A tap on the backdrop
 * goes to BackgroundTouchHandler. Hide removes the layer again.
 */
namespace JaldaLin;

public class ComboBoxOverlay : Grid
{
	readonly ComboBox _comboBox;
	StackLayout _stack;
	CustomScrollView2 _stackScroll;
	Grid _container;

	public ComboBoxOverlay(ComboBox comboBox)
	{
		_comboBox = comboBox;
	}

	public void Show(IEnumerable<View> views)
	{
		RowDefinitions = new RowDefinitionCollection {
			new RowDefinition { Height = GridLength.Star },
		};
		ColumnDefinitions = new ColumnDefinitionCollection {
			new ColumnDefinition { Width = GridLength.Star },
		};

		BackgroundColor = Colors.Black.MultiplyAlpha(0.01f);
		var page = _comboBox.GetParentElement<SelmerelBasePage>(_comboBox);
		var pageHeight = page.Height;
		var comboBoxAbsolute = UIUtils.GetLocationOnPage(_comboBox);
		// Opens downward when the space above is smaller. With page height 800 and Y 300, 300 <
		// 500 gives true.
		var isDown = comboBoxAbsolute.Y < pageHeight - comboBoxAbsolute.Y;

		_stack = new StackLayout
		{
			Spacing = SelmerelSizes.EffectRendererBorder,
			BackgroundColor = SelmerelColors.ComboBoxSeparatorColor,
			Orientation = StackOrientation.Vertical
		};

		_container = new Grid
		{
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.Start,
			IsVisible = false
		};
		_stackScroll = new CustomScrollView2
		{
			AutomationId = "combobox_scroll",
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.Start,
			VerticalScrollBarVisibility = ScrollBarVisibility.Never
		};

		var tap = new TapGestureRecognizer();
		tap.Tapped += (s, e) =>
		{
			_comboBox.BackgroundTouchHandler();
		};
		GestureRecognizers.Add(tap);

		foreach (var view in views)
		{
			_stack.Children.Add(view);
		}

		var rowHeight = _comboBox.Height;

		// Total height of the rows plus gaps, for example 3 rows of 40 give 3 × 41 − 1 = 122.
		_stack.HeightRequest = _stack.Children.Count * (rowHeight + 1) - 1;

		_stackScroll.Content = _stack;

		_container.TranslationX = comboBoxAbsolute.X;
		_container.Children_Add(_stackScroll);

		{
			double availableHeight;
			if (isDown)
			{
				// Below
				_stackScroll.ScrollToAsync(0, 0, false);
				// Example: 800 − 300 − 2 × 40 leaves 420 for the list, which starts one row below
				// the box's top.
				availableHeight = pageHeight - comboBoxAbsolute.Y - rowHeight * 2;
				_stackScroll.HeightRequest = Math.Min(availableHeight, _stack.HeightRequest);
				_container.TranslationY = comboBoxAbsolute.Y + rowHeight;
			}
			else
			{
				// Above
				_stackScroll.ScrollToAsync((Element)_stack.Children.Last(), ScrollToPosition.End, false);
				availableHeight = comboBoxAbsolute.Y;
				_stackScroll.HeightRequest = Math.Min(availableHeight, _stack.HeightRequest);
				// Places the list's bottom edge at the box's top edge; availableHeight = Y keeps
				// it from going above the page.
				_container.TranslationY = comboBoxAbsolute.Y - _stackScroll.HeightRequest;
			}

			_container.WidthRequest = _comboBox.Width;
			_container.HeightRequest = _stackScroll.HeightRequest;
			_container.IsVisible = true;
			Children.Add(_container);
			page.AddView(this);
		}
	}

	public void Hide()
	{
		UIUtils.RemoveFromParent(this);
	}
}
