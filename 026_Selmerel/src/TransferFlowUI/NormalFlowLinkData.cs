/*
 * Recolours normal flow links by type after the base refresh: error-sink links orange,
 * unconditional links a fixed RGB colour, and any other type the base normal colour.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI;

public class NormalFlowLinkData : FlowLinkData
{
    private readonly Brush _ErrorSinkColor = Brushes.Orange;
    private readonly Brush _UnconditionalColor = new SolidColorBrush(Color.FromRgb(0, 59, 192));

    public NormalFlowLinkData()
    {
        base.Category = "NormalFlowLinkData";
    }

    public override void Refresh()
    {
        base.Refresh();
        // Success and error links keep the colour base.Refresh gave them. Only the other link
        // types are recoloured here.
        if (Connector?.LinkType is not (FlowDocumentLinkType.Normal or FlowDocumentLinkType.Error))
        {
            if (Connector?.LinkType == FlowDocumentLinkType.ErrorSink)
            {
                BrushColor = _ErrorSinkColor;
            }
            else if (Connector?.LinkType == FlowDocumentLinkType.Unconditional)
            {
                BrushColor = _UnconditionalColor;
            }
            else
            {
                // A null Connector also ends up here, because its null LinkType passes the outer
                // test and matches neither branch above.
                BrushColor = base.NormalColor;
            }
        }
    }
}
