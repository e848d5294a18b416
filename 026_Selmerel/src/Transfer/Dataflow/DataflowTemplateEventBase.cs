/*
 * Abstract base that places every event template in the Events category, typed as Event, with the
 * missing-icon image unless a subclass replaces it.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public abstract class DataflowTemplateEventBase : DataflowTemplateBase
	{
		protected DataflowTemplateEventBase()
		{
			Category = Localizable.TemplateCategories.Events;
			TemplateType = FlowActionTemplateType.Event;
			Image = IconManager.MissingIconImage;
		}
	}
}
