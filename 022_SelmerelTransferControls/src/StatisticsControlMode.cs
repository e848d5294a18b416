namespace Selmerel.TransferControls
{
	public enum StatisticsControlMode
	{
		None,
		RecordStats,
		ValidationRulesStats,
		DataProfile
	}
}
