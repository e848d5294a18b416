/*
 * Flow document link with Start and End strings, a link type and a unique id.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public interface IFlowDocumentLink : IFlowDocumentItem, IHasUniqueId
	{
		string Start { get; set; }

		string End { get; set; }	

		FlowDocumentLinkType LinkType { get; set; }	
	}
}
