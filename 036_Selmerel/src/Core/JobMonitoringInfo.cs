/*
 * Holds monitoring state for a job: item counters, the schedule id, a list of child monitoring
 * entries and a last-activity time. The copy constructors and both Clone overloads produce copies,
 * and one of them keeps only the trace items from a given index onward. XmlConverter saves and
 * loads the object as XML. The progress texts come from the last child entry, or from Status when
 * there are no children.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Core
{
	[Serializable]
	public class JobMonitoringInfo : FlowMonitoringInfoBase, IJobMonitoringInfo
	{
		private MonitoringInfoList _ChildMonitoringInfos = new MonitoringInfoList();

		/// <summary>
		/// Set to the UTC creation time; no constructor in this class assigns it.
		/// </summary>
		public DateTime LastActivityTime { get; set; } = DateTime.UtcNow;

		public JobMonitoringInfo() { }

		public JobMonitoringInfo(JobMonitoringInfoBase source) : base(source) { }

		/// <summary>
		/// Copies the counters and ScheduledTaskId. ChildMonitoringInfos and StartChildItemIndex
		/// are not copied, so the copy starts with an empty child list.
		/// </summary>
		public JobMonitoringInfo(JobMonitoringInfo source) : base(source)
		{
			TotalItems = source.TotalItems;
			ItemsCompleted = source.ItemsCompleted;
			CurrentItem = source.CurrentItem;
			ScheduledTaskId = source.ScheduledTaskId;
		}

		public JobMonitoringInfo(JobMonitoringInfo source, int startTraceIndex) : base(source)
		{
			TotalItems = source.TotalItems;
			ItemsCompleted = source.ItemsCompleted;
			CurrentItem = source.CurrentItem;
			ScheduledTaskId = source.ScheduledTaskId;

			if (startTraceIndex < 0) return;

			// Appends source trace items from startTraceIndex to the end: with 10 items and index
			// 7, items 7 to 9 are added. A negative index adds none.
			for (var traceIndex = startTraceIndex; traceIndex < source.TraceItems.Count; traceIndex++)
				TraceItems.Add(source.TraceItems[traceIndex]);
		}

		public int StartChildItemIndex { get; set; }

		public override IJobMonitoringInfo Clone(int startTraceIndex)
		{
			return new JobMonitoringInfo(this, startTraceIndex);
		}

		/// <summary>
		/// Store JobMonitoringInfo object into an file specified by filePath
		/// overwirtes the existing file
		/// </summary>
		/// <param name="filePath"></param>
		public override void Save(string filePath)
		{
			XmlConverter.ClassObjectToXmlFile(this, filePath);
		}

		public static JobMonitoringInfo Load(string filePath)
		{
			return (JobMonitoringInfo)XmlConverter.XmlFileToClassObject(filePath, typeof(JobMonitoringInfo));
		}

		#region ICloneable Members

		/// <summary>
		/// Uses the constructor that does no trace slicing.
		/// </summary>
		public override object Clone()
		{
			return new JobMonitoringInfo(this);
		}

		#endregion ICloneable Members

		#region IMonitoringInfo Members

		public int TotalItems { get; set; }
		public int ItemsCompleted { get; set; }
		public int CurrentItem { get; set; }

		public MonitoringInfoList ChildMonitoringInfos
		{
			get => _ChildMonitoringInfos;
			set => _ChildMonitoringInfos = value;
		}

		public override string NormalProgress
		{
			get
			{
				// Reports the last child's text; with no children, NormalProgress falls back to
				// Status and ErrorProgress to an empty string.
				return ChildMonitoringInfos.Count > 0
					? ChildMonitoringInfos[ChildMonitoringInfos.Count - 1].NormalProgress
					: Status.ToString();
			}
		}

		public override string ErrorProgress
		{
			get
			{
				return ChildMonitoringInfos.Count > 0
					? ChildMonitoringInfos[ChildMonitoringInfos.Count - 1].ErrorProgress
					: string.Empty;
			}
		}

		#endregion IMonitoringInfo Members
	}
}
