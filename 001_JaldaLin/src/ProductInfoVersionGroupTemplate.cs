/*
 * Draws one row of a grouped product-version list: a "V {version}" label, a count label and an
 * identify button, laid out in three columns. Both labels share one tap recognizer that runs the
 * bindable TapCommand with the row's BindingContext as its parameter. The identify button calls
 * Identify(true) on the bound group. A touch effect swaps the background to the accent color while
 * pressed and puts the saved color back on release or cancel.
 */
using System.Windows.Input;

namespace JaldaLin;

public class ProductInfoVersionGroupTemplate : Grid
{
	/// <summary>
	/// Bindable so a list's item template can bind the row tap to a command on the page.
	/// </summary>
	public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(ProductInfoVersionGroupTemplate));
	public ICommand TapCommand 
	{
		get => (ICommand)GetValue(TapCommandProperty);
		set => SetValue(TapCommandProperty, value);
	}
	
	/// <summary>
	/// Holds the background color from the moment of a press, so release or cancel can restore it.
	/// </summary>
	private Color _backgroundColor;
	
	public ProductInfoVersionGroupTemplate()
	{
		HeightRequest = SelmerelSizes.StandardHeight;
		Padding = new Thickness(0, 0);
		BackgroundColor = SelmerelColors.DefaultBackgroundColor;

		// Version text sizes itself, count fills the rest and the button gets a fixed 50 units.
		ColumnDefinitions =
		[
			new ColumnDefinition { Width = GridLength.Auto },
			new ColumnDefinition { Width = GridLength.Star },
			new ColumnDefinition { Width = 50} 
		];

		// One recognizer serves both labels, so tapping either sends the same bound item to
		// TapCommand.
		var tap = new TapGestureRecognizer()
			.Bind(TapGestureRecognizer.CommandProperty, nameof(TapCommand), source: this)
			.Bind(TapGestureRecognizer.CommandParameterProperty, nameof(BindingContext), source: this);


		// With Version 3 the text reads "V 3".
		var type = new SelmerelLabel
		{
			GestureRecognizers = { tap },
			Padding = new Thickness(10, 0),
			IsVisible = true,
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.Center
		}.Bind(Label.TextProperty, "Version", stringFormat: "V {0}");

		var count = new SelmerelLabel
		{
			GestureRecognizers = { tap },
			IsVisible = true,
			HorizontalOptions = LayoutOptions.Fill,
			HorizontalTextAlignment = TextAlignment.End,
			VerticalOptions = LayoutOptions.Center
		}.Bind(Label.TextProperty, "Count");
		
		// IsSelected follows the item's IsIdentifying flag, so the icon shows the identify state.
		var identifyBtn = new SelmerelImageButton("icon_identify_small.png", false, false);
		identifyBtn.Clicked += IdentifyClickedHandler;
		identifyBtn.Bind(SelmerelImageButton.IsSelectedProperty, "IsIdentifying");


		this.Children_Add(type, 0, 0);
		this.Children_Add(count, 1, 0);
		this.Children_Add(identifyBtn, 2, 0);

		var touchEffect = new TouchEffect(false);
		touchEffect.TouchAction += TouchTouchActionHandler;
		Effects.Add(touchEffect);
	}

	private void IdentifyClickedHandler()
	{
		// Any other BindingContext type, or null, makes the click do nothing.
		if (BindingContext is ProductInfoVersionGroup group)
		{
			group.Identify(true);
		}
	}
	
	private void TouchTouchActionHandler(object? sender, TouchActionEventArgs e)
	{
		switch (e.Type)
		{
			case TouchActionType.Pressed:
				_backgroundColor = BackgroundColor;
				BackgroundColor = SelmerelColors.AccentColor;
				break;

			case TouchActionType.Released:
			case TouchActionType.Cancelled:

				BackgroundColor = _backgroundColor;
				break;

			default:
				break;
		}
	}
}
