/*
 * Port used for mapping between tree nodes; its Paint override only calls the base.
 */
using System.Drawing;
using Northwoods.Go;
namespace Selmerel.TransferControls
{
    class MapPort : FlowPortBase
    {
        public override void Paint(System.Drawing.Graphics g, GoView view)
        {
            base.Paint(g, view);
        }
    }
}
