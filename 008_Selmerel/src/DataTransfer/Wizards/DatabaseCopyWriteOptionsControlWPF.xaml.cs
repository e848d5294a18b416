using Selmerel.BaseControls;

namespace Selmerel.DataTransfer.Wizards;

/// <summary>
/// Interaction logic for DatabaseCopyWriteOptionsControlWPF.xaml
/// </summary>
public partial class DatabaseCopyWriteOptionsControlWPF : BaseDataFlowItemEditorControlWPF
{
}
