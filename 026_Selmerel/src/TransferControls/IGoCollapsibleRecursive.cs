/*
 * Extends IGoCollapsible with a collapse that can also recurse.
 */
using Northwoods.Go;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public interface IGoCollapsibleRecursive :
        IGoCollapsible
    {
        void Collapse(bool recursive);
    }
}
