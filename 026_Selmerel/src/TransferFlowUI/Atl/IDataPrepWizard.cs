/*
 * Contract for a data prep wizard: setting control properties, removing and resizing controls, and
 * reporting errors.
 */
namespace Selmerel.TransferFlowUI.Atl
{
    public interface IDataPrepWizard
    {
        void SetControlProperties();
        void RemoveControls();
        void ResizeWizardControls();
        bool DoesWizardContainAnyError();
    }
}
