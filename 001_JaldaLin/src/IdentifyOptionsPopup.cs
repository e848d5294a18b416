/*
 * Shows a popup where the user turns custom highlight colors on or off and picks one of nine
 * colors. Each choice is written straight into SelmerelPref as it happens. The constructor builds
 * the mode switch and a 3x3 grid of color buttons, both seeded from the saved identify_mode and
 * identify_color. Toggling the switch saves the mode and enables or dims the grid. Clicking a
 * color saves the matching enum value and clears the other buttons' selection. OK only sets the
 * result and closes the popup, because the preferences are already stored by then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
	public class IdentifyOptionsPopup : SelmerelPopup
	{
		/// <summary>
		/// A new list is built on each read. The order of entries fixes each button's place in the
		/// grid, so reordering them moves the buttons.
		/// </summary>
		private static List<(standalone_identify_color_e Color, Color Key)> ColorList
		{
			get => new()
			{
				(standalone_identify_color_e.IDENTIFY_WHITE, Colors.White),
				(standalone_identify_color_e.IDENTIFY_RED, Colors.Red),
				(standalone_identify_color_e.IDENTIFY_GREEN, Colors.Green),
				(standalone_identify_color_e.IDENTIFY_BLUE, Colors.Blue),
				(standalone_identify_color_e.IDENTIFY_CYAN, Colors.Cyan),
				(standalone_identify_color_e.IDENTIFY_MAGENTA, Colors.Magenta),
				(standalone_identify_color_e.IDENTIFY_YELLOW, Colors.Yellow),
				(standalone_identify_color_e.IDENTIFY_BLACK, Colors.Black),
				(standalone_identify_color_e.IDENTIFY_VIOLETT, Colors.Violet)
			};
		}

		private readonly SwitchButton _mode;
		private readonly Grid _colors;
		
		public IdentifyOptionsPopup()
		{
			Title = LocalizationTodo.TODO("Highlighting Options");
			
			Grid grid = new Grid()
			{
				RowDefinitions =
				{
					new RowDefinition() { Height = GridLength.Auto},
					new RowDefinition() { Height = GridLength.Auto},	
				},
				Padding = 6,
				RowSpacing = 10,
			};

			_colors = CreateColors(SelmerelPref.identify_color);
			
			_mode = new SwitchButton(Localization.Current.siren, Localization.Current.todo_highlight);
			_mode.Toggled += ModeOnToggled;
			// The switch starts on only when the saved mode is custom; any other saved mode shows
			// it off.
			_mode.IsToggled = SelmerelPref.identify_mode == standalone_identify_mode_e.STANDALONE_IDENTIFY_MODE_CUSTOM;
			
			grid.Children_Add(_mode, 0, 0);
			grid.Children_Add(_colors, 0, 1);
			
			AddButton(Localization.Current.general_ok, (sender, args) =>
			{
				SetPopupResult(PopupResult.OK);
				SelmerelNavigation.Current.ClosePopup(this);
			});
			
			Content = grid;
			// Called once here because the switch's starting state decides whether the color grid
			// starts enabled or dimmed.
			UpdateColors();
		}

		private void ModeOnToggled(object sender, EventArgs e)
		{
			SelmerelPref.identify_mode = _mode.IsToggled
				? standalone_identify_mode_e.STANDALONE_IDENTIFY_MODE_CUSTOM
				: standalone_identify_mode_e.STANDALONE_IDENTIFY_MODE_ORIGINAL;
			
			UpdateColors();
		}

		private void UpdateColors()
		{
			_colors.IsEnabled = _mode.IsToggled;
			// When disabled, the grid is drawn at 10% opacity so the colors are visibly inactive.
			_colors.Opacity = _mode.IsToggled ? 1 : 0.1;
		}

		private Grid CreateColors(standalone_identify_color_e selected)
		{
			Grid grid = new Grid()
			{
				RowDefinitions =
				{
					new RowDefinition()
					{
						Height = SelmerelSizes.StandardHeight
					},
					new RowDefinition()
					{
						Height = SelmerelSizes.StandardHeight
					},
					new RowDefinition()
					{
						Height = SelmerelSizes.StandardHeight
					},
				},
				ColumnDefinitions =
				{
					new ColumnDefinition() {Width = GridLength.Star},
					new ColumnDefinition() {Width = GridLength.Star},
					new ColumnDefinition() {Width = GridLength.Star}
				},
				RowSpacing = 10,
				ColumnSpacing = 10,
			};

			int rowIndex = 0, columnIndex = 0;
			// The nine entries fill the three fixed rows exactly, three per row.
			for (int i = 0; i < ColorList.Count; i++)
			{
				var item = ColorList[i];
				var isSelected = item.Color == selected;

				var colorButton = new ColorRadioButton
				{
					Padding = 0,
					IsSelected = isSelected,
					Color = item.Key,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill
				};

				colorButton.Clicked += ItemOnClicked;

				// Start new row if needed
				if (i > 0)
				{
					// Every third index wraps to a new row. For example, i = 3 goes to row 1,
					// column 0, and i = 8 lands at row 2, column 2.
					if (i % 3 == 0)
					{
						columnIndex = 0;
						rowIndex++;
					}
					else
					{
						columnIndex++;
					}
				}

				grid.Children_Add(colorButton, columnIndex, rowIndex);
			}
			
			return grid;
		}

		private void ItemOnClicked(object sender, EventArgs e)
		{
			if (sender is not ColorRadioButton clickedRadioButton)
			{
				return;
			}

			// A button knows only its Color, so the enum value is found again by matching that
			// color in ColorList.
			SelmerelPref.identify_color =
				ColorList.FirstOrDefault(c => c.Key == clickedRadioButton.Color).Item1;

			// Selection is kept exclusive by hand: only the clicked button stays selected.
			foreach (var view in _colors.Children.ToList())
			{
				if (view is not ColorRadioButton colorRadioButton)
				{
					continue;
				}
				
				colorRadioButton.IsSelected = colorRadioButton == clickedRadioButton;
			}
		}
	}
}
