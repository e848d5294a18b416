using System;

namespace Selmerel.Core.Versioning
{
	/// <summary>
	/// One entry of an item's version-control history: the changeset that touched it.
	/// </summary>
	public class VcHistoryItem
	{
		public string ItemPath { get; set; }
		public int TransactionId { get; set; }
		public DateTime Date { get; set; }
		public string User { get; set; }
		public string Comment { get; set; }
		public VcActionType Action { get; set; }
	}
}
