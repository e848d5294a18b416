using Selmerel.Core.CommonAIModels;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

/// <summary>
/// Runs a layout fetch and repeats it when it fails or returns no regions, until the attempts run
/// out or the run is cancelled.
/// </summary>
public static class ReportLayoutCreator
{
	public const int MaxAttempts = 3;

	public static async Task<List<AutoLayoutRegionModel>> CreateLayoutsWithRetry(UdDocument report, Func<Task<List<AutoLayoutRegionModel>>> fetchLayouts, CancellationTokenSource tokenSource)
	{
		Exception lastError = null;
		for (int attempt = 1; attempt <= MaxAttempts && !tokenSource.IsCancellationRequested; attempt++)
		{
			try
			{
				List<AutoLayoutRegionModel> regions = await fetchLayouts();
				if (regions != null && regions.Count > 0)
				{
					return regions;
				}
				lastError = null;
			}
			catch (OperationCanceledException) when (tokenSource.IsCancellationRequested)
			{
				return null;
			}
			catch (Exception ex)
			{
				lastError = ex;
			}
		}
		if (lastError != null)
		{
			throw lastError;
		}
		return null;
	}
}
