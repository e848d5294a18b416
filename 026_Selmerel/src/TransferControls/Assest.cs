/*
 * Defines the two control-map modes, None and Anchor, used by the API flow view.
 */
using System.Windows;
using Selmerel.Transfer;


namespace Selmerel.TransferControls
{
 public class Assest
    {
        public enum ControlMapType
        {
            None,
            Anchor
        }
        
    }
    
}
