/*
 * Event payload holding a record plus the primary and secondary records it relates to, as public
 * fields set by the constructor.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Server {

internal class SyncEventArgs : EventArgs
	{
		public SyncEventArgs(RecordObject recordObject, RecordObject primary, RecordObject secondary)
		{
			RecordObject = recordObject;
			Primary = primary;
			Secondary = secondary;
		}

		public RecordObject Primary;
		public RecordObject RecordObject;
		public RecordObject Secondary;
	}
}
