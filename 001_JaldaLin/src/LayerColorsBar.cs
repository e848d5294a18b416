/*
 * Shows one radio-style swatch per color of the layer, followed by fixed add and remove buttons,
 * and keeps the selected swatch index in step with the layer. UpdateFromLayer rebuilds the
 * swatches from the layer's color count. The add and remove handlers ask the LayerElement for
 * permission, edit the layer, rebuild and then move the selection. The SelectedColor setter writes
 * a color into the selected swatch and on into the layer, and _selectedColorIndex is -1 when
 * nothing is selected.
 */
using System.Diagnostics;
using System.Linq;

namespace JaldaLin;

public class LayerColorsBar : Grid {

	private readonly double ButtonWidth;

	public Action ColorButtonClicked { get; set; }

	private readonly LayerElement _layerElement;
	private readonly List<ColorRadioButton> _buttons;
	private readonly SelmerelButton _addButton;
	private readonly SelmerelButton _removeButton;
	private int _selectedColorIndex;
	private ILayer Layer => _layerElement.Layer;

	public LayerColorsBar(LayerElement layerElement) {
		ButtonWidth = SelmerelSizes.StandardHeight * 1.5;
		_selectedColorIndex = -1;
		_layerElement = layerElement;
		_buttons = new List<ColorRadioButton>();
		HeightRequest = SelmerelSizes.StandardHeight;
		HorizontalOptions = LayoutOptions.End;
		ColumnSpacing = SelmerelSizes.Spacing;

		ColumnDefinitions = new ColumnDefinitionCollection {
			new() { Width = ButtonWidth },
			new() { Width = ButtonWidth }
		};
		
		_addButton = new SelmerelButton(false) {
			Text = "+",
			TextColor = Colors.White,
			HeightRequest = SelmerelSizes.StandardHeight,
			WidthRequest = ButtonWidth,
			HorizontalOptions = LayoutOptions.Start
		};
		_addButton.Clicked += AddButtonClickedHandler;
		_removeButton = new SelmerelButton(false) {
			Text = "-",
			TextColor = Colors.White,
			HeightRequest = SelmerelSizes.StandardHeight,
			WidthRequest = ButtonWidth,
			HorizontalOptions = LayoutOptions.Start
		};
		_removeButton.Clicked += RemoveButtonClickedHandler;

		this.Children_Add(_addButton,0,0);
		this.Children_Add(_removeButton,1,0);
	}

	public void UpdateFromLayer(bool isInitialization = false) {
		foreach (var button in _buttons) {
			// Each pass drops one leading column, so after the loop only the two columns of the
			// add and remove buttons remain.
			ColumnDefinitions.RemoveAt(0);
			button.RemoveFromParent();
		}
		_buttons.Clear();
		var colorCount = Layer.ColorCount;
		// Clamps a selection left past the end after a color was removed; with zero colors this
		// yields -1, meaning no selection.
		if (_selectedColorIndex >= colorCount) {
			_selectedColorIndex = colorCount - 1;
		}
		
		for (var i = 0; i < colorCount; i++) {
			// Inserting before the last two columns keeps add and remove at the end; with three
			// colors the grid ends with five columns, add in column 3 and remove in column 4.
			ColumnDefinitions.Insert(ColumnDefinitions.Count - 2, new ColumnDefinition { Width = ButtonWidth });
			TrueColor trueColor = Layer.GetColor(i);
			var button = new ColorRadioButton {
				HeightRequest = HeightRequest = SelmerelSizes.StandardHeight,
				WidthRequest = ButtonWidth,
				HorizontalOptions = LayoutOptions.Start,
				SelectedColor = trueColor,
				BorderWidth = SelmerelSizes.EffectEditorBorderWidth / 2,
			};
			button.Clicked += ColorButtonClickedHandler;
			if (i == _selectedColorIndex) { button.IsSelected = true; }
			_buttons.Add(button);
			this.Children_Add(button, i, 0);
			ColumnDefinitions[i].Width = ButtonWidth;
		}
		_addButton.SetValue(Grid.ColumnProperty, ColumnDefinitions.Count - 2);
		_removeButton.SetValue(Grid.ColumnProperty, ColumnDefinitions.Count - 1);
		UpdateAddRemoveButtons();
		// The first build passes true, so no ColorCount change is reported for it.
		if (!isInitialization) { _layerElement.OnLayerChanged(this, LayerParam.ColorCount); }
	}

