/*
 * An editor page bound to a readable and writable TransferBatch instance.
 */
namespace Selmerel.Transfer.Wizards;

internal interface IWizardPageRegularBatch : IEditorPage
{
    TransferBatch Batch { get; set; }
}
