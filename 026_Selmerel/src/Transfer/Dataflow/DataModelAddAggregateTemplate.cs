/*
 * Defines the aggregated-fact data model template, which takes its DataModel category, entity type
 * and tree renderer from DataModelTemplateBase and is kept out of the toolbox.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataModelAddAggregateTemplate : DataModelTemplateBase
    {
        public DataModelAddAggregateTemplate()
        {
            Name = "DataModelFactAggregate";
            Descriptor = Localizable.FlowTemplates.AggregatedFactWizard;
            // Replaces the IconMissing16 image the base constructor set, since that constructor
            // runs first.
            Image = IconManager.GetImage(Localizable.Images.DataModelAggregate);
            HideConfigParamOptions = true;
        }

        /// <summary>
        /// Hidden no matter what the base would allow.
        /// </summary>
        public override bool ShowInToolbox => false;

        public override Type[] GetEditorPages()
        {
            // Four pages: table info, aggregate functions, group-by fields, then granularity.
            return new[] {
                typeof(WizardPageAggregateTableInfoWPF),
                typeof(WizardPageAggregateFunctionSelectWPF),
                typeof(WizardPageGroupByFieldSelectWPF),
                typeof(WizardPageAggregateGranularitySelectWPF)
            };
        }
    }
}
