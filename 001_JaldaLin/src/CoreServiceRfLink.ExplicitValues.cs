/*
 * RF link states with fixed values 0 to 4.
 */
namespace JaldaLin
{
    public enum CoreServiceRfLink
    {
        RF_LINK_TX_IDLE =0,
        RF_LINK_TX = 1,	
        RF_LINK_RX = 2,
        RF_LINK_UNDEF = 3,
        RF_LINK_RX_IDLE = 4,
    }
}
