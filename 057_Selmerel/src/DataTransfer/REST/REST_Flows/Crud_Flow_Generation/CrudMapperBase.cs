/*
 * Base for the mappers that add field maps to a CRUD flow; every mapper applies unless a subclass
 * overrides IsApplicable.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public abstract class CrudMapperBase : IAddMapsToCrudFlow
	{
		public abstract void AddMaps(RDataflowDocument document);

		protected void AddAnchorMap(RDataflowDocument doc, string prefix)
		{
			var source = Localizable.FlowTemplates.RestInput.Prefix;
			// A user anchor map links the REST input action to the action with the given prefix.
			var anchorMap = new FlowDocumentItemMap(source, prefix, MapType.UserAnchor);
			doc.Maps.Add(anchorMap);
		}

		public virtual bool IsApplicable => true;
	}
}
