/*
 * Init-only text settings that InfoBoxWPF.ShowOkCancelWithCustom copies into its custom
 * three-button dialog.
 */
namespace Selmerel.WindowsControls;

public class OkCancelCustomOptions
{
    public string Message { get; init; }
    public string Caption { get; init; }
    public string CustomButtonText { get; init; }
    public string OkButtonText { get; init; }
    public string CancelButtonText { get; init; }
}
