using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Core.AI;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI;

/// <summary>
///  Defines a client context for interacting with the AI report miner window.
/// </summary>
/// <seealso cref="AiClientContext" />
public class ReportMinerClientContext : AiClientContext, IReportMinerClientContext
{
	#region Properties

	/// <summary>
	/// Gets a value indicating the category.
	/// </summary>
	/// <value>The category.</value>
	public override string Category => base.Category + ".Report Miner";

	#endregion

	public AiReportMinerWindowInfo GetAiReportMinerWindowInfo(AiReportMinerWindowOptions options)
	{
		if (SelectedDocument is UserControl windowControl && !windowControl.Dispatcher.CheckAccess())
			return windowControl.Dispatcher.Invoke(() => GetAiReportMinerWindowInfo(options));

		if (SelectedDocument is DocumentWindowReportMiningWPF reportWindow)
			return ((IReportMinerDocumentWindowDescriptor)reportWindow.GetDescriptor()).GetAiReportMinerWindowInfo();

		return new AiReportMinerWindowInfo();
	}
}
