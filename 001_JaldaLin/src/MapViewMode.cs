/*
 * Map view modes: normal, unlocked, or editing the background.
 */
namespace JaldaLin
{
    public enum MapViewMode
    {
        Normal,
        Unlocked,
        EditBackground,
    }
}
