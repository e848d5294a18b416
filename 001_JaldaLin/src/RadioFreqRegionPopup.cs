/*
 * Lets the user pick a radio frequency region from radio-style buttons, each showing the region
 * name in bold and its frequency range in italics. The popup gets the stored region and a detected
 * one, where DEFAULT_255 stands for none. On appearing it may compare the two and show an alert,
 * or adopt the detected region when none is stored, and then marks the matching button. OK stays
 * disabled until a button is marked. OK saves the choice through CoreService only when it differs
 * from the stored preference.
 */
using System.Diagnostics;
using Microsoft.Maui.Controls.Shapes;
using System.Threading.Tasks;

namespace JaldaLin;

public class RadioFreqRegionPopup : SelmerelPopup, IScrollPopup
{
	/// <summary>
	/// Keeps its region so the click handler can read the choice straight from the sender.
	/// </summary>
	private class RadioFreqButton : RadioButton
	{
		public RadioFreqRegion Region { get; }
		
		public RadioFreqButton(RadioFreqRegion region)
		{
			Region = region;
			
			var name = new Span
			{
				FontAttributes = FontAttributes.Bold,
				Text = RadioFreqRegionTools.GetRegionName(region) + "\n"
			};
			
			var range = new Span
			{
				FontAttributes = FontAttributes.Italic,
				Text = RadioFreqRegionTools.GetRegionRange(region)
			};
			
			var formatted = new FormattedString();
			formatted.Spans.Add(name);
			formatted.Spans.Add(range);
			
			FormattedTitle = formatted;
		}
	}
	
	/// <summary>
	/// Starts as the stored region and is replaced by a detected region or by each click.
	/// </summary>
	private RadioFreqRegion _current;
	/// <summary>
	/// DEFAULT_255 here means detection did not run or found no known country.
	/// </summary>
	private readonly RadioFreqRegion _detected;
	
	private readonly List<RadioFreqButton> _freqButtons;
	
	private RadioFreqButton? _currentButton;
	private readonly Button _ok;
	
	public RadioFreqRegionPopup(RadioFreqRegion current, RadioFreqRegion detected)
	{
		_current = current;
		_detected = detected;
	
		Title = Localization.Current.rf_region_title;
		AddButton(Localization.Current.general_cancel, CancelHandler);
		_ok = AddButton(Localization.Current.general_ok, OkHandler);
		// Enabled later by SetCurrentButton, so OK can't be pressed with nothing marked.
		_ok.IsEnabled = false;
		
		var firmwareVersion = CoreService.Current.FirmwareVersion;
		var isRussian = firmwareVersion is { Type : VersionType.RU };
		
		var layout = new Grid
		{
			ColumnDefinitions =
			[
				new ColumnDefinition { Width = 50 },
				new ColumnDefinition { Width = GridLength.Star },
			],
			RowDefinitions =
			[
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto }
			]
		};
		
		var warningIcon = new Image { Source = ResourceHelper.GetImageSource("icon_warning.png") };
		
		var warningText1 = new SelmerelLabel { Text = isRussian ? Localization.Current.rf_region_russian_box_warning : Localization.Current.rf_region_warning1 };
		var warningText2 = new SelmerelLabel { Text = Localization.Current.rf_region_warning2 };
		
		var buttons = new StackLayout { Spacing = 10 };
		
		RadioFreqRegion[] regions;
		// Russian firmware is offered only RU_13. Any other firmware gets the full list.
		if (isRussian)
		{
			regions =
			[
				RadioFreqRegion.RU_13
			];
		}
		else
		{
			regions =
			[
				RadioFreqRegion.EU_0,
				RadioFreqRegion.US_1,
				RadioFreqRegion.IS_2,
				RadioFreqRegion.SI_11,
				RadioFreqRegion.JP_15,
				RadioFreqRegion.KO_14,
				RadioFreqRegion.RU_13
			];
		}
		
		
		_freqButtons = new List<RadioFreqButton>();
		
		foreach (var region in regions) 
		{
			var button = new RadioFreqButton(region);
			button.Clicked += ButtonClickedHandler;
			_freqButtons.Add(button);
			buttons.Children.Add(button);
		}
		
		// Row 0 holds the first warning across both columns, row 1 the icon beside the buttons,
		// row 2 the second warning.
		layout.Children_Add(warningIcon, 0, 1);
		layout.Children_Add(warningText1, 0, 0);
		layout.Children_Add(buttons, 1, 1);
		layout.Children_Add(warningText2, 0, 2);
		
		Grid.SetColumnSpan(warningText1, 2);
		Grid.SetColumnSpan(warningText2, 2);
		
		SetScrollContent(layout);

	}
	
	/// <summary>
	/// Validation comes first because it may swap DEFAULT_255 for the detected region before a
	/// button is marked.
	/// </summary>
	protected override async void OnAppearing()
	{
		base.OnAppearing();
		await ValidateSelectedRegion();
		UpdateButtons();
	}

	private async Task ValidateSelectedRegion()
	{
		// With no detected region, nothing is shown. With no stored region, the detected one is
		// adopted. With two that differ, the mismatch alert is shown.
		if (_detected != RadioFreqRegion.DEFAULT_255)
		{
			if (_current == RadioFreqRegion.DEFAULT_255)
			{
				await SelmerelNavigation.Current.DisplayAlert($"Detected region is:\n{_detected.ToUserString()}");
				_current = _detected;
			}
			else if (_current != _detected)
			{
				await SelmerelNavigation.Current.DisplayAlert($"Selected region is:\n{_current.ToUserString()}\nBut detected region is:\n{_detected.ToUserString()}");
			}
		}
	}

	private void UpdateButtons()
	{
		// If no button has the current region, for example DEFAULT_255 or a region missing from
		// the Russian list, nothing is marked and OK stays off.
		foreach (var button in _freqButtons)
		{
			if (button.Region == _current)
			{
				SetCurrentButton(button);
				break;
			}
		}
	}

	private void SetCurrentButton(RadioFreqButton button)
	{
		_currentButton = button;
		_currentButton.State = RadioButtonState.Selected;
		_ok.IsEnabled = true;
	}

	private void ButtonClickedHandler(object? sender, EventArgs e)
	{
		var button = sender as RadioFreqButton;
		
		if (button == null)
		{
			Debugger.Break();
			return;
		}
		
		// Clears the old mark before marking the new one, so only one button shows as selected.
		if (_currentButton != null)
		{
			_currentButton.State = RadioButtonState.Unselected;
		}
		
		SetCurrentButton(button);
		_current = _currentButton!.Region;
		
		// Not awaited, so the mismatch alert appears without holding up the click handler.
		_ = ValidateSelectedRegion();
	}
	private void OkHandler(object? sender, EventArgs e)
	{
		var selected = _current;

		// Picking the region that is already stored closes with None and sends nothing to the
		// device.
		if (selected == SelmerelPref.sp_rf_region)
		{
			PopupResult = PopupResult.None;
		}
		else
		{
			PopupResult = PopupResult.OK;
			CoreService.Current.SetRegion(selected);
		}

		SelmerelNavigation.Current.ClosePopup(this);
	}

	private void CancelHandler(object? sender, EventArgs e)
	{
		PopupResult = PopupResult.Cancel;
		SelmerelNavigation.Current.ClosePopup(this);
	}
}
