/*
 * Abstract base for source templates: it sets the sources category, the Source type and a default
 * icon, and appends six marking commands to every source's context commands.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    abstract public class DataflowTemplateSource : DataflowTemplateWithMeta 
	{
        protected DataflowTemplateSource()
		{
            Category = Localizable.TemplateCategories.Sources;
            Image = IconManager.GetImage("BatchNew16.Image");
			TemplateType = FlowActionTemplateType.Source;

            // AddRange appends, so commands a subclass adds afterwards, as the data model and EDI
            // sources do, come after these six.
            ContextCommandTypes.AddRange(new ICommand[] 
            {
                new FlowCommandMarkSource(),
                new FlowCommandMarkTransformation(),
                new FlowCommandMarkSingleton(),
                new FlowCommandMarkWorkflowSingleton(),
                new FlowCommandMarkLoop(),
                new FlowCommandMarkSubflowInput(),
            });
        }
    }
}
