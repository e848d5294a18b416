/*
 * A workflow link drawn with a fixed pen width of 3, orthogonal segments that avoid nodes, and no
 * arrow, coloured red for error-sink links and green otherwise.
 */
using Selmerel.TransferControls;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI;

public class WorkflowLinkData : BaseLinkData
{
    public const float NormalLinkWidth = 3f;

    private static readonly Brush ErrorFlowColor = Brushes.Red;
    private static readonly Brush NormalFlowColor = Brushes.Green;

    public WorkflowLinkData()
    {
        base.Category = "WorkflowLinkData";
    }

    public override void Refresh()
    {
        // Connector must not be null here. The colour is chosen before base.Refresh runs.
        var link = Connector;
        if (link.LinkType == Core.FlowDocumentLinkType.ErrorSink)
        {
            NormalColor = ErrorFlowColor;
        }
        else
        {
            NormalColor = NormalFlowColor;
        }
        base.Refresh();
    }

    protected override void Init()
    {
        base.Init();
        this.Orthogonal = true;
        this.ToArrow = false;
        this.PenWidth = NormalLinkWidth;
        this.AvoidsNodes = true;
    }
}
