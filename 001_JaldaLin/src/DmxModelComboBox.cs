
/*
 * Drop-down of DMX models keyed by an integer. Each item is drawn as a grid holding a two-part
 * label, with the model code as the title and the model name as the detail.
 */
namespace JaldaLin;

public class DmxModelGrid : Grid
{
    public DoubleLabel Label { get; }

    public DmxModelGrid()
    {
        // The label is transparent, so the grid's background, set from the combo box Color, shows
        // through.
        Label = new DoubleLabel
        {
            BackgroundColor = Colors.Transparent,
            FontAttributes = FontAttributes.Bold,
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Center,
            HeightRequest = SelmerelSizes.StandardHeight,
            Margin = new Thickness(4, 0)
        };
        Children.Add(Label);
    }
}

public class DmxModelComboBox : ComboBox<int, DmxModel, DmxModelGrid>
{
    public DmxModelComboBox()
    {
        AutomationId = "dmx_model";
    }

    protected override DmxModelGrid GetView()
    {
        return new DmxModelGrid { BackgroundColor = Color };
    }
    protected override void UpdateView(DmxModelGrid view, DmxModel viewModel)
    {
        // Code becomes the title and Name becomes the detail line.
        view.Label.Title = viewModel.Code;
        view.Label.Detail = viewModel.Name;
    }
}
