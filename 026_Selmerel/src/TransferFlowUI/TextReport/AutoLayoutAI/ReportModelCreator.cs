/*
 * Builds a report layout automatically. It works on a clone of the orchestrator's report and reads
 * the sample file's first-page lines. It then passes a tree of named regions from
 * ReportLayoutCreator to name matching against the user's layout tree, generating a ReportLayout
 * for each match. Each generated region claims its lines in _usedLines, so later regions only
 * receive lines still unclaimed. Only a successful run copies the clone's layout back to the
 * original report, with a transaction and a broadcast. Create is the entry point, and ReadFile
 * must run first because it sets Lines.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Unstructured_Data.AutoLayoutAI;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls.TextReport.AutoLayoutAI.LayoutGenerators;
using Selmerel.Core.CommonAIModels;
using Range = Selmerel.Transfer.Range;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

public class ReportModelCreator
{
	/// <summary>
	/// Grows across the whole Create run and is never cleared. Because CreateLayout subtracts it
	/// from its candidates, the order of the user layout's children decides which region claims a
	/// line first.
	/// </summary>
	private readonly List<ReportLine> _usedLines = new List<ReportLine>();
	private int _maxLineLength;
	private readonly LayoutAdjuster _layoutAdjuster;
	private readonly LayoutFetcher _layoutFetcher;
	public readonly AutoCreateReportModelOrchestrator Orchestrator;
	public ReportLine[] Lines;
	public bool Successful;

	private UdDocument OriginalReport => Options.Report;

	public AiProgressManager ProgressManager => Orchestrator.ProgressManager;

	public AutoCreateReportModelOptions Options => Orchestrator.Options;

	public BaseLayout Layout => Options.Layout;

	public UdDocument Report { get; }

	public ReportModelCreator(AutoCreateReportModelOrchestrator orchestrator)
	{
		Orchestrator = orchestrator;
		// Generation runs on an XML-serialized clone, so the original report stays unchanged until
		// ApplyChangesToOriginalLayout.
		Report = OriginalReport.CloneWithXmlSerialization();
		_layoutAdjuster = new LayoutAdjuster(Report);
		_layoutFetcher = new LayoutFetcher(this);
	}

	private void ReadFile(string filePath)
	{
		ProgressManager.WriteMessage(Localizable.Strings.InitializingProcessProgressMessage, filePath.GetFileName(), 1);
		Thread.Sleep(TimeSpan.FromSeconds(2.0));
		FileDisplayInfo fileDisplayInfo = ReportFileReader.ReadFile(filePath, Report);
		PageBreakRange[] pageBreakRanges = Report.GetPageBreakRanges(fileDisplayInfo.Lines);
		// Lines keeps only the first page; this set is what GenerateLayout hands to the top-level
		// regions.
		Lines = FilterLines(fileDisplayInfo, pageBreakRanges);
		_maxLineLength = fileDisplayInfo.MaxLineLength;
		Report.MaxLineLength = _maxLineLength;
	}

	private ReportLine[] FilterLines(FileDisplayInfo info, PageBreakRange[] pageBreakRanges)
	{
		return info.Lines.Where(delegate(ReportLine line)
		{
			int num = ((pageBreakRanges.Length == 0) ? 50 : pageBreakRanges.First().Start.Line);
			return line.LineIndex < num;
		}).ToArray();
	}

	public async Task<ReportModelCreationResponse> Create()
	{
		ReportLayout layout = null;

		try
		{

			await Task.Run(() => ReadFile(Report.SampleFilePath.UncPath));

			if (Report.RecordDefinitionSingle == null)
			{
				// Makes sure a repeatable record definition exists before layouts are requested,
				// sharing the report's own layouts.
				Report.RecordDefinitionSingle = new RecordDefinitionSingle
				{
					Layouts = Report.Layouts,
					RecordStructure = RecordDefinitionSingle.RecordStructures.Repeatable,
					Root = Report
				};
			}

			// The name is captured here and restored after the creation call, so any rename during
			// generation is undone on the clone.
			string name = Report.Name;
			try
			{
				Successful = CreateLayouts(await ReportLayoutCreator.CreateLayoutsWithRetry(Report, _layoutFetcher.GetData, Options.TokenSource));
				Report.Name = name;
				if (Successful)
				{
					ApplyChangesToOriginalLayout(Report.SampleFilePath.UncPath, OriginalReport.ReportLayout);
					return ReportModelCreationResponse.Success;
				}
				return ReportModelCreationResponse.Failed;
			}
			catch (Exception ex2)
			{
				// ShowError always throws, so the exception leaves Create as a TransferException
				// rather than as a Failed result.
				ShowError(ex2);
				return ReportModelCreationResponse.Failed;
			}
		}
		finally
		{
			if (layout != null)
			{
				Report.DeleteRegion(layout);
			}
		}
	}

	private bool CreateLayouts(List<AutoLayoutRegionModel>? regions)
	{
		// Existing referenced layouts are deleted first. A null region list therefore still yields
		// an emptied layout, adjusted to the user layout and reported as success.
		CleanLayout();
		if (regions != null)
		{
			ProgressManager.WriteMessage(Localizable.Strings.GeneratingLayoutProgressMessage, Report.SampleFilePath.UncPath.GetFileName(), 6);
			Thread.Sleep(TimeSpan.FromSeconds(2.0));
			// Cancellation is checked only after the progress message and pause; returning false
			// makes Create report Failed.
			if (Options.TokenSource.IsCancellationRequested)
			{
				return false;
			}
			GenerateLayout(regions);
		}
		_layoutAdjuster.AdjustToUserLayout(Report.ReportLayout, Layout);
		return true;
	}

	private void ApplyChangesToOriginalLayout(string path, ReportLayout before)
	{
		Report.CurrentLayout = Report.ReportLayout;
		// The original report takes the clone's layout object. The transaction records both this
		// layout and the previous one, and is then broadcast as the current layout.
		OriginalReport.ReportLayout = Report.ReportLayout;
		OriginalReport.NotifyObservers(new UdDocumentTransaction(OriginalReport, Localizable.Strings.AutoCreateLayout, UdActionType.AutomaticallyGenerateLayout, path, Report.ReportLayout, before)
		{
			IsReferenced = true
		});
		OriginalReport.SetCurrentLayoutAndBroadcast(OriginalReport.ReportLayout);
	}

	private void CleanLayout()
	{
		// The list is copied to an array before deleting, because DeleteRegion changes the list
		// being enumerated.
		ReportLayout[] array = Report.ReportLayout.Referenced.Cast<ReportLayout>().ToArray();
		foreach (ReportLayout layout in array)
		{
			Report.DeleteRegion(layout);
		}
	}

	public void ShowError(Exception ex)
	{
		CancellationTokenSource? progressTokenSource = _layoutFetcher.ProgressTokenSource;
		if (progressTokenSource != null)
		{
			progressTokenSource.Cancel();
		}
		// Any running progress token is cancelled before the wrapped exception is thrown.
		throw new TransferException(string.Format(Localizable.Messages.AutoCreateReportModelAiFailureErrorMessage.Text, Localizable.Controls.CheckBoxTextAiPoweredDataExtractionCache), ex);
	}

	private void GenerateLayout(List<AutoLayoutRegionModel> regions)
	{
		if (regions?.Count > 0)
		{
			// If the first returned region has the same name as the user's root layout, it is
			// treated as the root and its children are matched instead.
			List<AutoLayoutRegionModel> listOfRegions = (DoesLayoutMatch(regions.First(), Layout) ? regions.First().Children : regions);
			CreateLayoutForChildren(listOfRegions, Layout.Referenced, null, Lines);
		}
	}

	private void CreateLayout(BaseLayout layout, AutoLayoutRegionModel region, ReportLayout? parent, ReportLine[] lines)
	{
		// Lines already claimed by earlier regions are removed. When nothing remains, neither this
		// region nor its children are generated.
		ReportLine[] array = lines.Except(_usedLines).ToArray();
		if (array == null || array.Length != 0)
		{
			LayoutGeneratorProperties properties = new LayoutGeneratorProperties(Report, Lines, array, _usedLines.ToArray(), region, layout, parent);
			LayoutGeneratorBase layoutGeneratorBase = LayoutGeneratorBase.CreateInstance(properties);
			layoutGeneratorBase.Generate();
			ReportLayout data = layoutGeneratorBase.Data;
			List<LayoutRange> layoutRanges = Report.GetLayoutRanges(data, array);
			SetAppendRegionType(lines, data, layoutRanges);
			StoreUsedLines(layoutRanges, array);
			if (region.Children?.Count > 0)
			{
				// Children are searched only between this region's first and second ranges.
				ReportLine[] lines2 = FilterLinesForChildren(array, layoutRanges);
				CreateLayoutForChildren(region.Children, layout.Referenced, data, lines2);
				// Children are matched against both the referenced and the child layouts with the
				// same lines; _usedLines keeps a line from being claimed twice.
				CreateLayoutForChildren(region.Children, layout.Children, data, lines2);
			}
		}
	}

	private void SetAppendRegionType(ReportLine[] lines, ReportLayout generatedLayout, List<LayoutRange>? layoutRanges)
	{
		if (generatedLayout.RegionType != RegionType.Ado && generatedLayout.RegionType != RegionType.AdoSkipreead)
		{
			return;
		}
		ReportLayout dataLayout = Report.DataLayout;
		if (dataLayout == null)
		{
			return;
		}
		List<LayoutRange> layoutRanges2 = Report.GetLayoutRanges(dataLayout, lines);
		if (layoutRanges != null && layoutRanges.Count > 0 && layoutRanges2 != null && layoutRanges2.Count > 0)
		{
			int line = layoutRanges2.First().End.Line;
			generatedLayout.RegionType = ((layoutRanges.First().Start.Line > line) ? RegionType.AdoSkipreead : RegionType.Ado);
		}
	}

	private ReportLine[] FilterLinesForChildren(ReportLine[] candidateLines, List<LayoutRange>? layoutRanges)
	{
		if (layoutRanges == null || layoutRanges.Count <= 0)
		{
			return candidateLines;
		}
		int start = layoutRanges.First().End.Line;
		int secondStart = (layoutRanges.Skip(1).Any() ? layoutRanges.Skip(1).First().Start.Line : (candidateLines.MaxBy((ReportLine line) => line.LineIndex).LineIndex + 1));
		return candidateLines.Where((ReportLine line) => line.LineIndex >= start && line.LineIndex <= secondStart).ToArray();
	}

	private void CreateLayoutForChildren(List<AutoLayoutRegionModel> listOfRegions, BaseLayoutList children, ReportLayout parent, ReportLine[] lines)
	{
		foreach (BaseLayout child in children)
		{
			// Find returns the first region whose name matches; user layouts with no matching
			// region are skipped.
			AutoLayoutRegionModel matchedRegion = GetMatchedRegion(child, listOfRegions);
			if (matchedRegion != null)
			{
				CreateLayout(child, matchedRegion, parent, lines);
			}
		}
	}

	private AutoLayoutRegionModel? GetMatchedRegion(BaseLayout layout, List<AutoLayoutRegionModel>? regions)
	{
		return regions?.Find((AutoLayoutRegionModel child) => DoesLayoutMatch(child, layout));
	}

	private bool DoesLayoutMatch(AutoLayoutRegionModel region, BaseLayout layout)
	{
		if (region == null || layout == null)
		{
			return false;
		}
		// A blank name on either side never matches, even when both names are blank.
		if (string.IsNullOrWhiteSpace(region.Name) || string.IsNullOrWhiteSpace(layout.Name))
		{
			return false;
		}
		return layout.Name.Equals(region.Name, StringComparison.OrdinalIgnoreCase);
	}

	private bool DoLayoutChildrenMatch(AutoLayoutRegionModel region, BaseLayout layout)
	{
		List<BaseLayout> baseLayouts = layout.Referenced.ToList();
		baseLayouts.AddRange(layout.Children);
		if (region.Children == null || region.Children.Count <= 0 || baseLayouts == null || baseLayouts.Count <= 0)
		{
			// A side with nothing to compare counts as matching; otherwise a single name match
			// between any layout child and any region child is enough.
			return true;
		}
		return baseLayouts.Any((BaseLayout layoutChild) => region.Children.Any((AutoLayoutRegionModel regionChild) => DoesLayoutMatch(regionChild, layoutChild)));
	}

	private bool DoLayoutFieldsMatch(AutoLayoutRegionModel region, BaseLayout layout)
	{
		List<BaseField> baseFields = layout.Fields.Cast<BaseField>().ToList();
		List<AutoLayoutFieldModel> allFields = AutoLayoutHelpers.GetAllFields(region);
		if (allFields.Count == 0 || baseFields.Count == 0)
		{
			// As with children, an empty field list on either side counts as a match, and one
			// shared name suffices.
			return true;
		}
		return baseFields.Any((BaseField field) => allFields.Any((AutoLayoutFieldModel regionField) => DoFieldsMatch(field, regionField)));
	}

	private static bool DoFieldsMatch(BaseField field, AutoLayoutFieldModel regionField)
	{
		if (string.IsNullOrWhiteSpace(field?.Name) || string.IsNullOrWhiteSpace(regionField?.Name))
		{
			return false;
		}
		return field.Name.Equals(regionField.Name, StringComparison.OrdinalIgnoreCase);
	}

	protected void StoreUsedLines(List<LayoutRange>? layoutRanges, ReportLine[] candidateLines)
	{
		foreach (LayoutRange layoutRange in layoutRanges)
		{
			// Ranges are inclusive. Only lines that exist in the candidate set are recorded, so
			// indexes outside it are not claimed.
			for (int i = layoutRange.Start.Line; i <= layoutRange.End.Line; i++)
			{
				ReportLine reportLine = candidateLines.FirstOrDefault((ReportLine line) => line.LineIndex == i);
				if (reportLine != null)
				{
					_usedLines.Add(reportLine);
				}
			}
		}
	}
}
