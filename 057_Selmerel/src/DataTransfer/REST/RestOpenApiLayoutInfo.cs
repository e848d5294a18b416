/*
 * Describes one layout of a REST item to the layout editor. It returns the single stored Layout
 * for any object path, lists the field properties and data types the editor may offer, and reports
 * that it is not a destination. Its build and refresh members do nothing, and RefreshDependent
 * returns false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public class RestOpenApiLayoutInfo : IHasLayout, ISupportsFieldEditor, IRefreshesLayout, ISupportsBuildingLayouts
    {
        public string Name { get; set; }
        public bool SupportsDefaultLayout { get; set; }

        public string ContentType { get; set; } = string.Empty;

        public bool IsOutputLayout { get; set; }

        public bool SupportsLayoutSettings { get; set; }

        public bool RefreshEnabled { get; set; } = true;

        public BaseLayout Layout { get; set; }

        public bool SupportsTreeLayout => true;

        /// <summary>
        /// objectPath is ignored, so every path gets the same Layout.
        /// </summary>
        public BaseLayout GetLayout(string objectPath)
        {
            return Layout;
        }

        public void BuildLayout(IFlowContext context, LayoutBuildingModes mode)  { }

        public async Task BuildLayoutAsync(IFlowContext context, LayoutBuildingModes mode) { }

        public bool RefreshDependent() { return false; }

        public void RefreshItemDataLayout(IFlowContext context) { }

        public virtual FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.DefaultValue,
        };

        /// <summary>
        /// Builds a new array from the full list of data types on each read.
        /// </summary>
        public IReadOnlyList<DataType> SupportedDataTypes => DataTypeExtensionMethods.AllTypes.ToArray();

        public LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;

        public bool IsDestination => false;
    }
}
