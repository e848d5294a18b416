/*
 * Label preset with the shared white text colour and Small font size.
 */
namespace JaldaLin
{
    public class SelmerelLabel : Label
    {
        public SelmerelLabel()
        {
            TextColor = SelmerelColors.WhiteTextColor;
            FontSize = SelmerelSizes.Small;
        }
    }
}
