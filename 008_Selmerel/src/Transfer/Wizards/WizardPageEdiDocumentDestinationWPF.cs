/*
 * Wizard page for the EDI destination. CanMoveNext runs the base checks, then requires a
 * destination file path and a valid, non-cloud partner profile path, and stops at the first
 * failure with a message.
 */
using System;
using System.IO;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(
       ImageName = "XmlPage",
       Title = "EDI Document Destination",
       Tooltip = "Specify EDI Destination File Information")]
	public class WizardPageEdiDocumentDestinationWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
		{
			get { return typeof(EdiDestinationOptionsControlWPF); }
		}

		public override bool CanMoveNext
		{
			get
			{
				// Base validation runs first, so the page-specific messages below appear only
				// after the shared checks pass.
				if (!base.CanMoveNext) 
					return false;

				if (string.IsNullOrEmpty((ItemData as DataflowItemDataEdiFileDestination).FilePath))
				{
					InfoBoxWPF.Show(Messages.FilePathMustBeProvided.Text);
					return false;
				}

				var path = (ItemData as DataflowItemDataEdiFileDestination).Options.PartnerFilePath.UncPath;
				if (string.IsNullOrEmpty(path))
				{
					InfoBoxWPF.Show(Messages.PleasePickAPartnerProfile.Text);
					return false;
				}

				// Cloud directories are rejected here even when the path passes IsFilePathValid.
				if (!Common.IsFilePathValid(path) || CloudPath.IsCloudDirectory(path))
				{
					InfoBoxWPF.Show(Messages.FilePathIsInvalid.Text);
					return false;
				}

				// With Read usage the partner profile must already exist, unless its path contains
				// '$', which skips the existence check.
				if ((ItemData as DataflowItemDataEdiFileDestination).FileUsage == FileUsage.Read)
				{
					if (!FilePath.FileExists(path, DesignerContext?.DocumentContext) && !path.Contains("$"))
					{
						InfoBoxWPF.Show(Messages.FileDoesNotExistOrCaseMismatch.Text);
						return false;
					}
				}
				return true;
			}
		}
	}
}
