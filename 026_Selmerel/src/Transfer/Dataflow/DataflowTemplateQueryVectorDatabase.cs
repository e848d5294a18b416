/*
 * Sets up the vector database query source, grouped under the vector database tag, limited in the
 * toolbox by product type and license, and edited through five pages from connection to search
 * options.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateQueryVectorDatabase : DataflowTemplateSource
    {
        public DataflowTemplateQueryVectorDatabase()
        {
            Name = "QueryVectorDb";
            Descriptor = Localizable.FlowTemplates.QueryVectorDatabase;
            Image = IconManager.GetImage("QueryVectorDB");
            GroupCategory = TagGroup.VectorDb;
        }

        /// <summary>
        /// True for any product that is not Free; for the Free product it is true only if the
        /// current license package licenses the "QueryVectorDb" item. Because || short-circuits,
        /// the license manager is consulted only for the Free product, so a Free install without
        /// that item gets false and the template stays hidden.
        /// </summary>
        public override bool ShowInToolbox => JaldaLinContext.ProductType != ProductType.Free ||
                                              JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("QueryVectorDb");

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof(WizardpageDataflowDbInfoAndSharedConnectionWPF),
                typeof(WizardPageDataFlowPickVectorQueryTableWPF),
                typeof(WizardPageLayoutEditorWPF),
                typeof(WizardPagePropertyGrid2),
                typeof(WizardPageVectorDbSearchOptions)
            };
        }
    }
}
