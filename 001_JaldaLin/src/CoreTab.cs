/*
 * Base for tabs that supply their own toolbar buttons and make themselves visible at full opacity
 * when appearing.
 */
namespace JaldaLin;

public abstract class CoreTab : SelmerelTab
{
    public abstract IEnumerable<SelmerelImageButton> GetToolbarButtons();

    protected SelmerelCorePage CorePage => this.GetSuperParent<SelmerelCorePage>();

    protected override void OnAppearing()
    {
        Opacity = 0;
        IsVisible = true;
        Opacity = 1;
    }
}
