/*
 * Sets up the record level Log step, a data profiling template typed as Log and expanded by
 * default, edited through the layout editor and then the record level log page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateRecordLevelLog : DataflowTemplateProfileBase
	{
        public DataflowTemplateRecordLevelLog()
	    {
            // The type is set here because the profile base sets only the category.
            TemplateType = FlowActionTemplateType.Log;
	        Image = IconManager.GetImage("RecordLevelLog");
	        IsDefaultExpanded = true;
            Name = "Log";
            Descriptor = Localizable.FlowTemplates.Log;
	    }
		
		public override System.Type[] GetEditorPages()
		{
            return new [] 
            { 
                typeof(WizardPageLayoutEditorWPF), 
                typeof(WizardPageRecordLevelLogWPF) 
            };
        }
	}
}
