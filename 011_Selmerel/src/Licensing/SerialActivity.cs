/*
 * A stored record of one serial activity: its type, date and serial, and the user, organization,
 * machine and IP involved. It is built from a License, copying only name, organization and serial,
 * or from another activity's context, where a null context leaves every copied field null.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Licensing
{
	[PersistableTable]
	public class SerialActivity : LicenseActivityBase
	{
		[PersistableColumn(ColumnFlags = PersistableColumnFlags.SystemGenerated)]
		public long ActivityId { get; set; }

		public string ActivityType { get; set; }

		public DateTime ActivityDate { get; set; } = DateTime.Now;

		public string Name { get; set; }

		public string Organization { get; set; }

		public string MachineName { get; set; }

		public string UsageId { get; set; }

		public string UserIp { get; set; }

		public SerialActivity() { }

		public SerialActivity(License lic)
		{
			Name = lic.Username;
			Organization = lic.Organization;
			SerialNumber = lic.Key;
		}

		public SerialActivity(LicenseActivityBase activity)
		{
			Name = activity.Context?.Name;
			Organization = activity.Context?.Organization;
			MachineName = activity.Context?.MachineName;
			UsageId = activity.Context?.UsageId;
			UserIp = activity.Context?.UserIp;
			SerialNumber = activity.Context?.SerialNumber;
		}
	}
}
