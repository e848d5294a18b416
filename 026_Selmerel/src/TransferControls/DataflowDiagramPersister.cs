/*
 * Declares a dataflow persister that adds nothing to FlowDiagramPersister's behavior.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	class DataflowDiagramPersister : FlowDiagramPersister
	{

	}
}
