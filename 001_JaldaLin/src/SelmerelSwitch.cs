/*
 * Switch preset with a gray on-colour, a white thumb and vertical centring.
 */
namespace JaldaLin
{
    public class SelmerelSwitch : Switch
    {
        public SelmerelSwitch()
        {
            OnColor = SelmerelColors.GrayColor;
            VerticalOptions = LayoutOptions.Center;
            ThumbColor = SelmerelColors.White;
        }
    }
}
