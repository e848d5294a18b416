/*
 * A one-row grid holds a background button, a random button and four numbered color buttons. Their
 * column widths are switched between star, auto and zero so that only what the current effect
 * supports is shown. UpdateView applies the effect's capabilities and colors. Color clicks act
 * like radio buttons and raise ColorButtonClicked with a 0-based color index, while the random
 * button toggles and reports through RandomButtonClicked. The background button stands in for
 * color button 0 and reports index 0.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
	public class EffectEditorView : Grid
	{
		/// <summary>
		/// Half the border width. The grid's negative margin cancels each button's outer margin, so
		/// with a border of 4 the buttons sit 4 apart while the outer edges stay flush.
		/// </summary>
		double Spacing => SelmerelSizes.EffectEditorBorderWidth / 2;

		public event EventHandler<ColorRadioButtonEventArgs> ColorButtonClicked;
		public Action<bool, bool> RandomButtonClicked;

		private bool _hasBackground;
		private bool _hasRandom;

		private readonly RandomButton _randomButton;
		private readonly ColorRadioButton _backgroundButton;

		private readonly List<ColorRadioButton> _colorButtons;
		private ColorRadioButton _currentColorButton;

		private IEnumerable<ColorRadioButton> AllColorButtons =>
			Children.Where(x => x is ColorRadioButton).Cast<ColorRadioButton>();

		public EffectEditorView()
		{
			base.ColumnSpacing = 0;
			HeightRequest = SelmerelSizes.EffectEditorHeight;

			_colorButtons = new List<ColorRadioButton>();

			// Column 0 holds the background button, column 1 the random button, and columns 2 to 5
			// the color buttons labeled 1 to 4.
			var columnDefinitions = new ColumnDefinitionCollection
			{
				new ColumnDefinition() { Width = GridLength.Auto},
				new ColumnDefinition() { Width = GridLength.Star},
				new ColumnDefinition() { Width = GridLength.Star},
				new ColumnDefinition() { Width = GridLength.Star},
				new ColumnDefinition() { Width = GridLength.Star},
				new ColumnDefinition() { Width = GridLength.Star}
			};
			ColumnDefinitions = columnDefinitions;

			Margin = new Thickness(-Spacing, 0);

			_backgroundButton = new ColorRadioButton
			{
				Text = Localization.Current.color_background,
				Margin = new Thickness(Spacing, 0),
				ButtonPadding = new Thickness(SelmerelSizes.EffectEditorBorderWidth * 2, 0)
			};
			_backgroundButton.Clicked += (s, e) => { ColorButtonClickedHandler(_backgroundButton); };

			_randomButton = new RandomButton
			{
				Margin = new Thickness(Spacing, 0),
				Command = new Command(new Action(RandomButtonClickedHandler))
			};

			this.Children_Add(_backgroundButton, 0, 0);
			this.Children_Add(_randomButton, 1, 0);

			for (int i = 2; i < 6; i++)
			{
				var colorButton = new ColorRadioButton
				{
					Text = string.Format(Localization.Current.color_indexed, i - 1),
					Margin = new Thickness(Spacing, 0)
				};
				colorButton.Clicked += (s, e) => { ColorButtonClickedHandler(colorButton); };

				this.Children_Add(colorButton, i, 0);
				_colorButtons.Add(colorButton);
			}
		}

		public void UpdateView(Color[] colors, bool hasRandom, bool hasBackground, bool randomEnabled)
		{
			// These flags are set first because UpdateColorButtons reads _hasBackground through
			// CurrentButtonVisible.
			_hasBackground = hasBackground;
			_hasRandom = hasRandom;
			UpdateColorButtons(colors);
			UpdateBackgroundAndRandomButtons(colors.First(), randomEnabled);
			// Color buttons are disabled only while random is both supported and on.
			EnableDisableColorButtons(!hasRandom || !randomEnabled);
			if (!randomEnabled)
			{
				SelmerelNavigation.Current.ShowHint(Hint.Editor, _colorButtons.First());
			}
			if (hasRandom && randomEnabled && _currentColorButton != null)
			{
				_currentColorButton.IsSelected = false;
			}
		}

		private void UpdateColorButtons(Color[] colors)
		{
			for (int i = 0; i < _colorButtons.Count; i++)
			{
				var colorButton = _colorButtons[i];
				int column = Grid.GetColumn(colorButton);
				// Buttons beyond the color count get a zero-width column, so with 2 colors,
				// columns 4 and 5 collapse.
				GridLength width = i < colors.Length ? GridLength.Star : 0;
				ColumnDefinitions[column].Width = width;
				if (i <= colors.Length - 1)
				{
					colorButton.Color = colors[i];
				}
			}

			// When the selected button has been hidden, the last visible color button is chosen
			// instead. The click handler toggles it from the just-cleared state to selected and
			// raises the event for it.
			if (_currentColorButton != null && !CurrentButtonVisible)
			{
				_currentColorButton.IsSelected = false;
				_currentColorButton = _colorButtons[colors.Length - 1];
				ColorButtonClickedHandler(_currentColorButton);
			}
		}

		private bool CurrentButtonVisible => _currentColorButton == _backgroundButton
			? _hasBackground
			: ColumnDefinitions[Grid.GetColumn(_currentColorButton)].Width.IsStar;

		private void UpdateBackgroundAndRandomButtons(Color backgroundColor, bool randomEnabled)
		{
			ColumnDefinitions[0].Width = _hasBackground ? GridLength.Auto : 0;
			// With a background, column 2 collapses so the background button takes the place of
			// color button 0.
			ColumnDefinitions[2].Width = _hasBackground ? 0 : GridLength.Star;
			ColumnDefinitions[1].Width = _hasRandom ? GridLength.Star : 0;

			_backgroundButton.IsVisible = _hasBackground;
			_randomButton.IsVisible = _hasRandom;
			_colorButtons[0].IsVisible = !_hasBackground;

			if (_hasBackground)
			{
				_backgroundButton.Color = backgroundColor;
			}

			_randomButton.IsSelected = randomEnabled;
		}

		public void SetColor(int index, Color color)
		{
			try
			{
				_colorButtons[index].Color = color;
				// Color 0 is also shown on the background button, because both refer to index 0.
				if (_hasBackground && index == 0)
				{
					_backgroundButton.Color = color;
				}
			}
			catch (Exception ex)
			{
				// An out-of-range index is caught and reported with the index and the button
				// count.
				ex.ShitHappens($"index={index}; _colorButtons.Count={_colorButtons.Count}");
			}
		}

		private void ColorButtonClickedHandler(ColorRadioButton button)
		{
			_currentColorButton = button;
			// Clicking the selected button again deselects it, which is how HideColorSelector
			// closes the selector.
			_currentColorButton.IsSelected = !_currentColorButton.IsSelected;
			foreach (var otherButton in AllColorButtons.Where(x => x != _currentColorButton))
			{
				otherButton.IsSelected = false;
			}

			// IndexOf returns -1 for the background button, so that case is mapped to 0.
			var index = _colorButtons.IndexOf(_currentColorButton);
			if (_currentColorButton == _backgroundButton)
			{
				index = 0;
			}
			var args = new ColorRadioButtonEventArgs
			{
				ButtonIndex = index,
				IsSelected = _currentColorButton.IsSelected
			};
			ColorButtonClicked?.Invoke(button, args);
		}

		private void RandomButtonClickedHandler()
		{
			_randomButton.IsSelected = !_randomButton.IsSelected;
			// Turning random on clears every color selection, so the background state passed on is
			// then false.
			if (_randomButton.IsSelected)
			{
				foreach (var button in AllColorButtons)
				{
					button.IsSelected = false;
				}
			}
			EnableDisableColorButtons(!_randomButton.IsSelected);
			RandomButtonClicked?.Invoke(_randomButton.IsSelected, _backgroundButton.IsSelected);
			if (!_randomButton.IsSelected)
			{
				SelmerelNavigation.Current.ShowHint(Hint.Editor, _colorButtons.First());
			}
		}

		private void EnableDisableColorButtons(bool enable)
		{
			for (int i = 0; i < _colorButtons.Count; i++)
			{
				// Button 0 is skipped when a background exists, since its column is hidden.
				if (i == 0 && _hasBackground)
				{
					continue;
				}
				_colorButtons[i].IsEnabled = enable;
			}
		}

		public void HideColorSelector()
		{
			if (_currentColorButton != null && _currentColorButton.IsSelected)
			{
				ColorButtonClickedHandler(_currentColorButton);
			}
		}
	}
}
