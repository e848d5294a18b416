/*
 * Sets up the data model source, edited through a data model connection page and a query layout
 * page, with a preview SQL command added to its context commands.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceDataModel : DataflowTemplateSource
    {
        public DataflowTemplateSourceDataModel()
        {
            Name = "DataModelSource";
            Descriptor = Localizable.FlowTemplates.DataModelSource;
            Image = IconManager.GetImage("DataModelPage");
            // Appended after the six marking commands that the source base adds.
            ContextCommandTypes.AddRange(new[]
            {
                new FlowCommandPreviewSQL(),
            });
        }

        /// <summary>
        /// The first page is named in full even though its namespace is imported.
        /// </summary>
        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof(Selmerel.Transfer.Wizards.WizardPageDataflowAdmDbInfoAndSharedConnectionWPF),
                typeof(WizardPageLayoutQuerySourceWPF)
            };
        }
    }
}
