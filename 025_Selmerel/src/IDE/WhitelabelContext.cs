/*
 * One shared instance is built in the static constructor with default settings, which callers may
 * replace through Settings.
 */
namespace Selmerel.IDE;

public class WhitelabelContext
{
    static WhitelabelContext()
    {
        Instance = new WhitelabelContext();
        Instance.Settings = new ApplicationDifferentiatorSettings();
    }
    public static WhitelabelContext Instance { get; }

    public ApplicationDifferentiatorSettings Settings { get; set; }
}
