namespace JaldaLin
{
    public class SelmerelMicroLabel : Label
    {
        /// <summary>
        /// Same as SelmerelLabel but at the Micro size.
        /// </summary>
        public SelmerelMicroLabel()
        {
            TextColor = SelmerelColors.WhiteTextColor;
            FontSize = SelmerelSizes.Micro;
        }
    }
}
