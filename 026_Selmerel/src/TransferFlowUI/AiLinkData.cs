/*
 * Link data for AI flow links with a fixed category, a pen width of 1 and a colour looked up from
 * resources when the data is built and again on each refresh, with the normal colour also used as
 * the brush colour.
 */
using System.Windows;
using System.Windows.Media;
using Selmerel.Transfer.Server.DiagramWPF;

namespace Selmerel.TransferFlowUI;

public class AiLinkData : BaseLinkData
{
    public AiLinkData()
    {
        Category = "AiLinkData";
        PenWidth = 1;
        NormalColor = GetAiFlowLinkColor();
        BrushColor = NormalColor;
    }

    public override void Refresh()
    {
        base.Refresh();
        // Colour and pen width are set again after the base refresh, so the base refresh cannot
        // leave other values in place.
        NormalColor = GetAiFlowLinkColor();
        PenWidth = 1;
        BrushColor = NormalColor;
    }

    /// <summary>
    /// Looks up the AiFlowLinkColor brush first in application resources, then through the main
    /// window's resource lookup; if neither yields a SolidColorBrush, or a lookup throws, a fixed
    /// fallback colour is returned, so a brush is always produced.
    /// </summary>
    private SolidColorBrush GetAiFlowLinkColor()
    {
        try
        {
            var solidColorBrush = Application.Current?.Resources["AiFlowLinkColor"] as SolidColorBrush;
            if (solidColorBrush is not null)
            {
                return solidColorBrush;
            }

            if (Application.Current?.MainWindow is not null &&
                Application.Current.MainWindow.FindResource("AiFlowLinkColor") is SolidColorBrush brush)
            {
                return brush;
            }

            return new SolidColorBrush(Color.FromRgb(0xaa, 0xab, 0xca));
        }
        catch
        {
            return new SolidColorBrush(Color.FromRgb(0xaa, 0xab, 0xca));
        }
    }
}
