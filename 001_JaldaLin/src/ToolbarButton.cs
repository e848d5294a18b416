/*
 * Square image button for toolbars, built from an explicit image name or a preset Type.
 */
#nullable enable
namespace JaldaLin;

public class ToolbarButton : SelmerelImageButton
{
    public enum Type
    {
        Share
    }

    private static string? ImageFromType(Type type)
    {
        switch (type)
        {
            case Type.Share:
                // iOS gets its own share icon.
                return SystemInfo.Current.IsIOS ? "toolbar_ic_action_share_ios.png" : "toolbar_ic_action_share.png";
        }

        // For any other value, the null image name makes the base constructor load no image.
        return null; 
    }
    public  ToolbarButton(Type type) : this(ImageFromType(type))
    {
    }
    public ToolbarButton(string? image, bool withLongPress=false) : base(image, withLongPress)
    {
        BackgroundColor     = SelmerelColors.DefaultBackgroundColor;

        // Both sides use StandardHeight, making the button square.
        WidthRequest        = SelmerelSizes.StandardHeight;
        HeightRequest       = SelmerelSizes.StandardHeight;


    }
}
