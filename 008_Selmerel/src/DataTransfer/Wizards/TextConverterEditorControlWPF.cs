using Selmerel.BaseControls;

namespace Selmerel.DataTransfer.Wizards;

/// <summary>
/// Editor control of WizardPageTextConverterWPF; it adds nothing to the base flow item editor, since the
/// text converter's settings are edited in the property grid.
/// </summary>
public class TextConverterEditorControlWPF : BaseDataFlowItemEditorControlWPF
{
}
