/*
 * Adds row controls, optionally labelled, and sends a float value to a target.
 */
namespace JaldaLin
{
    public interface IBrightnessTab
    {
        void AddElementControls(int rowIndex, params View[] controls);
        void AddElementControls(int rowIndex, Label label, params View[] controls);

        void SendValue(ITarget target, float value);
    }
}
