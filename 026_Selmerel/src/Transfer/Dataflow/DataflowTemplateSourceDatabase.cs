/*
 * Sets up the database table source, grouped under the database tag and edited through connection,
 * table choice, layout editor and where clause pages.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceDatabase : DataflowTemplateSource
    {

        public DataflowTemplateSourceDatabase()
        {
            Name = "DatabaseSource";
            Descriptor = Localizable.FlowTemplates.DatabaseSource;
            Image = IconManager.GetImage("DBTableSource");
            
            GroupCategory = TagGroup.Database;
        }

        /// <summary>
        /// The connection page is fully qualified because Selmerel.DataTransfer.Wizards is not
        /// imported in this file.
        /// </summary>
        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof(Selmerel.DataTransfer.Wizards.WizardPageDataflowDbInfoAndSharedConnectionWPF),
                typeof (WizardPageDataFlowPickTableSourceWPF),
                typeof(WizardPageLayoutEditorWPF),
                typeof(WizardPageWhereClauseWPF)
            };
        }
    }
}
