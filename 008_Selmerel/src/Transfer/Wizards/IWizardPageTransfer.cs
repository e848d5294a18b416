/*
 * An editor page bound to a readable and writable TransferSetting instance.
 */
namespace Selmerel.Transfer.Wizards;

internal interface IWizardPageTransfer : IEditorPage
{
    TransferSetting Setting { get; set; }
}
