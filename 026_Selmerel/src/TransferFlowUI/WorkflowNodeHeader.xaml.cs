/*
 * Header for workflow nodes. Once its template is applied, it registers its incoming and outgoing
 * ports with the node data.
 */
using Selmerel.UserInterface.WPF;
using Northwoods.GoXam;
using Northwoods.GoXam.Tool;
using Northwoods.GoXam.Visitor;
using System.Data.Common;
using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI
{
    public class WorkflowNodeHeader : BaseNodeHeader
    {
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Headers inside an Overview use an overview prefix so their keys stay separate from
            // the main diagram's. For Key N1 the keys are N1In and N1Out, or overviewN1In and
            // overviewN1Out inside the overview.
            string overview = this.FindVisualParent<Northwoods.GoXam.Diagram>() is Overview ? "overview" : string.Empty;

            var inputPort = Template.FindName("IncomingPort", this) as FrameworkElement;
            var outputPort = Template.FindName("OutgoingPort", this) as FrameworkElement;

            // Without BaseNodeData as DataContext nothing is registered, and each port is added
            // only if the template defines it.
            if (DataContext is not BaseNodeData data)
            {
                return;
            }

            if (inputPort != null)
            {
                data.AddToDictionary(overview + data.Key + "In", inputPort);
            }

            if (outputPort != null)
            {
                data.AddToDictionary(overview + data.Key + "Out", outputPort);
            }
        }
    }
}
