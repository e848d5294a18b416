/*
 * Collects monitor listeners and labels into one list, and turns a transfer's monitoring info into
 * display text for one chosen field. AddItems filters an incoming collection down to those two
 * kinds. GetText reads the requested value from a TransferMonitoringInfo and formats it through
 * ToString or the TaskMonitoringInfo time helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
	public class MonitorContainer
	{
		/// <summary>
		/// Holds only objects that passed the AddItems filter; Items returns this same list
		/// instance, so callers can change it directly.
		/// </summary>
		private readonly List<object> _Items = new List<object>();

		public List<object> Items => _Items;

		public void AddItems(IList collection)
		{
			// Items of any other type are skipped without error, and an object passed twice is
			// added twice.
			foreach (object item in collection)
			{
				if (item is IMonitorListener || item is IMonitorLabel)
					Items.Add(item);
			}
		}

		public string GetText(IJobMonitoringInfo info, MonitoringInfoType monitoringInfoType)
		{
			// The direct cast requires info to be a TransferMonitoringInfo; any other type throws
			// InvalidCastException.
			var transferInfo = (TransferMonitoringInfo)info;
			// The result stays empty for any type not handled below, and for RecordsPerSecond when
			// no time has elapsed.
			string temp = string.Empty;

			switch (monitoringInfoType)
			{
				case MonitoringInfoType.LogFilePath:
					temp = transferInfo.LogFilePath;
					break;

				case MonitoringInfoType.ElapsedTime:
					temp = TaskMonitoringInfo.ElapsedTime(transferInfo.StartTime, transferInfo.EndTime).GetDisplayString();
					break;

				case MonitoringInfoType.EndTime:
					temp = transferInfo.EndTime.ToString();
					break;

				case MonitoringInfoType.ErrorCount:
					temp = transferInfo.DataProfile.RecordsWithErrors.ToString();
					break;

				case MonitoringInfoType.EstimatedCompletionTime:
					temp = TaskMonitoringInfo.EstimatedTimeLeft(transferInfo.StartTime, transferInfo.PercentCompleted,
						transferInfo.Status).ToString();
					break;

				case MonitoringInfoType.Message:
					temp = transferInfo.ErrorInfo == null ? string.Empty : transferInfo.ErrorInfo.Message;
					break;

				case MonitoringInfoType.PercentCompleted:
					temp = transferInfo.PercentCompleted.ToString();
					break;

				case MonitoringInfoType.ReadCount:
					temp = transferInfo.DataProfile.RecordsRead.ToString();
					break;

				case MonitoringInfoType.SettingName:
					temp = transferInfo.Name;
					break;

				case MonitoringInfoType.StartTime:
					temp = transferInfo.StartTime.ToString();
					break;

				case MonitoringInfoType.Status:
					temp = transferInfo.Status.ToString();
					break;

				case MonitoringInfoType.SuccessCount:
					temp = transferInfo.DataProfile.RecordsWritten.ToString();
					break;

				case MonitoringInfoType.WarningCount:
					temp = transferInfo.DataProfile.RecordsWithWarnings.ToString();
					break;

				case MonitoringInfoType.RecordsPerSecond:
					double totalSeconds = TaskMonitoringInfo.ElapsedTime(transferInfo.StartTime, transferInfo.EndTime).TotalSeconds;
					// The check avoids dividing by zero elapsed seconds. For example, 1000 records
					// read over 8 seconds gives 125. Convert.ToInt32 rounds halves to even, so 2.5
					// becomes 2.
					if (totalSeconds > 0)
					{
						temp = Convert.ToInt32(transferInfo.DataProfile.RecordsRead / totalSeconds).ToString();
					}
					break;
			}

			return temp;
		}
	}
}
