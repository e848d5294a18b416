/*
 * Source for generating a layout; None is 0, the default.
 */
namespace Selmerel.Core;

public enum LayoutGenerateOption
{
    None,
    InputSampleText,
    RunRequest,
    DefaultLayout,
    LayoutSettings,
    FilePath,
}
