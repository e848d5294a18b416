/*
 * Holds a report-mining model: a top ReportLayout whose Referenced and Children lists hold header,
 * footer, data and append regions, plus ReportOptions and a list of export settings. Each editing
 * method changes the layout tree, then calls NotifyObservers with an UdDocumentTransaction that
 * carries the current and before state. ApplyChanges takes such a transaction and dispatches on
 * its action type back into the same editing methods. CurrentLayout and CurrentField track the
 * selection and raise CurrentItemSelectionChanged. GetRanges and GetLayoutRanges scan report lines
 * for matches of a layout's pattern, and GetRanges caches the result until UndoManager.Top
 * changes. BuildDocument and BuildExportDocument turn the model into a DataflowDocument whose
 * actions are joined by maps.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Persistence;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.Versioning;
using Selmerel.DataProvider.ReportFile;
using DataType = Selmerel.Core.DataType;
using Common = Selmerel.Core.Common;

namespace Selmerel.Transfer;

/// <summary>
/// Implements ILicensedObject with empty connector lists and IHasFilePaths through the sample file.
/// </summary>
public class UdDocument : ObservedDocument, ILicensedObject, IHasFilePaths
{
    /// <summary>
    /// Public backing field of CurrentField. Writing it directly skips the
    /// CurrentItemSelectionChanged event that the property setter raises.
    /// </summary>
    [XmlIgnore] public ReportLayoutField _CurrentField;
    /// <summary>
    /// Holds the UndoManager.Top value seen when SavedRanges was last filled. A different top means
    /// the model has changed since then, so every cached range is treated as stale.
    /// </summary>
    private UndoTransaction TopUndo;

    public UdDocument()
    {
        // The document starts with an empty top layout. Regions are added to its Referenced or
        // Children lists later.
        ReportLayout = new ReportLayout();
        // If no data region is found among the top layout's Referenced list, selection falls back
        // to the top layout itself. While the top layout is selected, GetRanges returns an empty
        // array.
        CurrentLayout = DataLayout ?? ReportLayout;
    }

    /// <summary>
    /// The field initializer does not run the Options setter, so the top layout's ContentType is
    /// not copied from these defaults here.
    /// </summary>
    private ReportOptions _Options = new();

    [XmlIgnore] public bool IsVerificationMode { get; set; }

    /// <summary>
    /// Cache of GetRanges results, keyed by layout instance only. GetRanges clears the whole
    /// dictionary once UndoManager.Top differs from TopUndo.
    /// </summary>
    [XmlIgnore] public readonly Dictionary<ReportLayout, LayoutRange[]> SavedRanges = new();

    /// <summary>
    /// Path of the temporary source file. DeletePDFTempFile removes it, and TempSourceFilePath does
    /// so whenever the path changes.
    /// </summary>
    private string _TempPdfPath = string.Empty;

    [XmlIgnore] public bool RegisterFieldVerificationPainterForNewRmd { get; set; } = true;

    public string PdfHash { get; set; } = string.Empty;

    /// <summary>
    /// Replacing the options also pushes their ContentType onto the top layout, so the top layout
    /// and regions added later by AddRegion or AddTableRegion share one content type. A null value
    /// throws at that copy, after _Options has already been replaced.
    /// </summary>
    public ReportOptions Options
    {
        get => _Options;
        set
        {
            _Options = value;
            ReportLayout.ContentType = Options.ContentType;
        }
    }

    [XmlAttribute("ProductVersion")] public string ProductVersion { get; set; }

    public ReportFileTreeInfo ReportFileTreeInfo { get; set; }

    public ReportLayout ReportLayout { get; set; }

    /// <summary>
    /// When true, GetRanges bypasses its cache, and ChangePattern and DeleteRegion change the model
    /// without raising a transaction.
    /// </summary>
    public bool SuppressTransaction { get; set; }

    /// <summary>
    /// Tells the base document which transaction type to create. ApplyChanges casts every incoming
    /// transaction to this type.
    /// </summary>
    protected override Type DocumentTransactionType => typeof(UdDocumentTransaction);

    /// <summary>
    /// Export settings, stored as dataflow actions. BuildExportDocument looks them up by name, and
    /// the export-table methods address them by position.
    /// </summary>
    public readonly UdExportDocumentList ExportTables = new();

    /// <summary>
    /// Returns the first PageHeader region among the top layout's Referenced list, or null if there
    /// is none. Children are not searched.
    /// </summary>
    [XmlIgnore] public ReportLayout HeaderLayout => GetLayout(RegionType.PageHeader);

    /// <summary>
    /// Upper bound on a field's end column. It is used when moving markers, changing field lengths,
    /// clamping lengths in EditField, and building region patterns.
    /// </summary>
    public int MaxLineLength { get; set; }

    /// <summary>
    /// Delegates to Options, so assigning new options also changes the sample file path.
    /// </summary>
    public FilePath SampleFilePath
    {
        get => Options.SampleFilePath;
        set => Options.SampleFilePath = value;
    }

    /// <summary>
    /// Changing the path deletes the previous temporary file first. Assigning the same path again
    /// keeps the file on disk.
    /// </summary>
    public string TempSourceFilePath
    {
        get => _TempPdfPath;
        set
        {
            if (_TempPdfPath != value)
            {
                DeletePDFTempFile();
            }

            _TempPdfPath = value;
        }
    }

    [XmlIgnore] public ReportLayout FooterLayout => GetLayout(RegionType.PageFooter);
    [XmlIgnore] public ReportLayout DataLayout => GetLayout(RegionType.Data);

    [XmlIgnore] public bool HasHeader => HeaderLayout != null;

    [XmlIgnore] public bool HasFooter => FooterLayout != null;

    /// <summary>
    /// Counts every data region, whereas DataLayout returns only the first one found.
    /// </summary>
    [XmlIgnore] public bool HasDataLayout => DataLayoutCount > 0;

    /// <summary>
    /// Only the top layout's direct Referenced regions are counted; data regions in Children or
    /// deeper are not. Verify requires this count to be exactly one.
    /// </summary>
    public int DataLayoutCount
    {
        get
        {
            return ReportLayout.Referenced.Cast<ReportLayout>().Count(item => item.RegionType == RegionType.Data);
        }
    }

    /// <summary>
    /// Always a single-element sequence holding the sample file path.
    /// </summary>
    public IEnumerable<FilePath> FilePaths => new[] { SampleFilePath };

    /// <summary>
    /// Returns the matches of CurrentLayout within lines, served from SavedRanges when the model
    /// has not changed since the last scan. forcedRefresh skips the cache lookup but still stores
    /// the new result in it.
    /// </summary>
    public LayoutRange[] GetRanges(ReportLine[] lines, bool includeFields = true, bool forcedRefresh = false)
    {
        // The && binds tighter than ||, so an empty pattern gives no ranges unless the region is a
        // page header. The result is also empty when the top layout or nothing is selected, or
        // when the layout has no pattern lines.
        if (CurrentLayout == ReportLayout ||
            CurrentLayout == null ||
            CurrentLayout.LineCount <= 0 ||
            CurrentLayout.IsPatternEmpty && CurrentLayout.RegionType != RegionType.PageHeader)
        {
            return Array.Empty<LayoutRange>();
        }

        // The cache key is the layout alone. A cached entry is returned for either includeFields
        // value, whichever value was used when the entry was filled.
        if (forcedRefresh is false &&
            UndoManager.Top == TopUndo &&
            !SuppressTransaction &&
            SavedRanges.TryGetValue(CurrentLayout, out var layoutRanges))
        {
            return layoutRanges;
        }

        // After a model change, every layout's cache entry is dropped and each line's Tokens is
        // reset to null. The lines are then tokenized again against the changed layouts.
        if (UndoManager.Top != TopUndo)
        {
            SavedRanges.Clear();
            lines.ForEach(item => item.Tokens = null);
        }

        var ranges = GetLayoutRanges(CurrentLayout, lines, includeFields);

        // The cache keeps its own array, separate from the one returned. Both arrays hold the same
        // LayoutRange objects.
        SavedRanges[CurrentLayout] = ranges.ToArray();
        // Remembers the stack top that this cache content belongs to.
        TopUndo = UndoManager.Top;

        return ranges.ToArray();
    }

    /// <summary>
    /// Produces one range per page-break line, running from column 0 to that line's text length,
    /// and addressed by LineIndex.
    /// </summary>
    public PageBreakRange[] GetPageBreakRanges(ReportLine[] lines)
    {
        return lines
            .Where(line => line.IsPageBreak)
            .Select(line => new PageBreakRange
            {
                Start = new TextPosition
                {
                    Line = line.LineIndex,
                    Column = 0
                },
                End = new TextPosition
                {
                    Line = line.LineIndex,
                    Column = line.Text.Length
                }
            }).ToArray();
    }

    /// <summary>
    /// Reads the values from CurrentLayout.
    /// </summary>
    public string[] GetValues(ReportLine[] lines, FieldRange fieldRange, bool autoEnd = false)
    {
        return GetValues(CurrentLayout, lines, fieldRange, autoEnd);
    }

    /// <summary>
    /// Produces one value per match of layout, read through a reader positioned at the match's
    /// start line. This overload calls GetLayoutRanges directly, so it does not use or fill the
    /// SavedRanges cache.
    /// </summary>
    public string[] GetValues(ReportLayout layout, ReportLine[] lines, FieldRange fieldRange, bool autoEnd = false)
    {
        var values = new List<string>();

        foreach (var range in GetLayoutRanges(layout, lines))
        {
            var val = layout.GetValueStr(new ReportArrayReader(lines, range.Start.Line),
                fieldRange, autoEnd);

            values.Add(val);
        }

        return values.ToArray();
    }

    public int[] GetStartValues(ReportLine[] lines, FieldRange fieldRange, bool autoEnd = false)
    {
        var values = new List<int>();

        foreach (var range in GetRanges(lines, false))
        {
            var startPos = GetStartPosition(lines,
                fieldRange.Field, range.Start.Line + fieldRange.Start.Line, fieldRange.Start.Column);

            values.Add(startPos);
        }

        return values.ToArray();
    }

    /// <summary>
    /// Walks left from startPos and returns the column where the value appears to begin. It stops
    /// at column 0, at column 1 when column 0 is whitespace, just right of a run of two whitespace
    /// characters, or just right of a prefix symbol. The final return is reached only when startPos
    /// is negative, because the loop always returns once i reaches 0.
    /// </summary>
    private int GetStartPosition(ReportLine[] lines, ReportLayoutField field,
        int startLine, int startPos)
    {
        // The prefix symbols are the localized ignore list minus the symbols this field declares
        // for itself.
        var heuristicSymbols = GetFilteredHeuristicSymbolsByField(Localizable.Strings.IgnoreFieldPrefixes, field);

        var text = lines[startLine].Text;
        for (var i = startPos; i >= 0; i--)
        {
            if (i == 0 || i == 1 && char.IsWhiteSpace(text[i - 1]))
            {
                return i;
            }

            var c = text[i];
            // Example: for "Total:  1234" scanned from column 9 with no matching symbols, i=7 is a
            // space preceded by a space, so the result is 8, the column of '1'.
            if (char.IsWhiteSpace(c) && char.IsWhiteSpace(text[i - 1]))
            {
                return i + 1;
            }

            foreach (var symbol in heuristicSymbols)
            {
                if (i - symbol.Length < 0)
                {
                    continue;
                }

                // The substring is the symbol-length text that ends just before column i. A match
                // therefore returns the column right after the symbol.
                var check = text.Substring(i - symbol.Length, symbol.Length);
                // Both strings have the same length, so this amounts to a case-insensitive
                // equality test.
                if (check.IndexOf(symbol, 0, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return i;
                }
            }
        }

        return startPos;
    }

    /// <summary>
    /// Splits the comma-separated list without trimming and removes each symbol the field lists.
    /// Example: "#,No.,Ref" with field symbols ["No."] gives ["#","Ref"]. Remove drops only the
    /// first occurrence, so a symbol listed twice survives once.
    /// </summary>
    public List<string> GetFilteredHeuristicSymbolsByField(string heuristicSymbols,
        ReportLayoutField field)
    {
        var heuristicSymbolsList = heuristicSymbols.Split(",").ToList();
        var fieldHeuristicSymbols = field.HeuristicSymbolsList;

        foreach (var fieldHeuristicSymbol in fieldHeuristicSymbols)
        {
            if (heuristicSymbolsList.Contains(fieldHeuristicSymbol))
            {
                heuristicSymbolsList.Remove(fieldHeuristicSymbol);
            }
        }

        return heuristicSymbolsList;
    }

    /// <summary>
    /// Returns the first Referenced region of the top layout with the given type, or null when the
    /// top layout is null or no region matches.
    /// </summary>
    private ReportLayout GetLayout(RegionType regionType)
    {
        if (ReportLayout == null)
        {
            return null;
        }

        foreach (ReportLayout layout in ReportLayout.Referenced)
        {
            if (layout.RegionType == regionType)
            {
                return layout;
            }
        }

        return null;
    }

    /// <summary>
    /// Non-data regions are tried in Referenced order, and the first whose pattern matches at
    /// applyToLine wins. Otherwise the search is delegated to the data region, passing this
    /// document along, and returns null when there is no data region. containerTobeSkipped is only
    /// passed through.
    /// </summary>
    public ReportLayout FindMatchingLayout
    (
        IReportReader reader,
        int applyToLine = -1,
        ReportLayout containerTobeSkipped = null,
        bool skipHeadersAndFooter = false
    )
    {
        foreach (ReportLayout childLayout in ReportLayout.Referenced)
        {
            // With skipHeadersAndFooter set, only non-data regions of other types, such as append
            // regions, can match here.
            if (skipHeadersAndFooter && childLayout.RegionType is RegionType.PageHeader or RegionType.PageFooter)
            {
                continue;
            }

            if (childLayout.RegionType != RegionType.Data && childLayout.MatchesPattern(reader, applyToLine))
            {
                return childLayout;
            }
        }

        return DataLayout?.FindMatchingLayout(reader, applyToLine, containerTobeSkipped, this);
    }

    /// <summary>
    /// Copies the delimiter and quote settings into a new object. Later changes to Options are not
    /// reflected in it.
    /// </summary>
    public DelimitedOptions CreateDelimitedOptions()
    {
        var delimitedOptions = new DelimitedOptions
        {
            FieldDelimiter = Options.FieldDelimiter,
            RecordDelimiter = Options.RecordDelimiter,
            QuoteChar = Options.QuoteChar
        };

        return delimitedOptions;
    }


    /// <summary>
    /// String form of GetPath. This is the form transactions carry, and GetLayout(string) resolves
    /// it again.
    /// </summary>
    private string GetPathString(ReportLayout layout)
    {
        return GetPath(layout).ToString();
    }

    /// <summary>
    /// Path of layout measured from the top layout.
    /// </summary>
    private ObjectPath GetPath(ReportLayout layout)
    {
        return ObjectPath.GetPathForObject(ReportLayout, layout);
    }

    /// <summary>
    /// Returns null when the path does not resolve against the current top layout, or when the
    /// object it names is not a ReportLayout.
    /// </summary>
    public ReportLayout GetLayout(string pathString)
    {
        var path = new ObjectPath(pathString);
        if (!path.IsValid(ReportLayout))
        {
            return null;
        }

        return path.Meta as ReportLayout;
    }

    /// <summary>
    /// Walks a reader over lines. At each line where the layout's pattern fails, it steps one line.
    /// On a match it collects the match's ranges, advances the reader past them, and shifts their
    /// line numbers to absolute positions.
    /// </summary>
    public List<LayoutRange> GetLayoutRanges(ReportLayout layout, ReportLine[] lines, bool includeFields = true)
    {
        // Called on the top layout before every scan, whatever layout is being scanned.
        ReportLayout.BuildFieldListByPosition();

        var ranges = new List<LayoutRange>();

        ReportArrayReader reader;

        //Multi-column regions and regions that contain multi columned regions
        //Create a reader from the first lines extracted from the column.
        if (layout.IsInMultiColumnRegion &&
            layout.GetRegionColumnStartsFromAncestors() != null)
        {
            reader = new ReportArrayReader(lines, 0, layout.GetRegionColumnStartsFromAncestors());
        }
        else
        {
            reader = new ReportArrayReader(lines);
        }

        // The property pattern binds the next line and ends the loop when PeekLine returns null at
        // the end of the input.
        while (reader.PeekLine(0) is { } line)
        {
            if (!layout.MatchesPattern(reader))
            {
                // Stepping a single line on a miss is what keeps the loop advancing through
                // non-matching text.
                reader.ReadLine();
                continue;
            }

            // Lines from the column-splitting reader are addressed by FileLineIndex, and ordinary
            // lines by LineIndex.
            var startLine = layout.IsInMultiColumnRegion
                ? line.FileLineIndex
                : line.LineIndex;

            LayoutRange[] layoutRanges;
            //Get the layout ranges for layouts inside a multi-column regions.
            if (layout.IsInMultiColumnRegion)
            {
                layoutRanges = layout.GetRangesForMultiColumn(reader, this, includeFields);
            }
            else
            {
                // A fresh reader starts at the matched line, or at 0 when there is only one line,
                // so the layout's GetRanges sees the match at its first line and returns line
                // numbers relative to it.
                var layoutRange = layout.GetRanges(new ReportArrayReader(lines,
                        lines.Length > 1 ? line.LineIndex : 0),
                    this, includeFields);

                layoutRanges = new[] { layoutRange };
            }

            for (var index = 0; index < layoutRanges.Length; index++)
            {
                var range = layoutRanges[index];
                if (range is null) continue;

                // Each non-null range moves the outer reader forward by its own line count, so the
                // next search starts below the matched block.
                reader.CurrentPosition += range.LineCount;

                // Only the first range of a match, and its field ranges, are shifted by startLine.
                // Further ranges from a multi-column match are added with the line numbers
                // GetRangesForMultiColumn gave them.
                if (index == 0)
                {
                    range.OffsetLine(startLine);
                    foreach (var fieldRange in range.FieldRanges)
                    {
                        fieldRange.OffsetLine(startLine);
                    }
                }

                ranges.Add(range);
            }

        }

        return ranges;
    }

    /// <summary>
    /// Dispatches a transaction on its action type back into the editing methods. Each path is
    /// resolved against the current top layout.
    /// </summary>
    public override void ApplyChanges(DocumentTransactionBase transaction)
    {
        var udTransaction = (UdDocumentTransaction)transaction;

        // The timestamp is set before dispatch, so even an action type that ends in the exception
        // below has already updated it.
        UpdateDtTm = DateTime.Now;

        switch (udTransaction.ActionType)
        {
            case UdActionType.AddField:
                // The field's own Index is used as the insertion point.
                AddField(udTransaction.Current.Field, GetLayout(udTransaction.Current.Path),
                    udTransaction.Current.Field.Index);
                break;
            case UdActionType.EditField:
                // The field named in Before is replaced by Current.Field at the new field's index.
                EditField(GetLayout(udTransaction.Current.Path), udTransaction.Current.Field,
                    udTransaction.Before.Field);
                break;
            case UdActionType.DeleteField:
                DeleteField(GetLayout(udTransaction.Current.Path), udTransaction.Current.Field);
                break;
            case UdActionType.AddRegion:
                AddRegion(GetLayout(udTransaction.Current.Path), udTransaction.Current.Layout,
                    udTransaction.IsReferenced);
                break;
            case UdActionType.EditRegion:
                //Instead of using EditRegion method, we use this here specifically, because with AGL, we need to set 
                //CurrentLayout and fire the event for raising the transaction.
                if (udTransaction.Description == Localizable.Strings.AGLRegionAdded ||
                    udTransaction.Description == Localizable.Strings.AGLSelectionTableRegionAdded ||
                    udTransaction.Description == Localizable.Strings.AGLCancelBox ||
                    udTransaction.Description == Localizable.Strings.ACTSelectionTableRegionAdded)
                {
                    ReportLayout = udTransaction.Current.Layout;

                    // string.Format with no arguments only unescapes doubled braces, so the
                    // description is reused as it is.
                    NotifyObservers(new UdDocumentTransaction(this, string.Format(udTransaction.Description),
                        UdActionType.EditRegion, null, ReportLayout, udTransaction.Before.Layout)
                        {
                            IsReferenced = !ReportLayout.IsCollection()
                        });

                    SetCurrentLayoutAndBroadcast(ReportLayout);
                }
                else
                {
                    // Other region edits swap the region in place, at the index of the region
                    // named by Before.Layout.
                    var path = new ObjectPath(udTransaction.Current.Path);
                    path.Validate(ReportLayout);
                    EditRegion(path, udTransaction.Current.Layout, udTransaction.Before.Layout,
                        udTransaction.IsReferenced);
                }

                break;
            case UdActionType.DeleteRegion:
                var deleteRegionPath = new ObjectPath(udTransaction.Current.Path);
                deleteRegionPath.Validate(ReportLayout);
                // Current.Path names the parent, and the deleted region's name is appended to
                // address the child. DeleteRegion then does nothing if no layout is found at that
                // path.
                deleteRegionPath = new(deleteRegionPath, udTransaction.Current.Layout.Name);
                DeleteRegion(deleteRegionPath.ToString());
                break;
            case UdActionType.Rename:
            case UdActionType.CompositeRename:
                var renamePath = new ObjectPath(udTransaction.Current.Path);
                renamePath.Validate(ReportLayout);
                // The item is addressed by its old name from Before and renamed to Current.Name.
                renamePath = new(renamePath, udTransaction.Before.Name);
                RenameItem(renamePath, udTransaction.Current.Name);
                break;
            case UdActionType.MoveRegion:
                // Current.Path is the destination and Before.Path is the source parent. The
                // private MoveRegion overload is used, so CanMoveRegion is not consulted.
                var destinationpath = new ObjectPath(udTransaction.Current.Path);
                destinationpath.Validate(ReportLayout);
                var sourcepath = new ObjectPath(udTransaction.Before.Path);
                sourcepath.Validate(ReportLayout);

                MoveRegion(sourcepath, destinationpath, udTransaction.Current.Name, udTransaction.IsReferenced);
                break;
            case UdActionType.MoveField:
                var container = new ObjectPath(udTransaction.Current.Path);
                container.Validate(ReportLayout);
                // Moves the field from Before.Index to Current.Index.
                MoveField(container, udTransaction.Current.Index, udTransaction.Before.Index);
                break;
            case UdActionType.AddExportSetting:
                AddExportTable(udTransaction.Current.ExportSetting, udTransaction.Current.Index);
                break;
            case UdActionType.DeleteExportSetting:
                DeleteExportTable(udTransaction.Current.Index);
                break;
            case UdActionType.EditExportSetting:
                EditExportTable(udTransaction.Current.Index, udTransaction.Current.ExportSetting);
                break;
            case UdActionType.ChangeOptions:
                // The DeleteTempFile flag was recorded by EditOptions.
                if (udTransaction.DeleteTempFile)
                {
                    DeletePDFTempFile();
                }

                EditOptions(udTransaction.Current.Options);
                break;
            case UdActionType.RegionPropChange:
                ChangeRegionKeyProperties(udTransaction.Current.Properties, udTransaction.Current.Path);
                break;
            case UdActionType.LinePatternTextChanged:
            case UdActionType.LinePatternPropertiesChanged:
            case UdActionType.LinePatternAdded:
            case UdActionType.LinePatternRemoved:
                var lineChangepath = new ObjectPath(udTransaction.Current.Path);
                lineChangepath.Validate(ReportLayout);
                var layout = GetLayout(udTransaction.Current.Path);

                // ChangePattern always acts on CurrentLayout, so the layout named by the path is
                // selected first.
                if (CurrentLayout != layout)
                {
                    SetCurrentLayoutAndBroadcast(layout);
                }

                ChangePattern(udTransaction.Current.Properties, udTransaction.ActionType);
                break;
            case UdActionType.AutoCreateReportModel:
                // The old top layout's path is captured before the layout is replaced.
                var pathString = GetPathString(ReportLayout);
                // The whole top layout is swapped for the one carried by the transaction. A new
                // transaction records the swap, and the new top is selected.
                // SetFieldDataTypeAndSize also records the Sort type, so it is replayed by the
                // Sort branch below.
                ReportLayout = udTransaction.Current.Layout;
                NotifyObservers(new UdDocumentTransaction(this, udTransaction.ActionType.GetDescription(),
                    udTransaction.ActionType, pathString, udTransaction.Current.Layout,
                    udTransaction.Before.Layout));
                SetCurrentLayoutAndBroadcast(ReportLayout);
                break;
            case UdActionType.Sort:
                var sortPathString = GetPathString(ReportLayout);
                ReportLayout = udTransaction.Current.Layout;
                NotifyObservers(new UdDocumentTransaction(this, udTransaction.ActionType.GetDescription(),
                    udTransaction.ActionType, sortPathString, udTransaction.Current.Layout,
                    udTransaction.Before.Layout));
                SetCurrentLayoutAndBroadcast(ReportLayout);
                break;
            default:
                // Any action type not handled above throws.
                throw new TransferException(
                    string.Format(Localizable.Messages.UnexpectedActionTypeP0, udTransaction.ActionType));
        }
    }

    /// <summary>
    /// Acts on CurrentLayout, not on a path argument. It reads the old key properties, applies
    /// prop, and records prop as current and the old properties as before, unless transactions are
    /// suppressed.
    /// </summary>
    public void ChangePattern(KeyRegionProperties prop, UdActionType action, bool isInnerCommand = false)
    {
        var path = GetPathString(CurrentLayout);

        var currentpath = new ObjectPath(path);
        // Validates the current layout's path against the top layout before it is resolved.
        currentpath.Validate(ReportLayout);

        var layout = GetLayout(path);
        var current = layout.GetKeyProperties();

        layout.SetKeyProperties(prop);

        if (!SuppressTransaction)
        {
            NotifyObservers(new UdDocumentTransaction(this, action.GetDescription(), action, path, prop, current));
        }
    }

    /// <summary>
    /// Unlike ChangePattern, this always raises a transaction, whatever the value of
    /// SuppressTransaction.
    /// </summary>
    public void ChangeRegionKeyProperties(KeyRegionProperties current, string pathString)
    {
        var path = new ObjectPath(pathString);
        path.Validate(ReportLayout);

        var layout = GetLayout(pathString);
        var before = layout.GetKeyProperties();
        layout.SetKeyProperties(current);

        // Flipping IsCollection moves the region between its parent's Children and Referenced
        // lists.
        if (before.IsCollection != current.IsCollection)
        {
            ChangeCardinality(layout);
        }

        NotifyObservers(new UdDocumentTransaction(this, Localizable.Strings.RegionPropertyChange,
            UdActionType.RegionPropChange, pathString, current, before));
    }

    /// <summary>
    /// A region in Children moves to the end of Referenced, and one in Referenced moves to the end
    /// of Children, so its position in the new list is last. The top layout has no parent and is
    /// left as it is.
    /// </summary>
    private void ChangeCardinality(ReportLayout layout)
    {
        var path = GetPath(layout);
        var parentLayout = path.GetParentPath()?.Meta as ReportLayout;
        if (parentLayout == null)
        {
            return;
        }

        if (path.IsChild)
        {
            parentLayout.Children.Remove(layout);
            parentLayout.Referenced.Add(layout);
        }
        else
        {
            parentLayout.Referenced.Remove(layout);
            parentLayout.Children.Add(layout);
        }
    }

    /// <summary>
    /// Runs the base checks, then the model rules. A missing data layout or more than one top data
    /// layout adds one message and stops there. Past that point, messages accumulate.
    /// </summary>
    public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        base.Verify(context, contextIndex, contextType);

        if (DataLayoutCount == 0)
        {
            context.AddMessage(Localizable.Messages.ReportModelDoesNotContainADataLayout);
            return;
        }

        if (DataLayoutCount > 1)
        {
            context.AddMessage(Localizable
                .Messages
                .ReportModelContainsMoreThanOneTopLevelDataLayout_OnlyOneTopLevelDataLayoutIsAllowed);
            return;
        }

        // Any entry in the top layout's Children list is reported.
        if (ReportLayout.Children.Count > 0)
        {
            context.AddMessage(Localizable.Messages.ReportCannotContainCollectionLayoutAtTheTopLevel);
        }

        // Counts multi-column regions across the whole tree, Referenced and Children alike.
        if (GetMultiColumnRegionCount(ReportLayout) > 1)
        {
            context.AddMessage(Localizable.Messages.ReportCannotHaveMoreThanOneMulticolumnRegion);
        }

        // Reported when any multi-column region anywhere in the tree is not the DataLayout
        // instance.
        if (HasNonDataMultiColumn(ReportLayout))
        {
            context.AddMessage(Localizable.Messages.AMulticolumnRegionMustBeTheTopDataRegion);
        }

        // contextType must be null or a string, because any other object fails this cast. Layout
        // verification is skipped when the context is "ReportMining".
        if ((string)contextType != "ReportMining")
        {
            var layoutContext = new LayoutVerificationContext(ReportLayout);

            ReportLayout.Verify(layoutContext);
            context.Messages.AddRange(layoutContext.Messages);
        }

        // Options are verified whenever the two early exits above are passed.
        Options.Verify(context,
            contextIndex,
            Localizable.Strings.ReportOptions);
    }

    /// <summary>
    /// Example: a multi-column data region that contains another multi-column region gives 2, which
    /// Verify reports.
    /// </summary>
    private int GetMultiColumnRegionCount(ReportLayout layout)
    {
        var count = layout.IsMultiColumnRegion ? 1 : 0;
        foreach (ReportLayout child in layout.Referenced)
        {
            count += GetMultiColumnRegionCount(child);
        }

        foreach (ReportLayout child in layout.Children)
        {
            count += GetMultiColumnRegionCount(child);
        }

        return count;
    }

    private bool HasNonDataMultiColumn(ReportLayout layout)
    {
        // The |= operator visits the whole tree without stopping at the first hit.
        var ret = layout.IsMultiColumnRegion && layout != DataLayout;

        foreach (ReportLayout child in layout.Referenced)
        {
            ret |= HasNonDataMultiColumn(child);
        }

        foreach (ReportLayout child in layout.Children)
        {
            ret |= HasNonDataMultiColumn(child);
        }

        return ret;
    }

    /// <summary>
    /// Loads a document through UdDocumentPersister. CPException is wrapped in TransferException,
    /// and any other exception passes through unchanged.
    /// </summary>
    public static UdDocument Load(string filePath, IProjectContext repository,
        bool isRuntime = false, IFileContext context = null)
    {
        try
        {
            var persister = new UdDocumentPersister(null, repository, isRuntime);
            return persister.LoadXmlFromFile(filePath, context);
        }
        catch (CPException ex)
        {
            throw new TransferException(ex);
        }
    }

    public override IObjectPersister CreatePersister(IProjectContext repository = null)
    {
        return new UdDocumentPersister(repository);
    }

    /// <summary>
    /// The array has the same length as Referenced, and data-region slots stay null, so positions
    /// line up with Referenced. Example: [Header, Data, Append] gives [Header, null, Append].
    /// </summary>
    internal ReportLayout[] GetAppendLayouts()
    {
        var topLayout = ReportLayout;
        var layouts = new ReportLayout[topLayout.Referenced.Count];

        for (var i = 0; i < topLayout.Referenced.Count; i++)
        {
            var childLayout = (ReportLayout)topLayout.Referenced[i];
            if (childLayout.RegionType != RegionType.Data)
            {
                layouts[i] = childLayout;
            }
        }

        return layouts;
    }

    /// <summary>
    /// Returns the positions within Referenced of AppendPreceding regions, in order.
    /// </summary>
    internal int[] GetAppendIndices()
    {
        var indices = new List<int>();

        for (var i = 0; i < ReportLayout.Referenced.Count; i++)
        {
            var childLayout = (ReportLayout)ReportLayout.Referenced[i];
            if (childLayout.RegionType == RegionType.AppendPreceding)
            {
                indices.Add(i);
            }
        }

        return indices.ToArray();
    }

    /// <summary>
    /// Uses FileName, or the document Name when FileName is blank. The extension is stripped, twice
    /// on the fallback path, and the result is passed through Common.MakeValidName.
    /// </summary>
    private string GetSourceActionName(string FileName)
    {
        var name = FilePath.GetFileNameWithoutExtension(string.IsNullOrWhiteSpace(FileName)
            ? FilePath.GetFileNameWithoutExtension(Name)
            : FileName);

        name = Common.MakeValidName(name);
        return name;
    }

    /// <summary>
    /// Collects the fields of layout and of all its descendants, then only the own fields of each
    /// ancestor up to the top. Every name passes through GetUniqueName in the order fields are
    /// added.
    /// </summary>
    public UdExportTableLayout BuildExportLayout(ReportLayout layout)
    {
        var exportLayout = new UdExportTableLayout();
        BuildExportLayout(layout, exportLayout);

        while (layout.Parent != null)
        {
            BuildExportLayout(layout.Parent as ReportLayout, exportLayout, false);
            layout = (ReportLayout)layout.Parent;
        }

        return exportLayout;
    }

    private void BuildExportLayout(ReportLayout layout, UdExportTableLayout exportLayout, bool recursive = true)
    {
        var layoutPathString = GetPath(layout).ToString();

        // Export fields
        foreach (ReportLayoutField field in layout.Fields)
        {
            // Each export field records the layout path followed by the field name, joined with a
            // dot.
            var path = layoutPathString + "." + field.Name;
            var exportField = new UdExportField(path, field);
            // Name and Header both receive the uniquified name.
            exportField.Name = exportField.Header = exportLayout.GetUniqueName(exportField.Name);
            exportLayout.Fields.Add(exportField);
        }

        // Ancestors contribute only their own fields, not their other regions.
        if (!recursive)
        {
            return;
        }

        // Export child region fields
        foreach (ReportLayout childLayout in layout.Children)
        {
            BuildExportLayout(childLayout, exportLayout);
        }

        foreach (ReportLayout childLayout in layout.Referenced)
        {
            BuildExportLayout(childLayout, exportLayout);
        }
    }

    /// <summary>
    /// Builds a dataflow with a single "ReportMining" source action that reads the sample file
    /// through the model at reportModelFilePath. A looping model also gets a folder source. The
    /// document's name is the model path with a .Df extension.
    /// </summary>
    public DataflowDocument BuildDocument(string reportModelFilePath)
    {
        // "Report_Source" stands in when the document has no Name.
        var sourceName = GetSourceActionName(string.IsNullOrEmpty(Name) ? "Report_Source" : Name);
        var document = new DataflowDocument();

        var sourceAction = new FlowDocumentItemAction("ReportMining", sourceName);

        var sourceData = (DataflowItemDataUd)sourceAction.ItemData;
        // The source action reads its definition from the model file path and its data from the
        // sample file. LoadLayout is called only after both are set.
        sourceData.ReportMiningDefinitionFilePath.SetPath(reportModelFilePath);

        sourceData.FilePath = SampleFilePath.UncPath;
        sourceData.LoadLayout();

        document.Actions.Add(sourceAction);

        if (Options.Looping)
        {
            // If sourceAction is the looping RMD, extract the file list and pass it to the inner RMD
            AddFileSystemActionForLooping(document, sourceAction);
        }

        document.Name = FilePath.ChangeExtension(reportModelFilePath, ".Df");
        return document;
    }

    public void PrepareLayout(BaseLayout layout, string reportPath, IIntegratorReportModelToDataPrep integrator)
    {
        if (layout == null)
        {
            return;
        }

        integrator.Integrate(layout, reportPath, SampleFilePath.UncPath, this);
    }

    public void SortReportLayout()
    {
        var before = XmlConverter.CloneWithXmlSerialization(ReportLayout, false);
        SortLayout(ReportLayout);
        NotifyObservers(new UdDocumentTransaction(this, Localizable.Strings.ReportLayoutSorted,
            UdActionType.Sort, null, ReportLayout, before));
    }

    private void SortLayout(BaseLayout layout)
    {
        SortFields(layout.Fields);
        SortRegions(layout.Referenced);
        SortRegions(layout.Children);

        foreach (BaseLayout child in layout.Referenced)
        {
            SortLayout(child);
        }

        foreach (BaseLayout child in layout.Children)
        {
            SortLayout(child);
        }
    }

    private void SortFields(LayoutFieldList fieldList)
    {
        var sortedFields = new SortedList<string, BaseField>();
        foreach (BaseField field in fieldList)
        {
            sortedFields.Add(field.Name, field);
        }

        fieldList.RemoveAll(_ => true);
        foreach (var pair in sortedFields)
        {
            fieldList.Add(pair.Value);
        }
    }

    private void SortRegions(BaseLayoutList layoutList)
    {
        var sortedLayouts = new SortedList<string, BaseLayout>();
        foreach (BaseLayout layout in layoutList)
        {
            sortedLayouts.Add(layout.Name, layout);
        }

        layoutList.RemoveAll(_ => true);
        foreach (var pair in sortedLayouts)
        {
            layoutList.Add(pair.Value);
        }
    }

    /// <summary>
    /// Adds a "FileSystem" source over the looping source directory and maps its full-path output
    /// to the report action's Input.FilePath.
    /// </summary>
    private void AddFileSystemActionForLooping(DataflowDocument document, FlowDocumentItemAction action)
    {
        var sourceAction =
            new FlowDocumentItemAction("FileSystem", Localizable.Strings.Source_Folder);

        var reportData = (DataflowItemDataUd)action.ItemData;
        var folderData = (DataflowItemDataSourceFileSystem)sourceAction.ItemData;
        folderData.FilePathResolved = Options.SourceDirectoryForLooping;
        document.Actions.Add(sourceAction);

        // Explicitly set the action role to Transformation to make this RMD a transformation, otherwise, computations
        // builder retrieves the value from the report model itself.
        reportData.ActionRole = FlowActionRole.Transformation;

        var map = new FlowDocumentItemMap
        {
            Start = Localizable.Strings.Source_Folder_FullPath,
            End = $"{action.Name}.Input.FilePath"
        };
        document.Maps.Add(map);
    }

    /// <summary>
    /// Chooses an export setting: the config's Action, otherwise the setting named by ExportName,
    /// otherwise the one named by ExportSettingNameForJob. It throws when none is given. The
    /// setting is cloned and renamed "Dest", then maps, an optional filter and an optional log
    /// action are added.
    /// </summary>
    public DataflowDocument BuildExportDocument(ExportConfiguration exportConfig)
    {
        // Retrieve the export setting to build a dataflow layout off:
        var action = exportConfig.Action;
        if (action == null && string.IsNullOrWhiteSpace(ExportSettingNameForJob) &&
            string.IsNullOrWhiteSpace(exportConfig.ExportName))
        {
            throw new TransferException("No export setting specified.");
        }

        // A non-blank ExportName takes priority over ExportSettingNameForJob.
        var exportName = string.IsNullOrWhiteSpace(exportConfig.ExportName)
            ? ExportSettingNameForJob
            : exportConfig.ExportName;

        if (action == null)
        {
            action = ExportTables[exportName];
        }

        // Working on a clone leaves the stored ExportTables entry unchanged by the renaming and
        // mode changes below.
        action = action.Clone();

        var document = BuildDocument(exportConfig.FilePath);

        // Recomputes the same source action name BuildDocument used, so the map starts below match
        // it.
        var sourceName = GetSourceActionName(string.IsNullOrEmpty(Name) ? "Report_Source" : Name);
        // The layout is taken before the rename, so its field names are the ones used to build End
        // targets.
        var layout = ((DataflowItemDataWithLayout)action.ItemData).Layout;

        var name = action.Name;
        action.Name = "Dest";
        // The item data is told about the rename so that its internal references follow the new
        // name.
        action.ItemData.Rename(name, action.Name);

        // Input_Append and Input_Insert are immutable, so they can't be exposed. Only the top level property can be
        // changed.
        if (action.ItemData is DataflowItemDataDestinationExcel rmdExcel)
        {
            rmdExcel.ExportMode = exportConfig.ExportMode;
        }

        if (action.ItemData is DataflowItemDataDestinationDelimited rmdDelimited)
        {
            rmdDelimited.ExportMode = exportConfig.ExportMode;
        }

        document.AddAction(action);

        var exportOutputType = GetOutputType(action);

        // Only fields with a SourceFieldPath are mapped. In looping mode the source is a
        // transformation, so its fields are read from ".Output". A database destination receives
        // them on Input_Insert.
        foreach (BaseField field in layout.Fields)
        {
            if (!string.IsNullOrEmpty(field.SourceFieldPath))
            {
                // Report mining can only export to delimited, excel,
                //  or Insert data to a DB destination

                var map = new FlowDocumentItemMap
                {
                    Start =
                        $"{(Options.Looping ? sourceName + ".Output" : sourceName)}.{StringExtensionMethods.RemoveFirstNode(field.SourceFieldPath, '.')}",
                    End = exportOutputType == UdExportOutputType.Database
                        ? $"{action.Name}.Input_Insert.{field.Name}"
                        : $"{action.Name}.{field.Name}"
                };
                document.Maps.Add(map);
            }
        }

        if (action.ItemData is ISupportsExportFilter exportFilter && !string.IsNullOrEmpty(exportFilter.FilterExpression))
        {
            // The filter is inserted before Dest and awaited synchronously, then given the export
            // filter's expression.
            var filter = DynamicActionBuilder.CreateAction(0, 0, "Filter", "Filter");
            document.InsertAction(filter, action.Name, DropAction.InsertBefore, null, true).Wait();
            var data = (DataflowItemDataFilter)filter.ItemData;
            data.Condition.ExpressionText = exportFilter.FilterExpression;
        }

        // A log is added only for a known output type and when the config asks for one. Its record
        // layout mirrors the export layout, and it is fed from Dest, or from Dest.Output for a
        // database.
        if (exportOutputType != UdExportOutputType.None && exportConfig.AddLogFile)
        {
            var layoutConverter = new LayoutConverter();
            var logLayout = layoutConverter.CreateRecordLayout(layout);

            var logFile = DynamicActionBuilder.CreateAction(0, 0, "Log", "Log");

            var dataLog = (DataflowItemDataWithLayout)logFile.ItemData;
            dataLog.Layout = logLayout;
            
            // In a cloud deployment, the log goes under LogDirectory, which throws when no cloud
            // storage connection exists. Otherwise it goes to the temp path. The file name is the
            // document name with "_log.prof" appended.
            var logFilePath = JaldaLinContext.IsCloudDeployment ? LogDirectory :  TempFileManager.GetTempPath();
            ((DataflowItemDataRecordLevelLog)logFile.ItemData).FilePath = new SharedResourceFilePath($"{logFilePath}\\{FilePath.GetFileNameWithoutExtension(document.Name)}_log.prof");
            document.AddAction(logFile);

            foreach (var field in logLayout.Fields)
            {
                var map = new FlowDocumentItemMap
                {
                    Start = $"{(exportOutputType != UdExportOutputType.Database ? action.Name : action.Name + ".Output")}.{field.Name}",
                    End = $"{logFile.Name}.{field.Name}"
                };
                document.Maps.Add(map);
            }
        }

        // Switched off on the cloned destination once its maps exist.
        if (action.ItemData is IHasSourceFieldPaths hasFieldPaths)
        {
            hasFieldPaths.UsesSourceFieldPaths = false;
        }

        // BuildDocument already gave the name a .Df extension, so this leaves it unchanged.
        document.Name = FilePath.ChangeExtension(document.Name, ".Df");
        return document;
    }

    /// <summary>
    /// Builds the Logs folder under the shared connection named "CloudStorage", prefixed by
    /// UriPath.STR_Prot_Cp.
    /// </summary>
    private string LogDirectory
    {
        get
        {
            var context = JaldaLinContext.Client.ResourceCatalogContext;
            var cloudStorageConfiguration = context.FileConnectionInfos.Values.FirstOrDefault(
                fileInfo => fileInfo.sharedConnectionName == "CloudStorage");

            // The lookup already matched on the name "CloudStorage", so in practice only a missing
            // connection raises this exception.
            if (cloudStorageConfiguration == null || string.IsNullOrWhiteSpace(cloudStorageConfiguration.sharedConnectionName))
            {
                throw new CPException("Cloud storage connection not found");
            }
            
            var directory = $"{UriPath.STR_Prot_Cp}{cloudStorageConfiguration.sharedConnectionName}{Path.DirectorySeparatorChar}Logs";
            return directory;
        }
    }

    /// <summary>
    /// Classifies a destination by its item-data type. Any other type counts as None.
    /// </summary>
    private UdExportOutputType GetOutputType(FlowDocumentItemAction action)
    {
        if (action.ItemData is DataflowItemDataDestinationDelimited)
        {
            return UdExportOutputType.Delimited;
        }

        if (action.ItemData is DataflowItemDataDestinationExcel)
        {
            return UdExportOutputType.Excel;
        }

        if (action.ItemData is DataflowItemDataDestinationDatabase)
        {
            return UdExportOutputType.Database;
        }

        return UdExportOutputType.None;
    }

    /// <summary>
    /// Creates a destination action for the chosen output type, or a "Passthru" action with a
    /// record layout for None. Each result gets the layout's source field paths, with
    /// UsesSourceFieldPaths turned on.
    /// </summary>
    public FlowDocumentItemAction BuildDestination(string filePath, UdExportTableLayout layout,
        UdExportOutputType outputType)
    {
        var (x, y) = (0.0, 0.0);
        FlowDocumentItemAction result;
        var layoutConverter = new LayoutConverter();

        //Report mining export only allows:
        //
        //Delimited     =>  Delimited
        //Excel         =>  Excel, delimited
        //Database      =>  Database (Insert only), any others are disabled.

        if (outputType == UdExportOutputType.Delimited)
        {
            var delimitedLayout = layoutConverter.CreateDelimitedLayout(layout, null);
            result = DynamicActionBuilder.CreateCsvAction(ref x, ref y, filePath, ActionType.Destination,
                delimitedLayout, layout.Name);
            ((ISupportsExportFilter)result.ItemData).ExportMode = true;
        }
        else if (outputType == UdExportOutputType.Excel)
        {
            var excelLayout = layoutConverter.CreateExcelLayout(layout);
            result = DynamicActionBuilder.CreateExcelAction(ref x, ref y, filePath, ActionType.Destination, excelLayout,
                layout.Name);
            ((ISupportsExportFilter)result.ItemData).ExportMode = true;
        }
        else if (outputType == UdExportOutputType.Database)
        {
            // The database layout is always built for the SqlServer provider type.
            var dbLayout = layoutConverter.CreateDbLayout(layout, DataProviderType.SqlServer);
            result = DynamicActionBuilder.CreateAction(x, y, "DatabaseDest", layout.Name);
            ((DataflowItemDataDestinationDatabase)result.ItemData).Layout = dbLayout;
            ((ISupportsExportFilter)result.ItemData).ExportMode = true;
        }
        else
        {
            var recordLayout = layoutConverter.CreateRecordLayout(layout);
            result = DynamicActionBuilder.CreateAction(x, y, "Passthru", layout.Name);
            ((DataflowItemDataWithLayout)result.ItemData).Layout = recordLayout;
        }

        if (result.ItemData is IHasSourceFieldPaths hasFieldPaths)
        {
            hasFieldPaths.SourceFieldPaths = layout.GetSourceFieldPaths();
            hasFieldPaths.UsesSourceFieldPaths = true;
        }

        return result;
    }

    #region Foundation Members

    [XmlIgnore] public FlowDocumentContext VerifierContext { get; set; }
    /// <summary>
    /// Assigning this directly raises no event; SetCurrentLayoutAndBroadcast does.
    /// </summary>
    [XmlIgnore] public ReportLayout CurrentLayout { get; set; }
    /// <summary>
    /// Serialized name of the export setting that BuildExportDocument falls back to.
    /// </summary>
    public string ExportSettingNameForJob { get; set; }

    /// <summary>
    /// Every assignment, including null or the same field, raises the selection event with
    /// CurrentLayout.
    /// </summary>
    [XmlIgnore]
    public ReportLayoutField CurrentField
    {
        get => _CurrentField;
        set
        {
            _CurrentField = value;
            RaiseCurrentItemSelectionChangedEvent(CurrentLayout, CurrentField);
        }
    }

    /// <summary>
    /// Compiles an interpreter for layout over the functions taken from the ReportFileReader type.
    /// </summary>
    public NetInterpreter GetInterpreter(ReportLayout layout, IFlowContext context)
    {
        return LayoutExpressions.BuildCompileInterpreter(layout,
            FunctionList.GetFunctions(typeof(ReportFileReader)).ToArray(), true, false);
    }

    public void SetCurrentLayoutAndBroadcast(ReportLayout layout)
    {
        CurrentLayout = layout;

        RaiseCurrentItemSelectionChangedEvent(CurrentLayout);
    }

    /// <summary>
    /// Requires a selected layout and field, but moves the markers of the field argument within
    /// CurrentLayout, bounded by MaxLineLength. A clone taken beforehand becomes the transaction's
    /// before state.
    /// </summary>
    public void MoveFieldMarkers(ReportLayoutField field, int chars)
    {
        if (CurrentField == null || CurrentLayout == null)
        {
            return;
        }

        var old = XmlConverter.CloneWithXmlSerialization(field, false);

        CurrentLayout.MoveFieldMarkers(chars, field, MaxLineLength);

        var format = Localizable.Strings.MoveMarkersForFieldP0;
        var message = string.Format(format, old.Name);
        NotifyObservers(new UdDocumentTransaction(this, message, UdActionType.EditField,
            GetPathString(CurrentLayout), field, old));
    }

    /// <summary>
    /// Returns early if layout is not in the tree. The markers moved and the before clone both come
    /// from CurrentLayout, while the transaction carries layout and its parent path, so the two are
    /// the same region only when layout is the current one.
    /// </summary>
    public void MoveRegionMarkers(ReportLayout layout, int chars)
    {
        var path = ObjectPath.GetPathForObject(ReportLayout, layout);
        if (path == null)
        {
            return;
        }

        var old = XmlConverter.CloneWithXmlSerialization(CurrentLayout, false);

        CurrentLayout.MoveMarkers(chars, MaxLineLength);

        var message = Localizable.Strings.MoveMarkersForAllFields;
        NotifyObservers(new UdDocumentTransaction(this, message, UdActionType.EditRegion,
            path.GetParentPath()?.ToString(), layout, old) { IsReferenced = path.IsReferenced, SuppressTreeRefresh = true });
    }

    /// <summary>
    /// A positive count records an increase; zero or a negative count records a decrease.
    /// </summary>
    public void ChangeFieldLength(int count)
    {
        if (CurrentField == null || CurrentLayout == null)
        {
            return;
        }

        var old = XmlConverter.CloneWithXmlSerialization(CurrentField, false);

        CurrentLayout.ChangeFieldLength(CurrentField, count, MaxLineLength);

        var format = count > 0 ? Localizable.Strings.IncreaseFieldLength : Localizable.Strings.DecreaseFieldLength;
        var message = string.Format(format, old.Name);
        NotifyObservers(new UdDocumentTransaction(this, message, UdActionType.EditField,
            GetPathString(CurrentLayout), CurrentField, old));
    }

    /// <summary>
    /// isLeft picks which boundary is ignored and which message is recorded.
    /// </summary>
    public void IgnoreCurrentFieldBoundaryError(bool isLeft, bool ignore)
    {
        if (CurrentField == null || CurrentLayout == null)
        {
            return;
        }

        var old = XmlConverter.CloneWithXmlSerialization(CurrentField, false);

        CurrentLayout.IgnoreCurrentFieldBoundaryError(CurrentField, isLeft, ignore);

        var format = isLeft
            ? Localizable.Strings.IgnoreLeftErrorBoundary
            : Localizable.Strings.IgnoreRightErrorBoundary;
        var message = string.Format(format, old.Name);
        NotifyObservers(new UdDocumentTransaction(this, message, UdActionType.EditField
            , GetPathString(CurrentLayout), CurrentField, old));
    }

    public string CreateRegionPattern(ReportLine[] lines, ReportLine[] negativeLines = null, bool buildWeak = true)
    {
        var builder = new RegionPatternBuilder(MaxLineLength);

        //If the region is auto generated, the weak lines must not be built.
        if (CurrentLayout.autoLayoutFields.IsAutoGenerated)
            return builder.Build(lines, negativeLines, false);

        return builder.Build(lines, negativeLines, buildWeak);
    }

    public void AutoCreateFields(ReportLine[] lines, ReportLayout layout, bool isInnerMethod = false)
    {
        // Both auto-field operations share AutoFieldOperation and differ only in the
        // AutoFieldCreator method they pass.
        AutoFieldOperation(lines, layout, isInnerMethod, new AutoFieldCreator(this, layout).AutoCreateFields);
    }

    public void AutoCreateEntityFields(ReportLine[] lines, ReportLayout layout, List<FieldRange> ranges, 
        bool isInnerMethod = false)
    {
        AutoEntityFieldOperation(lines, layout, ranges, isInnerMethod);
    }

    public void AutoDetermineFieldNames(ReportLine[] lines, ReportLayout layout, bool isInnerMethod = false)
    {
        AutoFieldOperation(lines, layout, isInnerMethod,
            new AutoFieldCreator(this, layout).AutoDetermineFieldNames);
    }

    /// <summary>
    /// Asks AutoFieldCreator for a name for field based on its range in lines.
    /// </summary>
    public string GetUniqueFieldName(ReportLayout layout, ReportLayoutField field, FieldRange fieldRange,
        ReportLine[] lines)
    {
        var name = new AutoFieldCreator(this, layout).GetFieldNames(field, fieldRange, lines);
        return name;
    }

    /// <summary>
    /// Takes a snapshot of layout, runs methodToCall on its lines, and replaces all fields when any
    /// were produced. It then clears the selection and raises an EditRegion transaction unless it
    /// runs inside another command.
    /// </summary>
    private void AutoFieldOperation(ReportLine[] lines, ReportLayout layout, bool isInnerMethod,
        Func<ReportLine[], ReportLayoutField[]> methodToCall)
    {
        var old = XmlConverter.CloneObject(layout);

        var layoutLines = lines;
        if (layout.IsMultiColumnRegion)
        {
            // Multi-column regions are split by the layout's own RegionColumnStarts, whereas
            // GetLayoutRanges uses the ancestors' column starts.
            var splitReader = new ReportArrayReader(lines, 0, layout.RegionColumnStarts);

            layoutLines = splitReader.GetSplitLines();
        }

        var fieldsToAdd = methodToCall.Invoke(layoutLines);

        // If field is not null, update layout with new fields, beacuse object is not null and can be passed by reference
        if (fieldsToAdd.Length is not 0)
        {
            // Clearing first means each generated name is checked only against the fields added
            // before it. An empty result keeps the existing fields.
            layout.Fields.Clear();
            foreach (var field in fieldsToAdd)
            {
                field.Name = layout.GetUniqueName(field.Name);
                layout.Fields.Add(field);
            }
        }

        // The path is null when layout is not in the tree. The transaction then has no path, and
        // IsReferenced is false.
        var path = ObjectPath.GetPathForObject(ReportLayout, layout);
        var message = string.Format(Localizable.Strings.AutoCreateFieldsForP0, path);

        CurrentField = null;

        if (!isInnerMethod)
        {
            NotifyObservers(new UdDocumentTransaction(this, message,
                UdActionType.EditRegion, path?.GetParentPath()?.ToString(), layout, old)
            {
                IsReferenced = path?.IsReferenced ?? false
            });
        }
    }

    private void AutoEntityFieldOperation(ReportLine[] lines, ReportLayout layout, List<FieldRange> ranges, 
        bool isInnerMethod)
    {
        var old = XmlConverter.CloneObject(layout);

        var fieldsToAdd = new AutoFieldCreator(this, layout).AutoCreateEntityFields(lines, ranges);

        // If field is not null, update layout with new fields, beacuse object is not null and can be passed by reference
        if (fieldsToAdd.Length is not 0)
        {
            layout.Fields.Clear();
            for (var i = 0; i < fieldsToAdd.Length; i++)
            {
                // The field's position is appended to whatever GetUniqueName returns. Example: if
                // it returns "Name" for the first field, that field becomes "Name0".
                fieldsToAdd[i].Name = layout.GetUniqueName(fieldsToAdd[i].Name) + Convert.ToString(i);
                layout.Fields.Add(fieldsToAdd[i]);
            }
        }

        var path = ObjectPath.GetPathForObject(ReportLayout, layout);
        var message = string.Format(Localizable.Strings.AutoCreateFieldsForP0, path);

        CurrentField = null;

        if (!isInnerMethod)
        {
            NotifyObservers(new UdDocumentTransaction(this, message,
                UdActionType.EditRegion, path?.GetParentPath()?.ToString(), layout, old)
            {
                IsReferenced = path?.IsReferenced ?? false
            });
        }
    }

    /// <summary>
    /// Processes the whole tree from the top and records one Sort transaction holding the entire
    /// top layout, so ApplyChanges replays it by replacing the top layout.
    /// </summary>
    public void SetFieldDataTypeAndSize(ReportLine[] lines)
    {
        var before = XmlConverter.CloneWithXmlSerialization(ReportLayout, false);
        SetFieldDataTypesAndSizes(ReportLayout, lines);
        NotifyObservers(new UdDocumentTransaction(this, Localizable.Strings.SetFieldTypesAndSizes,
            UdActionType.Sort, null, ReportLayout, before));
    }

    /// <summary>
    /// For each field, gathers the non-blank values across every match of this layout, guesses a
    /// data type, and autosizes the field. It then repeats this for Children and Referenced
    /// regions, each of which records its own EditRegion transaction.
    /// </summary>
    public void SetFieldDataTypesAndSizes(ReportLayout layout, ReportLine[] lines, bool recursive = true)
    {
        var before = XmlConverter.CloneObject(layout);
        var layoutRanges = GetLayoutRanges(layout, lines);

        var autoCreator = new AutoFieldCreator(this, layout);

        foreach (var field in layout.Fields.Cast<ReportLayoutField>())
        {
            var reader = new ReportArrayReader(lines, 0);
            var values = layoutRanges.SelectMany(item => item.FieldRanges.Where(fieldRange => fieldRange.Field.Name == field.Name))
                .Select(range => layout.GetValueStr(reader, range))
                .Where(item => !string.IsNullOrWhiteSpace(item)).ToArray();

            FileLayoutBuilder.GuessFieldDataType(field, values);

            // If the calculated type is either unknown or not accepted in RMD fields,
            // use String as data type to make the RMD work fine.
            if (!ReportLayoutField.IsDataTypeSupported(field.DataType) || field.IsDataTypeUnknown)
            {
                field.DataType = DataType.String;
            }

            // Sizing runs after the type guess for every field of this layout.
            AutosizeField(autoCreator, field, lines);
        }

        if (!recursive)
        {
            return;
        }

        foreach (var child in layout.Children.Cast<ReportLayout>())
        {
            SetFieldDataTypesAndSizes(child, lines);
        }

        foreach (var child in layout.Referenced.Cast<ReportLayout>())
        {
            SetFieldDataTypesAndSizes(child, lines);
        }

        var path = ObjectPath.GetPathForObject(ReportLayout, layout);
        var message = string.Format(Localizable.Strings.SetFieldTypesAndSizes, path);

        var parentPath = path?.GetParentPath()?.ToString();
        // Layouts without a parent path, such as the top layout, raise no transaction here.
        if (string.IsNullOrEmpty(parentPath))
        {
            return;
        }

        NotifyObservers(new UdDocumentTransaction(this, message,
            UdActionType.EditRegion, path?.GetParentPath()?.ToString(), layout, before)
        {
            IsReferenced = path?.IsReferenced ?? false
        });
    }

    /// <summary>
    /// An iterator: GetLayoutRanges runs only when enumeration starts, and one field's values are
    /// computed per step.
    /// </summary>
    public IEnumerable<(ReportLayoutField field, string[] values)> GetFieldValues(ReportLayout layout,
        ReportLine[] lines)
    {
        var layoutRanges = GetLayoutRanges(layout, lines);
        var reader = new ReportArrayReader(lines, 0);
        
        foreach (var field in layout.Fields.Cast<ReportLayoutField>())
        {
            var values = layoutRanges.SelectMany(item => item.FieldRanges.Where(fieldRange => fieldRange.Field.Name == field.Name))
                .Select(range => layout.GetValueStr(reader, range))
                .Where(item => !string.IsNullOrWhiteSpace(item)).ToArray();

            yield return (field, values);

        }
    }
    
    /// <summary>
    /// A right-aligned field that grows keeps its right edge by moving its start left. Example:
    /// start 20, length 5 and a detected length of 8 give start 17 and length 8. The start is then
    /// clamped at 0, and a non-positive detected length leaves Length unchanged.
    /// </summary>
    private void AutosizeField(AutoFieldCreator autoCreator, ReportLayoutField field, ReportLine[] lines)
    {
        var length = autoCreator.AutoSizeField(lines, field);
        if (field.Alignment == Alignment.Right && length > field.Length)
        {
            field.StartColumn -= length - (int)field.Length;
        }

        field.StartColumn = Math.Max(0, field.StartColumn);
        if (length > 0)
        {
            field.Length = length;
        }
    }

    public void AutoDetermineFieldLength(ReportLine[] lines, ReportLayout layout,
        ReportLayoutField field, bool isInnerMethod = false)
    {
        // The clone is the before state of the EditField transaction raised below.
        var old = XmlConverter.CloneWithXmlSerialization(field, false);

        var autoCreator = new AutoFieldCreator(this, layout);

        AutosizeField(autoCreator, field, lines);
        if (isInnerMethod)
        {
            return;
        }

        NotifyObservers(new UdDocumentTransaction(this,
            string.Format(Localizable.Strings.AutoDetermineLengthForFieldP0, field.Name),
            UdActionType.EditField, GetPathString(layout), field, old));
    }

    /// <summary>
    /// Throws when no end or start can be detected. When the left boundary is verified and the
    /// position is Specified, the start moves to the detected column, and any leftward shift is
    /// added to the length. Example: start 10, detected start 8 and end 6 give start 8 and length
    /// 8. No transaction is raised.
    /// </summary>
    public void AdjustFieldLengthLeftRight(ReportLine[] lines, ReportLayout layout,
        ReportLayoutField field)
    {
        var end = new AutoFieldCreator(this, layout).AutoEndField(lines, field);
        var start = new AutoFieldCreator(this, layout).AutoStartField(lines, field);
        if (end <= 0 || start < 0)
        {
            throw new TransferException(string.Format(
                Localizable.Messages.TheLengthOfTheFieldP0CouldNotBeDetermined, field.Name));
        }

        var adj = 0;
        if (!field.IgnoreFieldVerificationLeft && field.PositionType == FieldPositionType.Specified)
        {
            adj = field.StartColumn - start;
            if (adj < 0)
            {
                adj = 0;
            }

            field.StartColumn = start;
        }

        // With the right boundary ignored, the current length is kept and only the leftward shift
        // is added.
        if (field.IgnoreFieldVerificationRight)
        {
            end = (int)field.Length;
        }

        field.Length = end + adj;
    }

    /// <summary>
    /// Assigns a unique name, then inserts at index, or appends when index is negative or more than
    /// one past the end. Example with three fields: -1 appends, 2 inserts at position 2, and 5
    /// appends. The new field is selected even inside another command.
    /// </summary>
    public void AddField(ReportLayoutField field, ReportLayout layout, int index = -1, bool isInnerMethod = false)
    {
        layout.AssignUniqueFieldName(field);

        if (index < 0 || index - 1 > layout.Fields.Count)
        {
            layout.Fields.Add(field);
        }
        else
        {
            layout.Fields.Insert(index, field);
        }

        field.Layout = layout;
        // A null Expression becomes an empty string.
        field.Expression ??= string.Empty;

        new CompositeTypeHandler(layout, field).CompositeFieldModified();

        if (!isInnerMethod)
        {
            NotifyObservers(new UdDocumentTransaction(this, string.Format(Localizable.Strings.AddFieldP0, field.Name),
                UdActionType.AddField, GetPathString(layout), field));
        }

        CurrentField = field;
    }

    /// <summary>
    /// Does nothing when CanMoveRegion refuses. Otherwise it moves by source parent and name,
    /// keeping the source's referenced flag.
    /// </summary>
    public void MoveRegion(ObjectPath sourcePath, ObjectPath destination)
    {
        if (!CanMoveRegion(sourcePath, destination))
        {
            return;
        }

        var sourceParent = sourcePath.GetParentPath();
        var name = sourcePath.Meta.Name;

        MoveRegion(sourceParent, destination, name, sourcePath.IsReferenced);
    }

    /// <summary>
    /// Refuses a move into the region's own subtree, into its current parent, into anything other
    /// than a Data or Top region, of the top layout, or of an append region anywhere but the top.
    /// The casts run first, so a path naming a non-layout throws instead of returning false.
    /// </summary>
    public bool CanMoveRegion(ObjectPath sourcePath, ObjectPath destinationPath)
    {
        var sourceParent = sourcePath.GetParentPath();

        var layout = (ReportLayout)sourcePath.Meta;
        var destination = (ReportLayout)destinationPath.Meta;

        if (ObjectPath.IsAncestorOf(sourcePath, destinationPath))
        {
            return false;
        }

        if (sourcePath.GetParentPath() == destinationPath)
        {
            return false;
        }

        if (destination.RegionType != RegionType.Data && destination.RegionType != RegionType.Top)
        {
            return false;
        }

        if (sourceParent is null)
        {
            return false;
        }

        if (layout is null)
        {
            return false;
        }

        if (layout.IsAppendRegion && destination.RegionType != RegionType.Top)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Throws if the destination already has a member with the region's name. The region is removed
    /// from Children when it is a collection and from Referenced otherwise, then inserted first in
    /// the destination. A move is recorded with the destination and source parent paths, and the
    /// moved region is selected.
    /// </summary>
    private void MoveRegion(ObjectPath sourceParent, ObjectPath destination, string name, bool isReferenced)
    {
        var source = new ObjectPath(sourceParent, name);
        var layout = (ReportLayout)source.Meta;

        var dest = (ReportLayout)destination.Meta;

        if (dest.GetMemberType(layout.Name) != MemberType.Invalid)
        {
            throw new TransferException(
                string.Format(Localizable.Messages.DestinationRegionAlreadyContainsAMemberNamedP0, layout.Name));
        }

        if (layout.IsCollection())
        {
            sourceParent.Meta.Children.Remove(layout);
        }
        else
        {
            sourceParent.Meta.Referenced.Remove(layout);
        }

        // A non-referenced region goes into the destination's Children, unless the destination is
        // the top layout, which takes it into Referenced. A referenced region always goes into
        // Referenced.
        if (!isReferenced)
        {
            if (dest.Parent != null)
            {
                dest.Children.Insert(0, layout);
            }
            else
            {
                dest.Referenced.Insert(0, layout);
            }
        }
        else
        {
            dest.Referenced.Insert(0, layout);
        }

        var transaction = new UdDocumentTransaction(this, Localizable.Strings.MoveRegion, UdActionType.MoveRegion,
            destination.ToString(), sourceParent.ToString())
        {
            IsReferenced = isReferenced
        };

        transaction.Current.Name = transaction.Before.Name = name;
        NotifyObservers(transaction);
        SetCurrentLayoutAndBroadcast(layout);
    }

    public void MoveField(ObjectPath container, int index, int indexBefore)
    {
        // The transaction is created before the move. The name it records is read afterwards, from
        // the element at the target index.
        var transaction = new UdDocumentTransaction(this, Localizable.Strings.MoveField, UdActionType.MoveField,
            container.ToString(), index, indexBefore);

        var layout = (ReportLayout)container.Meta;
        layout.Fields.MoveField(indexBefore, index);

        transaction.Current.Name = transaction.Before.Name = container.Meta.GetElementAt(index).Name;
        NotifyObservers(transaction);
    }

    /// <summary>
    /// Renames a field, through its owning layout, or a region, through its parent. The same name
    /// is a no-op with no transaction. Composite fields are recorded as CompositeRename, and the
    /// renamed item is selected afterwards.
    /// </summary>
    public void RenameItem(ObjectPath item, string newName)
    {
        var parentPath = item.IsElement ? item.GetPathWithoutElement() : item.GetParentPath();
        var previousName = item.IsElement ? item.MetaElement.Name : item.Meta.Name;
        // The comparison is ordinal and case-sensitive, so a rename that changes only letter case
        // still proceeds.
        if (previousName.Equals(newName))
        {
            return;
        }

        ((ReportLayout)parentPath.Meta).RenameMember(item.LastNode.Name, newName);

        if (item.MetaElement is ReportLayoutField fieldInfo && CurrentLayout.autoLayoutFields.IsAutoGenerated
                                                            && CurrentLayout.IsCollection())
        {
            PreserveFieldName(fieldInfo, newName);
        }

        var action = UdActionType.Rename;


        if (item.IsElement && ((ReportLayoutField)item.MetaElement).CompositeType != CompositeDataType.None)
        {
            CompositeTypeProcessor.CompositeFieldRenamed((ReportLayoutField)item.MetaElement, (BaseLayout)parentPath.Meta, previousName);
            action = UdActionType.CompositeRename;
        }

        var message = string.Format(Localizable.Strings.RenameItemP0ToP1, item, newName);
        NotifyObservers(new UdDocumentTransaction(this, message, action, parentPath.ToString(), newName, previousName));

        if (item.IsElement)
        {
            CurrentField = (ReportLayoutField)item.MetaElement;
        }
        else
        {
            SetCurrentLayoutAndBroadcast((ReportLayout)item.Meta);
        }
    }

    /// <summary>
    /// PreservedFieldNames and PreservedFieldNameIndexes are parallel lists keyed by start column.
    /// Example: renaming the field at column 12 again overwrites the name stored for 12; a new
    /// column appends a pair.
    /// </summary>
    private void PreserveFieldName(ReportLayoutField fieldInfo, string newName)
    {
        if (CurrentLayout.autoLayoutFields.PreservedFieldNameIndexes.Contains(fieldInfo.StartColumn))
        {
            var index = CurrentLayout.autoLayoutFields.PreservedFieldNameIndexes.IndexOf(fieldInfo.StartColumn);
            CurrentLayout.autoLayoutFields.PreservedFieldNames[index] = newName;
        }
        else
        {
            CurrentLayout.autoLayoutFields.PreservedFieldNames.Add(newName);
            CurrentLayout.autoLayoutFields.PreservedFieldNameIndexes.Add(fieldInfo.StartColumn);
        }
    }

    /// <summary>
    /// Both arguments are required. The new region takes the document's content type and goes at
    /// the end of Referenced or Children. Inside another command it returns before the transaction
    /// and without changing the selection.
    /// </summary>
    public void AddRegion(ReportLayout layout, ReportLayout newRegion, bool isReferenced, bool isInnerMethod = false)
    {
        if (layout == null)
        {
            throw new ArgumentNullException(nameof(layout));
        }

        if (newRegion == null)
        {
            throw new ArgumentNullException(nameof(newRegion));
        }

        newRegion.ContentType = Options.ContentType;

        if (isReferenced)
        {
            layout.Referenced.Add(newRegion);
        }
        else
        {
            layout.Children.Add(newRegion);
        }

        // The parent's path is used in the message and as the transaction path.
        var path = GetPathString(layout);
        if (isInnerMethod)
        {
            return;
        }

        NotifyObservers(
            new UdDocumentTransaction(this, string.Format(Localizable.Strings.AddRegionP0, path),
                UdActionType.AddRegion, GetPathString(layout), newRegion)
            {
                IsReferenced = isReferenced
            });
        
        SetCurrentLayoutAndBroadcast(newRegion);
    }

    /// <summary>
    /// Snapshots the region, makes it a data region, and records an EditRegion transaction. Nothing
    /// here limits the number of data regions; Verify reports more than one.
    /// </summary>
    public void ChangeToDataRegion(ReportLayout layout)
    {
        if (layout == null)
        {
            return;
        }

        var oldLayout = XmlConverter.CloneWithXmlSerialization(layout, false);
        layout.RegionType = RegionType.Data;

        var path = GetPath(layout);
        EditRegionWithCustomDescription(oldLayout, layout, path, string.Format(Localizable.Strings.ChangeRegionTypeToDataOfP0, path));
    }

    public void ChangeToAppendRegion(ReportLayout layout)
    {
        if (layout == null)
        {
            return;
        }

        var oldLayout = XmlConverter.CloneWithXmlSerialization(layout, false);
        
        layout.RegionType = RegionType.Append;

        // Append region doesn't support containers
        layout.IsOverlappedContainer = layout.IsContainer = false;

        var path = GetPath(layout);
        EditRegionWithCustomDescription(oldLayout, layout, path, string.Format(Localizable.Strings.ChangeRegionTypeToAppendOfP0, path));
    }

    /// <summary>
    /// The top layout has no parent path, so its transaction carries a null path.
    /// </summary>
    private void EditRegionWithCustomDescription(ReportLayout before, ReportLayout after, ObjectPath path, string description)
    {
        var isReferenced = path.IsReferenced;
        
        NotifyObservers(
            new UdDocumentTransaction(this, description,
                UdActionType.EditRegion, path.GetParentPath()?.ToString(), after, before)
            {
                IsReferenced = isReferenced
            });
        
        SetCurrentLayoutAndBroadcast(after);
    }

    /// <summary>
    /// Unlike AddRegion, the message names the new region's path, and the new region is selected
    /// even inside another command.
    /// </summary>
    public void AddTableRegion(ReportLayout layout, ReportLayout newRegion, bool isReferenced,
        bool isInnerCommand = false)
    {
        if (layout == null)
        {
            throw new ArgumentNullException(nameof(layout));
        }

        if (newRegion == null)
        {
            throw new ArgumentNullException(nameof(newRegion));
        }

        newRegion.ContentType = Options.ContentType;

        if (isReferenced)
        {
            layout.Referenced.Add(newRegion);
        }
        else
        {
            layout.Children.Add(newRegion);
        }

        if (!isInnerCommand)
        {
            NotifyObservers(new UdDocumentTransaction(this,
                string.Format(Localizable.Strings.AddRegionP0, GetPathString(newRegion)),
                UdActionType.AddRegion, GetPathString(layout), newRegion) { IsReferenced = isReferenced });
        }

        SetCurrentLayoutAndBroadcast(newRegion);
    }

    /// <summary>
    /// layout must have a Parent. Both paths are taken while the region is still in the tree, and
    /// the list it came from is recorded so the transaction knows where to put it back. The parent
    /// is selected afterwards.
    /// </summary>
    public void DeleteRegion(ReportLayout layout)
    {
        var isReferenced = false;
        var parent = (ReportLayout)layout.Parent;
        var path = GetPathString(layout);
        var pathParent = GetPathString(parent);

        if (parent.Children.IndexOf(layout) >= 0)
        {
            parent.Children.Remove(layout);
        }
        else if (parent.Referenced.IndexOf(layout) >= 0)
        {
            isReferenced = true;
            parent.Referenced.Remove(layout);
        }

        if (!SuppressTransaction)
        {
            NotifyObservers(new UdDocumentTransaction(this, string.Format(Localizable.Strings.DeleteRegionP0, path),
                    UdActionType.DeleteRegion, pathParent, layout) { IsReferenced = isReferenced });
        }

        SetCurrentLayoutAndBroadcast(parent);
    }

    /// <summary>
    /// Same as DeleteRegion, except that the transaction is gated by isInnerMethod instead of
    /// SuppressTransaction.
    /// </summary>
    public void DeleteAGLRegion(ReportLayout layout, bool isInnerMethod = false)
    {
        var isReferenced = false;
        var parent = (ReportLayout)layout.Parent;
        var path = GetPathString(layout);
        var pathParent = GetPathString(parent);

        if (parent.Children.IndexOf(layout) >= 0)
        {
            parent.Children.Remove(layout);
        }
        else if (parent.Referenced.IndexOf(layout) >= 0)
        {
            isReferenced = true;
            parent.Referenced.Remove(layout);
        }

        if (!isInnerMethod)
        {
            NotifyObservers(new UdDocumentTransaction(this, string.Format(Localizable.Strings.DeleteRegionP0, path),
                    UdActionType.DeleteRegion, pathParent, layout) { IsReferenced = isReferenced });
        }

        SetCurrentLayoutAndBroadcast(parent);
    }

    /// <summary>
    /// A path that no longer resolves is ignored.
    /// </summary>
    private void DeleteRegion(string path)
    {
        var layout = GetLayout(path);
        if (layout == null)
        {
            return;
        }

        DeleteRegion(layout);
    }

    /// <summary>
    /// Removes by name and cleans up composite parts, then always raises a transaction. Selection
    /// moves within CurrentLayout to the field now at the deleted field's Index, else the one
    /// before it, else none. Example: deleting index 4 of 5 fields selects index 3.
    /// </summary>
    public void DeleteField(ReportLayout layout, ReportLayoutField field)
    {
        var index = layout.Fields.IndexOf(field.Name);
        if (index >= 0)
        {
            layout.Fields.RemoveAt(index);
        }

        if (field.CompositeType != CompositeDataType.None)
        {
            CompositeTypeProcessor.CompositeDeleted(field, layout);
        }

        NotifyObservers(new UdDocumentTransaction(this, Localizable.Strings.DeleteField, UdActionType.DeleteField,
            GetPathString(layout), field));

        var currentIndex = field.Index;

        if (CurrentLayout.Fields.Count > currentIndex)
        {
            CurrentField = (ReportLayoutField)CurrentLayout.Fields[currentIndex];
        }
        else if (CurrentLayout.Fields.Count > 0 && CurrentLayout.Fields.Count > currentIndex - 1)
        {
            CurrentField = (ReportLayoutField)CurrentLayout.Fields[currentIndex - 1];
        }
        else
        {
            CurrentField = null;
        }
    }

    /// <summary>
    /// An IOException during the delete is ignored; any other exception propagates.
    /// </summary>
    public void DeletePDFTempFile()
    {
        try { FilePath.DeleteFileIfExists(_TempPdfPath); }
        catch (IOException) { }
    }

    /// <summary>
    /// The Options setter also updates the top layout's content type. The flag is stored on the
    /// transaction so that ApplyChanges deletes the file again.
    /// </summary>
    public void EditOptions(ReportOptions modified, bool deleteTempFile = false)
    {
        var before = XmlConverter.CloneWithXmlSerialization(Options, false);
        Options = modified;

        if (deleteTempFile)
        {
            DeletePDFTempFile();
        }

        NotifyObservers(new UdDocumentTransaction(this, Localizable.Strings.EditOptions,
            UdActionType.ChangeOptions, modified, before) { DeleteTempFile = deleteTempFile });
    }

    /// <summary>
    /// Options are changed in place. The recorded current state is a clone, so later edits do not
    /// alter it.
    /// </summary>
    public void EditStyle(FlowColorsTextReportStyle style)
    {
        var before = XmlConverter.CloneWithXmlSerialization(Options, false);
        Options.ReportStyle = style;

        NotifyObservers(new UdDocumentTransaction(this, Localizable.Strings.EditOptions,
            UdActionType.ChangeOptions,
            XmlConverter.CloneWithXmlSerialization(Options, false), before));
    }

    /// <summary>
    /// The parent path comes from CurrentLayout, not from region. Nothing happens when
    /// CurrentLayout has no parent or is not in the tree. before.Name must name the entry to
    /// replace.
    /// </summary>
    public void EditRegion(ReportLayout region, ReportLayout before, bool suppressTreeRefresh = false)
    {
        var path = ObjectPath.GetPathForObject(ReportLayout, CurrentLayout);
        var parentPath = path?.GetParentPath();
        if (parentPath == null)
        {
            return;
        }

        var isReferenced = path.IsReferenced;
        EditRegion(parentPath, region, before, isReferenced, suppressTreeRefresh);
    }

    /// <summary>
    /// Replaces the entry at the same index, so order among siblings is kept. The region is then
    /// selected.
    /// </summary>
    private void EditRegion(ObjectPath parentPath, ReportLayout region, ReportLayout before,
        bool isReferenced, bool suppressTreeRefresh = false)
    {
        if (!isReferenced)
        {
            var index = parentPath.Meta.GetChildIndex(before.Name);
            parentPath.Meta.Children.RemoveAt(index);
            parentPath.Meta.Children.Insert(index, region);
        }
        else
        {
            var index = parentPath.Meta.GetReferencedIndex(before.Name);
            parentPath.Meta.Referenced.RemoveAt(index);
            parentPath.Meta.Referenced.Insert(index, region);
        }

        NotifyObservers(new UdDocumentTransaction(this, Localizable.Strings.EditRegion,
            UdActionType.EditRegion, parentPath.ToString(), region,
            before)
        { IsReferenced = isReferenced, SuppressTreeRefresh = suppressTreeRefresh });

        SetCurrentLayoutAndBroadcast(region);
    }

    public void EditField(ReportLayout layout, ReportLayoutField field, ReportLayoutField before)
    {
        try
        {
            // Clamps the end to MaxLineLength, with 0 when the start is at or beyond it. Example:
            // a maximum of 132, start 120 and length 20 give length 12.
            field.Length = Math.Min(field.Length,
                MaxLineLength - field.StartColumn > 0 ? MaxLineLength - field.StartColumn : 0);

            // The old field is found by its previous name, and the new one goes in at its own
            // Index.
            layout.Fields.Remove(before.Name);
            layout.Fields.Insert(field.Index, field);

            if (field.CompositeType != CompositeDataType.None)
            {
                // It renames the parent field for composite series. ie if objects[0].val1 is renamed to objects[0].val555
                // it will also rename the parent objects to objects555, as well as all the other secondary fields (objects[1].val1 -> objects555[1].val1)

                for (var i = 0; i < layout.Fields.Count; i++)
                {
                    if (layout.Fields[i].Name.Contains(before.Name) && !layout.Fields[i].Name.Equals(before.Name)
                        && !ReferenceEquals(layout.Fields[i], field))
                    {
                        layout.Fields.RemoveAt(i);
                        // Stepping back keeps the loop on the element that shifted into the
                        // removed slot.
                        i--;
                    }
                }
            }

            field.Layout = layout;

            // Composite handling runs when the type changed, or whenever the field is composite.
            if (field.CompositeType != before.CompositeType || field.CompositeType != CompositeDataType.None)
            {
                CompositeTypeProcessor.CompositeModified(field, layout);
            }

            CurrentField = field;
            NotifyObservers(new UdDocumentTransaction(this, Localizable.Strings.EditField, UdActionType.EditField,
                GetPathString(layout), field, before));
        }
        catch (Exception)
        {
            // On failure, the old field is inserted again at field.Index before the exception is
            // rethrown.
            layout.Fields.Insert(field.Index, before);
            throw;
        }
    }

    public void AddExportTable(FlowDocumentItemAction action, int index)
    {
        // The transaction carries only Current, holding the setting and its index.
        ExportTables.Insert(index, action);
        var item = new UdTransactionItem()
        {
            ExportSetting = action,
            Index = index
        };

        NotifyObservers(new UdDocumentTransaction(this)
        {
            Current = item,
            Description = Localizable.Strings.AddExportLayout,
            ActionType = UdActionType.AddExportSetting
        });
    }

    public void DeleteExportTable(int index)
    {
        // The setting is captured before removal so the transaction holds what was deleted.
        var action = ExportTables[index];
        var item = new UdTransactionItem()
        {
            ExportSetting = action,
            Index = index
        };

        ExportTables.RemoveAt(index);

        NotifyObservers(new UdDocumentTransaction(this)
        {
            Current = item,
            Description = Localizable.Strings.DeleteExportLayout,
            ActionType = UdActionType.DeleteExportSetting
        });
    }

    public void EditExportTable(int index, FlowDocumentItemAction current)
    {
        // Before and after share the index, and the slot is replaced in place.
        var before = new UdTransactionItem
        {
            ExportSetting = ExportTables[index],
            Index = index
        };

        var after = new UdTransactionItem()
        {
            ExportSetting = current,
            Index = index
        };

        ExportTables[index] = current;

        NotifyObservers(new UdDocumentTransaction(this)
        {
            Before = before,
            Current = after,
            Description = Localizable.Strings.EditExportLayout,
            ActionType = UdActionType.EditExportSetting
        });
    }

    #endregion

    public event EventHandler<UdLayoutRefreshEventArgs> CurrentItemSelectionChanged;

    /// <summary>
    /// Raises the event with the layout and an optional field. With no subscribers, nothing
    /// happens.
    /// </summary>
    private void RaiseCurrentItemSelectionChangedEvent(ReportLayout layout, ReportLayoutField field = null)
    {
        CurrentItemSelectionChanged?.Invoke(this, new UdLayoutRefreshEventArgs { Layout = layout, Field = field });
    }

    #region ILicensedObject Members

    public IEnumerable<ILicensedConnector> SourceConnectors => Array.Empty<ILicensedConnector>();

    public IEnumerable<ILicensedConnector> DestinationConnectors => Array.Empty<ILicensedConnector>();
    /// <summary>
    /// The runtime type's full name, so a subclass reports its own.
    /// </summary>
    public string LicenseCode => GetType().ToString();

    #endregion

    /// <summary>The report's top-level regions.</summary>
    [XmlIgnore] public BaseLayoutList Layouts => ReportLayout.Children;

    /// <summary>How the report's records are defined; set by automatic layout creation.</summary>
    [XmlIgnore] public RecordDefinitionSingle RecordDefinitionSingle { get; set; }
}
