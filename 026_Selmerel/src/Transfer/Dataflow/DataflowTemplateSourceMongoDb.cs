/*
 * Describes a MongoDB source template that sits in the Sources category and is shown in the
 * toolbox. The constructor sets its identity, makes its node start collapsed and tags it with the
 * Source template type. GetEditorPages leads the user through the connection, collection metadata,
 * filter and sort pages, in that order.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceMongoDb : DataflowTemplateSource
    {
        public DataflowTemplateSourceMongoDb()
        {
            Category = Localizable.TemplateCategories.Sources;
            Name = "MongoDbSource";
            Descriptor = Localizable.FlowTemplates.MongoDbSource;
            IsDefaultExpanded = false;
            TemplateType = FlowActionTemplateType.Source;
            Image = IconManager.GetImage("MongoDb");
        }

        public override bool ShowInToolbox => true;

        public override Type[] GetEditorPages()
        {
            return
            [
                typeof(WizardPageMongoConnectionWPF),
                typeof(WizardPageMongoCollectionsMetaWPF),
                typeof(WizardPageMongoFilterWPF),
                typeof(WizardPageMongoSortWPF)
            ];
        }
    }
}
