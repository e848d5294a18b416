// Stand-in for Avalonia XPF (WPF hosted on Avalonia, used by the designer on the Mac), written from the calls this product makes; not the vendor's code.
namespace AvaloniaUI.Xpf.WpfAbstractions
{
    public static class XpfWpfAbstraction
    {
        // No XPF host runs here: a WPF window has no Avalonia window behind it.
        public static Avalonia.Controls.Window GetAvaloniaWindowForWindow(System.Windows.Window window) => null;
    }
}
