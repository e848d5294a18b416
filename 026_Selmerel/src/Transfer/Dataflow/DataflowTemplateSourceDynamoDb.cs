/*
 * Sets up the DynamoDb source, always shown in the toolbox, edited through connection, table
 * choice, table layout and partial where pages, the same layout as the Cassandra source.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceDynamoDb : DataflowTemplateSource
    {
        public DataflowTemplateSourceDynamoDb()
        {
            // Category and type restate the source base; default expansion is set to false
            // explicitly.
            Category = Localizable.TemplateCategories.Sources;
            Name = "DynamoDbSource";
            Descriptor = Localizable.FlowTemplates.DynamoDbSource;
            IsDefaultExpanded = false;
            TemplateType = FlowActionTemplateType.Source;
            Image = IconManager.GetImage("DynamoDb");
        }

        /// <summary>
        /// Always true, regardless of product type.
        /// </summary>
        public override bool ShowInToolbox => true;

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof (WizardPageDynamoConnectionWPF),
                typeof (WizardPageDynamoDbPickTableWPF),
                typeof (WizardPageDynamoDbTableLayoutWPF),
                typeof (WizardPageDynamoDbPartialWhereWPF)
            };
        }
    }
}
