/*
 * A triangle shape type that only calls the base constructor.
 */
using System.Windows.Forms;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    internal class GoCustomPort : GoTriangle
    {
        public GoCustomPort()
            : base()
        {
        }
    }
}
