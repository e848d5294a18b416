using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// A status item that follows a running job's monitoring info.
	/// </summary>
	public interface IMonitorListener
	{
		void Update(IJobMonitoringInfo info);
	}
}
