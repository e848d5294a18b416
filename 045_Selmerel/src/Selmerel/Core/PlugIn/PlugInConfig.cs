/*
 * Holds plug-in names to register and class names to preload; both lists start empty and are
 * filled through their getters.
 */
namespace Selmerel.Core.PlugIn
{
    [Serializable]
    public class PreloadClass
    {
        public string AssemblyPath;
        public string ClassName;
    }

    [Serializable]
    public class PlugInConfig
    {
        public List<string> RegisteredPlugInNames { get; } = new List<string>();
        public List<string> PreloadClasses { get; } = new List<string>();
    }
}
