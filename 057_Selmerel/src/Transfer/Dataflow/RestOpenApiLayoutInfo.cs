/*
 * Describes a fixed REST layout to the layout and field editors. It returns the same Layout for
 * every object path and lists the field properties and data types that may be edited. Building and
 * refreshing do nothing, and RefreshDependent always reports false.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace  Selmerel.Transfer.Dataflow
{
    public class RestOpenApiLayoutInfo : IHasLayout, INamed, ISupportsFieldEditor, IRefreshesLayout, ISupportsBuildingLayouts
    {
        public BaseLayout Layout { get; set; }

        public bool SupportsTreeLayout => true;

        public bool SupportsDefaultLayout { get; set; }

        public bool SupportsLayoutSettings { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The path is ignored, so every path shares one layout.
        /// </summary>
        public BaseLayout GetLayout(string objectPath)
        {
            return Layout;
        }

        public bool RefreshDependent()
        {
            return false;
        }

        public void BuildLayout(IFlowContext context, LayoutBuildingModes mode)
        {
        }

        public void RefreshItemDataLayout(IFlowContext context)
        {

        }

        /// <summary>
        /// Returns a new array on each access.
        /// </summary>
        public FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.DefaultValue,
        };

        public DataType SupportedDataTypes => DataType.RestFillTypes;

        public LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;

        public bool IsDestination => false;

        public bool RefreshEnabled { get; set; } = true;
    }
}
