/*
 * Event arguments holding a report layout and a report layout field.
 */
using System;

using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class UdLayoutRefreshEventArgs : EventArgs
	{
		public ReportLayout Layout { get; set; }

		public ReportLayoutField Field { get; set; }
	}
}
