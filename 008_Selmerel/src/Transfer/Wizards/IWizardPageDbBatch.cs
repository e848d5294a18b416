/*
 * An editor page bound to a readable and writable TransferBatchTableCopy batch.
 */
namespace Selmerel.Transfer.Wizards;

internal interface IWizardPageDbBatch : IEditorPage
{
    TransferBatchTableCopy Batch { get; set; }
}
