/*
 * Default node header that adds nothing to BaseNodeHeader, so its appearance and behavior come
 * entirely from that base class.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shell;

namespace Selmerel.TransferFlowUI
{
    public class NodeHeader : BaseNodeHeader

    {
        public NodeHeader()
        {
        }
    }
}
