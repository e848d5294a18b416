namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// A label that shows one kind of monitoring value (MonitorContainer.GetText).
	/// </summary>
	public interface IMonitorLabel
	{
		MonitoringInfoType MonitoringInfoType { get; set; }
	}
}
