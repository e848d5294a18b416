/*
 * Wizard page for the EDI source. CanMoveNext checks, in order, the base rules and that the EDI
 * file path is set and exists. It then checks either a partner profile (when UsePartnerProfile is
 * on) or a chosen dialect (when it is off), and finally that a message is picked when parsing
 * fully. The first failing check shows its message and returns false.
 */
using System;
using System.IO;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(
       ImageName = "XmlPage",
       Title = "EDI Document Source",
       Tooltip = "Specify EDI Source Information")]
	public class WizardPageEdiDocumentSourceWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
		{
			get { return typeof(EdiSourceOptionsControlWPF); }
		}

		public override bool CanMoveNext
		{
			get
			{
				string path = (ItemData as DataflowItemDataEdiFileSource).Options.PartnerFilePath.UncPath;
				// UsePartnerProfile selects which of the two validation branches below applies;
				// the partner path is checked only when it is true.
				bool isEDIDialect = (ItemData as DataflowItemDataEdiFileSource).Options.UsePartnerProfile;

				if (!base.CanMoveNext) return false;

				if (string.IsNullOrEmpty((ItemData as DataflowItemDataEdiFileSource).EdiFilePath.UncPath))
				{
					InfoBoxWPF.Show(Messages.PleaseProvideAFilePathForEdiSourceFile.Text);
					return false;
				}

				if (!((ItemData as DataflowItemDataEdiFileSource).EdiFilePath.FileExists(false)))
				{
					InfoBoxWPF.Show(Messages.FileDoesNotExistOrCaseMismatch.Text);
					return false;
				}

				if (isEDIDialect && string.IsNullOrEmpty(path))
				{
					InfoBoxWPF.Show(Messages.PleasePickAPartnerProfile.Text);
					return false;
				}

				if (isEDIDialect && !(ItemData as DataflowItemDataEdiFileSource).Options.PartnerFilePath.FileExists(false))
				{
					InfoBoxWPF.Show(Messages.FileDoesNotExistOrCaseMismatch.Text);
					return false;
				}

				// The partner profile is accepted only when GetFileType reports Trd; otherwise the
				// error names the full path, which Path.GetFullPath resolves against the current
				// directory when the path is relative.
				if (isEDIDialect && StringExtensionMethods.GetFileType(path) != FileType.Trd)
				{
					InfoBoxWPF.ShowValidation(string.Format(Messages.CouldNotOpenP0P1.Text, Path.GetFullPath(path), 
															$"Trade Partner Profile"));
					return false;
				}
				
				if (!isEDIDialect && !(ItemData as DataflowItemDataEdiFileSource).Options.SourceFileInfoSet)
				{
					InfoBoxWPF.ShowValidation(Messages.PleasePickAValidDialectForSourceFile.Text);
					return false;
				}

				// Full parsing needs a message name; without IsParseFully an empty Message passes.
				if ((ItemData as DataflowItemDataEdiFileSource).Options.IsParseFully 
					&& string.IsNullOrEmpty((ItemData as DataflowItemDataEdiFileSource).Options.Message))
				{
					InfoBoxWPF.ShowValidation(Messages.PleasePickAMessage.Text);
					return false;
				}

				return true;
			}
		}
	}
}
