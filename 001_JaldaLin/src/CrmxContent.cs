/*
 * Base for a block of controls placed into an ElementGrid: Attach records the grid and starting
 * index and then calls CreateContent, while Detach removes those controls and must follow Attach.
 * Appearing and Refresh forward to overridable hooks.
 */
namespace JaldaLin;

public class CrmxContent
{
    private ElementGrid? _elementGrid;
    private int _elementIndex;

    protected CrmxContent()
    {
    }

    public void Attach(ElementGrid elementGrid, int elementIndex)
    {
        _elementGrid = elementGrid;
        _elementIndex = elementIndex;
        CreateContent(elementGrid, elementIndex);
    }

    public void Detach()
    {
        _elementGrid!.RemoveElementControls(_elementIndex);
        _elementGrid = null;
        _elementIndex = 0;
    }

    protected virtual void CreateContent(ElementGrid elementGrid, int elementIndex)
    {
    }

    public void Appearing()
    {
        OnAppearing();
    }

    protected virtual void OnAppearing()
    {
    }

    public void Refresh()
    {
        RefreshFromStatus();
    }

    protected virtual void RefreshFromStatus()
    {
    }
}
