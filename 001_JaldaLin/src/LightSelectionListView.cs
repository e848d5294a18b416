/*
 * Scrollable vertical list of light cells, built on a bindable stack layout whose items come from
 * a LightViewModelObservableCollection. RefreshLights syncs that collection with a given set of
 * lights and creates a LightSelectionCellViewModel tied to this list for each new light. The cell
 * view models call back into the list, which raises LightSelected, LightLongPress or
 * SetIdentifyHandler for outside subscribers.
 */
namespace JaldaLin;

public class LightSelectionListView : ScrollView
{
    private readonly LightViewModelObservableCollection _source;

    public event Action<LightCellViewModelBase>? LightSelected;
    public event Action<LightCellViewModelBase>? LightLongPress;
    public event Action<LightCellViewModelBase>? SetIdentifyHandler;


    public LightViewModelObservableCollection Source => _source;

    /// <summary>
    /// The setter only adds: each assignment appends another view after the list and does not
    /// replace an earlier footer.
    /// </summary>
    public View? Footer
    {
        set => (Content as StackLayout)?.Children.Add(value);
    }

    public LightSelectionListView()
    {
        BackgroundColor = Colors.Transparent;

        _source = new LightViewModelObservableCollection();

        StackLayout stack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
        };

        StackLayout list = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
        };
        BindableLayout.SetItemsSource(list, _source);

        // Each item is wrapped in a ContentView with 1 unit of padding at top and bottom, which
        // leaves a 2-unit gap between neighbouring cells.
        DataTemplate itemTemplate = new DataTemplate(() =>
        {
            LightSelectionCellView lightSelectionCellView = new LightSelectionCellView
            {
                IsSelectable = true,
            };

            ContentView root = new ContentView
            {
                Padding = new Thickness(0, 1),
                Content = lightSelectionCellView
            };
            return root;
        });
        BindableLayout.SetItemTemplate(list, itemTemplate);

        stack.Children.Add(list);

        Content = stack;
    }


    public void RefreshLights(IEnumerable<ILight> lights)
    {
        try
        {
            // Each new light gets a view model that holds this list, so its taps and long presses
            // come back to the methods below.
            _source.UpdateFromLights(lights, light => { return new LightSelectionCellViewModel(this, light); });
        }
        catch
        {
        }
    }

    public void OnLightSelected(LightSelectionCellViewModel vm)
    {
        LightSelected?.Invoke(vm);
    }

    public void OnLightLongPress(LightSelectionCellViewModel vm)
    {
        LightLongPress?.Invoke(vm);
    }

    public void IdentifyLongPressHandler(LightSelectionCellViewModel vm)
    {
        SetIdentifyHandler?.Invoke(vm);
    }
}
