/*
 * Describes a stateless staging table destination in the data warehouse category, tagged with the
 * HiddenFromPackagesOtherThanDataModel group. Its editor asks for the database connection, then
 * the staging table settings, then the layout.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateStagingTable : DataflowTemplateDestination
    {
        public DataflowTemplateStagingTable()
        {
            Name = "StagingTable";
            Descriptor = Localizable.FlowTemplates.StagingTable;
            Image = IconManager.GetImage("IconStagingTable");
            GroupCategory = TagGroup.HiddenFromPackagesOtherThanDataModel;
            Category = Localizable.TemplateCategories.DataWarehouse;
            IsStateless = true;
        }
        
        /// <summary>
        /// The template is visible only when the base class would show it and the current license
        /// package licenses the ModuleDatamodel item. The &amp;&amp; short-circuits, so the license
        /// is not checked when the base already returns false.
        /// </summary>
        public override bool ShowInToolbox => base.ShowInToolbox && JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleDatamodel");

        public override Type[] GetEditorPages()
        {
            return new Type[]
            {
                typeof(WizardpageDataflowDbInfoAndSharedConnectionWPF),
                typeof(WizardPageStagingTableWPF),
                typeof(WizardPageLayoutEditorWPF)
            };
        }
    }
}
