/*
 * Built-in time dimension that generates its table layout from TimeDimensionTableBuilder, using
 * the current DbInfo and TableInfo. It is given the Time dimension type, the
 * slowly-changing-dimension entity type, and a default table named "TimeDimension" in the
 * localized dbo schema. Both layout-building paths rebuild the whole layout, so refreshing
 * discards any layout edits.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    [FlowTemplateName("DmTime")] 
    public class DataModelItemDataTimeDimension : AbstractDataModelItemDataDateDimension
    {
        /// <summary>
        /// FromTime and ToTime both fall on the same day, running from its first second to its
        /// last.
        /// </summary>
        public DateTime FromTime { get; set; } = new(1901, 1, 1, 0, 0, 0);
        public DateTime ToTime { get; set; } = new(1901, 1, 1, 23, 59, 59);

        public string KeyFormat { get; set; } = "HH:mm:ss:tt";

        public bool IsDateOrTimeDimension { get; } = true;

        public DataModelItemDataTimeDimension()
        {
            DimensionType = DimensionType.Time;
            EntityType = DataModelEntityType.SlowlyChangingDimension;
            TableInfo = new TableInfo
            {
                Name = "TimeDimension",
                Schema = Localizable.Strings.dbo
            };
            Layout.Name = "TimeDimension";
        }

        public override FlowActionTemplateType TemplateType => base.TemplateType;

        /// <summary>
        /// Hides the base property: this one starts at 0, while the base one starts at 1, and which
        /// one is read depends on the static type used.
        /// </summary>
        public int FiscalYearStartMonth { get; set; }
        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                return GetDbFieldProperties();
            }
        }
        public TimeDimensionGrain Grain { get; set; }

        public override FieldPropertyTypes[] DisabledFieldProperties
        {
            get
            {
                return SupportedFieldProperties;
            }
        }

        public override bool DisableEditCommands => true;

        public override bool RefreshEnabled => false;

        public bool CanDeleteLayoutRows { get; set; }


        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            // The flow path assigns the built layout at once, while the protected overload below
            // only returns it for SetLayout.
            var layoutBuilder = new TimeDimensionTableBuilder(DbInfo, TableInfo, null);
            Layout = layoutBuilder.BuildDbLayout();
        }

        protected override DbLayout BuildLayout() => new TimeDimensionTableBuilder(DbInfo, TableInfo, null).BuildDbLayout();
    }
}
