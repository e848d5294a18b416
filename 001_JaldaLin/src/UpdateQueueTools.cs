/*
 * Builds the action sheets for the firmware update queue. These are the update page's menu (add
 * task, delete finished, report, four queue wizards, dummy custom firmwares), the queue page's
 * menu and the per-task menu. Each delete asks for confirmation before it touches
 * FirmwareBroadcastScheduler. The report is written to a cached text file and shown on a page.
 */
using System;
using System.Diagnostics;
using System.IO;
using static JaldaLin.FirmwareUpdateMode;

namespace JaldaLin
{
	public static class UpdateQueueTools
	{
		private const string TAG = "FirmwareBroadcastScheduler/UpdateQueueTools";

		public static async void DisplayUpdatePageActions()
		{
			await SelmerelNavigation.Current.CreateActionSheet()
				.AddCancel()
				.AddItem("Queue: Add task", ShowSelectPage)
				.AddItem("Queue: Delete finished", DeleteFinished)
				.AddItem("Queue: Create report", CreateReport)
				.AddItem("Wizard 1: Each Latest Last", UpdateQueueWizard.EachLatestLast)
				.AddItem("Wizard 2: Each Latest Each Last", UpdateQueueWizard.EachLatestEachLast)
				.AddItem("Wizard 3: Each Latest", UpdateQueueWizard.EachLatest)
				.AddItem("Wizard 4: Each Last", UpdateQueueWizard.EachLast)
				.AddItem("Tests: Add dummy custom fws", AddDummyCustomFirmwares)
				.Display();
		}

		private static void AddDummyCustomFirmwares()
		{
			ProductRepositoryHelper.AddDummyCustom();
		}

		public static async void DisplayUpdateQueuePageActions()
		{
			await SelmerelNavigation.Current.CreateActionSheet()
				.AddCancel()
				.AddDestruction("Delete all", DeleteAll)
				.AddItem("Delete finished", DeleteFinished)
				.AddItem("Create report", CreateReport)
				.Display();
		}

		public static async void DisplayUpdateQueuePageItemActions(FirmwareBroadcastTask task)
		{
			var sheet = SelmerelNavigation.Current.CreateActionSheet()
				.AddCancel();

			// Delete is offered only for tasks whose Broadcast is null. Other tasks get a sheet
			// with just Cancel.
			if (task.Broadcast == null)
			{
				sheet.AddDestruction("Delete", () => DeleteQueueItem(task));
			}

			await sheet.Display();
		}

		private static void ShowSelectPage()
		{
			var page = new UpdateSelectPage();
			SelmerelNavigation.Current.PushAsync(page);
		}

		private static async void DeleteAll()
		{
			if (!await SelmerelNavigation.Current.DisplayConfirmationAlert()) return;

			FirmwareBroadcastScheduler.Current.DeleteAll();
		}

		private static async void DeleteFinished()
		{
			if (!await SelmerelNavigation.Current.DisplayConfirmationAlert()) return;

			FirmwareBroadcastScheduler.Current.DeleteFinished();
		}

		private static async void CreateReport()
		{
			try
			{
				var creator = new UpdateReport();
				var report = creator.Build();
				// The report text is saved to this cached path and also handed to the page
				// together with the path.
				var path = SelmerelFileTools.GenerateCachedFilePath("update_report", "txt");

				File.WriteAllText(path, report);

				var page = new DevelopmentTextPage("Update report", report, path);

				await SelmerelNavigation.Current.PushAsync(page);
			}
			catch (Exception)
			{
				Debugger.Break();
			}
		}

		private static async void DeleteQueueItem(FirmwareBroadcastTask broadcast)
		{
			if (!await SelmerelNavigation.Current.DisplayConfirmationAlert()) return;

			// Removes the task straight from the scheduler's Queue instead of going through
			// DeleteAll or DeleteFinished.
			FirmwareBroadcastScheduler.Current.Queue.Remove(broadcast);
		}
	}
}
