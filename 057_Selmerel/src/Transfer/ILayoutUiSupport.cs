/*
 * Flags which UI features a layout supports and updates dependencies for a given BaseField.
 */
namespace Selmerel.Transfer
{
    public interface ILayoutUiSupport
    {
        bool SupportsGridMapping { get;  }
        bool SupportsSourcePreview { get; }
        bool SupportsQuickStats { get; }

        void UpdateFieldDependencies(BaseField field);
    }
}
