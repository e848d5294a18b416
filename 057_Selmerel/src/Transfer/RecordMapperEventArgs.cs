/*
 * Event data that carries a FlatRecordMapperBase, null until it is assigned.
 */
using System;

namespace Selmerel.Transfer
{
	[Serializable]
	public class RecordMapperEventArgs : EventArgs
	{
		public FlatRecordMapperBase RecordMapperBase;

		public RecordMapperEventArgs()
		{
		}
	}
}
