/*
 * Sets up a resource template for a shared NoSql connection whose only editor page is the NoSql
 * connection wizard page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateNoSqlSharedConnection : DataflowTemplateResource
	{
	    public DataflowTemplateNoSqlSharedConnection()
		{
            // The base resource constructor has already run, so the icon set here replaces its
            // default, and the Resource type is assigned again with the same value.
            Name = "SharedNoSqlConnection";
            Descriptor = Localizable.FlowTemplates.SharedNoSqlConnection; 
            Image = IconManager.GetImage("NoSql");
            TemplateType = FlowActionTemplateType.Resource;
        }

        public override System.Type[] GetEditorPages()
		{
		    return new[] {typeof(WizardPageNoSqlConnectionWPF)};
		}
	}
}
