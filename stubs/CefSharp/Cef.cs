// Stand-in for CefSharp (no registry serves it; a browser engine is not rebuilt), written from the calls this product
// makes; not the vendor's code. The settings are kept; no engine starts, so Initialize answers false.
namespace CefSharp
{
    public abstract class CefSettingsBase
    {
        public string BrowserSubprocessPath { get; set; }
    }

    public static class CefSharpSettings
    {
        public static bool ShutdownOnExit { get; set; }
        public static bool SubprocessExitIfParentProcessClosed { get; set; }
    }

    public static class Cef
    {
        public static bool Initialize(CefSettingsBase settings, bool performDependencyCheck, object browserProcessHandler) => false;
    }
}

namespace CefSharp.WinForms
{
    public class CefSettings : CefSettingsBase { }
}
