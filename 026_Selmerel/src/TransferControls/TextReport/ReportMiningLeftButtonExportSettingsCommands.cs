/*
 * Menu and toolbar commands for the report-mining browser. Each constructor sets a localized
 * descriptor and an icon, Enabled decides availability, and Perform hands the work to
 * ReportMiningBrowser. The two export commands act on the selected export setting, and Run also
 * needs a current server. The region-conversion commands hide themselves when they do not apply.
 * The AI layout command runs asynchronously.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandRunExport : ReportExportCommandBase
	{
		public TextReportCommandRunExport()
		{
			Descriptor = Localizable.Commands.TextReportCommandRunExport;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.RmRun16);
		}

		/// <summary>
		/// A real export needs both a selected setting and a current server; the preview needs only
		/// the setting.
		/// </summary>
		public override bool Enabled => SelectedExportSetting is not null && JaldaLinContext.Client.Servers.Current is not null;

		protected override void Perform()
		{
			try
			{
				ReportMiningBrowser.Export(SelectedExportSetting);
			}
			catch (Exception e)
			{
				InfoBoxInvoker.ShowError(Form, e);
			}
		}
	}

	public class TextReportCommandRunExportPreview : ReportExportCommandBase
	{
		public TextReportCommandRunExportPreview()
		{
			Descriptor = Localizable.Commands.TextReportCommandRunExportPreview;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.PreviewData16);
		}

		public override bool Enabled => SelectedExportSetting is not null;

		protected override void Perform()
		{
			try
			{
				ReportMiningBrowser.PreviewExport(SelectedExportSetting);
			}
			catch (Exception e)
			{
				InfoBoxInvoker.ShowError(Form, e);
			}
		}
	}

	public class ReportTreeCommandChangeToAppendRegion : ReportTreeCommandBase
	{
		public ReportTreeCommandChangeToAppendRegion()
		{
			Descriptor = Localizable.Commands.ReportTreeCommandChangeToAppendRegion;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.RuleObjectAppend16);
		}

		public override bool Enabled
		{
			get
			{
				if (IsObjectSelected && SelectedMeta is ReportLayout layout)
				{
					return CanConvertToAppendRegion(layout);
				}

				return false;
			}
		}

		/// <summary>
		/// Popup and visibility follow Enabled, so the command disappears from menus when the
		/// selected node cannot be converted.
		/// </summary>
		public override bool PopupEnabled => Enabled;
		public override bool Visible => Enabled;

		protected override void Perform()
		{
			ReportMiningBrowser.ChangeToAppendRegion(SelectedNode);
		}

		/// <summary>
		/// Conversion needs a non-collection data region with no children and no references, whose
		/// parent is the root layout, that is, a parent that has no parent of its own.
		/// </summary>
		private bool CanConvertToAppendRegion(ReportLayout layout)
		{
			return layout.RegionType == RegionType.Data &&
			       !layout.IsCollection() &&
			       layout.Children.Count == 0 &&
			       layout.Referenced.Count == 0 &&
			       layout.Parent != null && layout.Parent.Parent == null; 
		}
	}

	public class ReportTreeCommandChangeToDataRegion : ReportTreeCommandBase
	{
		public ReportTreeCommandChangeToDataRegion()
		{
			Descriptor = Localizable.Commands.ReportTreeCommandChangeToDataRegion;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.RuleReferencedObject16);
		}

		public override bool Enabled
		{
			get
			{
				if (IsObjectSelected && SelectedMeta is ReportLayout layout)
				{
					// The reverse conversion is offered for every append region, with no further
					// checks.
					return layout.IsAppendRegion;
				}

				return false;
			}
		}

		public override bool PopupEnabled => Enabled;
		public override bool Visible => Enabled;

		protected override void Perform()
		{
			ReportMiningBrowser.ChangeToDataRegion(SelectedNode);
		}
	}

	public class ReportTreeCommandAutoLayoutAi : ReportTreeCommandBase
	{
		public ReportTreeCommandAutoLayoutAi()
		{
			Descriptor = Localizable.Commands.TextReportCreateAIRecommendLayout;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.SelmerelNorthStarCommandIcon);
			// IsAsync routes execution through PerformAsync.
			IsAsync = true;
		}

		/// <summary>
		/// Appending an empty string turns a null sample path into an empty string. The comparison
		/// with false is false when any part of the options chain is null, so a missing options
		/// object disables the command.
		/// </summary>
		public override bool Enabled =>
			base.Enabled                                                 &&
			IsObjectSelected                                             &&
			!string.IsNullOrWhiteSpace(ReportMiningBrowser.Report.SampleFilePath + "") &&
			Report?.Options?.PdfOptions?.ConvertingOCR == false;

		private UdDocument Report => ReportMiningBrowser.Report;

		protected override async Task PerformAsync()
		{
			if (!ProjectIsOpen)
			{
				return;
			}

			// The sample file is checked through its UNC path before any work starts.
			if (!Report.SampleFilePath.UncPath.FileExists())
			{
				InfoBoxWPF.ShowValidation(Localizable.Messages.FileNotFoundOrUnavailable.Text);
				return;
			}

			var cts = new System.Threading.CancellationTokenSource();

			var sampleFiles = new[] { Report.SampleFilePath.UncPath };
			// The single sample file, the document and a fresh cancellation source go to the
			// orchestrator, and the command awaits layout creation.
			var autoLayout  = new AutoCreateReportModelOrchestrator(new AutoCreateReportModelOptions(cts, false, sampleFiles, Report, true));

			await autoLayout.CreateReportModelLayouts();
		}
	}

	public class ReportTreeCommandSortTree : ReportTreeCommandBase
	{
		public ReportTreeCommandSortTree()
		{
			Descriptor   = Localizable.Commands.TextReportSortTree;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Sort);
		}

		public override bool Enabled
		{
			get
			{
				// Sorting requires a sample file path, just as the AI layout command does.
				return base.Enabled &&
				       IsObjectSelected &&
				       !string.IsNullOrWhiteSpace(ReportMiningBrowser.Report.SampleFilePath + "");
			}
		}

		protected override void Perform()
		{
			ReportMiningBrowser?.SortTree();
		}
	}

	public class ReportTreeCommandExportToDataPrep : ReportTreeCommandBase
	{
		public ReportTreeCommandExportToDataPrep()
		{
			Descriptor   = Localizable.Commands.ReportMinerCommandOpenReportModelInDataprep;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.PerformDataPreparation);
		}

		/// <summary>
		/// Only a ReportLayout with an Undefined region type is excluded. Any other selected meta
		/// gives null, which differs from Undefined, so it passes.
		/// </summary>
		public override bool Enabled =>
			base.Enabled &&
			IsObjectSelected &&
			(SelectedMeta as ReportLayout)?.RegionType != RegionType.Undefined;

        protected override void Perform()
		{
            try
            {
                // Auto-save of project observers is turned off while the layout is prepared and is
                // restored in finally, even when preparation throws. Errors appear as a toast.
                JaldaLinContext.ProjectController.ProjectObserversAutoSaveEnabled = false;
                ReportMiningBrowser?.Report?.PrepareLayout(SelectedMeta as BaseLayout, ReportMiningBrowser?.CurrentDocumentWindow?.FilePath, new IntegratorReportModelToDataPrep());
            }
            catch (Exception exception)
            {
                ToastNotification.ShowError(exception);
            }
            finally
            {
                JaldaLinContext.ProjectController.ProjectObserversAutoSaveEnabled = true;
            }
		}
    }
}
