namespace JaldaLin
{
    public class SetLightSelectionPage : LightSelectionPage
    {
        /// <summary>
        /// The filter keeps only lights with no slot in this set address, so a light cannot be
        /// added twice.
        /// </summary>
        public SetLightSelectionPage(int setAddress) : base(
            // do not accept lights that are already in the same set
            l => DataService.GetLightSetIndex(l, setAddress) < 0,
            true)
        { }
    }
}
