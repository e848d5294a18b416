/*
 * Abstract base for layout-tree commands, filing each under the "Layout Tree" category and naming
 * it after its runtime class.
 */
using System.ComponentModel;
using Selmerel.IDE;

namespace Selmerel.TransferControls
{
    public abstract class LayoutTreeCommandBase : CommandBase
    {
        public LayoutTreeCommandBase()
        {
            Category = "Layout Tree";
            Name = GetType().Name;
        }

        public LayoutTree LayoutTree { get; set; }
    }
}
