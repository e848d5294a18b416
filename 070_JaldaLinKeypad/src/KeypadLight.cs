/*
 * Data fields of a light; SetAddr holds the addresses of its target sets, with 0 for an empty
 * slot.
 */
namespace JaldaLin.Keypad
{
    public partial class KeypadLight
    {
        public long SelmerelLightUuid;

        public State State;

        public int FixtureNumber;
        public int[] SetAddr;
    }
}
