/*
 * View model for one light row. It keeps its own selection flag and forwards taps, icon long
 * presses and identify long presses to the list view that owns it.
 */
namespace JaldaLin;

public class LightSelectionCellViewModel : LightCellViewModelBase
{
    private readonly LightSelectionListView _container;
    private bool _isSelected;

    /// <summary>
    /// The flag lives here rather than on the light, and the cell's touch box binds to it for its
    /// background colour.
    /// </summary>
    public override bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }

    public LightSelectionCellViewModel(LightSelectionListView container, ILight light) : base(light)
    {
        _container = container;
    }

    public void OnItemTapped()
    {
        _container.OnLightSelected(this);
    }

    public void OnIconLongPress()
    {
        _container.OnLightLongPress(this);
    }

    public void OnIdentifyLongPress()
    {
        _container.IdentifyLongPressHandler(this);
    }
}
