/*
 * A SplitContainer subclass that adds nothing beyond a parameterless constructor.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Selmerel.BaseControls
{
    public class SplitControl : SplitContainer
    {
        public SplitControl()
            : base()
        {
        }
    }
}
