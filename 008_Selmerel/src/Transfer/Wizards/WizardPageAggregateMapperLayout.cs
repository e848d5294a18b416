/*
 * Record layout wizard page that uses an aggregate mapper fields editor. Its layout builder
 * toolbar has one command, which builds the layout from the dataflow.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferControls;
namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DatabaseConnectionPage", Title = "Record Layout",
    Tooltip = "Aggregate mapper layout editor")]
    public class WizardPageAggregateMapperLayout : WizardPageRecordLayout
    {
        public WizardPageAggregateMapperLayout()
        {
            FieldsEditor = new AggregateMapperLayoutFieldsEditor();
        }

        protected override void AddLayoutBuilderCommands(BarCommandLinkCollection links)
        {
            var barBuilder = new ToolBarBuilderBase();
            // Only this one link is added to the collection passed in.
            barBuilder.AddLink(links, CreateLayoutCommand(typeof(BuildLayoutFromDataFlowCommand)));
        }
    }
}
