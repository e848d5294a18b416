/*
 * Shows a colour swatch as a button framed by this view's own background. The button's margin (4
 * units by default) exposes that background as a border: accent when selected, gray otherwise.
 * While the control is disabled the swatch turns gray, and it returns to its stored colour when
 * re-enabled; the text is black or white, whichever contrasts with the swatch.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
	public class ColorRadioButton : ContentView, IRadioButton
	{
		private Color _color;
		private readonly Button _button;
		private bool _isSelected;

		public event EventHandler Clicked;

		public bool IsSelected
		{
			get => _isSelected;
			set
			{
				_isSelected = value;
				BackgroundColor = IsSelected ? SelmerelColors.AccentColor : SelmerelColors.GrayColor;
			}
		}

		public string Text
		{
			get => _button.Text;
			set => _button.Text = value;
		}

		public Thickness ButtonPadding
		{
			get => _button.Padding;
			set => _button.Padding = value;
		}

		public double BorderWidth
		{
			// Sets a uniform button margin, so the visible selection border is as wide as the
			// value.
			set => _button.Margin = (Thickness)value;
		}

		public Color Color
		{
			get => _button.BackgroundColor;
			set
			{
				// While disabled the stored colour is left unchanged, so enabling later restores
				// the last colour that was set while enabled.
				if (IsEnabled)
				{
					_color = value;
				}

				_button.BackgroundColor = !IsEnabled ? Colors.Gray : _color;
				_button.TextColor = ColorToContrastColor(Color);
			}
		}

		private TrueColor _selectedColor = new TrueColor();

		public TrueColor SelectedColor
		{
			get => _selectedColor;
			set
			{
				_selectedColor = value;
				Color = value.ToColor();
			}
		}

		public ColorRadioButton()
		{
			HorizontalOptions = LayoutOptions.Fill;

			_button = new Button
			{
				Margin = (Thickness)4.0,
				CornerRadius = 0,
				BorderWidth = 0.0,
				TextColor = Colors.White,
			};
			
			BackgroundColor = SelmerelColors.GrayColor;
			_button.Clicked += OnClickedHandler;
			Content = _button;
		}

		private void OnClickedHandler(object sender, EventArgs e)
		{
			Clicked?.Invoke(this, e);
		}

		private static Color ColorToContrastColor(Color color)
		{
			// Weighted brightness from 0 to 1. For example, yellow (1,1,0) gives 0.89 and black
			// text, while blue (0,0,1) gives 0.11 and white text.
			var luminance = 0.3 * color.Red + 0.59 * color.Green + 0.11 * color.Blue;
			return luminance > 0.5 ? Colors.Black : Colors.White;
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);

			if (propertyName == IsEnabledProperty.PropertyName)
			{
				if (!IsEnabled)
				{
					// Saves the current colour before it is grayed, because the Color setter does
					// not store a value while the control is disabled.
					_color = Color;
				}
				Color = !IsEnabled ? Colors.Gray : _color;
			}
		}
	}
}
