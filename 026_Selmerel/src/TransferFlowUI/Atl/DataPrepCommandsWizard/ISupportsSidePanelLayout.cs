/*
 * Marks a control whose layout can be set from an integer width.
 */
namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public interface ISupportsSidePanelLayout
    {
        void SetLayout(int width);
    }
}
