namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// Which value of a running job a monitor label shows (MonitorContainer.GetText).
	/// </summary>
	public enum MonitoringInfoType
	{
		LogFilePath,
		ElapsedTime,
		EndTime,
		ErrorCount,
		EstimatedCompletionTime,
		Message,
		PercentCompleted,
		ReadCount,
		SettingName,
		StartTime,
		Status,
		SuccessCount,
		WarningCount,
		RecordsPerSecond,
		RecordsProcessed,
		TotalRows,
		RowsPerSecond,
		TotalErrors
	}
}
