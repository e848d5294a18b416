/*
 * Opens a report model file in data preparation. The command is visible only when the base allows
 * it and the selected file's type is Rmd. Perform loads the document before the try, so load
 * errors are not caught here. It then calls PrepareLayout with auto-save for project observers
 * turned off, shows errors as a toast, and turns auto-save back on in finally.
 */
using System;
using System.IO;

using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Versioning;

using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandOpenReportModelInDataprep : ProjectExplorerFileCommandBase
	{
		public ProjectExplorerCommandOpenReportModelInDataprep()
		{
			Descriptor = Commands.ReportMinerCommandOpenReportModelInDataprep;
			MenuImage = IconManager.GetImage(Images.PerformDataPreparation);
		}

		public override bool Visible => base.Visible && Controller?.Project?.GetPath(File)?.GetFileType() == FileType.Rmd;

		protected override void Perform()
		{
			var filepath = Controller?.Project?.GetPath(File);
			var doc = new UdDocumentPersister().LoadXmlFromFile(filepath);
			try
			{
				Core.JaldaLinContext.ProjectController.ProjectObserversAutoSaveEnabled = false;
				doc?.PrepareLayout(doc.DataLayout, filepath, new IntegratorReportModelToDataPrep());
			}
			catch (Exception ex)
			{
				ToastNotification.ShowError(ex);
			}
            finally
			{
				Core.JaldaLinContext.ProjectController.ProjectObserversAutoSaveEnabled = true;
			}



        }
	}
}
