/*
 * Maps the bridge's RF link status, given as a text line or as an integer, onto one enum, and
 * tells whether that status counts as idle.
 */
namespace JaldaLin
{
    public enum CoreServiceRfLink
    {   
        RF_LINK_UNDEF,
        RF_LINK_TX_IDLE, // TX: IDLE
        RF_LINK_TX, // TX: ...
        RF_LINK_RX_IDLE, // RX: NO LINK
        RF_LINK_RX, // RX: ...
    }
    
    public static class CoreServiceRfLinkFactory
    {
        public static CoreServiceRfLink FromString(string status)
        {
            // The exact idle strings must be tested before their prefixes, or "TX: IDLE" would
            // fall into the generic "TX: " case. A null status throws here.
            if (status.Equals("TX: IDLE"))
            {
                return CoreServiceRfLink.RF_LINK_TX_IDLE;
            }
            
            if (status.StartsWith("TX: ", StringComparison.InvariantCulture))
            {
                return CoreServiceRfLink.RF_LINK_TX;
            }
            
            if (status.Equals("RX: NO LINK"))
            {
                return CoreServiceRfLink.RF_LINK_RX_IDLE;
            }

            if (status.StartsWith("RX: ", StringComparison.InvariantCulture))
            {
                return CoreServiceRfLink.RF_LINK_RX;
            }

            // A "STOPPED" status is reported as transmit-idle.
            if (status.StartsWith("STOPPED", StringComparison.InvariantCulture))
            {
                return CoreServiceRfLink.RF_LINK_TX_IDLE;
            }

            return CoreServiceRfLink.RF_LINK_UNDEF;
        }

        public static CoreServiceRfLink FromInt32(int status)
        {
            // Zero or any negative value is idle; every positive value means transmitting.
            if (status <= 0)
            {
                return CoreServiceRfLink.RF_LINK_TX_IDLE;
            }

            return CoreServiceRfLink.RF_LINK_TX;
        }

        public static bool IsRfIdle(CoreServiceRfLink rfLinkStatus)
        {
            // Only the two idle values count; RF_LINK_UNDEF is not treated as idle.
            return rfLinkStatus is CoreServiceRfLink.RF_LINK_TX_IDLE or CoreServiceRfLink.RF_LINK_RX_IDLE;
        }
    }
}
