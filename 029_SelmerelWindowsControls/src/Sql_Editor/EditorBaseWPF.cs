/*
 * Hosts a QuaneniaSoftware SyntaxEditor inside a data-flow editor control and exposes its text,
 * selection, clipboard, undo, printing, find and file load/save operations to language-specific
 * subclasses. The constructor builds the inner editor, asks the virtual LoadLanguage for a
 * language, then wires document and view events that are raised again as TextChanged and
 * SelectionChanged. Loading and saving go through CPFileStream with the optional Encoding. A
 * nonzero LineLength switches both directions to a chunked mode that cuts the input into
 * fixed-size pieces. FilePath falls back to DefaultFilePath when unset, and each successful open
 * or save stores the path and raises FilePathChanged.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.EditActions;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;

namespace Selmerel.WindowsControls.Sql_Editor
{
    public partial class EditorBaseWPF : BaseDataFlowItemEditorControlWPF
    {
        #region Private Members

        /// <summary>
        /// Holds the most recently shown go-to-line dialog; GoToLine replaces it on each call.
        /// </summary>
        private EditorBaseGoToLineWPF _GoToLine;
        private LanguageEditorManagerWPF _EditorManager;
        /// <summary>
        /// Created once in the constructor and reused by every Paste call.
        /// </summary>
        private readonly PasteFromClipboardAction _PasteAction;

        /// <summary>
        /// Created by LoadEditor and used as the control's Content; every other member reads it, so
        /// it must exist before any of them runs.
        /// </summary>
        public QuaneniaSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor _Editor;

        private bool _ShowSyntaxHighlighting = true;
        private string _FilePath;
        private int _LineLength;
        /// <summary>
        /// Used when no explicit path has been set, and as the starting path of the Save As dialog.
        /// </summary>
        public string DefaultFilePath;

        #endregion

        public EditorBaseWPF()
        {
            // LoadEditor must run before LoadLanguage and the event hookups, because all of them
            // dereference _Editor. LoadLanguage is virtual, so a subclass override runs here,
            // before the subclass constructor body.
            InitializeComponent();
            LoadEditor();
            LoadLanguage();
            // Selection and text events are forwarded so callers subscribe to this control rather
            // than to the inner editor.
            _Editor.ViewSelectionChanged += _Editor_ViewSelectionChanged;
            _Editor.Document.TextChanged += Document_TextChanged;
            _Editor.IsDefaultContextMenuEnabled = false;
            _Editor.IsDelimiterHighlightingEnabled = true;
            _Editor.CanSplitHorizontally = false;
            _Editor.IsLineNumberMarginVisible = true;
            _Editor.IsSelectionMarginVisible = false;
            _Editor.Document.OutliningMode = OutliningMode.Automatic;
            _Editor.PasteDragDrop += _Editor_PasteDragDrop;
            _Editor.IsEnabledChanged += SyntaxEditorOnEnabledChanged;
            _PasteAction = new PasteFromClipboardAction();
            // Starts as true; afterwards only the PasteDragDrop handler changes it.
            CanPaste = true;
        }

        /// <summary>
        /// Routes the inner editor's IsEnabled changes to the EditorStatusChanged hook.
        /// </summary>
        private void SyntaxEditorOnEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EditorStatusChanged();
        }

        private void LoadEditor()
        {
            _Editor = new QuaneniaSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor();

            _Editor.Document = new QuaneniaSoftware.Text.Implementation.EditorDocument();
            _Editor.IsIndicatorMarginVisible = true;
            _Editor.Margin = new Thickness(4, 0, 4, 0);
            _Editor.CanSplitHorizontally = false;
            _Editor.TabIndex = 0;
            _Editor.WordWrapMode = WordWrapMode.None;
            _Editor.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            _Editor.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            _Editor.VerticalAlignment = VerticalAlignment.Stretch;
            _Editor.HorizontalAlignment = HorizontalAlignment.Stretch;

            Content = _Editor;
            VerticalAlignment = VerticalAlignment.Stretch;
            HorizontalAlignment = HorizontalAlignment.Stretch;
        }

        public LanguageEditorManagerWPF EditorManager
        {
            get => _EditorManager;
            set => _EditorManager = value;
        }

        public bool ReadOnly
        {
            get => _Editor.Document.IsReadOnly;
            set => _Editor.Document.IsReadOnly = value;
        }

        public FileType FileTypes { get; set; }

        public QuaneniaSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor SyntaxEditor => _Editor;

        public IEditorDocument Document => _Editor.Document;

        /// <summary>
        /// Hook that does nothing here; subclasses override it to react when the inner editor is
        /// enabled or disabled.
        /// </summary>
        public virtual void EditorStatusChanged()
        {

        }

        public string Text
        {
            get => _Editor.Text;
            set => _Editor.Text = value;
        }

        /// <summary>
        /// Gets or Sets whether the syntax highlighting is enabled
        /// </summary>
        [Browsable(false)]
        public virtual bool ShowSyntaxHighlighting
        {
            get => _ShowSyntaxHighlighting;
            // Turning highlighting off swaps in a bare "Dynamic" language; turning it on calls
            // LoadLanguage, which does nothing in this class, so the base class then keeps
            // whatever language is already set.
            set
            {
                _ShowSyntaxHighlighting = value;
                if (!value)
                {
                    _Editor.Document.Language =
                        new QuaneniaSoftware.Text.Implementation.SyntaxLanguage("Dynamic");
                }
                else
                {
                    LoadLanguage();
                }
            }
        }

        public String[] Lines
        {
            get
            {
                List<String> LinesTextList = new List<String>();
                // Builds a new array from the current snapshot on every read, so the result does
                // not follow later edits.
                foreach (QuaneniaSoftware.Text.ITextSnapshotLine Line in _Editor.Document.CurrentSnapshot.Lines)
                {
                    LinesTextList.Add(Line.Text);
                }
                return LinesTextList.ToArray();
            }
        }

        [Browsable(false)]
        protected string SelectedText
        {
            get
            {
                // A selection with zero or one range counts as sequential; more ranges, as with
                // block or multi-caret selections, take the per-line path below.
                bool IsSequentialSelect() => _Editor.ActiveView.Selection.Ranges.Count <= 1;

                if (string.IsNullOrWhiteSpace(Text) && !string.IsNullOrWhiteSpace(_Editor.ActiveView.SelectedText))
                {
                    _Editor.ActiveView.SelectedText = Text;
                }

                if (!IsSequentialSelect())
                {
                    return GetNonSequentialSelectedText();
                }

                return _Editor.ActiveView.SelectedText;
            }
        }

        private string GetNonSequentialSelectedText()
        {
            if (_Editor == null)
            {
                return string.Empty;
            }

            // Pairs each range's start and end line numbers; the order of a pair depends on the
            // range's direction, which the local function below normalises.
            var text = _Editor.ActiveView.Selection.Ranges
                                     .Select(range => (range.StartPosition.Line, range.EndPosition.Line))
                                     .Select(EachRangeLinesText);

            // Lazily yields each line text from the lower to the higher line number, so a range
            // selected bottom-to-top still reads in document order.
            IEnumerable<string> EachRangeLinesText((int, int) startEndLineNumber)
            {
                var startLine = Math.Min(startEndLineNumber.Item1, startEndLineNumber.Item2);
                var endLine = Math.Max(startEndLineNumber.Item1, startEndLineNumber.Item2);

                for (var lineNumber = startLine; lineNumber <= endLine; lineNumber++)
                {
                    yield return Document.CurrentSnapshot.Lines[lineNumber].Text;
                }
            }

            // No separator is inserted between lines or between ranges.
            return string.Join(string.Empty, text.Select(eachRangeLinesText => string.Join(string.Empty, eachRangeLinesText)));
        }

        [Browsable(false)]
        public bool IsAnyTextSelected => _Editor.ActiveView.Selection.Length > 0;

        [Browsable(false)]
        public string FilePath
        {
            // An empty or null stored path falls back to DefaultFilePath, which may itself be
            // null.
            get
            {
                if (!string.IsNullOrEmpty(_FilePath))
                {
                    return _FilePath;
                }

                return DefaultFilePath;
            }
            // Raises FilePathChanged on every set, even when the value is unchanged.
            set
            {
                _FilePath = value;
                FilePathChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public Encoding Encoding { get; set; }

        public bool IsDirty
        {
            get => _Editor.Document.IsModified;
            set => _Editor.Document.IsModified = value;
        }

        public int LineLength
        {
            get => _LineLength;
            // Storing the value alone does not affect text already loaded until a reload happens,
            // except through the path check below.
            set
            {
                _LineLength = value;
                // Setting a length with a path present reloads the file right away, replacing
                // whatever text the document already holds.
                if (!string.IsNullOrEmpty(FilePath))
                {
                    OpenWithLineLength(FilePath);
                }
            }
        }

        public bool CanUndo => _Editor.Document.UndoHistory.CanUndo;

        public bool CanRedo => _Editor.Document.UndoHistory.CanRedo;

        public bool CanPaste { get; set; }
        private void Document_TextChanged(object sender, QuaneniaSoftware.Text.TextSnapshotChangedEventArgs e)
        {
            // Drops the snapshot change details; subscribers only learn that the text changed.
            TextChanged?.Invoke(this, new EventArgs());
        }

        public event EventHandler<EventArgs> SelectionChanged;

        public event EventHandler TextChanged;

        private void _Editor_ViewSelectionChanged(object sender, EditorViewSelectionEventArgs e)
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public Position CurrentPosition
        {
            get
            {
                // Reports the position at the selection's end offset, converted by the view into a
                // line and character.
                var offset = _Editor.ActiveView.Selection.EndOffset;
                var textPosition = _Editor.ActiveView.OffsetToPosition(offset);

                return new Position(textPosition.Line, textPosition.Character);
            }
        }

        #region virtual functions

        public virtual void LoadLanguage()
        {
        }

        #endregion virtual functions

        #region Editing

        /// <summary>
        /// Checks CanUndo first so calling this with an empty history does nothing.
        /// </summary>
        public void Undo()
        {
            if (_Editor.Document.UndoHistory.CanUndo)
            {
                _Editor.Document.UndoHistory.Undo();
            }
        }

        public void Redo()
        {
            if (_Editor.Document.UndoHistory.CanRedo)
            {
                _Editor.Document.UndoHistory.Redo();
            }
        }

        public event EventHandler FilePathChanged;

        public void Cut()
        {
            _Editor.ActiveView.CutToClipboard();
        }

        public void Copy()
        {
            _Editor.ActiveView.CopyToClipboard();
        }

        public void SelectAll()
        {
            _Editor.ActiveView.Selection.SelectAll();
        }

        /// <summary>
        /// Clipboard failures are shown to the user instead of propagating.
        /// </summary>
        public void Paste()
        {
            try
            {
                _PasteAction.Execute(_Editor.ActiveView);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        /// <summary>
        /// Records whether the last paste or drag-drop carried text; a drop without text sets
        /// CanPaste to false until another one carries text.
        /// </summary>
        private void _Editor_PasteDragDrop(object sender, PasteDragDropEventArgs e)
        {
            CanPaste = e.Text!=null;
        }

        /// <summary>
        /// Loads the file in chunks of LineLength characters, appending each chunk plus "\n" to a
        /// cleared document. With LineLength 4, "abcdefghij" becomes "abcd\nefgh\nij\n". Line
        /// breaks already in the file stay inside their chunks as ordinary characters.
        /// </summary>
        private bool OpenWithLineLength(string filePath, IFileContext context = null)
        {
            try
            {
                using (var stream = CPFileStream.CreateRead(filePath, context))
                {
                    var reader = Encoding == null ? CPStreamReader.Create(stream) : CPStreamReader.Create(stream, Encoding);

                    _Editor.Text = string.Empty;
                    // The buffer size equals LineLength, so a negative LineLength makes the
                    // allocation throw; the catch below reports it.
                    var count = new char[LineLength];
                    // Read returns the number of characters copied, and may return fewer than
                    // LineLength; zero ends the loop.
                    var c = reader.Read(count, 0, LineLength);
                    while (c != 0)
                    {
                        // Only the first c characters are used, so leftover characters from an
                        // earlier, longer read are never appended.
                        var s = new string(count, 0, c) + "\n";
                        _Editor.Document.AppendText(QuaneniaSoftware.Text.TextChangeTypes.Paste, s);
                        c = reader.Read(count, 0, LineLength);
                    }
                }
                // The path is stored only after the whole file has been read, which also raises
                // FilePathChanged.
                FilePath = filePath;
                return true;
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
                return false;
            }
        }

        public void DeleteSelected()
        {
            _Editor.ActiveView.DeleteSelectedText(QuaneniaSoftware.Text.TextChangeTypes.AutoFormat);
        }

        /// <summary>
        /// Shows a modal go-to-line dialog centred on its owner; MaxLineNumber is handed to the
        /// dialog unchanged.
        /// </summary>
        public void GoToLine(int MaxLineNumber = 0)
        {
            _GoToLine = new EditorBaseGoToLineWPF(_Editor, MaxLineNumber);

            _GoToLine.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            _GoToLine.ShowDialog();
        }

        /// <summary>
        /// Reports focus on this host control, not on the inner SyntaxEditor.
        /// </summary>
        public bool IsEditorFocused()
        {
            return IsFocused;
        }

        public void PageSetup()
        {
            try
            {
                _Editor.ShowPrintPreviewDialog();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        public void Print(bool showDialog)
        {
            try
            {
                _Editor.ShowPrintDialog();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        public void PrintPreview()
        {
            try
            {
                _Editor.ShowPrintPreviewDialog();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        public void Find() => PerformFind();

        public void Replace() => PerformReplace();

        private void PerformFind()
        {
            new FindAction().Execute(_Editor.ActiveView);
        }

        private void PerformReplace()
        {
            new ReplaceAction().Execute(_Editor.ActiveView);
        }

        #endregion Editing

        #region Extra Functions

        public void AppendText(string text)
        {
            _Editor.Document.AppendText(QuaneniaSoftware.Text.TextChangeTypes.Paste, text);
        }

        public Selected GetSelection()
        {
            QuaneniaSoftware.Windows.Controls.SyntaxEditor.IEditorViewSelection selection = _Editor.ActiveView.Selection;

            // specify the current text selection
            Selected textSelected = new Selected();
            {
                textSelected.Start.Line = selection.FirstPosition.Line;
                textSelected.Start.Character = selection.FirstPosition.Character;
                textSelected.End.Line = selection.LastPosition.Line;
                textSelected.End.Character = selection.LastPosition.Character;
            }
            ;
            return textSelected;
        }

        public virtual void ToggleNavigation()
        {
        }

        public virtual bool CanNavigateForward()
        {
            return true;
        }

        public virtual void NavigateForward()
        {
        }

        public virtual bool CanNavigateBack()
        {
            return true;
        }

        public virtual void NavigateBack()
        {
        }

        public void Indent()
        {
            _Editor.ActiveView.Indent();
        }

        public void Outdent()
        {
            _Editor.ActiveView.Outdent();
        }

        #endregion Extra Functions

        #region Save/Open

        public void Open()
        {
            Open(FilePath);
        }

        /// <summary>
        /// Returns true on success; any failure is shown in an error box and returns false.
        /// </summary>
        public bool Open(string filePath, IFileContext context = null)
        {
            try
            {
                // The path is stored before reading, so FilePath changes even if the load then
                // fails. In chunked mode OpenWithLineLength sets it again, raising FilePathChanged
                // twice.
                FilePath = filePath;

                // A nonzero LineLength hands the whole load to the chunked reader.
                if (LineLength != 0)
                {
                    return OpenWithLineLength(filePath, context);
                }

                using (var stream = CPFileStream.CreateRead(filePath, context))
                {
                    // Without an explicit Encoding the platform default encoding is used, matching
                    // SaveFile.
                    _Editor.Document.LoadFile(stream, Encoding ?? Encoding.Default);
                }

                return true;
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
                return false;
            }
        }

        /// <summary>
        /// Only an explicitly set path counts here; with only DefaultFilePath available, the user
        /// is still asked for a path through SaveAs.
        /// </summary>
        public bool Save(IFileContext context = null)
        {
            if (!string.IsNullOrEmpty(_FilePath))
            {
                return SaveFile(FilePath, context);
            }

            return SaveAs(context);
        }

        /// <summary>
        /// If the file dialog returns an empty or null path, nothing is written and false is
        /// returned.
        /// </summary>
        public bool SaveAs(IFileContext context = null)
        {
            var filePath = GetFilePathUIWPF.GetFilePath(null, FileTypes, FileUsage.Write, DefaultFilePath);
            return !string.IsNullOrEmpty(filePath) && SaveFile(filePath, context);
        }

        public event EventHandler OnSaving;

        /// <summary>
        /// Writes the document to filePath, then stores that path. Errors are shown and turned into
        /// false, so callers only see the boolean.
        /// </summary>
        private bool SaveFile(string filePath, IFileContext context = null)
        {
            try
            {
                // OnSaving is raised with null arguments before anything is written, so
                // subscribers can still change the text that gets saved.
                OnSaving?.Invoke(this, null);
                // The save format follows the current LineLength, in the same way Open chooses its
                // read path.
                if (LineLength != 0)
                {
                    SaveWithLineNumber(filePath, context);
                }
                else
                {
                    var fileStream = CPFileStream.CreateWrite(filePath, context);
                    _Editor.Document.SaveFile(fileStream, Encoding ?? Encoding.Default);
                    fileStream.Close();
                }

                // Storing the path after a successful write makes later Save calls reuse it
                // without a dialog.
                FilePath = filePath;
                return true;
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
                return false;
            }
        }

        /// <summary>
        /// Writes each snapshot line's text one after another, with no separator added between
        /// lines.
        /// </summary>
        private void SaveWithLineNumber(string filePath, IFileContext context = null)
        {
            using (var stream = CPFileStream.CreateWrite(filePath, context))
            {
                var writer = Encoding != null ? new StreamWriter(stream, Encoding) : new StreamWriter(stream);

                // Iterates the current snapshot, so edits made by OnSaving subscribers are
                // included.
                foreach (var lines in _Editor.Document.CurrentSnapshot.Lines)
                {
                    writer.Write(lines.Text);
                }

                writer.Flush();
            }
        }

        /// <summary>
        /// Returns whether the editor may close. The prompt appears only when the document is both
        /// modified and non-empty; Yes returns the result of Save, Cancel returns false.
        /// </summary>
        public bool CanClose()
        {
            if (IsDirty && _Editor.Document.CurrentSnapshot.HasContent)
            {
                var message = string.Format(Localizable.Messages.DoYouWishToSaveChangesToP0.Text, FilePath);
                var dialogResult = InfoBoxWPF.ShowYesNoWithCancel(Window.GetWindow(Parent), message, MessageBoxResult.Cancel);

                // A failed or cancelled Save makes this return false, so the editor stays open.
                if (dialogResult == MessageBoxResult.Yes)
                    return Save();

                if (dialogResult == MessageBoxResult.Cancel)
                    return false;
            }

            // Reached when nothing needed saving or the user chose No; clearing the modified flag
            // keeps a later check from prompting again.
            IsDirty = false;
            return true;
        }

        public virtual void Comment()
        {

        }
        #endregion Save/Open
    }

    /// <summary>
    /// A zero-based-or-not line and character pair taken unchanged from the editor's text
    /// positions.
    /// </summary>
    public struct Position
    {
        public int Character;
        public int Line;

        /// <summary>
        /// Takes line first, although Character is declared first.
        /// </summary>
        public Position(int line, int character)
        {
            Line = line;
            Character = character;
        }
    }

    /// <summary>
    /// Start and End are mutable struct fields, so GetSelection can assign Start.Line and similar
    /// members in place; as properties those assignments would not compile.
    /// </summary>
    public class Selected
    {
        public Position End;
        public Position Start;
    }
}
