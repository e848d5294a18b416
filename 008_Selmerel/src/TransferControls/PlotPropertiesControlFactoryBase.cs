/*
 * Abstract base type with only a protected constructor, so it can be created only through a
 * subclass.
 */
using Selmerel.Controls;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.Visualization;

namespace Selmerel.TransferControls
{
    public abstract class PlotPropertiesControlFactoryBase
    {
        protected PlotPropertiesControlFactoryBase()
        {
        }
    }
}
