/*
 * Label preset for layer editor rows: vertically centered, filling its height, at the standard row
 * height.
 */
namespace JaldaLin;

public class LayerDoubleLabel : DoubleLabel {
	public LayerDoubleLabel(string title, string details = null) {
		Title = title;
		Detail = details;
		VerticalTextAlignment = TextAlignment.Center;
		VerticalOptions = LayoutOptions.Fill;
		HeightRequest = SelmerelSizes.StandardHeight;
	}
}
