/*
 * Holds the process-wide UI toolkit choice that every factory lookup reads, defaulting to Wpf.
 */
using Selmerel.UserInterface.Enums;

namespace Selmerel.UserInterface.Enums;

public static class UiFactoryTypeCurrent
{
    public static UiFactoryType UiFactoryType { get; set; } = UiFactoryType.Wpf;
}
