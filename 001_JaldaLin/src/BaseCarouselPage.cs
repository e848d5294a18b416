/*
 * Base carousel page; RenderData is an empty hook for subclasses to display data.
 */
namespace JaldaLin;

public class BaseCarouselPage<TPageData> : Grid
{
    public virtual void RenderData(TPageData data, int index, bool isArrange = false)
    { }
}
