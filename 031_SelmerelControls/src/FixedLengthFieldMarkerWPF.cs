/*
 * A WPF user control that loads a sample of fixed-length records from a file into an editor and
 * lets the user mark field boundaries, drawn as column guides over the text. Setting Options,
 * RecordLength or SkipFirstNBytes rereads the records into _Text. The reread masks the text for
 * display, then redraws the guides and the position ruler above the editor; the last two setters
 * also replace the markers with auto-detected ones. Markers live in _Positions: a double-click
 * toggles one and raises MarkerChanged with the sorted list. Auto markers come either from blank
 * gaps and regex matches in the sample or from a remote detection service. Selection changes show
 * hex codes and COBOL numeric readings of the raw characters, while the editor's horizontal
 * scrolling is mirrored onto the ruler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Cobol;
using Selmerel.WindowsControls;
using Encoding = System.Text.Encoding;
using TextRange = QuaneniaSoftware.Text.TextRange;
using Orientation = System.Windows.Controls.Orientation;
using ScrollBar = System.Windows.Controls.Primitives.ScrollBar;
using Selmerel.Core;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for FixedLengthFieldMarkerWPF.xaml
    /// </summary>
    public partial class FixedLengthFieldMarkerWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Passed to FixedLayout.ReadRecords together with Options and RecordsToRead whenever the
        /// records are reread.
        /// </summary>
        public IFileContext FileContext { get; set; }

        /// <summary>
        /// One-line editor above the main editor that holds the position numbers; it has no scroll
        /// bars or selection and is scrolled only in code, to follow the editor.
        /// </summary>
        public SyntaxEditor ruler { get; set; }

        public SyntaxEditor editor { get; set; }

        public QuaneniaSoftware.Text.Implementation.EditorDocument document1 { get; set; }

        public QuaneniaSoftware.Text.Implementation.EditorDocument document2 { get; set; }
        /// <summary>
        /// First horizontal scroll bar found inside the editor's visual tree on Loaded; its
        /// ValueChanged drives the ruler's scrolling and is unhooked on Unloaded.
        /// </summary>
        private ScrollBar editorScrollBar { get; set; }

        // dynamic hight
        private double _MinHeight = 200;
        /// <summary>
        /// Bounds used by the SizeChanged handler when sizing the editor; _MinHeight is also set as
        /// the editor's MinHeight.
        /// </summary>
        private double _MaxHeight = 1080;

        /// <summary>
        /// Upper limit on the number of records read from the file for the sample.
        /// </summary>
        public int RecordsToRead { get; set; } = 5000;
        /// <summary>
        /// Raw records as read, before masking; the editor shows them joined with "\n", so editor
        /// line n corresponds to _Text[n] and columns match one to one. The selection labels and
        /// auto marking read this list, not the masked editor text.
        /// </summary>
        private readonly List<string> _Text = new List<string>();

        /// <summary>
        /// Marker columns, each the start of a field; position 0 is treated as the start of the
        /// first field and is never drawn or toggled.
        /// </summary>
        private List<int> _Positions = new List<int>();
        /// <summary>
        /// Length of the longest record in _Text, set on each reread; it decides how far the ruler
        /// numbers and the grey five-column guides extend.
        /// </summary>
        private int LargestRecord;

        /// <summary>
        /// Nearest ScrollViewer above this control, with its scroll bar settings saved on Loaded so
        /// Unloaded can put them back.
        /// </summary>
        ScrollViewer _parentScrollViewer;
        private ScrollBarVisibility _originalHorizontalVisibility;
        private ScrollBarVisibility _originalVerticalVisibility;

        public FixedLengthFieldMarkerWPF()
        {
            InitializeComponent();

            // The ruler gets hidden scroll bars, no selection and a fixed 22-pixel height, so it
            // only ever shows the number line.
            ruler = new SyntaxEditor();
            document1 = new QuaneniaSoftware.Text.Implementation.EditorDocument();
            ruler.Document = document1;
            ruler.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            ruler.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            ruler.CaretOverwriteKind = CaretKind.Thin;
            ruler.IsDefaultContextMenuEnabled = false;
            ruler.AreIndentationGuidesVisible = false;
            ruler.SelectionModesAllowed = SelectionModes.None;
            ruler.Height = 22;

            editor = new SyntaxEditor();
            document2 = new QuaneniaSoftware.Text.Implementation.EditorDocument();
            editor.Document = document2;
            editor.CaretOverwriteKind = CaretKind.Thin;
            editor.IsIndicatorMarginVisible = false;
            editor.IsLineNumberMarginVisible = true;
            editor.IsDefaultContextMenuEnabled = false;
            editor.AreIndentationGuidesVisible = false;
            editor.SelectionModesAllowed = SelectionModes.Stream;
            editor.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            editor.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            editor.MinHeight = this._MinHeight;

            // syntaxPanel is a grid here: the ruler goes into row 0 above the editor in row 1.
            syntaxPanel.Children.Add(ruler);
            syntaxPanel.Children.Add(editor);

            Grid.SetRow(ruler, 0);
            Grid.SetRow(editor, 1);

            editor.MouseDoubleClick += Editor_MouseDoubleClick;
            editor.ViewSelectionChanged += Editor_ViewSelectionChanged;
            SizeChanged += FixedLengthFieldMarkerWPF_SizeChanged;

            // Loaded and Unloaded form a pair: Loaded takes over the parent scroll viewer and
            // hooks the editor scroll bar, Unloaded undoes both, so a reload repeats the capture.
            this.Loaded += FixedLengthFieldMarkerWPF_Loaded;
            this.Unloaded += FixedLengthFieldMarkerWPF_Unloaded;
        }

        private void FixedLengthFieldMarkerWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            // Restores the visibilities captured on Loaded and forgets the viewer so a later
            // Loaded captures fresh values.
            if (_parentScrollViewer != null)
            {
                _parentScrollViewer.HorizontalScrollBarVisibility = _originalHorizontalVisibility;
                _parentScrollViewer.VerticalScrollBarVisibility = _originalVerticalVisibility;

                _parentScrollViewer = null;
            }

            if (editorScrollBar != null)
            {
                editorScrollBar.ValueChanged -= EditorScrollViewer_ValueChanged;
            }
        }

        private void FixedLengthFieldMarkerWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // With the outer viewer's scroll bars Disabled, it no longer gives this control
            // unlimited space, so the editor's own Auto scroll bars handle long records and many
            // lines.
            _parentScrollViewer = GetScrollViewer(this);
            if (_parentScrollViewer != null)
            {
                _originalHorizontalVisibility = _parentScrollViewer.HorizontalScrollBarVisibility;
                _originalVerticalVisibility = _parentScrollViewer.VerticalScrollBarVisibility;

                _parentScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                _parentScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }

            // The editor's template exists only once it is loaded, which is why the scroll bar is
            // searched for here rather than in the constructor.
            editorScrollBar = FindScrollViewer(editor);

            if (editorScrollBar != null)
                editorScrollBar.ValueChanged += EditorScrollViewer_ValueChanged;
        }

        /// <summary>
        /// Guard set while the ruler is being scrolled, so any ValueChanged raised during that
        /// scroll returns at once instead of re-entering.
        /// </summary>
        private bool isSync;
        private void EditorScrollViewer_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (isSync)
            {
                return;
            }
            else
            {
                isSync = true;
                // Scrolls the ruler to its first line, passing along the editor's new scroll-bar
                // value so the ruler numbers stay over the same columns as the text.
                if (e.NewValue > -1)
                {
                    TextViewScrollState tvsOld = new TextViewScrollState(new QuaneniaSoftware.Text.TextPosition(0, 0, false), e.NewValue);
                    ruler.ActiveView.Scroller.ScrollTo(tvsOld);
                }
                isSync = false;
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first ScrollBar with horizontal
        /// orientation, or null when the subtree has none.
        /// </summary>
        private ScrollBar FindScrollViewer(DependencyObject element)
        {
            if (element is ScrollBar scrollViewer && scrollViewer.Orientation == Orientation.Horizontal)
            {
                return scrollViewer;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                ScrollBar result = FindScrollViewer(child);
                if (result != null)
                    return result;
            }

            return null;
        }

        /// <summary>
        /// Walks up through visual parents and returns the first ScrollViewer found, the starting
        /// element included, or null at the root.
        /// </summary>
        private static ScrollViewer GetScrollViewer(DependencyObject dep)
        {
            if (dep == null) return null;
            if (dep is ScrollViewer sc)
            {
                return sc;
            }

            var child = GetScrollViewer(VisualTreeHelper.GetParent(dep));
            if (child != null)
            {
                return child;
            }
            return null;
        }

        /// <summary>
        /// To change height when window resizes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FixedLengthFieldMarkerWPF_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reserves 50 pixels of the control's height and clamps the rest to the min/max range:
            // 600 gives 550, 150 gives 100 and is raised to 200, 2000 gives 1950 and is capped at
            // 1080.
            double tempHeight = e.NewSize.Height - 50;
            if (tempHeight > _MaxHeight)
            {
                tempHeight = _MaxHeight;
            }
            else if (tempHeight < _MinHeight)
            {
                tempHeight = _MinHeight;
            }
            editor.Height = tempHeight;
        }

        // Event created for field markers to receive the list of fields and their start indexes
        public event MarkerChanged MarkerChanged;

        /// <summary>
        /// Empties only the record list and the markers; the editor text, guides and ruler are left
        /// as they are.
        /// </summary>
        public void Clear()
        {
            _Text.Clear();
            _Positions.Clear();
        }

        /// <summary>
        /// Sends Positions, whose getter sorts _Positions in place; subscribers receive that same
        /// list instance, not a copy.
        /// </summary>
        private void RaiseMarkerDrawnEvent()
        {
            var e = new FieldPositionsEventsArg
            {
                FieldPositions = Positions
            };
            MarkerChanged?.Invoke(this, e);
        }

        #region Auto Markers

        /// <summary>
        /// Builds markers from the gaps in the most filled data line, then from the header line
        /// when there is one, then from regex hits. It drops markers whose preceding span is blank
        /// in every data line, then adds 0 and sorts. Returns an empty list when nothing has been
        /// read.
        /// </summary>
        public List<int> GetAutoMarkers(bool firstRowContainsHeaders)
        {
            var list = new List<int>();
            if (_Text.Count == 0) return list;

            var lines = firstRowContainsHeaders ? _Text.Skip(1).ToList() : _Text;

            // TakeRepresentativeLines keeps lines whose non-space count reaches the running
            // maximum, so its last entry is the last line with the highest count; null when only a
            // header line was read.
            var representativeLine = TakeRepresentativeLines(lines).LastOrDefault();
            if (representativeLine == null) return list;

            UpdateMarkers(list, representativeLine);

            if (firstRowContainsHeaders)
            {
                UpdateMarkers(list, _Text.First());
            }

            list.AddRange(AutoMarkThroughDataTypes(_Text));
            // Blankness is checked against the data lines only, so a column that is filled only in
            // the header does not keep its marker.
            RemoveMarkersWithBlankCharacters(lines, list);

            // RemoveMarkersWithBlankCharacters always drops 0, because the segment before it is
            // empty; it is added back here so the first field always starts at column 0.
            if (!list.Contains(0))
            {
                list.Add(0);
            }

            list.Sort();

            return list;
        }

        /// <summary>
        /// Each pattern adds at most one start and end pair: one for true/false words, one for
        /// month/day/year dates with a time and AM/PM. Each pattern is checked over every record,
        /// the header included.
        /// </summary>
        private IEnumerable<int> AutoMarkThroughDataTypes(List<string> text)
        {
            var regexList = new List<Regex>
            {
                new Regex(@"true|false", RegexOptions.IgnoreCase),
                new Regex(@"(0?[1-9]|1[012])([-/])(0?[1-9]|[12][0-9]|3[01])\2((19|20)\d\d)\s+(0?[1-9]|1[0-2]):([0-5][0-9])(:[0-5][0-9])?(\s+[AP]M)", RegexOptions.IgnoreCase)
            };
            var autoMarkupIndexes = new List<int>();

            foreach (var regex in regexList)
            {
                autoMarkupIndexes.AddRange(GetRegexMatchedIndexes(text, regex));
            }

            // Runs after both patterns have added their pairs, so only the last index overall can
            // be dropped, and only when the last record is blank from that column on.
            RemoveLastItemIfBlankSpacesAfter(text, autoMarkupIndexes);

            return autoMarkupIndexes;
        }

        /// <summary>
        /// Walks the markers in ascending order and removes a marker when the text between the
        /// previous marker and it is blank in every line at least that long. For example, with
        /// markers 10 and 20 and columns 10 to 19 all spaces, 20 is removed. A marker that no line
        /// reaches also counts as blank.
        /// </summary>
        private static void RemoveMarkersWithBlankCharacters(List<string> text, List<int> matchedIndexes)
        {
            if (matchedIndexes.Count <= 0) return;
            int startingIndex = 0;
            var indexesToRemove = new List<int>();

            foreach (var index in matchedIndexes
                .OrderBy(x => x)
                .ToList())
            {
                var parts = text.Where(line => line.Length >= index)
                    .Select(line => line.Substring(startingIndex, index - startingIndex))
                    .ToList();

                if (parts.Count(string.IsNullOrWhiteSpace) == parts.Count)
                    indexesToRemove.Add(index);

                startingIndex = index;
            }

            foreach (var i in indexesToRemove)
            {
                matchedIndexes.Remove(i);
            }
        }

        /// <summary>
        /// Collects every match position on the non-blank lines. Each distinct (Index, Length) is
        /// scored by the share of all lines, blank ones included, whose text at that same spot
        /// contains a match. The best score is used only if it is above one half. For example, a
        /// match at (12, 5) found in 7 of 10 lines scores 0.7 and yields markers 12 and 17.
        /// </summary>
        private IEnumerable<int> GetRegexMatchedIndexes(IReadOnlyCollection<string> textData, Regex regex)
        {
            var allIndexes = textData.Where(line =>
                !string.IsNullOrEmpty(line.Trim())
            ).SelectMany(line => GetMatchedIndexes(line, regex).Distinct())
                .ToList();

            var result = new List<int>();

            var maxResult = allIndexes.Distinct()
                .Select(x => new
                {
                    x.Index,
                    x.Length,
                    Percentage = (float)textData.Where(line => line.Length >= x.Index + x.Length)
                                     .Select(line => line.Substring(x.Index, x.Length))
                                     .Count(regex.IsMatch) /
                                 textData.Count
                })
                .MaxBy(x => x.Percentage);

            // maxResult is null when no line matched; the lifted comparison is then false and
            // nothing is added.
            if (maxResult?.Percentage > .5)
            {
                result.AddRange(new int[] {maxResult.Index, maxResult.Index + maxResult.Length});
            }

            return result;
        }

        /// <summary>
        /// Looks only at the last index in the list and the last line of text, and keeps the index
        /// when it lies at or past the end of that line.
        /// </summary>
        private static void RemoveLastItemIfBlankSpacesAfter(IEnumerable<string> text, IList<int> matchedIndexes)
        {
            if (matchedIndexes.Count <= 0) return;
            int lastMatch = matchedIndexes.Last();
            string last = text.Last();
            if (lastMatch >= last.Length) return;
            if (string.IsNullOrWhiteSpace(last.Substring(lastMatch))) matchedIndexes.RemoveAt(matchedIndexes.Count - 1);
        }

        /// <summary>
        /// Keeps a match only when it does not start at column 0 and the character before it is
        /// neither a space nor a tab, so only matches that run on from preceding text count;
        /// duplicate pairs within the line are skipped.
        /// </summary>
        private static IEnumerable<(int Index, int Length)> GetMatchedIndexes(string line, Regex regex)
        {
            var matches = regex.Matches(line);
            var matchedIndexes = new List<(int Index, int Length)>();

            foreach (Match match in matches)
            {
                var index = match.Index;

                // make sure previous char isn't space!
                // NOTE: first position is always index 0 therefore null check not required by it.
                if (index != 0 && line[index - 1] != ' ' && line[index - 1] != '\t' &&
                    !matchedIndexes.Contains((index, match.Length)))
                    matchedIndexes.Add((index, match.Length));
            }

            return matchedIndexes;
        }

        /// <summary>
        /// Sends the first line, or the first two when headers are on, followed by a random pick
        /// from the representative lines after them. The total is at most five lines: with headers,
        /// 2 fixed lines plus up to 3 sampled.
        /// </summary>
        public Task<IEnumerable<int>> GetAutoMarkersThroughGpt(bool optionsFirstRowContainsHeaders, CancellationToken token)
        {
            const int numOfRowsToAnalyze = 5;
            int rowsToSkip = optionsFirstRowContainsHeaders ? 2 : 1;

            IEnumerable<string> GetSampleLines()
            {
                return TakeRandom(TakeRepresentativeLines(_Text
                        .Skip(rowsToSkip)).ToList(),
                    numOfRowsToAnalyze - rowsToSkip);
            }

            var data = _Text.Take(rowsToSkip).Concat(GetSampleLines());

            return JaldaLinContext.Client.Servers.CurrentAsync.DetectFieldLengths(
                data.ToList(),
                optionsFirstRowContainsHeaders);
        }

        /// <summary>
        /// A line is added whenever its count of characters other than ' ' is at least the highest
        /// count so far, so earlier lines that were once the highest stay in. Counts 3, 5, 4, 5
        /// return the first, second and fourth lines.
        /// </summary>
        private static IEnumerable<string> TakeRepresentativeLines(IEnumerable<string> rows)
        {
            var representativeLines = new List<string>();

            int characters = 0;

            foreach (var line in rows)
            {
                int charactersCount = line.Count(t => t != ' ');

                if (charactersCount > characters)
                {
                    characters = charactersCount;
                    representativeLines.Add(line);
                }
                else if (charactersCount == characters)
                {
                    representativeLines.Add(line);
                }
            }

            return representativeLines;
        }

        /// <summary>
        /// Selection sampling: each item is taken with probability needed/available, so the order
        /// is kept. It yields exactly take items when take is between 1 and the count, and every
        /// item when take is larger. It yields nothing when take is 0 or less.
        /// </summary>
        public static IEnumerable<T> TakeRandom<T>(List<T> collection, int take)
        {
            Random random = new Random();
            int available = collection.Count;
            int needed = take;

            foreach (var item in collection)
            {
                if (random.Next(available) < needed)
                {
                    needed--;
                    yield return item;

                    // we found all the items we need
                    if (needed == 0)
                    {
                        break;
                    }
                }
                available--;
            }
        }

        /// <summary>
        /// Only runs of two or more whitespace characters count as gaps, and each gap yields the
        /// column of the next non-blank character. "AB  CD   EF" gives 4 and 9, while single spaces
        /// are ignored.
        /// </summary>
        private void UpdateMarkers(List<int> list, string line)
        {
            for (var i = 0; i < line.Length; i++)
            {
                if (!char.IsWhiteSpace(line[i]) || i + 1 >= line.Length || !char.IsWhiteSpace(line[i + 1]))
                {
                    continue;
                }

                // Found more than one blank character.
                // Get Position of first non blank character after group of blanks
                var position = GetFirstNonBlank(line, i + 1);
                // A run of trailing blanks has no following character (-1), and an existing marker
                // is not added twice.
                if (position < 0 || list.Contains(position))
                {
                    continue;
                }

                // A gap that starts at column 0 adds no marker, but the scan still jumps past it.
                // Setting i to the found position lets the loop increment continue after the first
                // character of the next field.
                if (i != 0 && !list.Contains(position))
                {
                    // Marker at 0 shouldn't be added and a marker should not be added if one is already present 
                    list.Add(position);
                }

                // skip to the next position
                i = position;
            }
        }

        /// <summary>
        /// Returns the index of the first non-whitespace character at or after startAt, or -1 when
        /// only whitespace remains.
        /// </summary>
        private int GetFirstNonBlank(string line, int startAt)
        {
            for (var i = startAt; i < line.Length; i++)
            {
                if (!char.IsWhiteSpace(line[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion Auto Markers

        #region Read File

        /// <summary>
        /// Read the contents of a file and display it in the control
        /// </summary>
        private void ReadFileContents()
        {
            // When ReadRecords raises a TransferException the error is shown, and the editor text,
            // guides and ruler are not refreshed.
            _Text.Clear();
            try
            {
                // Measured on the raw records; masking keeps one output character per input
                // character, so this length matches the editor lines.
                LargestRecord = 0;

                // Read lines from File
                _Text.AddRange(FixedLayout.ReadRecords(Options, RecordsToRead, FileContext));

                // Process the text so it can be shown in the editor
                var sb = new StringBuilder();
                // Records are joined with a single "\n" so each record stays on its own editor
                // line with its column positions unchanged.
                foreach (var line in _Text)
                {
                    LargestRecord = Math.Max(LargestRecord, line.Length);

                    if (sb.Length > 0)
                        sb.Append("\n");

                    sb.Append(ReplaceBinaryJunk(line));
                }

                editor.Text = sb.ToString();

                UpdateFieldMarkers();
                SetupRuler();
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Set/clear a marker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Editor_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only the left button toggles a marker, at the character column under the pointer.
            // Column 0 is ignored by DrawMarker, but the guides are still redrawn and the event
            // still fires.
            if (e.ChangedButton != MouseButton.Left) return;

            var hitTestResult = editor.HitTest(e.GetPosition(editor));
            var clickChar = hitTestResult.Position.Character;

            DrawMarker(clickChar);
            RaiseMarkerDrawnEvent();
        }

        /// <summary>
        /// Show info about currently selected char
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Editor_ViewSelectionChanged(object sender, EditorViewSelectionEventArgs e)
        {
            // A single-line selection of 1 to 25 characters is shown whole; anything else shows
            // just the character at the selection start. It is read from the raw record so the hex
            // codes show the real values rather than the masking dots. The length check guards a
            // caret placed past the end of a line.
            if (_Text.Count == 0) return;
            var line = _Text[SelectionStartLine];
            var text = string.Empty;
            if (Selection.Length == 0 || SelectionLines != 1 || Selection.Length > 25)
            {
                if (line.Length > SelectionStartCharacter)
                    text = new string(line[SelectionStartCharacter], 1);
            }
            else
            {
                text = line.Substring(SelectionStartCharacter, Selection.Length);
            }
            ClearStatusBar();
            SetPositionLabel(text);

            // The COBOL readings are only computed for COBOL data files and a non-empty selection;
            // each label setter catches any conversion exception and shows ERR instead.
            if (!Options.IsCobolDataFile || String.IsNullOrEmpty(text) || Selection.Length == 0) return;
            // The bytes come from the ToByteArray extension; every numeric label reads these same
            // bytes.
            var bytes = text.ToByteArray();
            SetCompLabel(bytes);
            SetCompIsNibblesLabel(bytes);
            SetComp1Label(bytes);
            SetComp2Label(bytes);
            SetComp3Label(bytes);
            SetZonedDecimalLabel(bytes);
            SetPackedDecimalLabel(bytes);
        }

        /// <summary>
        /// Formats the character at the selection start as "line,column=0xHH ('c')", with a 1-based
        /// line and a 0-based column, so 'A' at the fourth character of the first line gives
        /// "1,3=0x41 ('A')". It returns empty for an empty document, a negative selection offset or
        /// a caret past the line end.
        /// </summary>
        public string CurrentCharDetail
        {
            get
            {
                if (editor.Document.CurrentSnapshot.Length == 0 || editor.ActiveView.Selection.StartOffset < 0) return string.Empty;

                if (SelectionStartCharacter >= _Text[SelectionStartLine].Length) return string.Empty;
                char c = _Text[SelectionStartLine][SelectionStartCharacter];
                return $"{SelectionStartLine + 1},{SelectionStartCharacter}=0x{(int) c:X2} ('{GetChar(c)}')";
            }
        }

        /// <summary>
        /// Counts the lines the selection touches, both ends included, so a selection within one
        /// line gives 1.
        /// </summary>
        public int SelectionLines => editor.ActiveView.Selection.LastPosition.Line - editor.ActiveView.Selection.FirstPosition.Line + 1;
        public TextRange Selection => editor.ActiveView.Selection.TextRange.NormalizedTextRange;
        public int SelectionStartLine => editor.ActiveView.Selection.FirstPosition.Line;

        /// <summary>
        /// Turns the normalized selection start offset into a column within its line.
        /// </summary>
        public int SelectionStartCharacter
        {
            get
            {
                int offset = Selection.StartOffset;
                return editor.ActiveView.OffsetToPosition(offset).Character;
            }
        }

        private void ClearStatusBar()
        {
            toolStripStatusLabelPosition.Text = string.Empty;
            toolStripStatusLabelComp1.Text = string.Empty;
            toolStripStatusLabelComp2.Text = string.Empty;
            toolStripStatusLabelComp3.Text = string.Empty;
            toolStripStatusLabelComp4.Text = string.Empty;
            toolStripStatusLabelCompIsNibbles.Text = string.Empty;
            toolStripStatusLabelPackedDecimal.Text = string.Empty;
            toolStripStatusLabelZonedDecimal.Text = string.Empty;
        }

        private void SetPackedDecimalLabel(byte[] bytes)
        {
            var labelText = "Packed Decimal=";
            try
            {
                labelText += Comp3Converter.BcdToLong(bytes);
            }
            catch (Exception)
            {
                labelText += "ERR";
            }
            toolStripStatusLabelPackedDecimal.Text = labelText;
        }

        private void SetZonedDecimalLabel(byte[] bytes)
        {
            var labelText = "Zoned Decimal=";
            try
            {
                // Decoded with the encoding named in Options, using a leading sign.
                labelText += ZonedDecimal.Convert(bytes, Encoding.GetEncoding(Options.Encoding), 0, CobolPicture.SignType.Leading);
            }
            catch (Exception)
            {
                labelText += "ERR";
            }
            toolStripStatusLabelZonedDecimal.Text = labelText;
        }

        private void SetComp1Label(byte[] bytes)
        {
            var labelText = "Comp1=";
            try
            {
                // BitConverter.ToSingle needs at least four bytes, so shorter selections show ERR.
                labelText += BitConverter.ToSingle(bytes, 0);
            }
            catch (Exception)
            {
                labelText += "ERR";
            }
            toolStripStatusLabelComp1.Text = labelText;
        }

        private void SetComp2Label(byte[] bytes)
        {
            var labelText = "Comp2=";
            try
            {
                labelText += BitConverter.ToDouble(bytes, 0);
            }
            catch (Exception)
            {
                labelText += "ERR";
            }
            toolStripStatusLabelComp2.Text = labelText;
        }

        private void SetComp3Label(byte[] bytes)
        {
            var labelText = "Comp3=";
            try
            {
                labelText += Comp3Converter.Comp3ToDecimal(bytes, 0);
            }
            catch (Exception)
            {
                labelText += "ERR";
            }
            toolStripStatusLabelComp3.Text = labelText;
        }

        private void SetCompLabel(byte[] bytes)
        {
            var labelText = "Comp or Comp4=";
            try
            {
                labelText += CobolPicture.ConvertComp4(bytes, CobolSign.None, CobolPicture.SignType.Leading);
            }
            catch (Exception)
            {
                labelText += "ERR";
            }
            toolStripStatusLabelComp4.Text = labelText;
        }

        private void SetCompIsNibblesLabel(byte[] bytes)
        {
            var labelText = "Comp Is Nibbles=";
            try
            {
                labelText += CobolPicture.ConvertCompNibbles(bytes);
            }
            catch (Exception)
            {
                labelText += "ERR";
            }
            toolStripStatusLabelCompIsNibbles.Text = labelText;
        }

        /// <summary>
        /// Lists the hex code of each character after the line/column prefix, separated by spaces:
        /// "AB" at the first line, column 5 gives "1,5=41 42".
        /// </summary>
        private void SetPositionLabel(string text)
        {
            var sb = new StringBuilder();
            sb.Append($"{SelectionStartLine + 1},{SelectionStartCharacter}=");
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (i != 0)
                    sb.Append(" ");
                string hexDigits = $"{(int)c:X2}";
                sb.Append(XmlEscape(hexDigits));
            }

            toolStripStatusLabelPosition.Text = sb.ToString();
        }

        /// <summary>
        /// Returns the InnerXml of an element whose InnerText is the input, so characters such as
        /// &amp; and &lt; come back as XML entities.
        /// </summary>
        public static string XmlEscape(string unescaped)
        {
            var doc = new XmlDocument();
            var node = doc.CreateElement("root");
            node.InnerText = unescaped;
            return node.InnerXml;
        }

        /// <summary>
        /// Whitespace shows as a space, NUL and control characters as '.', other characters up to
        /// 127 as themselves, and everything above 127 as '.'.
        /// </summary>
        private char GetChar(char b)
        {
            if (Char.IsWhiteSpace(b)) return ' ';
            if (b == 0 || Char.IsControl(b)) return '.';
            if (b <= 127) return b;

            return '.';
        }

        /// <summary>
        /// Provides access to the reader options used to render the records
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FixedReaderOptions Options
        {
            get { return _Options; }
            set
            {
                // The value is stored first; the file is read only when the options point to a
                // non-empty path that is either a cloud path or an existing file. Unlike the two
                // setters below, this one does not recompute markers.
                _Options = value;

                if (value == null || string.IsNullOrEmpty(value.FilePathResolved.UncPath) ||
                    !CloudPath.IsCloudPath(value.FilePathResolved.UncPath) &&
                    !FilePath.FileExists(value.FilePathResolved.UncPath))
                    return;

                ReadFileContents();
            }
        }

        /// <summary>
        /// Set the length of the record for sample layout
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public long RecordLength
        {
            get { return _RecordLength; }
            set
            {
                // Setting the same value does nothing. Otherwise the value is pushed into Options,
                // the records are reread and any user markers are replaced by auto markers. When
                // Options is null the value is only stored.
                if (_RecordLength == value)
                    return;

                _RecordLength = value;

                if (Options == null)
                    return;

                Options.RecordLength = value;
                ReadFileContents();

                Positions = GetAutoMarkers(Options.TreatAsIfFirstRowContainsHeaders);
            }
        }

        private FixedReaderOptions _Options;
        private long _RecordLength;

        public int SkipFirstNBytes
        {
            get { return _SkipFirstNBytes; }
            set
            {
                // Same sequence as RecordLength: store, push into Options when present, reread,
                // then replace the markers with auto markers.
                if (value == _SkipFirstNBytes)
                    return;

                _SkipFirstNBytes = value;

                if (Options == null)
                    return;

                Options.SkipFirstNBytes = value;
                ReadFileContents();

                Positions = GetAutoMarkers(Options.TreatAsIfFirstRowContainsHeaders);
            }
        }

        private int _SkipFirstNBytes;

        /// <summary>
        /// Sets or gets the marker positions sent from the parent control
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<int> Positions
        {
            // Sorts the backing list in place and returns that instance, so callers that change it
            // change the control's markers.
            get
            {
                // Sort the markers positions before returning
                _Positions.Sort();
                return _Positions;
            }
            set
            {
                // Takes the caller's list as the backing list, redraws the guides and does not
                // raise MarkerChanged.
                this._Positions = value;
                UpdateFieldMarkers();
            }
        }

        /// <summary>
        /// Works with mouse clicking on a column marker to add or remove a field
        /// </summary>
        /// <param name="clickChar"></param>
        private void DrawMarker(int clickChar)
        {
            // Clicking an existing marker removes it, and clicking anywhere else adds one and
            // re-sorts, so _Positions stays ordered; column 0 can never be toggled.
            if (clickChar != 0)
            {
                if (_Positions.Contains(clickChar))
                {
                    _Positions.Remove(clickChar);
                }
                else
                {
                    _Positions.Add(clickChar);
                    _Positions.Sort();
                }
            }

            UpdateFieldMarkers();
        }

        /// <summary>
        /// Clears all editor guides, redraws the grey guide every five columns, then draws a
        /// thicker dash-dot guide at each marker except 0.
        /// </summary>
        private void UpdateFieldMarkers()
        {
            editor.ColumnGuides.Clear();

            CreateColumnGuides(editor);

            foreach (var position in _Positions)
            {
                if (position != 0)
                {
                    editor.ColumnGuides.Add(ColumnGuidePlacement.Behind, position, LineKind.DashDot, 2, Colors.DarkCyan);
                }
            }
        }

        /// <summary>
        /// This method sets up the top line of the control to display position numbers
        /// These are used to show placement of fields and further, used by users to mark fields accordingly
        /// </summary>
        private void SetupRuler()
        {
            // The local StringBuilder named ruler hides the property, so this.ruler below is the
            // ruler editor.
            StringBuilder ruler = new StringBuilder();
            this.ruler.ColumnGuides.Clear();

            // Create ruler text
            for (int i = 0; i < LargestRecord; i += 5)
            {
                // Each number is padded to five characters so it starts at its own column: a
                // longest record of 12 gives "0    5    10   ".
                ruler.Append(i.ToString().PadRight(5));
            }
            this.ruler.Text = ruler.ToString();

            CreateColumnGuides(this.ruler);
        }

        private void CreateColumnGuides(SyntaxEditor syntaxEditor)
        {
            // Guides sit at columns 0, 5, 10 and so on, below LargestRecord, in the color of the
            // EditorVerticalLines resource; FindResource throws if that resource is missing.
            for (int i = 0; i < LargestRecord; i += 5)
            {
                syntaxEditor.ColumnGuides.Add(ColumnGuidePlacement.Behind, i, LineKind.Solid, 1, (Color)FindResource("EditorVerticalLines"));
            }
        }

        /// <summary>
        /// Method to replace junk in file that can be shown in the control
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private string ReplaceBinaryJunk(string line)
        {
            // filter out any non-printable characters
            // each non-printable character is replaced with a dot '.'
            StringBuilder result = new StringBuilder(line.Length);
            // Each character is replaced by exactly one character, so the masked line keeps the
            // length and column positions of the raw record.
            string filtered = line;

            for (int i = 0; i < filtered.Length; i++)
            {
                char c = filtered[i];
                result.Append(GetReplacement(c));
            }

            return result.ToString();
        }

        private char GetReplacement(char c)
        {
            // Any whitespace, ordinary spaces included, is shown as '.', as are characters above
            // 127 and control characters; all other characters pass through unchanged.
            if (c == '\t' || Char.IsWhiteSpace(c)) return '.';
            if (c == '\n') return '.';
            if (c > 127) return '.'; // non-printable stuff, extended characters from other languages, ÿ, ÿÿÿÿÿÿÿÿ0
            if (Char.IsControl(c)) return '.';

            return c;
        }
        #endregion
        /// <summary>
        /// Adds nothing to the base localization.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }
    }

    /// <summary>
    /// Signature of the MarkerChanged event; the argument's FieldPositions holds the sorted marker
    /// columns.
    /// </summary>
    public delegate void MarkerChanged(object sender, FieldPositionsEventsArg e);
}
