/*
 * Tab indices 0 to 3 of the bridge context popup.
 */
namespace JaldaLin
{
    public static class BridgeContextPopupTabs
    {
        public const int Manage = 0;
        public const int Crmx = 1;
        public const int WiFi = 2;
        public const int Node = 3;
    }
}
