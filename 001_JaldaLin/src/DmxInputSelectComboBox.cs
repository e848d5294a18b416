
/*
 * Drop-downs for the DMX input source, keyed by the integer input-select value. Both share a base
 * whose UpdateItems replaces the whole item map. One variant shows each entry as padded text, and
 * the other treats each entry as an image file name and shows that image.
 */
namespace JaldaLin;

public abstract class DmxInputSelectComboBoxBase<TView> : ComboBox<int, string, TView>, IDmxInputSelectComboBox
    where TView : View
{
    public void UpdateItems(Dictionary<int, string> values)
    {
        Data = values;
    }
}

public class DmxInputSelectComboBox : DmxInputSelectComboBoxBase<Label>
{
    public DmxInputSelectComboBox()
    {
        AutomationId = "dmx_input_select";
    }

    protected override Label GetView()
    {
        return new TextComboBoxLabel { BackgroundColor = Color };
    }

    protected override void UpdateView(Label view, string viewModel)
    {
        // Two leading spaces pad the text from the edge of the label.
        view.Text = "  " + viewModel;
    }
}

public class DmxInputSelectImageComboBox : DmxInputSelectComboBoxBase<Image>
{
    public DmxInputSelectImageComboBox()
    {
        // AUTO is passed to the base class's AlwaysSelectableValue.
        AlwaysSelectableValue = DmxInputSelect.AUTO;
        AutomationId = "dmx_input_select_image";
    }

    protected override Image GetView()
    {
        return new Image { BackgroundColor = Color };
    }
    protected override void UpdateView(Image view, string viewModel)
    {
        // Here the string is an image file name, as UpdateInputSourceIcons supplies, not a
        // caption.
        view.Source = ResourceHelper.GetImageSource(viewModel);
    }
}
