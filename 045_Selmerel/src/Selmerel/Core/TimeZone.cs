using System;

namespace Selmerel.Core
{
	/// <summary>
	/// One entry of the <see cref="TimeZoneList"/>: its offset from GMT in hours, its name such as
	/// "(GMT+05:30)" and the places it covers.
	/// </summary>
	[Serializable]
	public class TimeZone
	{
		public TimeZone(double gmtOffset, string timeZoneName, string description)
		{
			GmtOffset = gmtOffset;
			TimeZoneName = timeZoneName;
			Description = description;
		}

		public double GmtOffset { get; }

		public string TimeZoneName { get; }

		public string Description { get; }
	}
}
