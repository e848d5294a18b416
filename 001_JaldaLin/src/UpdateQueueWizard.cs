/*
 * Fills the broadcast queue from the current non-bridge products and then calls the scheduler's
 * Runner. The four wizards differ only in which versions each product gets (Latest, Last or both)
 * and in their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using static JaldaLin.FirmwareUpdateMode;

namespace JaldaLin
{
	public static class UpdateQueueWizard
	{
		private const string TAG = "FirmwareBroadcastScheduler/UpdateQueueWizard";

		private static void Worker(Action<List<ProductInfo>> creator)
		{
			Logger.Info(TAG);

			var infos = DataService.Instance.ProductsInfos.Where(pi => !pi.IsBridge).ToList();

			creator(infos);

			FirmwareBroadcastScheduler.Current.Runner();
		}

		public static void EachLatestLast()
		{
			Logger.Info(TAG);
			Worker(infos =>
			{
				foreach (var info in infos)
				{
					// Interleaves the two tasks per product. For products A and B the queue order
					// is A Latest, A Last, B Latest, B Last.
					Create(info, info.Latest);
					Create(info, info.Last);
				}
			});
		}

		public static void EachLatestEachLast()
		{
			Logger.Info(TAG);
			Worker(infos =>
			{
				foreach (var info in infos)
				{
					// Queues all Latest tasks before any Last task. For products A and B the order
					// is A Latest, B Latest, A Last, B Last.
					Create(info, info.Latest);
				}

				foreach (var info in infos)
				{
					Create(info, info.Last);
				}
			});
		}

		public static void EachLatest()
		{
			Logger.Info(TAG);
			Worker(infos =>
			{
				foreach (var info in infos)
				{
					Create(info, info.Latest);
				}
			});
		}

		public static void EachLast()
		{
			Logger.Info(TAG);
			Worker(infos =>
			{
				foreach (var info in infos)
				{
					Create(info, info.Last);
				}
			});
		}

		private static void Create(ProductInfo info, FirmwareVersion version)
		{
			// A null version is skipped, so a product without a Latest version gets only its Last
			// task.
			if (version == null)
			{
				return;
			}

			var task = new FirmwareBroadcastTask(info.Key, version, true, true, false);

			Logger.Info(TAG, $"task:{task}");

			FirmwareBroadcastScheduler.Current.Queue.Add(task);
		}
	}
}