	private void UpdateAddRemoveButtons() {
		_addButton.IsEnabled = _buttons.Count < Layer.MaximumColorCount;
		_removeButton.IsEnabled = _buttons.Count > Layer.MinimumColorCount;
	}

	private async void RemoveButtonClickedHandler(object sender, EventArgs e) {
		if (!_layerElement.OnStartLayerChange()) { return; }
		Layer.RemoveColor();
		// Runs before the rebuild, so _buttons still holds the old swatches; the previous swatch
		// becomes selected, and a selection at index 0 stays at 0.
		if (_selectedColorIndex > 0) {
			var prevButton = _buttons[_selectedColorIndex - 1];
			ColorButtonClickedHandler(prevButton, EventArgs.Empty);
		}
		UpdateFromLayer();
		// ColorCount is reported once by UpdateFromLayer and again after this 400 ms pause.
		await Task.Delay(400);
		_layerElement.OnLayerChanged(this, LayerParam.ColorCount);
	}

	private async void AddButtonClickedHandler(object sender, EventArgs e) {
		if (!_layerElement.OnStartLayerChange()) { return; }
		Layer.AddColor();
		UpdateFromLayer();
		var lastButton = _buttons.Last();
		// Selects the new color's swatch; passing EventArgs.Empty forces selection instead of
		// toggling.
		ColorButtonClickedHandler(lastButton, EventArgs.Empty);
		await Task.Delay(400);
		// RGB0 plus the index names the parameter for that color slot, so the fourth color reports
		// RGB0 + 3.
		int colorIndex = Layer.ColorCount - 1;
		_layerElement.OnLayerChanged(this, LayerParam.ColorCount);
		_layerElement.OnLayerChanged(this, LayerParam.RGB0 + colorIndex);
	}

	private void UpdateColor(int index) {
		if (index == -1) { Debugger.Break(); }
		TrueColor trueColor = _buttons[index].SelectedColor;
		Layer.SetColor(index, trueColor);
		_layerElement.OnLayerChanged(this, LayerParam.RGB0 + index);
	}

	public TrueColor SelectedColor {
		get => GetSelectedButton()?.SelectedColor;
		set  {
			ColorRadioButton button = GetSelectedButton();
			if (button == null) { Debugger.Break(); }
			button.SelectedColor = value;
			UpdateColor(_selectedColorIndex);
		}
	}

	private ColorRadioButton GetSelectedButton() {
		if (_selectedColorIndex == -1) { return null; }
		ColorRadioButton button = _buttons[_selectedColorIndex];
		if (!button.IsSelected) { Debugger.Break(); }
		return button;
	}

	private void ColorButtonClickedHandler(object sender, EventArgs e = null) {
		var button = (ColorRadioButton)sender;
		int index = _buttons.IndexOf(button);
		ColorRadioButton selectedButton = GetSelectedButton();
		// A null EventArgs on the already selected swatch toggles it off, which DeselectColor
		// relies on; any other call selects the clicked swatch and raises ColorButtonClicked.
		if (selectedButton == button && e == null) {
			button.IsSelected = false;
			_selectedColorIndex = -1;
		}
		else {
			if (selectedButton != null) { selectedButton.IsSelected = false; }
			button.IsSelected = true;
			_selectedColorIndex = index;
			ColorButtonClicked?.Invoke();
		}
		UpdateAddRemoveButtons();
		_layerElement.UpdateColorSelector();
	}

	public void DeselectColor() {
		ColorRadioButton button = GetSelectedButton();
		if (button == null) { return; }
		ColorButtonClickedHandler(button, null);
	}
}
