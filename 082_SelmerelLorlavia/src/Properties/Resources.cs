using System.Drawing;

namespace TransferUISkeleton.Properties
{
    // The images of the logon and splash forms; no image file ships, so each is a blank placeholder.
    internal static class Resources
    {
        internal static Bitmap comp21 => new Bitmap(1, 1);
        internal static Bitmap comp2centConnect => new Bitmap(1, 1);
        internal static Bitmap comp2rmConnect => new Bitmap(1, 1);
    }
}
