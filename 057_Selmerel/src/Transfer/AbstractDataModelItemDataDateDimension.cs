/*
 * Base for built-in date dimensions whose layout comes from a builder each subclass supplies:
 * SetLayout stores whatever the abstract BuildLayout returns as the item's Layout. Every field
 * property it offers is also reported as disabled, and edit commands and refresh are switched off,
 * so the generated layout is not edited by hand.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [Serializable]
    public abstract class AbstractDataModelItemDataDateDimension : DataModelItemDataBuiltInDimension ,ICanDeleteLayoutRows , IDateTimeDimension, IBuiltInEntity
    {
        public int FiscalYearStartMonth { get; set; } = 1;

        public DateTime FromDate { get; set; } = new(1901, 1, 1);

        public DateTime ToDate { get; set; } = new(2099, 1, 1);

        public bool IsDateOrTimeDimension { get; } = true;

        protected AbstractDataModelItemDataDateDimension() {}

        /// <summary>
        /// Subclasses build the full layout here; nothing in this class calls it except SetLayout.
        /// </summary>
        protected abstract DbLayout BuildLayout();

        public override FlowActionTemplateType TemplateType => base.TemplateType;

        protected override MetaUsage SingleMetaUsage => MetaUsage.None;

        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                return GetDbFieldProperties();
            }
        }

        public override FieldPropertyTypes[] DisabledFieldProperties
        {
            get
            {
                // Returning the whole supported list disables every property the editor shows.
                return SupportedFieldProperties;
            }
        }
        
        public override bool DisableEditCommands => true;

        public override bool CanDeleteLayoutRows { get; set; }

        public override bool RefreshEnabled => false;

        public void SetLayout() => Layout = BuildLayout();
    }
}
