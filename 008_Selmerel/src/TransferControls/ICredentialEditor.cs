/*
 * An editor that exposes a readable and writable DataflowItemDataRest as its current instance.
 */
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls;

public interface ICredentialEditor
{
    DataflowItemDataRest CurrentInstance { get; set; }
}
