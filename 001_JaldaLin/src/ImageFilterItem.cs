/*
 * An image-button filter tile with an integer Value. Selected maps onto the button's IsSelected.
 */
namespace JaldaLin;

public class ImageFilterItem : SelmerelImageButton, IFilterItem
{
    private readonly Action<IFilterItem>? _clickedHandler;
    public int Value { get; }
    public bool Selected {
        get => IsSelected;
        set => IsSelected = value;
    }

    public ImageFilterItem(string image, int value, Action<IFilterItem>? clickedHandler = null)
    {
        Value = value;
        Source = ResourceHelper.GetImageSource(image);
        BackgroundColor = UnselectedColor = SelmerelColors.Black;
        // When there is no handler, the button's effects are removed and Clicked is not
        // subscribed, which leaves a static image.
        if (clickedHandler == null)
        {
            Effects.Clear();
        }
        else
        {
            _clickedHandler = clickedHandler;
            Clicked += ImageFilterClickedHandler;
        }
    }

    private void ImageFilterClickedHandler()
    {
        _clickedHandler?.Invoke(this);
    }

}
