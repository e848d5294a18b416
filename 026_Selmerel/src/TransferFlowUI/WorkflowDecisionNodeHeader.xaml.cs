/*
 * Header for decision nodes. Once its template is applied, it registers its incoming, yes and no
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
	public class WorkflowDecisionNodeHeader : BaseNodeHeader
	{
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Headers drawn inside an Overview get an overview prefix, so their ports register
			// under keys separate from the main diagram's. For Key N1 the keys are N1In, N1OutYes
			// and N1OutNo, or overviewN1In and so on inside the overview.
			string overview = this.FindVisualParent<Northwoods.GoXam.Diagram>() is Overview ? "overview" : string.Empty;

			var inputPort = Template.FindName("IncomingPort", this) as FrameworkElement;
			var outYesPort = Template.FindName("OutYesPort", this) as FrameworkElement;
			var outNoPort = Template.FindName("OutNoPort", this) as FrameworkElement;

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

			if (outYesPort != null)
			{
				data.AddToDictionary(overview + data.Key + "OutYes", outYesPort);
			}

			if (outNoPort != null)
			{
				data.AddToDictionary(overview + data.Key + "OutNo", outNoPort);
			}
		}
	}

}
