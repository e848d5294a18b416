/*
 * Concrete radio groups for layer editing: one picks the edge shape from four images, the other
 * picks a layer effect from image buttons. LayerEffectRadioButton is the button type the effect
 * group needs; it shows an accent-colored frame when selected and raises Clicked on tap.
 */
using System.Collections.Generic;

namespace JaldaLin;

public class LayerEdgeImageRadioGroup : ImageRadioGroup<LayerEdge> {
	public LayerEdgeImageRadioGroup() {
		Data= new Dictionary<LayerEdge, string>{
			{LayerEdge.InOut_0, "layer_in_out.png"},
			{LayerEdge.EasyInOut_1, "layer_easy_in_out.png"},
			{LayerEdge.InEasyOut_2, "layer_in_easy_out.png"},
			{LayerEdge.EasyInEasyOut_3, "layer_easy_in_easy_out.png"}
		};
	}
}

public class LayerEffectRadioButton : Grid, IRadioButton {
	public Action Clicked;

	public ImageSource Source {
		set => _image.Source = value;
	}

	private readonly Image _image;
	
	public LayerEffectRadioButton() {
		// The 2-unit padding lets the background show around the image as the frame that
		// IsSelected colors.
		Padding = 2;
		BackgroundColor = Colors.Transparent;
		_image = new Image { BackgroundColor = SelmerelColors.DarkGrayColor, };
		Children.Add(_image);
		TapGestureRecognizer tapGesture = new();
		tapGesture.Tapped += TapGestureTappedHandler;
		GestureRecognizers.Add(tapGesture);
	}

	private void TapGestureTappedHandler(object sender, EventArgs e) {
		Clicked?.Invoke();
	}
	
	private bool _isSelected;

	public bool IsSelected {
		get => _isSelected;
		set {
			_isSelected = value;
			BackgroundColor = _isSelected ? SelmerelColors.AccentColor : Colors.Transparent;
		}
	}
}

public class LayerEffectRadioGroup : BaseRadioGroupLayout<LayerFx, string, LayerEffectRadioButton> {
	public LayerEffectRadioGroup() {
		// Set before Data because BuildLayout reads ItemWidth, which gives each effect a fixed
		// column instead of a star column.
		ItemWidth = SelmerelSizes.StandardHeight;
		ColumnSpacing = SelmerelSizes.Spacing;
		Value = (LayerFx)(-1);
		Data= new Dictionary<LayerFx, string>{
			{LayerFx.Chaser, "layers_one_color_fade.png"},
			{LayerFx.Police, "layers_police_lights.png"},
			{LayerFx.Fluorescent, "layers_fluorescent.png"},
			{LayerFx.Paparazzi, "layers_paparazzi.png"},
			{LayerFx.Welding, "layers_welding.png"},
			{LayerFx.Fire, "layers_fire.png"},
			{LayerFx.RandomColor, "layers_random.png"},
			{LayerFx.Fireworks, "layers_fireworks.png"},
			{LayerFx.TV, "layers_tv.png"},
			{LayerFx.Gradient, "layers_gradient_n_icon.png"},
			{LayerFx.Zebra, "layers_zebra.png"},
		};
	}

	/// <summary>
	/// Each button is sized to StandardHeight in both directions, matching the column width set
	/// through ItemWidth.
	/// </summary>
	protected override LayerEffectRadioButton GetButton(LayerFx key, string value) => new() {
		Source            = ResourceHelper.GetImageSource(value),
		HorizontalOptions = LayoutOptions.Fill,
		HeightRequest = SelmerelSizes.StandardHeight,
		WidthRequest = SelmerelSizes.StandardHeight
	};
}
