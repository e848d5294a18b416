namespace JaldaLin;

/// <summary>
/// A combo box whose view models are strings shown in bold white labels; UpdateView adds two
/// leading spaces as a left inset.
/// </summary>
public class TextComboBox<TValue> : ComboBox<TValue, string, Label> where TValue : IComparable
{
	protected override Label GetView() => new TextComboBoxLabel { BackgroundColor = Color };

	protected override void UpdateView(Label view, string viewModel)
	{
		view.Text = $"  {viewModel}";
	}
}

public class TextComboBoxLabel : SelmerelLabel
{
	public TextComboBoxLabel()
	{
		TextColor = SelmerelColors.White;
		FontAttributes = FontAttributes.Bold;
		HorizontalTextAlignment = TextAlignment.Start;
		VerticalTextAlignment = TextAlignment.Center;
	}
}
