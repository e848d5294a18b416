/*
 * A data-model link for virtual relationships; one constructor stores the given relationship as
 * its connector.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI;

public class VirtualDataModelLinkData : DataModelLinkData
{
	public VirtualDataModelLinkData()
	{
	}

	public VirtualDataModelLinkData(FlowDocumentItemRelationship connector)
		: this()
	{
		base.RelationshipConnector = connector;
	}
}
