/*
 * A subclass of FlowColors that adds no members and inherits everything unchanged.
 */
using Selmerel.Transfer.DataModel;

namespace Selmerel.TransferControls;

public class DataFlowColors : FlowColors
{
}
