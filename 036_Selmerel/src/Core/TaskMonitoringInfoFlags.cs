/*
 * Monitoring options whose values are powers of two, so ShowIndex | ShowError gives 5.
 */
namespace Selmerel.Core
{
	public enum TaskMonitoringInfoFlags
	{
		None  = 0,
		ShowIndex = 1,
		ShowPercent = 2,
		ShowError = 4
	}
}
