/*
 * Sets up the Cassandra source, always shown in the toolbox, edited through connection, table
 * choice, table layout and CQL where pages.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceCassandra : DataflowTemplateSource
    {
        public DataflowTemplateSourceCassandra()
        {
            // Category and type restate what the source base already set; default expansion is set
            // to false explicitly.
            Category = Localizable.TemplateCategories.Sources;
            Name = "CassandraSource";
            Descriptor = Localizable.FlowTemplates.CassandraSource;
            IsDefaultExpanded = false;
            TemplateType = FlowActionTemplateType.Source;
            Image = IconManager.GetImage("Cassandra");
        }

        /// <summary>
        /// Always true whatever the product type, unlike the ADO source, which is hidden in the
        /// Free product.
        /// </summary>
        public override bool ShowInToolbox => true;

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof (WizardPageCassandraConnectionWPF),
                typeof (WizardPageCassandraPickTableWPF),
                typeof (WizardPageCassandraTableLayoutWPF),
                typeof (WizardPageCassandraCqlWhereWPF)
            };
        }
    }
}
