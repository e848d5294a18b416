namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Whether the embedded CefSharp browser could be initialised; the start sets it.
    /// </summary>
    public class BrowserControl
    {
        public static bool CefSharpSupport { get; set; }
    }
}
