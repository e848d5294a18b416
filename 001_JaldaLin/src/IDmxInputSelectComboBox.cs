/*
 * Combo box of int keys and labels, with one value kept always selectable.
 */
namespace JaldaLin
{
    public interface IDmxInputSelectComboBox
    {
        int Value { get; set; }
        int AlwaysSelectableValue { get; set; }
        event Action? ValueChanged;
        void UpdateItems(Dictionary<int, string> values);
    }
}
