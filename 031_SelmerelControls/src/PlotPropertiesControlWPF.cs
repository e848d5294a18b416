/*
 * Shared base for plot-specific property editors: it exposes the action's plot properties and its
 * layout field names, maps a stored field name back to a position, and leaves the navigation
 * checks to each subclass.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Visualization;
using Selmerel.Transfer.Dataflow;
using Selmerel.BaseControls;

namespace Selmerel.Controls
{
    public abstract class PlotPropertiesControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public virtual PlotType PlotType { get; set; }

        protected PlotPropertiesBase PlotProperties => ((DataflowItemDataVisualization)Action).PlotProperties;

        /// <summary>
        /// Rebuilt from the layout on every access, so it always reflects the current fields.
        /// </summary>
        protected string[] LayoutFields => ((DataflowItemDataVisualization)Action).Layout.Fields.GetNames().ToArray();

        public void SetSortInput()
        {
            ((DataflowItemDataVisualization)Action).SortInput = PlotProperties.NeedsSorting;
        }

        public virtual void ToggleDataField(bool state) {}

        /// <summary>
        /// Returns the field's position and name when it is in the layout, otherwise the first
        /// field; the fallback reads LayoutFields[0], so callers must make sure at least one field
        /// exists.
        /// </summary>
        protected (int Index, string Name) GetFieldNameAndIndex(string currentField)
        {
            (int Index, string Name) result;
            var currentIndex = LayoutFields.IndexOf(currentField);
            
            if (currentIndex != -1)
            {
                result = (currentIndex, LayoutFields[currentIndex]);
            }
            else
            {
                result = (0, LayoutFields[0]);
            }

            return result;
        }

        public abstract bool CanMoveNext();

        public abstract bool CanMoveBack();
    }
}
