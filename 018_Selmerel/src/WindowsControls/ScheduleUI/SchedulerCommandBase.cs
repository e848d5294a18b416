/*
 * Base for scheduler commands. It puts them in the Scheduler category and names each after its
 * concrete type unless a subclass sets another name. It exposes the context control as a schedule
 * control. It also offers a license check, which loads a job's target object from its resolved
 * path and start item, and a pass-through for server exception handling.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public abstract class SchedulerCommandBase : CommandBase
	{
		public SchedulerCommandBase()
		{
			Category = "Scheduler";
			Name = GetType().Name;
		}

		protected ScheduleFileControlWPF ScheduleFileControl
		{
			get
			{
				// The as cast yields null when the context control is missing or of another type,
				// which is why the subclasses' enabled checks test for null.
				return ContextControl as ScheduleFileControlWPF;
			}
		}

		protected void CheckLicense(ScheduledJobTransfer scheduledJob)
		{
			// Exceptions from the load or the cast come back out as a ServerException carrying the
			// resolved UNC path and the original message.
			try
			{
				var loadedObject =
					Selmerel.Transfer.Server.DocumentLoader.LoadObject(scheduledJob.FilePathResolved.UncPath,
					                                                 scheduledJob.ArchiveStartItem);

				// The direct cast throws if the loaded object does not implement ILicensedObject,
				// while a null load result stays null and skips the license test.
				var licensedObject = (ILicensedObject)loadedObject;

				if (licensedObject != null && !JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed(licensedObject))
				{
					throw new ServerException(string.Format(
						Localizable.Messages.ThisVersionOfLorlaviaIsNotLicensedToRunThisTransferOrBatch.Text));
				}
			}
			catch (Exception ex)
			{
				throw new ServerException(string.Format(
					Localizable.Messages.ErrorLoadingTheObjectFromTheSpecifiedFileP0_P1.Text, scheduledJob.FilePathResolved.UncPath,
					ex.Message));
			}
		}

		public static void HandleServerException(Exception ex)
			=> Selmerel.BaseControls.BaseUserControlWPF.HandleServerException(ex);
	}
}
