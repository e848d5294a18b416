/*
 * Holds file-drop schedule items in a first-in, first-out queue, and every member takes the same
 * lock. GetItemsReadyToRun removes and returns, in insertion order, each item whose drop is
 * complete, and leaves the rest queued for a later call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
	[Serializable]
	public class FileDropTaskList
	{
		public void Add(IFileDropScheduleItem task)
		{
			lock (_Locker)
			{
				_Queue.AddLast(task);	
			}
		}

		private readonly LinkedList<IFileDropScheduleItem> _Queue =
			new LinkedList<IFileDropScheduleItem>();

		public IFileDropScheduleItem[] GetItemsReadyToRun()
		{
			lock (_Locker)
			{
				var itemList = new List<IFileDropScheduleItem>();

				LinkedListNode<IFileDropScheduleItem> nextNode = _Queue.First;

				while (nextNode != null)
				{
					IFileDropScheduleItem item = nextNode.Value;

                    LinkedListNode<IFileDropScheduleItem> next = nextNode.Next;

                    // An item whose completion check throws counts as ready and keeps the
                    // exception in ErrorInfo, so it leaves the queue instead of failing on every
                    // call.
                    if (IsFileDropComplete(item))
                    {
                        itemList.Add(item);
                        // Safe because the following node was saved beforehand; Remove detaches
                        // the node and clears its Next.
                        _Queue.Remove(nextNode);
                    }
                    
                    nextNode = next;
				}
				return itemList.ToArray();
			}
		}

		private bool IsFileDropComplete(IFileDropScheduleItem item)
		{
			try
			{
				return item.IsFileDropComplete;
			}
			catch (Exception ex)
			{
				item.ErrorInfo = new ErrorInfo(ex);
				return true;
			}
		}

		private readonly object _Locker = new object();
		
		/// <summary>
		/// A duplicate is one with the same dropped path and the same Id.
		/// </summary>
		public bool Exists(IFileDropScheduleItem item)
		{
			lock (_Locker)
			{
				var next = _Queue.First;

				while (next != null)
				{
					// The string comparison with == is ordinal and case-sensitive, so paths
					// differing in case are not duplicates.
					if (next.Value.DroppedFilePath == item.DroppedFilePath && next.Value.Id == item.Id)
					{
						return true;
					}
					next = next.Next;
				}
				return false;
			}
		}

		public void Clear()
		{
			lock (_Locker)
			{
				_Queue.Clear();
			}
		}
	}
}
