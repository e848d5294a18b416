/*
 * Three data model templates for fact, dimension and aggregate tables. They differ only in name
 * key, localized descriptor and icon. Each returns the same four editor page types in the same
 * order, ending with the dimension table info page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataModelTemplateFact : DataModelTemplateBase
    {
        public DataModelTemplateFact()
        {
            // The name is a fixed key, separate from the localized descriptor shown to users.
            Name = "DmFact";
            Descriptor = Localizable.FlowTemplates.DataModelTemplateFact;
            Image = IconManager.GetImage(Localizable.Images.DataModelFact);
        }

        public override Type[] GetEditorPages()
        {
            // The editor receives page types rather than instances. This list matches the
            // dimension and aggregate templates page for page.
            return new[] {typeof(WizardPageDataModelTableInfoWPF), typeof(WizardPageDataModelLayout), typeof(WizardPageDataModelIndexListEditorWPF), typeof(WizardPageDimensionTableInfo) };
        }
    }

    public class DataModelTemplateDimension : DataModelTemplateBase
    {
        public DataModelTemplateDimension()
        {
            Name = "DmDimension";
            Descriptor = Localizable.FlowTemplates.DataModelTemplateDimension;
            Image = IconManager.GetImage(Localizable.Images.DataModelDimension);
        }

        public override Type[] GetEditorPages()
        {
            return new[] { typeof(WizardPageDataModelTableInfoWPF), typeof(WizardPageDataModelLayout), typeof(WizardPageDataModelIndexListEditorWPF), typeof(WizardPageDimensionTableInfo) };
        }
    }

    public class DataModelTemplateAggregate : DataModelTemplateBase
    {
        public DataModelTemplateAggregate()
        {
            Name = "DmAggregate";
            Descriptor = Localizable.FlowTemplates.DataModelTemplateAggregate;
            Image = IconManager.GetImage(Localizable.Images.DataModelAggregate);
        }

        public override Type[] GetEditorPages()
        {
            return new[] { typeof(WizardPageDataModelTableInfoWPF), typeof(WizardPageDataModelLayout), typeof(WizardPageDataModelIndexListEditorWPF), typeof(WizardPageDimensionTableInfo) };
        }
    }

}
