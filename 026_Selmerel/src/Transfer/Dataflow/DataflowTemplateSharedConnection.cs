/*
 * Sets up the shared connection resource, edited through a database info page followed by the
 * shared connection options page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// This is intended for database connection.
	/// </summary>
	public class DataflowTemplateSharedConnection : DataflowTemplateResource
	{
        public DataflowTemplateSharedConnection()
		{
            Name = "SharedConnection";
            Descriptor = Localizable.FlowTemplates.SharedConnection;
            Image = IconManager.GetImage("DatabaseConnection");
            // Restates the Resource type set by the base; the base default icon has been replaced
            // by the database connection icon.
            TemplateType = FlowActionTemplateType.Resource;
        }

        public override System.Type[] GetEditorPages()
		{
            return new [] 
				{ 
                    typeof(WizardPageDataflowDbInfoBaseWPF), 
					typeof(WizardPageSharedConnectionOptionsWPF) 
				};
		}
	}
}
