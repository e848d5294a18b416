/*
 * Shows a report sample file in a code-built syntax editor that is read-only by default, and
 * paints layout regions, fields, the current field, page breaks, column guides and
 * field-verification errors over its text. Setting Report and then FilePath loads the file through
 * ReportFileReader, which fills Lines and MaxLineLength and puts the display text into the editor.
 * For a PDF that needs OCR, an asynchronous conversion is started first, and its progress handler
 * reloads the converted file on the dispatcher. RefreshSpans is the central repaint: it clears the
 * span adornments and field taggers, then rebuilds every indicator for the visible area. It runs
 * on layout, size, split, theme and current-field changes. Edit mode makes the document writable
 * for a while and keeps the original text so it can be reverted or saved.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.Windows.Themes;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.TextReport;
using Selmerel.TransferFlowUI.TextReport.Fixed_Length;
using Selmerel.WindowsControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using Range = Selmerel.Transfer.Range;
using TextPosition = QuaneniaSoftware.Text.TextPosition;
using TextRange = QuaneniaSoftware.Text.TextRange;

namespace Selmerel.TransferControls.TextReport;

public partial class ReportViewWPF : BaseUserControlWPF, IDisposable
{
	/// <summary>
	/// Backing field for CurrentField. Assigning it through the property triggers a full span
	/// refresh and possibly a horizontal scroll.
	/// </summary>
	private ReportLayoutField _CurrentField;
	/// <summary>
	/// Column index of the red pattern-position guide. The property setter redraws the guide only
	/// when the value actually changes.
	/// </summary>
	private int _CurrentPatternPosition;
	private string _FilePath;
	/// <summary>
	/// Backing field for MaxLineLength. The private setter also copies each value into
	/// Report.MaxLineLength, so the report and the view agree on line width.
	/// </summary>
	private int _MaxLineLength;
	private UdDocument _Report;
	private FieldRange _FieldToolTipRange;
	/// <summary>
	/// Restarted on every real mouse move, so it ticks only after the pointer has rested for the
	/// interval set in InitializeMouseHoverProperties.
	/// </summary>
	private DispatcherTimer _MouseHoverTimer;
	/// <summary>
	/// Last pointer position in editor coordinates. Moves to the same point are ignored, and the
	/// tick hit-tests this stored point rather than the current one.
	/// </summary>
	private Point _LastMousePosition;
	/// <summary>
	/// Filled during a refresh by AddCurrentFieldSpanIndicator. -1 means no current-field span was
	/// drawn. A value of 0 or more means every current-field span started at that column. -2 means
	/// the spans started at different columns. The CurrentField setter scrolls only in the
	/// 0-or-more case.
	/// </summary>
	private int CurrentFieldStartCol = -1;
	/// <summary>
	/// Starts true and is set true for each read, then cleared in ReadFile's finally block, so it
	/// is false once any read attempt has ended, failed or not.
	/// </summary>
	internal bool ReadingFile = true;
	/// <summary>
	/// A new source is created for each OCR start in SetOcrOptions. CancelRunningOcrTask cancels it
	/// only while the OCR task is still running.
	/// </summary>
	internal CancellationTokenSource cancellationTokenSourceOCR;
	private ColumnGuideAdormentManager GuidesManager;
	private SpanIndicatorAdormentManager SpanIndicatorManager;
	private AlternatingRowsAdornmentManager AlternatingRowsManager;
	/// <summary>
	/// Chooses between the edit-mode and normal backgrounds in SetEditorBackgroundColor.
	/// EnableEditMode and DisableEditMode switch it.
	/// </summary>
	private bool IsInEditMode;
	/// <summary>
	/// Latest OCR options, which are also handed to Report.Options.PdfOptions. Its task and manager
	/// are checked when a new load cancels the previous conversion.
	/// </summary>
	private OcrOptions _ocrOptions;

	public SyntaxEditor Editor { get; set; }

	/// <summary>
	/// (-1, -1) means no current verification error. ViewErrorField overwrites it whenever it is
	/// called with spanIndication true.
	/// </summary>
	public TextRange CurrentErrorRange { get; set; } = new TextRange(-1, -1);

	/// <summary>
	/// Field instance chosen as the current verification target. It is compared with == against
	/// ranges built during a refresh, and RemoveCurrentVerificationSpan sets it to null.
	/// </summary>
	public FieldRange FieldVerificationCurrentInstanceRange { get; set; } = new FieldRange();

	/// <summary>
	/// Copy of the text taken when edit mode starts. DisableEditMode compares against it to detect
	/// changes, RevertToOriginalText restores it, and SaveEditedFile updates it after a successful
	/// write.
	/// </summary>
	private string DocumentOriginalText { get; set; } = string.Empty;

	/// <summary>
	/// Empty until the user picks a save target in SaveEditedFile. A non-empty value makes
	/// DisableEditMode repoint the report's sample file, and the field is reset to empty when edit
	/// mode ends.
	/// </summary>
	private string EditedFilePath { get; set; } = string.Empty;

	/// <summary>
	/// The editor is built before the design-mode check, so the designer still gets a panel holding
	/// an editor. The hover timer must exist before SubscribeEvents, because SubscribeEvents
	/// attaches its Tick handler.
	/// </summary>
	public ReportViewWPF()
	{
		FlowColors.Instance.FlowColorsTextReport.SetColors();
		InitializeComponent();
		InitializeEditor();
		if (DesignMode)
		{
			return;
		}
		InitializeMouseHoverProperties();
		SubscribeEvents();
		RegisterServices();
		InitializeUIManagers();
		RegisterHighlightStyles();
		RemoveKeyBindingsFromEditor();
		SetEditorBackgroundColor();
		ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
	}

	/// <summary>
	/// Reapplies every theme-dependent piece in turn: palette colors, spans drawn with those
	/// colors, selection and line-number styles, background and alternating rows.
	/// </summary>
	private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
	{
		FlowColors.Instance.FlowColorsTextReport.SetColors();
		RefreshSpans();
		RegisterHighlightStyles();
		SetEditorBackgroundColor();
		AlternatingRowsManager.PaintAlternatingRows();
	}

	/// <summary>
	/// No word wrap, so each document line is one visual line and a character column maps straight
	/// to a report column. Tab is not accepted as input.
	/// </summary>
	private void InitializeEditor()
	{
		Editor = new SyntaxEditor
		{
			CaretInsertKind = CaretKind.Underline,
			IsDefaultContextMenuEnabled = false,
			IsIndicatorMarginVisible = true,
			IsLineNumberMarginVisible = true,
			IsOutliningMarginVisible = false,
			AreLineModificationMarksVisible = false,
			WordWrapMode = WordWrapMode.None,
			FontSize = 13.0,
			AcceptsTab = false
		};
		// Read-only is the normal state. The field, error and current-field indicator methods all
		// return early while the document is writable.
		Editor.Document.IsReadOnly = true;
		Editor.Document.OutliningMode = OutliningMode.None;
		Editor.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
		Editor.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
		SyntaxPanel.Children.Add(Editor);
	}

	/// <summary>
	/// Must stay in step with UnSubscribeEvents. TextAreaLayout is attached to whichever view is
	/// active at this moment.
	/// </summary>
	private void SubscribeEvents()
	{
		Editor.ViewSelectionChanged += Editor_ViewSelectionChanged;
		Editor.MouseMove += Editor_MouseMove;
		Editor.MouseLeave += Editor_MouseLeave;
		Editor.SizeChanged += Editor_SizeChanged;
		Editor.ActiveView.TextAreaLayout += ActiveView_TextAreaLayout;
		Editor.ViewSplitAdded += Editor_ViewSplitChanged;
		Editor.ViewSplitMoved += Editor_ViewSplitChanged;
		Editor.Document.TextChanged += Document_TextChanged;
		Editor.ViewSplitRemoved += Editor_ViewSplitChanged;
		ContextMenuOpening += ReportViewWPF_ContextMenuOpening;
		MouseRightButtonUp += ReportViewWPF_MouseRightButtonUp;
		_MouseHoverTimer.Tick += MouseHoverTimer_Tick;
	}

	/// <summary>
	/// The editor's own context menu is suppressed. The host receives ShowPopupMenu and decides
	/// what to show.
	/// </summary>
	private void ReportViewWPF_ContextMenuOpening(object sender, ContextMenuEventArgs e)
	{
		ShowPopupMenu?.Invoke(this, EventArgs.Empty);
		e.Handled = true;
	}

	private void UnSubscribeEvents()
	{
		Editor.ViewSelectionChanged -= Editor_ViewSelectionChanged;
		Editor.MouseMove -= Editor_MouseMove;
		Editor.MouseLeave -= Editor_MouseLeave;
		Editor.SizeChanged -= Editor_SizeChanged;
		Editor.ActiveView.TextAreaLayout -= ActiveView_TextAreaLayout;
		Editor.ViewSplitAdded -= Editor_ViewSplitChanged;
		Editor.ViewSplitMoved -= Editor_ViewSplitChanged;
		Editor.Document.TextChanged -= Document_TextChanged;
		Editor.ViewSplitRemoved -= Editor_ViewSplitChanged;
		ContextMenuOpening -= ReportViewWPF_ContextMenuOpening;
		MouseRightButtonUp -= ReportViewWPF_MouseRightButtonUp;
		_MouseHoverTimer.Tick -= MouseHoverTimer_Tick;
	}

	/// <summary>
	/// Registers a tagger provider for each custom tagger type. The later lookups in
	/// Document.Properties use the same tagger types as keys.
	/// </summary>
	private void RegisterServices()
	{
		ISyntaxLanguage language = Editor.Document.Language;
		language.RegisterService(new CodeDocumentTaggerProvider<FieldVerificationErrorSpanIndicatorTagger>(typeof(FieldVerificationErrorSpanIndicatorTagger)));
		language.RegisterService(new CodeDocumentTaggerProvider<CurrentFieldTagger>(typeof(CurrentFieldTagger)));
		language.RegisterService(new CodeDocumentTaggerProvider<FieldTagger>(typeof(FieldTagger)));
		language.RegisterService(new CodeDocumentTaggerProvider<CurrentErrorFieldInstanceTagger>(typeof(CurrentErrorFieldInstanceTagger)));
		language.RegisterService(new CodeDocumentTaggerProvider<LineSpacerTagger>(typeof(LineSpacerTagger)));
	}

	/// <summary>
	/// Each adornment manager is bound to the view that is active at construction.
	/// </summary>
	private void InitializeUIManagers()
	{
		GuidesManager = new ColumnGuideAdormentManager(Editor.ActiveView);
		SpanIndicatorManager = new SpanIndicatorAdormentManager(Editor.ActiveView);
		AlternatingRowsManager = new AlternatingRowsAdornmentManager(Editor.ActiveView);
	}

	/// <summary>
	/// Unregisters before registering so that repeated calls, such as on a theme change, replace
	/// the old styles with colors re-read from resources. FindResource throws if a key is missing.
	/// </summary>
	private void RegisterHighlightStyles()
	{
		DisplayItemClassificationTypeProvider displayItemClassificationTypeProvider = new DisplayItemClassificationTypeProvider();
		IHighlightingStyleRegistry highlightingStyleRegistry = Editor.ActiveView.HighlightingStyleRegistry;
		highlightingStyleRegistry.Unregister(displayItemClassificationTypeProvider.SelectedText);
		highlightingStyleRegistry.Unregister(displayItemClassificationTypeProvider.InactiveSelectedText);
		highlightingStyleRegistry.Unregister(displayItemClassificationTypeProvider.LineNumbers);
		highlightingStyleRegistry.Register(displayItemClassificationTypeProvider.SelectedText, new HighlightingStyle
		{
			Foreground = (Color)Application.Current.FindResource("ReportViewSelectedTextColor")
		}, true);
		highlightingStyleRegistry.Register(displayItemClassificationTypeProvider.InactiveSelectedText, new HighlightingStyle
		{
			Foreground = (Color)Application.Current.FindResource("ReportViewSelectedTextColor")
		}, true);
		highlightingStyleRegistry.Register(displayItemClassificationTypeProvider.LineNumbers, new HighlightingStyle
		{
			Background = (Color)Application.Current.FindResource("ReportViewLineNumberBGColor"),
			Foreground = (Color)Application.Current.FindResource("ReportViewLineNumberFGColor"),
			Bold = true,
			FontSize = 12f
		}, true);
	}

	/// <summary>
	/// The selected-text brushes are rebuilt from resources each time, so a theme change also
	/// updates the selection color.
	/// </summary>
	private void SetEditorBackgroundColor()
	{
		if (IsInEditMode)
		{
			Editor.Background = FlowColors.Instance.FlowColorsTextReport.EditorBackgroundEditMode;
		}
		else
		{
			Editor.Background = FlowColors.Instance.FlowColorsTextReport.EditorBackgroundNormalMode;
		}
		Editor.SelectedTextBackground = new SolidColorBrush
		{
			Color = (Color)Application.Current.FindResource("ReportViewSelectedBackground")
		};
		Editor.InactiveSelectedTextBackground = new SolidColorBrush
		{
			Color = (Color)Application.Current.FindResource("ReportViewSelectedBackground")
		};
	}

	/// <summary>
	/// Removes every key binding on Z or Y, and every command binding whose gestures include a Z or
	/// Y key, regardless of modifiers. This stops the editor's built-in undo/redo shortcuts, while
	/// Undo and Redo stay available as methods. Both lists are materialized before any removal,
	/// because the binding collections cannot change while they are being enumerated.
	/// </summary>
	private void RemoveKeyBindingsFromEditor()
	{
		List<KeyBinding> list = Editor.InputBindings.OfType<KeyBinding>().Where(delegate(KeyBinding kb)
		{
			Key key = kb.Key;
			return key == Key.Z || key == Key.Y;
		})
			.ToList();
		List<CommandBinding> list2 = Editor.CommandBindings.OfType<CommandBinding>().Where((CommandBinding cb) => cb.Command is RoutedUICommand && (cb.Command as RoutedUICommand).InputGestures.OfType<InputGesture>().FirstOrDefault((InputGesture ig) => (ig is KeyGesture undoGesture && undoGesture.Key == Key.Z) || (ig is KeyGesture redoGesture && redoGesture.Key == Key.Y)) != null)
			.ToList();
		foreach (KeyBinding item in list)
		{
			Editor.InputBindings.Remove(item);
		}
		foreach (CommandBinding item2 in list2)
		{
			Editor.CommandBindings.Remove(item2);
		}
	}

	/// <summary>
	/// Only a single right click raises the popup; double and further clicks are ignored.
	/// </summary>
	private void ReportViewWPF_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
	{
		if (e.ClickCount == 1)
		{
			ShowPopupMenu?.Invoke(this, EventArgs.Empty);
		}
	}

	public int CurrentPatternPosition
	{
		get
		{
			return _CurrentPatternPosition;
		}
		set
		{
			if (_CurrentPatternPosition != value)
			{
				_CurrentPatternPosition = value;
				ShowPositionSpanIndicator();
			}
		}
	}

	/// <summary>
	/// A restricted cloud path shows an error and keeps the previous path and content. Any other
	/// value, including the same path again, reloads the file.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string FilePath
	{
		get
		{
			return _FilePath;
		}
		set
		{
			if (IsCloudPathRestricted(value))
			{
				InfoBoxWPF.ShowError(string.Format(Localizable.Messages.P0IsNotSupportedOnTheCurrentLicense.Text, Localizable.Strings.CloudConnectorsModuleName));
				return;
			}
			_FilePath = value;
			LoadFile();
		}
	}

	/// <summary>
	/// A path is restricted when it is a cloud path and the deployment is not both a cloud
	/// deployment and licensed for the shared web connection. For example, a cloud path on a
	/// non-cloud deployment is restricted whatever the license says. Local paths are never
	/// restricted here.
	/// </summary>
	private bool IsCloudPathRestricted(string path)
	{
		bool isCloudEnabled = JaldaLinContext.Client.LicenseManager.IsItemLicensed("SharedWebConnection");
		return CloudPath.IsCloudPath(path) && !(JaldaLinContext.IsCloudDeployment && isCloudEnabled);
	}

	/// <summary>
	/// Cancels any running OCR first, so a conversion for the previous file cannot later reload
	/// stale content. Report must already be set, because it is read here and during the read.
	/// CheckLocalFileAccess may throw, and the exception leaves through the FilePath setter.
	/// </summary>
	private void LoadFile()
	{
		CancelPreviousOcrTask();
		if (string.IsNullOrEmpty(FilePath))
		{
			Editor.Document.SetText(string.Empty);
			return;
		}
		CheckLocalFileAccess();
		// OCR options are attached to the report's PDF options before ReadFile, so the reader can
		// see them when it opens the PDF.
		if (IsPdfFile && Report.Options.PdfOptions.NeedsOCR)
		{
			SetOcrOptions();
		}
		ReadFile();
	}

	/// <summary>
	/// Clears the editor before throwing, so no earlier file stays visible after local access is
	/// refused.
	/// </summary>
	private void CheckLocalFileAccess()
	{
		if (!JaldaLinContext.AllowLocalFiles && !CloudPath.IsCloudPath(FilePath))
		{
			Editor.Document.SetText(string.Empty);
			throw new LocalFileAccessException(Localizable.Strings.LocalFileAccessNotAllowed);
		}
	}

	/// <summary>
	/// IsNewlyLoaded is cleared only once the read actually produced lines. An asynchronous OCR
	/// read that returns nothing yet keeps the flag set for the converted-file reload.
	/// </summary>
	private void ReadFile()
	{
		ReadFile(FilePath, null);
		RefreshSpans(forcedRefresh: true);
		if (Report.Options.PdfOptions.IsNewlyLoaded && Lines != null && Lines.Any())
		{
			Report.Options.PdfOptions.IsNewlyLoaded = false;
		}
	}

	/// <summary>
	/// Also used as the OCR completion callback, with the converted file as filepath.
	/// ReportFileReader.OriginalFilePath still receives FilePath, so the reader knows the user's
	/// source even when reading the converted copy.
	/// </summary>
	private void ReadFile(string filepath, string exceptionMessage)
	{
		if (exceptionMessage != null)
		{
			InfoBoxWPF.ShowError(Window.GetWindow(this), exceptionMessage);
		}
		try
		{
			// Reset first, so a failed read leaves a zero line length both here and in the report.
			MaxLineLength = 0;
			ReadingFile = true;
			ReportFileReader.OriginalFilePath = FilePath;
			FileDisplayInfo fileDisplayInfo = ReportFileReader.ReadFile(filepath, Report);
			Lines = fileDisplayInfo.Lines;
			Editor.Document.SetText(string.Empty);
			MaxLineLength = fileDisplayInfo.MaxLineLength;
			Editor.Document.SetText(fileDisplayInfo.FileDisplayText);
			Editor.ActiveView.Selection.StartOffset = 0;
		}
		catch (Exception ex)
		{
			// With Lines set to null, RefreshSpans does nothing and EditorHasText reports false
			// until a later read succeeds.
			Lines = null;
			Editor.Document.SetText(string.Empty);
			InfoBoxWPF.ShowError(this, ex);
		}
		finally
		{
			ReadingFile = false;
			// The progress panel is hidden on success and on failure.
			panelProgress.Visibility = Visibility.Collapsed;
		}
	}

	public string SelectedText
	{
		get
		{
			return Editor.ActiveView.SelectedText ?? string.Empty;
		}
	}

	/// <summary>
	/// Normalized through GetRange into a rectangle with the smaller line and column at Start. It
	/// is recomputed on every access, as are all the Selection-based properties below.
	/// </summary>
	public Range Selection
	{
		get
		{
			return GetRange(Editor.ActiveView.Selection.StartOffset, Editor.ActiveView.Selection.EndOffset);
		}
	}

	public int SelectionLines
	{
		get
		{
			return Selection.LineCount;
		}
	}

	/// <summary>
	/// Inclusive width. A selection from column 3 to column 7 gives 7 - 3 + 1 = 5.
	/// </summary>
	public int SelectionWidthInCharacters
	{
		get
		{
			return Selection.End.Column - Selection.Start.Column + 1;
		}
	}

	public int SelectionStartLine
	{
		get
		{
			return Selection.Start.Line;
		}
	}

	public int SelectionStartCharacter
	{
		get
		{
			return Selection.Start.Column;
		}
	}

	public int SelectionEndLine
	{
		get
		{
			return Selection.End.Line;
		}
	}

	public int SelectionEndCharacter
	{
		get
		{
			return Selection.End.Column;
		}
	}

	private IEditorDocument Document
	{
		get
		{
			return Editor.Document;
		}
	}

	internal bool IsEditorReadOnly
	{
		get
		{
			return Editor.Document.IsReadOnly;
		}
	}

	public ReportLine[] Lines { get; private set; }

	public int MaxLineLength
	{
		get
		{
			return _MaxLineLength;
		}
		private set
		{
			_MaxLineLength = value;
			Report.MaxLineLength = value;
		}
	}

	public ReportLine[] SelectedLines
	{
		get
		{
			int startPos = SelectionStartLine;
			int endPos = SelectionEndLine;
			return Lines.SubArray(startPos, endPos - startPos + 1);
		}
	}

	/// <summary>
	/// Null when no field span touches the selection or the matching range is not a FieldRange.
	/// </summary>
	public ReportLayoutField FieldAtSelection
	{
		get
		{
			return (RangeForFieldAtSelection as FieldRange)?.Field;
		}
	}

	/// <summary>
	/// Searches only the span adornments that currently exist, so only fields in the visible area
	/// can match. Ordinary field spans are tried first. The current field is drawn only under the
	/// current-field tag, because AddFieldSpans skips the ordinary span for it, so that tag is
	/// searched second.
	/// </summary>
	private Range RangeForFieldAtSelection
	{
		get
		{
			Range selection = Selection;
			Range result = (from adornment in SpanIndicatorManager.AdornmentLayer.Adornments
				where (adornment.Tag as SpanIndicator).Tag.Equals(Localizable.Strings.FieldSpanIndicator) && (adornment.Tag as SpanIndicator).Range.Touches(selection)
				select (adornment.Tag as SpanIndicator).Range).FirstOrDefault();
			if (result != null)
			{
				return result;
			}
			return (from adornment in SpanIndicatorManager.AdornmentLayer.Adornments
				where (adornment.Tag as SpanIndicator).Tag.Equals(Localizable.Strings.CurrentFieldSpanIndicator) && (adornment.Tag as SpanIndicator).Range.Touches(selection)
				select (adornment.Tag as SpanIndicator).Range).FirstOrDefault();
		}
	}

	public ReportLayout LayoutAtSelection
	{
		get
		{
			return (RangeForLayoutAtSelection as LayoutRange)?.Layout ?? null;
		}
	}

	/// <summary>
	/// Returns the first region span adornment whose range touches the selection, or null.
	/// </summary>
	public Range RangeForLayoutAtSelection
	{
		get
		{
			Range selection = Selection;
			return (from adornment in SpanIndicatorManager.AdornmentLayer.Adornments
				where (adornment.Tag as SpanIndicator).Tag.Equals("RegionSpanIndicator") && (adornment.Tag as SpanIndicator).Range.Touches(selection)
				select (adornment.Tag as SpanIndicator).Range).FirstOrDefault();
		}
	}

	/// <summary>
	/// Must be set before FilePath, because loading and MaxLineLength use it. Tab size is taken
	/// from the report options, so tab expansion in the editor follows the report.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public UdDocument Report
	{
		get
		{
			return _Report;
		}
		set
		{
			_Report = value;
			Editor.Document.TabSize = value.Options.TabSize;
		}
	}

	/// <summary>
	/// The refresh recomputes CurrentFieldStartCol. The view then scrolls horizontally to that
	/// column while keeping the first visible line. If every current-field span starts at column
	/// 40, it scrolls to (first visible line, 40). Spans at columns 40 and 60 give -2, and the view
	/// does not scroll.
	/// </summary>
	public ReportLayoutField CurrentField
	{
		get
		{
			return _CurrentField;
		}
		set
		{
			_CurrentField = value;
			CurrentFieldStartCol = -1;
			RefreshSpans();
			if (CurrentFieldStartCol >= 0)
			{
				ITextViewLine obj = Editor.ActiveView.VisibleViewLines.FirstOrDefault();
				TextPosition p = new TextPosition(obj?.StartPosition.Line ?? 0, CurrentFieldStartCol);
				Editor.ActiveView.Scroller.ScrollIntoView(p, false);
			}
		}
	}

	public ReportLayout CurrentLayout { get; set; }

	/// <summary>
	/// Refreshes only when the text snapshot changed. Layout passes caused by scrolling alone do
	/// not rebuild the spans.
	/// </summary>
	private void ActiveView_TextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
	{
		if (e.HadSnapshotChange)
		{
			RefreshSpans();
		}
	}

	private void Editor_SizeChanged(object sender, EventArgs e)
	{
		RefreshSpans();
	}

	/// <summary>
	/// The hover delay is 500 ms.
	/// </summary>
	private void InitializeMouseHoverProperties()
	{
		_MouseHoverTimer = new DispatcherTimer
		{
			Interval = TimeSpan.FromMilliseconds(500.0)
		};
		_FieldToolTipRange = new FieldRange();
		_LastMousePosition = default(Point);
	}

	/// <summary>
	/// Every real move hides the tooltip and restarts the timer, so a tick happens only after 500
	/// ms without movement.
	/// </summary>
	private void Editor_MouseMove(object sender, MouseEventArgs e)
	{
		Point position = e.GetPosition(Editor);
		if (!(position == _LastMousePosition))
		{
			HideToolTip();
			_LastMousePosition = position;
			_MouseHoverTimer.Stop();
			_MouseHoverTimer.Start();
		}
	}

	private void Editor_MouseLeave(object sender, MouseEventArgs e)
	{
		_MouseHoverTimer.Stop();
		_FieldToolTipRange = null;
	}

	/// <summary>
	/// The timer is stopped first, so it acts as a one-shot until the next move. Only a hit
	/// directly over a character counts. The same offset is passed as start and end, giving a
	/// one-character probe, and a field's error text wins over its description.
	/// </summary>
	private void MouseHoverTimer_Tick(object sender, EventArgs e)
	{
		_MouseHoverTimer.Stop();
		IHitTestResult hitTestResult = Editor.HitTest(_LastMousePosition);
		if (hitTestResult != null && hitTestResult.Type == HitTestResultType.ViewTextAreaOverCharacter)
		{
			FieldRange rangeForFieldAtPosition = GetRangeForFieldAtPosition(hitTestResult.Offset, hitTestResult.Offset);
			if (rangeForFieldAtPosition != null)
			{
				string text = (string.IsNullOrEmpty(rangeForFieldAtPosition.Field.ErrorText) ? GetFieldTooltip(rangeForFieldAtPosition.Field) : rangeForFieldAtPosition.Field.ErrorText);
				ShowToolTip(text);
			}
		}
	}

	/// <summary>
	/// Reuses the editor's existing ToolTip when there is one, and opens it at the mouse position.
	/// </summary>
	private void ShowToolTip(string text)
	{
		ToolTip toolTip = Editor.ToolTip as ToolTip ?? new ToolTip();
		toolTip.Content = text;
		Editor.ToolTip = toolTip;
		ToolTipService.SetPlacement(toolTip, System.Windows.Controls.Primitives.PlacementMode.Mouse);
		ToolTipService.SetPlacementTarget(toolTip, Editor);
		toolTip.IsOpen = true;
	}

	private void HideToolTip()
	{
		if (Editor.ToolTip is ToolTip { IsOpen: not false } toolTip)
		{
			toolTip.IsOpen = false;
		}
	}

	/// <summary>
	/// Every text change rebuilds line-spacer tags for all snapshot lines. The tagger is cleared
	/// first, so tags are not duplicated.
	/// </summary>
	private void Document_TextChanged(object sender, TextSnapshotChangedEventArgs e)
	{
		AddLineSpacer();
	}

	private void Editor_ViewSplitChanged(object sender, EventArgs e)
	{
		RefreshSpans();
	}

	/// <summary>
	/// While read-only, every selection is turned into a block selection. This matches the
	/// rectangular Range that GetRange builds from the selection offsets.
	/// </summary>
	private void Editor_ViewSelectionChanged(object sender, EditorViewSelectionEventArgs e)
	{
		if (IsEditorReadOnly)
		{
			e.View.Selection.SelectRange(e.View.Selection.TextRange, SelectionModes.Block);
		}
	}

	/// <summary>
	/// Produces text such as "Field=Amount; Data type=&lt;description&gt;; Length=10".
	/// </summary>
	private string GetFieldTooltip(ReportLayoutField field)
	{
		return $"{"Field"}={field.Name}; {"Data type"}={field.DataType.GetDescription(field.DataType)}; {"Length"}={field.Length}";
	}

	/// <summary>
	/// Does nothing until a file has produced Lines. A call from another thread, such as the OCR
	/// callback path, is marshalled to the UI thread with a blocking Invoke. UpdateSpans clears all
	/// layers first, so the page-break, verification and guide steps that follow add to a fresh
	/// set.
	/// </summary>
	public void RefreshSpans(bool forcedRefresh = false)
	{
		if (Lines != null)
		{
			if (!Editor.Dispatcher.CheckAccess())
			{
				Editor.Dispatcher.Invoke(delegate
				{
					RefreshSpans(forcedRefresh);
				});
			}
			else
			{
				LayoutRange[] ranges = Report.GetRanges(Lines, true, forcedRefresh);
				UpdateSpans(ranges);
				UpdatePageBreakSpans();
				ViewFieldVerificationSpan();
				// Passes an empty list when no layout is selected, which also stops
				// ShowMultiColumnGuide from reading CurrentLayout.
				ShowMultiColumnGuide(CurrentLayout?.RegionColumnStarts ?? new List<int>());
			}
		}
	}

	/// <summary>
	/// Clears both the current error offsets and the current instance, then repaints without their
	/// highlights.
	/// </summary>
	public void RemoveCurrentVerificationSpan()
	{
		CurrentErrorRange = new TextRange(-1, -1);
		FieldVerificationCurrentInstanceRange = null;
		RefreshSpans();
	}

	/// <summary>
	/// Re-evaluates the current error after a refresh, which is needed because InitializeSpanLayers
	/// removed its squiggle. This runs only when an error position is set and a field is current.
	/// </summary>
	private void ViewFieldVerificationSpan()
	{
		if (((CurrentErrorRange.StartOffset != -1) || (CurrentErrorRange.EndOffset != -1)) && CurrentField != null)
		{
			ViewErrorField(CurrentErrorRange, CurrentField.GetRange(), out var _);
		}
	}

	/// <summary>
	/// Adds one page-break span for each range the report finds in Lines. These spans are not
	/// limited to the visible area.
	/// </summary>
	private void UpdatePageBreakSpans()
	{
		foreach (PageBreakRange pageBreakRange in Report.GetPageBreakRanges(Lines))
		{
			SpanIndicator spanIndicator = new SpanIndicator(pageBreakRange, Localizable.Strings.PageBreakSpanIndicator, FlowColors.Instance.FlowColorsTextReport.PageBreakSpanIndicator.BackColor, FlowColors.Instance.FlowColorsTextReport.PageBreakSpanIndicator.BorderColor);
			SpanIndicatorManager.AddSpanIndicator(spanIndicator);
		}
	}

	/// <summary>
	/// Raised with Completed set to true whenever a load cancels the previous OCR task, even if
	/// none was running. OCR progress is forwarded through it as well.
	/// </summary>
	public event EventHandler<ProgressPopUpArgs> OcrStartEnd;

	private void CancelPreviousOcrTask()
	{
		CancelRunningOcrTask();
		OcrStartEnd?.Invoke(this, new ProgressPopUpArgs { Completed = true });
	}

	/// <summary>
	/// A missing options object or task counts as completed, so nothing is cancelled then. The
	/// progress handler is detached before cancelling, so a late completion cannot reload the old
	/// file.
	/// </summary>
	private void CancelRunningOcrTask()
	{
		if (!(_ocrOptions?.OcrTask?.IsCompleted ?? true))
		{
			if (_ocrOptions?.OcrManager != null)
			{
				_ocrOptions.OcrManager.OcrProgress -= OcrManager_OcrProgress;
			}
			cancellationTokenSourceOCR?.Cancel();
		}
	}

	/// <summary>
	/// A newly loaded PDF is blanked while OCR runs. A fresh token source is used for each
	/// conversion, and the progress handler is attached before the options reach the report.
	/// </summary>
	private void SetOcrOptions()
	{
		if (Report.Options.PdfOptions.IsNewlyLoaded)
		{
			Editor.Document.SetText(string.Empty);
		}
		cancellationTokenSourceOCR = new CancellationTokenSource();
		_ocrOptions = new OcrOptions
		{
			CancellationToken = cancellationTokenSourceOCR,
			IsAsync = true
		};
		_ocrOptions.OcrManager.OcrProgress += OcrManager_OcrProgress;
		_Report.Options.PdfOptions.OcrOptions = _ocrOptions;
	}

	/// <summary>
	/// May run off the UI thread, so all editor work is sent through Dispatcher.Invoke. When
	/// completion brings an existing converted file, that file is read and the event is forwarded.
	/// When it brings errors and no file, the event is forwarded, the editor is cleared and the
	/// errors are shown, and the method returns so the event is not raised twice. Progress that is
	/// not yet complete is only forwarded.
	/// </summary>
	private void OcrManager_OcrProgress(object sender, ProgressPopUpArgs e)
	{
		Report.Options.PdfOptions.ConvertingOCR = !e.Completed;
		if (e.Completed)
		{
			Report.TempSourceFilePath = e.ConvertedFile;
			if (File.Exists(e.ConvertedFile))
			{
				Dispatcher.Invoke(new ReadFileDelegate(ReadFile), new object[] { e.ConvertedFile, null });
			}
			else if (!string.IsNullOrEmpty(e.Exceptions))
			{
				OcrStartEnd?.Invoke(this, e);
				Dispatcher.Invoke(delegate
				{
					Editor.Document.SetText(string.Empty);
					InfoBoxWPF.ShowError(this, string.Format(Localizable.Messages.ErrorsFoundWhenRunningOCROnPDFFileP0_P1.Text, Report.SampleFilePath.Path, e.Exceptions));
				});
				return;
			}
		}
		OcrStartEnd?.Invoke(this, e);
	}

	/// <summary>
	/// True only when at least one loaded line is not a page break. A file made only of page breaks
	/// counts as empty.
	/// </summary>
	public bool EditorHasText
	{
		get
		{
			if (Lines != null)
			{
				return Lines.Any((ReportLine line) => !line.IsPageBreak);
			}
			return false;
		}
	}

	/// <summary>
	/// Compares the file extension case-insensitively, so ".PDF" also matches.
	/// </summary>
	private bool IsPdfFile
	{
		get
		{
			return Path.GetExtension(FilePath).EqualsCi(FileType.Pdf.GetExtention());
		}
	}

	public event EventHandler<EventArgs> ShowPopupMenu;

	/// <summary>
	/// Selects the whole field under the selection by turning its line and column corners into
	/// document offsets. In read-only mode the selection handler then makes it a block.
	/// </summary>
	public void SelectFieldText()
	{
		Range rangeForFieldAtSelection = RangeForFieldAtSelection;
		if (rangeForFieldAtSelection != null)
		{
			int startOffset = Editor.Document.CurrentSnapshot.PositionToOffset(new TextPosition(rangeForFieldAtSelection.Start.Line, rangeForFieldAtSelection.Start.Column));
			int endOffset = Editor.Document.CurrentSnapshot.PositionToOffset(new TextPosition(rangeForFieldAtSelection.End.Line, rangeForFieldAtSelection.End.Column));
			Editor.ActiveView.Selection.TextRange = new TextRange(startOffset, endOffset);
		}
	}

	private Range GetRange(int startOffset, int endOffset)
	{
		TextPosition startPos = Editor.ActiveView.OffsetToPosition(startOffset);
		TextPosition endPos = Editor.ActiveView.OffsetToPosition(endOffset);
		int num = ((startPos.Line < endPos.Line) ? startPos.Line : endPos.Line);
		int startColumn = ((startPos.Character < endPos.Character) ? startPos.Character : endPos.Character);
		int num2 = ((endPos.Line > startPos.Line) ? endPos.Line : startPos.Line);
		int endColumn = ((endPos.Character > startPos.Character) ? endPos.Character : startPos.Character);
		return new Range
		{
			Start = new Selmerel.Core.TextPosition(num, startColumn),
			End = new Selmerel.Core.TextPosition(num2, endColumn)
		};
	}

	/// <summary>
	/// Uses the same two-step lookup as RangeForFieldAtSelection: an ordinary field span first,
	/// then the current-field span. Returns null when neither touches the probe or the match is not
	/// a FieldRange.
	/// </summary>
	private FieldRange GetRangeForFieldAtPosition(int startOffset, int endOffset)
	{
		Range selection = GetRange(startOffset, endOffset);
		ITextSnapshot currentSnapshot = Document.CurrentSnapshot;
		TextSnapshotRange snapshotRange = new TextSnapshotRange(currentSnapshot, new TextRange(startOffset, endOffset));
		Range range = (from adornment in SpanIndicatorManager.AdornmentLayer.Adornments
			where (adornment.Tag as SpanIndicator).Tag.Equals(Localizable.Strings.FieldSpanIndicator) && (adornment.Tag as SpanIndicator).Range.Touches(selection)
			select (adornment.Tag as SpanIndicator).Range).FirstOrDefault();
		if (range != null)
		{
			return range as FieldRange;
		}
		range = (from adornment in SpanIndicatorManager.AdornmentLayer.Adornments
			where (adornment.Tag as SpanIndicator).Tag.Equals(Localizable.Strings.CurrentFieldSpanIndicator) && (adornment.Tag as SpanIndicator).Range.Touches(selection)
			select (adornment.Tag as SpanIndicator).Range).FirstOrDefault();
		if (range != null)
		{
			return range as FieldRange;
		}
		return null;
	}

	/// <summary>
	/// Always clears the layers, even when no layout is selected, so switching to no layout removes
	/// the old spans. Only regions touching the visible area get region and field spans. The tag
	/// changes are grouped inside a batch on each tagger.
	/// </summary>
	private void UpdateSpans(IEnumerable<LayoutRange> ranges)
	{
		InitializeSpanLayers();
		if (CurrentLayout == null)
		{
			return;
		}
		LayoutRange[] visibleRanges = GetVisibleRanges();
		CurrentLayout.SetErrorInfo();
		AlternatingRowsManager.PaintAlternatingRows();
		Editor.Document.Properties.TryGetValue<CurrentFieldTagger>(typeof(CurrentFieldTagger), out var value);
		Editor.Document.Properties.TryGetValue<FieldTagger>(typeof(FieldTagger), out var value2);
		using (value.CreateBatch())
		{
			using (value2.CreateBatch())
			{
				foreach (LayoutRange item in ranges.Where((LayoutRange layoutRange) => TouchesAnyRange(visibleRanges, layoutRange)))
				{
					SpanIndicator spanIndicator = new SpanIndicator(item, Localizable.Strings.RegionSpanIndicator, FlowColors.Instance.FlowColorsTextReport.RegionSpanIndicator.BackColor, FlowColors.Instance.FlowColorsTextReport.RegionSpanIndicator.BorderColor);
					SpanIndicatorManager.AddSpanIndicator(spanIndicator);
					AddFieldSpans(item.FieldRanges, value, value2);
				}
			}
		}
	}

	/// <summary>
	/// Ordinary fields are tagged during the loop, and the current field is drawn once after it. If
	/// several ranges in the list belong to the current field, only the last of them is marked. In
	/// verification mode, every range, current or not, is also checked for errors.
	/// </summary>
	public void AddFieldSpans(List<FieldRange> fieldRanges, CurrentFieldTagger currentFieldTagger, FieldTagger fieldTagger)
	{
		FieldRange fieldRange = null;
		foreach (FieldRange fieldRange2 in fieldRanges)
		{
			if (IsCurrentField(fieldRange2))
			{
				fieldRange = fieldRange2;
			}
			else
			{
				AddFieldSpanIndicator(fieldRange2, fieldTagger);
			}
			if (Report.IsVerificationMode)
			{
				AddFieldVerificationErrorIndicator(fieldRange2);
			}
		}
		if (fieldRange != null)
		{
			AddCurrentFieldSpanIndicator(fieldRange, currentFieldTagger);
		}
	}

	/// <summary>
	/// Adds one spacer tag per line of the current snapshot. Nothing happens if the tagger was not
	/// created.
	/// </summary>
	private void AddLineSpacer()
	{
		if (Editor.Document.Properties.TryGetValue<LineSpacerTagger>(typeof(LineSpacerTagger), out var value))
		{
			value.Clear();
			foreach (ITextSnapshotLine line in Editor.Document.CurrentSnapshot.Lines)
			{
				value.AddTag(line.SnapshotRange);
			}
		}
	}

	/// <summary>
	/// Removes all span adornments and clears the error, current-field, field and current-error
	/// taggers. The line-spacer tagger is left alone, because text changes maintain it.
	/// </summary>
	private void InitializeSpanLayers()
	{
		SpanIndicatorManager.RemoveAllSpanIndicators();
		if (Editor.Document.Properties.TryGetValue<BaseSquiggleTagger>(typeof(FieldVerificationErrorSpanIndicatorTagger), out var value) && value is FieldVerificationErrorSpanIndicatorTagger)
		{
			value.Clear();
		}
		if (Editor.Document.Properties.TryGetValue<CurrentFieldTagger>(typeof(CurrentFieldTagger), out var value2))
		{
			value2.Clear();
		}
		if (Editor.Document.Properties.TryGetValue<FieldTagger>(typeof(FieldTagger), out var value3))
		{
			value3.Clear();
		}
		if (Editor.Document.Properties.TryGetValue<CurrentErrorFieldInstanceTagger>(typeof(CurrentErrorFieldInstanceTagger), out var value4))
		{
			value4.Clear();
		}
	}

	public IEnumerable<TextRange> GetTextRanges(Range range)
	{
		for (int i = 0; i < range.LineCount && range.Start.Line + i < ((ICollection)Document.CurrentSnapshot.Lines).Count; i++)
		{
			if (!(range is LayoutRange layoutRange) || !layoutRange.IsHeaderFooterRow(i))
			{
				int num = range.End.Column;
				if (num < 0)
				{
					num = MaxLineLength;
				}
				TextRange textRange = CreateTextRange(range.Start.Line + i, range.Start.Column, range.Start.Line + i, num);
				yield return textRange;
			}
		}
	}

	private TextRange CreateTextRange(int startLine, int startColumn, int endLine, int endColumn)
	{
		TextPosition position = new TextPosition(startLine, startColumn);
		TextPosition position2 = new TextPosition(endLine, endColumn);
		return new TextRange(Document.CurrentSnapshot.PositionToOffset(position), Document.CurrentSnapshot.PositionToOffset(position2));
	}

	/// <summary>
	/// Checks each line instance of the field. ViewErrorField, called with span indication, sets
	/// CurrentErrorRange to the instance when it has an error and to (-1, -1) otherwise. So the
	/// equality test holds exactly when this instance has an error and the range is the chosen
	/// current instance.
	/// </summary>
	private void AddFieldVerificationErrorIndicator(FieldRange range)
	{
		if (!IsEditorReadOnly)
		{
			return;
		}
		IEnumerable<TextRange> textRanges = GetTextRanges(range);
		Editor.Document.Properties.TryGetValue<CurrentErrorFieldInstanceTagger>(typeof(CurrentErrorFieldInstanceTagger), out var value);
		foreach (TextRange item in textRanges)
		{
			ViewErrorField(item, range, out var _);
			if (item == CurrentErrorRange && FieldVerificationCurrentInstanceRange == range)
			{
				SpanIndicator spanIndicator = new SpanIndicator(range, Localizable.Strings.CurrentFieldVerifcationSpanIndicator, FlowColors.Instance.FlowColorsTextReport.FieldVerificationSpanIndicator.BackColor, FlowColors.Instance.FlowColorsTextReport.FieldVerificationSpanIndicator.BorderColor);
				SpanIndicatorManager.AddSpanIndicator(spanIndicator);
				value.Add(CreateSnapshotRange(Document, item), new CurrentErrorInstanceTag());
			}
		}
	}

	/// <summary>
	/// Works only on the chosen current instance while read-only. Span indication is off, so no
	/// squiggle is added and CurrentErrorRange is left untouched. Every line of it that has an
	/// error message is highlighted.
	/// </summary>
	public void AddFieldVerificationCurrentInstanceErrorIndicator(FieldRange range)
	{
		if (!IsEditorReadOnly || FieldVerificationCurrentInstanceRange == null || FieldVerificationCurrentInstanceRange != range)
		{
			return;
		}
		IEnumerable<TextRange> textRanges = GetTextRanges(range);
		Editor.Document.Properties.TryGetValue<CurrentErrorFieldInstanceTagger>(typeof(CurrentErrorFieldInstanceTagger), out var value);
		foreach (TextRange item in textRanges)
		{
			ViewErrorField(item, range, out var message, spanIndication: false);
			if (!string.IsNullOrEmpty(message))
			{
				SpanIndicator spanIndicator = new SpanIndicator(range, Localizable.Strings.CurrentFieldVerifcationSpanIndicator, FlowColors.Instance.FlowColorsTextReport.FieldVerificationSpanIndicator.BackColor, FlowColors.Instance.FlowColorsTextReport.FieldVerificationSpanIndicator.BorderColor);
				SpanIndicatorManager.AddSpanIndicator(spanIndicator);
				value.Add(CreateSnapshotRange(Document, item), new CurrentErrorInstanceTag());
			}
		}
	}

	/// <summary>
	/// Checks the character just outside each side of the instance, honoring the field's per-side
	/// ignore flags. It returns true when an error was found and tagging did not throw, and false
	/// when there is no error. The message names the failing side or sides, and is empty when there
	/// is no error.
	/// </summary>
	public bool ViewErrorField(TextRange textRange, FieldRange fieldRange, out string message, bool spanIndication = true)
	{
		bool flag = MissingCharacterOnSide(fieldRange.Field, textRange, onRight: false);
		if (fieldRange.Field.IgnoreFieldVerificationLeft)
		{
			flag = false;
		}
		bool flag2 = MissingCharacterOnSide(fieldRange.Field, textRange, onRight: true);
		if (fieldRange.Field.IgnoreFieldVerificationRight)
		{
			flag2 = false;
		}
		if (flag && flag2)
		{
			if (spanIndication)
			{
				CurrentErrorRange = textRange;
			}
			message = "Non-blank character on left and right";
			return AddErrorIndicator(textRange, spanIndication);
		}
		if (flag)
		{
			if (spanIndication)
			{
				CurrentErrorRange = textRange;
			}
			message = "Non-blank character on left";
			return AddErrorIndicator(textRange, spanIndication);
		}
		if (flag2)
		{
			if (spanIndication)
			{
				CurrentErrorRange = textRange;
			}
			message = "Non-blank character on right";
			return AddErrorIndicator(textRange, spanIndication);
		}
		if (spanIndication)
		{
			CurrentErrorRange = new TextRange(-1, -1);
		}
		message = string.Empty;
		return false;
	}

	/// <summary>
	/// Left side inspects the character at StartOffset - 1. Right side inspects the one at
	/// EndOffset, which is the first character after the range. The result is false at document
	/// offset 0, out of bounds, on whitespace (line breaks included), or when a known prefix or
	/// suffix sits against the boundary. For example, a field ending at offset 15 followed by "%",
	/// with "%" among the suffixes, is not an error.
	/// </summary>
	private bool MissingCharacterOnSide(ReportLayoutField field, TextRange textrange, bool onRight)
	{
		string heuristicSymbolsTermType = (onRight ? Localizable.Strings.IgnoreFieldSuffixes : Localizable.Strings.IgnoreFieldPrefixes);
		int num = (onRight ? textrange.EndOffset : textrange.StartOffset);
		if (num <= 0)
		{
			return false;
		}
		List<string> filteredHeuristicSymbolsByField = Report.GetFilteredHeuristicSymbolsByField(heuristicSymbolsTermType, field);
		// Side effect: any listed symbol found inside the instance text is added to the field's
		// own HeuristicSymbolsList.
		CheckAndAddHeuristicSymbolsInList(textrange, field, filteredHeuristicSymbolsByField);
		int num2 = (onRight ? num : (num - 1));
		if (num2 < 0 || num2 + 1 > Editor.Document.CurrentSnapshot.Length)
		{
			return false;
		}
		if (string.IsNullOrWhiteSpace(Editor.Document.CurrentSnapshot.GetSubstring(num2, 1)))
		{
			return false;
		}
		foreach (string item in filteredHeuristicSymbolsByField)
		{
			num2 = (onRight ? num : (num - item.Length));
			if (num2 >= 0 && num2 + item.Length <= Editor.Document.CurrentSnapshot.Length && Editor.Document.CurrentSnapshot.GetSubstring(num2, item.Length).IndexOf(item, 0, StringComparison.OrdinalIgnoreCase) != -1)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Reads the instance text and adds each listed symbol that occurs in it and is not yet on the
	/// field's list, so no duplicates are added. Nothing is added when the range starts before 0 or
	/// ends past the snapshot.
	/// </summary>
	private void CheckAndAddHeuristicSymbolsInList(TextRange textrange, ReportLayoutField field, List<string> heuristicSymbols)
	{
		int startOffset = textrange.StartOffset;
		int num = textrange.EndOffset;
		if (!(startOffset < 0) && num <= Editor.Document.CurrentSnapshot.Length)
		{
			string currentFieldInstanceValue = Editor.Document.CurrentSnapshot.GetSubstring(startOffset, num - startOffset);
			heuristicSymbols.ForEach(delegate(string symbol)
			{
				if (!field.HeuristicSymbolsList.Contains(symbol) && currentFieldInstanceValue.Contains(symbol))
				{
					field.HeuristicSymbolsList.Add(symbol);
				}
			});
		}
	}

	/// <summary>
	/// Read-only mode only. The squiggle uses a version range, so it follows later edits of the
	/// text.
	/// </summary>
	public void AddFieldVerificationErrorSpanIndicatorTag(TextRange textRange)
	{
		if (!IsEditorReadOnly)
		{
			return;
		}
		Type dictionaryKey = typeof(FieldVerificationErrorSpanIndicatorTagger);
		if (Editor.Document.Properties[dictionaryKey] is BaseSquiggleTagger baseSquiggleTagger)
		{
			using (baseSquiggleTagger.CreateBatch())
			{
				ITextVersionRange errorVersionRange = GetErrorVersionRange(textRange);
				SquiggleTag squiggleTag = baseSquiggleTagger.GetSquiggleTag(string.Empty);
				baseSquiggleTagger.Add(new TagVersionRange<ISquiggleTag>(errorVersionRange, squiggleTag));
			}
		}
	}

	/// <summary>
	/// Uses the active view's snapshot and default tracking for the error span.
	/// </summary>
	private ITextVersionRange GetErrorVersionRange(TextRange range)
	{
		ITextSnapshot currentSnapshot = Editor.ActiveView.CurrentSnapshot;
		TextSnapshotRange textSnapshotRange = new TextSnapshotRange(currentSnapshot, range.StartOffset, range.EndOffset);
		return textSnapshotRange.ToVersionRange(TextRangeTrackingModes.Default);
	}

	/// <summary>
	/// Returns true whenever no exception occurs, including when no tag was added because
	/// verification mode or span indication is off. It returns false only when adding the tag
	/// throws.
	/// </summary>
	private bool AddErrorIndicator(TextRange textRange, bool spanIndication = true)
	{
		try
		{
			if (Report.IsVerificationMode & spanIndication)
			{
				AddFieldVerificationErrorSpanIndicatorTag(textRange);
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// False when either field is null; otherwise the two are compared with ==.
	/// </summary>
	private bool IsCurrentField(FieldRange fieldRange)
	{
		if (fieldRange.Field != null && CurrentField != null)
		{
			return CurrentField == fieldRange.Field;
		}
		return false;
	}

	/// <summary>
	/// The span adornment is added on any platform. The text-highlighting tags are added only when
	/// running on Windows.
	/// </summary>
	private void AddFieldSpanIndicator(Range range, FieldTagger tagger)
	{
		if (!IsEditorReadOnly)
		{
			return;
		}
		SpanIndicator spanIndicator = new SpanIndicator(range, Localizable.Strings.FieldSpanIndicator, FlowColors.Instance.FlowColorsTextReport.FieldSpanIndicator.BackColor, FlowColors.Instance.FlowColorsTextReport.FieldSpanIndicator.BorderColor);
		SpanIndicatorManager.AddSpanIndicator(spanIndicator);
		if (JaldaLinContext.IsWindows)
		{
			foreach (TextRange textRange in GetTextRanges(range))
			{
				tagger.Add(CreateSnapshotRange(Document, textRange), new FieldTag());
			}
		}
	}

	/// <summary>
	/// After drawing, folds this span's start column into CurrentFieldStartCol. The first span sets
	/// it, a later span at a different column changes it to -2, and -2 stays once set.
	/// </summary>
	private void AddCurrentFieldSpanIndicator(Range range, CurrentFieldTagger tagger)
	{
		if (!IsEditorReadOnly)
		{
			return;
		}
		SpanIndicator spanIndicator = new SpanIndicator(range, Localizable.Strings.CurrentFieldSpanIndicator, FlowColors.Instance.FlowColorsTextReport.CurrentFieldSpanIndicator.BackColor, FlowColors.Instance.FlowColorsTextReport.CurrentFieldSpanIndicator.BorderColor);
		SpanIndicatorManager.AddSpanIndicator(spanIndicator);
		if (JaldaLinContext.IsWindows)
		{
			foreach (TextRange textRange in GetTextRanges(range))
			{
				tagger.Add(CreateSnapshotRange(Document, textRange), new CurrentFieldTag());
			}
		}
		if (CurrentFieldStartCol == -1)
		{
			CurrentFieldStartCol = range.Start.Column;
		}
		else if (CurrentFieldStartCol != -2 && CurrentFieldStartCol != range.Start.Column)
		{
			CurrentFieldStartCol = -2;
		}
	}

	/// <summary>
	/// Binds the offsets to the document's current snapshot.
	/// </summary>
	private TextSnapshotRange CreateSnapshotRange(IEditorDocument doc, TextRange textRange)
	{
		return new TextSnapshotRange(doc.CurrentSnapshot, textRange);
	}

	/// <summary>
	/// Returns an empty array for an empty document. Otherwise it returns one range meant to cover
	/// the on-screen area, which UpdateSpans uses to skip regions that are off screen.
	/// </summary>
	private LayoutRange[] GetVisibleRanges()
	{
		List<LayoutRange> list = new List<LayoutRange>();
		if (Editor.Document.CurrentSnapshot.Length == 0)
		{
			return list.ToArray();
		}
		IEditorView activeView = Editor.ActiveView;
		int character = activeView.VisibleViewLines.FirstVisiblePosition.Character;
		int line = activeView.VisibleViewLines.Last().EndPosition.Line;
		int offset = activeView.PositionToOffset(new TextPosition(line, activeView.CurrentViewLine.EndOffset));
		TextPosition textPosition = activeView.OffsetToPosition(character);
		TextPosition textPosition2 = activeView.OffsetToPosition(offset);
		list.Add(new LayoutRange(textPosition.Line, textPosition.Character, textPosition2.Line, textPosition2.Character));
		return list.ToArray();
	}

	/// <summary>
	/// Draws the red guide only for a column from 0 to MaxLineLength - 1 on a non-empty document.
	/// With MaxLineLength 80, column 79 is drawn and column 80 is not. Old red guides are always
	/// removed first.
	/// </summary>
	internal void ShowPositionSpanIndicator()
	{
		GuidesManager.RemoveAllColumnGuides(Colors.Red);
		if (CurrentPatternPosition >= 0 && Editor.Document.CurrentSnapshot.Length != 0 && CurrentPatternPosition < MaxLineLength)
		{
			GuidesManager.CreateColumnGuideAdornment(CurrentPatternPosition, Colors.Red);
		}
	}

	/// <summary>
	/// Green guides are drawn at each region column start, but only when the current layout is a
	/// multi-column region. The Count check comes first, so an empty list never reaches
	/// CurrentLayout.
	/// </summary>
	internal void ShowMultiColumnGuide(List<int> startPositions)
	{
		GuidesManager.RemoveAllColumnGuides(default(Color));
		if (startPositions.Count != 0 && CurrentLayout.IsMultiColumnRegion)
		{
			foreach (int startPosition in startPositions)
			{
				GuidesManager.CreateColumnGuideAdornment(startPosition, Colors.Green);
			}
		}
	}

	internal void CopyToClipboard()
	{
		Editor.ActiveView.CopyToClipboard();
	}

	/// <summary>
	/// False when there is no active view as well as when the selection is empty.
	/// </summary>
	internal bool IsAnyTextSelected()
	{
		return Editor.ActiveView?.Selection.IsZeroLength == false;
	}

	internal void PasteFromClipboard()
	{
		Editor.ActiveView.PasteFromClipboard();
	}

	internal void CutToClipboard()
	{
		Editor.ActiveView.CutToClipboard();
	}

	internal void DeleteSelectedText()
	{
		Editor.ActiveView.DeleteSelectedText(TextChangeTypes.AutoFormat);
	}

	internal void SelectAll()
	{
		Editor.ActiveView.Selection.SelectAll();
	}

	internal void RevertToOriginalText()
	{
		Document.SetText(DocumentOriginalText);
	}

	/// <summary>
	/// The caret is captured before the selection is collapsed, then restored, so entering edit
	/// mode keeps the cursor where it was. Alternating-row shading is removed while editing.
	/// </summary>
	internal void EnableEditMode()
	{
		Document.IsReadOnly = false;
		DocumentOriginalText = Document.CurrentSnapshot.Text;
		TextPosition caretPosition = Editor.ActiveView.Selection.CaretPosition;
		Editor.ActiveView.Selection.TextRange = new TextRange(0, 0);
		Editor.ActiveView.Selection.CaretPosition = caretPosition;
		Editor.Background = (SolidColorBrush)Application.Current.FindResource("EditModeBG");
		AlternatingRowsManager.AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.Other);
		IsInEditMode = true;
	}

	/// <summary>
	/// Returns false, staying in edit mode, when the user cancels the prompt. On Yes the file is
	/// saved, possibly after asking for a path. When no path exists afterwards, the edits are
	/// reverted. When a path exists, for example from an earlier save in this edit session, the
	/// text is kept and the report is pointed at that file.
	/// </summary>
	internal bool DisableEditMode()
	{
		if (!Document.CurrentSnapshot.Text.Equals(DocumentOriginalText))
		{
			MessageBoxResult messageBoxResult = InfoBoxWPF.ShowYesNoWithCancel(Window.GetWindow(Editor), string.Format(Localizable.Messages.DoYouWantToSaveChangesToP0.Text, (EditedFilePath != string.Empty) ? EditedFilePath : ".txt file"), MessageBoxResult.Cancel);
			if (messageBoxResult == MessageBoxResult.Cancel)
			{
				return false;
			}
			if (messageBoxResult == MessageBoxResult.Yes)
			{
				SaveEditedFile();
			}
			if (string.IsNullOrEmpty(EditedFilePath))
			{
				RevertToOriginalText();
			}
		}
		if (EditedFilePath != string.Empty)
		{
			UpdateFilePath();
		}
		Document.IsReadOnly = true;
		DocumentOriginalText = string.Empty;
		EditedFilePath = string.Empty;
		Editor.ActiveView.Selection.TextRange = new TextRange(0, 0);
		Editor.Background = (SolidColorBrush)Application.Current.FindResource("UnEditModeBG");
		AlternatingRowsManager.PaintAlternatingRows();
		IsInEditMode = false;
		return true;
	}

	/// <summary>
	/// Asks for a .txt path only once per edit session. The file is written as UTF-8 with CRLF line
	/// ends, and the saved text becomes the new baseline for change detection.
	/// </summary>
	internal void SaveEditedFile()
	{
		if (string.IsNullOrEmpty(EditedFilePath))
		{
			EditedFilePath = GetFilePath(new FileType[1] { FileType.Txt }, FileUsage.Write);
		}
		if (!string.IsNullOrEmpty(EditedFilePath))
		{
			Stream stream = CPFileStream.CreateWrite(EditedFilePath);
			Document.SaveFile(stream, Encoding.UTF8, LineTerminator.CarriageReturnNewline);
			stream.Close();
			DocumentOriginalText = Document.CurrentSnapshot.Text;
		}
	}

	private string GetFilePath(FileType[] fileTypes, FileUsage usage, string filePath = null)
	{
		return GetFilePathUIWPF.GetFilePath(Window.GetWindow(this), fileTypes, usage, filePath ?? string.Empty);
	}

	/// <summary>
	/// Applies only when the saved path differs from the current sample path. The options are
	/// cloned, repointed to the saved file with OCR turned off, and applied through EditOptions.
	/// </summary>
	private void UpdateFilePath()
	{
		if (!string.IsNullOrEmpty(EditedFilePath) && !_Report.Options.SampleFilePath.Path.Equals(EditedFilePath))
		{
			ReportOptions reportOptions = _Report.Options.CloneWithXmlSerialization();
			reportOptions.SampleFilePath = new FilePath(EditedFilePath, true);
			reportOptions.checkBoxUseOcr = (reportOptions.PdfOptions.NeedsOCR = false);
			_Report.EditOptions(reportOptions, false);
			ToastNotification.ShowSuccess(Localizable.Messages.OCREditModeSourceFilePathUpdated.Text);
		}
	}

	public bool CanUndo
	{
		get
		{
			return Document.UndoHistory.CanUndo;
		}
	}

	public bool CanRedo
	{
		get
		{
			return Document.UndoHistory.CanRedo;
		}
	}

	/// <summary>
	/// Performs commandCount undo steps from the document's history. These methods replace the Z/Y
	/// shortcuts removed in the constructor.
	/// </summary>
	public void Undo(int commandCount = 1)
	{
		Document.UndoHistory.Undo(commandCount);
	}

	public void Redo(int commandCount = 1)
	{
		Document.UndoHistory.Redo(commandCount);
	}

	public void Dispose()
	{
		// The event handlers and the theme-change subscription are detached here.
		UnSubscribeEvents();
		ThemeManager.CurrentThemeChanged -= ThemeManager_CurrentThemeChanged;
	}

	/// <summary>
	/// False for an empty collection. Otherwise true when any view range touches the given range.
	/// </summary>
	internal static bool TouchesAnyRange(IEnumerable<LayoutRange> viewRanges, LayoutRange range)
	{
		return viewRanges.Any((LayoutRange item) => item.Touches(range));
	}

	/// <summary>
	/// Matches ReadFile(string, string), so Dispatcher.Invoke can call it with an argument array
	/// from the OCR progress handler.
	/// </summary>
	private delegate void ReadFileDelegate(string filepath, string exceptionMessage);
}
