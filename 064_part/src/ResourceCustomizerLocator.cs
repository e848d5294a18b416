/*
 * Exposes one shared ResourceCustomizer, created once when the type initializes, for every caller.
 */
using Infragistics.Shared;

internal class ResourceCustomizerLocator
{
    internal static readonly ResourceCustomizer Customizer = new ResourceCustomizer();
}
