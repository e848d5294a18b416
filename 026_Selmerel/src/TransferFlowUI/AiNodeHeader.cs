/*
 * A header for AI nodes that adds nothing to BaseNodeHeader.
 */
using System.Windows;

namespace Selmerel.TransferFlowUI
{
    public class AiNodeHeader : BaseNodeHeader
    {     

        public AiNodeHeader()
        {
            
        }
    }
}
