/*
 * Hosts a syntax editor for an AI prompt template, tagging {variable} placeholders and underlining
 * compile errors, and keeps the bound instance's template in step with the text. Edits are
 * debounced: the first text change starts a DispatcherTimer, later changes move a last-change time
 * forward, and once enough quiet time passes the text is compiled into the current template,
 * pushed to the instance and announced through TextChanged. RefreshView pulls the template from
 * the instance, or from the current server for a catalog-backed master prompt container, and fills
 * the preset list from the project archive. A shared _ModifiedByRefresh flag keeps refresh, preset
 * loading and compilation from re-entering each other or echoing their own UI updates back as user
 * changes.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Selmerel.WindowsControls;

public partial class TemplateEditor : BaseUserControlWPF
{
    /// <summary>
    /// Changes are copied to labelTemplate by OnHeaderTextChanged; the default value raises no
    /// change callback, so the label keeps its markup content until HeaderText is assigned.
    /// </summary>
    public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(
        nameof(HeaderText),
        typeof(string),
        typeof(TemplateEditor),
        new PropertyMetadata("Prompt Template", OnHeaderTextChanged));

    public string HeaderText
    {
        get { return (string)GetValue(HeaderTextProperty); }
        set { SetValue(HeaderTextProperty, value); }
    }

    private static void OnHeaderTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var editor = (TemplateEditor)d;
        // labelTemplate only exists after InitializeComponent, so a change made earlier does not
        // reach the label; a null new value clears it.
        if (editor.labelTemplate != null)
            editor.labelTemplate.Content = e.NewValue as string ?? string.Empty;
    }

    /// <summary>
    /// Kept so RefreshView can reapply the checkbox visibility each time it runs.
    /// </summary>
    private bool _showGlobalMasterPromptToggle = true;
    /// <summary>
    /// Only sets the checkbox visibility and leaves _showGlobalMasterPromptToggle untouched, so the
    /// next RefreshView restores the visibility chosen through ShowGlobalMasterPromptToggle.
    /// </summary>
    public bool EnableUseGlobalMasterPromptCheckBox
    {
        set => checkBoxUseGlobalMasterPrompt.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
    }
    public bool UseGlobalMasterPromptChecked
    {
        get => checkBoxUseGlobalMasterPrompt.IsChecked == true;
        set => checkBoxUseGlobalMasterPrompt.IsChecked = value;
    }
    public event EventHandler<bool> UseGlobalMasterPromptChanged;

    public bool ShowGlobalMasterPromptToggle
    {
        get => _showGlobalMasterPromptToggle;
        set
        {
            _showGlobalMasterPromptToggle = value;
            if (checkBoxUseGlobalMasterPrompt != null)
                checkBoxUseGlobalMasterPrompt.Visibility =
                    value ? Visibility.Visible : Visibility.Collapsed;
        }
    }
    private void CheckBoxUseGlobalMasterPrompt_Changed(object sender, RoutedEventArgs e)
    {
        // RefreshView sets IsChecked from the template; returning here keeps that sync from
        // writing back to the template or raising UseGlobalMasterPromptChanged.
        if (_ModifiedByRefresh) return;
        bool isChecked = checkBoxUseGlobalMasterPrompt.IsChecked == true;

        if (CurrentTemplate != null)
            CurrentTemplate.UseClusterMasterPrompt = isChecked;

        UseGlobalMasterPromptChanged?.Invoke(this, isChecked);
    }

    public AiTemplate CurrentTemplate
    {
        get => currentTemplate;
        // Assigning replaces the editor text, which raises the editor's text change and starts the
        // debounce that later recompiles it. A non-null template is also pushed into the bound
        // instance with the instance's CanTemplateBeEmpty; a null one leaves the instance
        // unchanged.
        private set
        {
            currentTemplate = value;
            Text = currentTemplate?.Text ?? string.Empty;

            if (_currentInstance != null && value != null)
            {
                _currentInstance.Template = value;
                _currentInstance.Template.CanTemplateBeEmpty = _currentInstance.CanTemplateBeEmpty;
            }
        }
    }

    Dictionary<string, Core.SharedResourceFilePath> SharedTemplates = new
        Dictionary<string, Core.SharedResourceFilePath>();

    private AiTemplate currentTemplate = AiTemplate.FromText("Template", string.Empty, new List<string>());
    public bool HasContainerGroupBox
    {
        // IsVisible reflects actual on-screen visibility, so this reads false while the control or
        // a parent is hidden even if the presets were switched on.
        get => comboBoxPresets.IsVisible;
        set
        {
            if (value)
            {
                comboBoxPresets.Visibility = Visibility.Visible;
                buttonLoadTemplate.Visibility = Visibility.Visible;
                buttonResolveTemplate.Visibility = Visibility.Visible;
                buttonSaveTemplate.Visibility = Visibility.Visible;
            }
            else
            {
                comboBoxPresets.Visibility = Visibility.Collapsed;
                buttonLoadTemplate.Visibility = Visibility.Collapsed;
                buttonResolveTemplate.Visibility = Visibility.Collapsed;
                buttonSaveTemplate.Visibility = Visibility.Collapsed;
            }
        }
    }

    public bool HasGenerateButton
    {
        get => buttonGenerateTemplate.IsVisible;
        set
        {
            if (value)
            {
                buttonGenerateTemplate.Visibility = Visibility.Visible;
            }
            else
            {
                buttonGenerateTemplate.Visibility = Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// Read once in the constructor as the timer's tick period; values set afterwards do not reach
    /// the timer.
    /// </summary>
    public int TimerInterval { get; set; } = 200;

    /// <summary>
    /// Milliseconds of quiet needed before compiling. With the 200 ms tick, edits at 0 and 300 ms
    /// leave 100, 300 and then 500 ms of quiet on later ticks, so compilation happens on the tick
    /// at 800 ms.
    /// </summary>
    public int MinimumWaitAfterLastKeystroke { get; set; } = 500;

    public TemplateEditor()
    {
        InitializeComponent();

        // Created in code; it must exist before the IsReadOnlyMode assignment at the end of the
        // constructor, which writes to it.
        Editor = new QuaneniaSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor();

        // The two taggers are registered with the document language; SetError and
        // HighlightVariablesAsync look them up by type in the document properties and do nothing
        // if they are absent.
        var language = Editor.Document.Language;
        language.RegisterService(new QuaneniaSoftware.Text.Tagging.Implementation.CodeDocumentTaggerProvider<
            TemplateVariableTagger>(typeof(TemplateVariableTagger)));

        language.RegisterService(new QuaneniaSoftware.Text.Tagging.Implementation.CodeDocumentTaggerProvider<
            CompilerErrorSquiggleTagger>(typeof(CompilerErrorSquiggleTagger)));

        language.RegisterService(
            new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.SquiggleTagQuickInfoProvider
        ());

        Container.Content = Editor;
        Grid.SetRow(Editor, 1); // Move editor to the second row
        Grid.SetColumnSpan(Editor, 2); // Span across both columns

        Editor.IsWordWrapEnabled = true;
        // Both relayout and text changes re-run variable highlighting; text changes also drive the
        // compile debounce.
        Editor.ActiveView.TextAreaLayout += ActiveView_TextAreaLayout;
        Editor.DocumentTextChanged += TemplateEditor_DocumentTextChanged;
        Editor.CanSplitHorizontally = false;

        // A placeholder entry until RefreshView replaces it with the archive's template names.
        comboBoxPresets.ItemsSource = new List<string> { "Presets" };
        comboBoxPresets.SelectedIndex = 0;

        comboBoxPresets.SelectionChanged += ComboBoxPresets_SelectionChanged;
        buttonResolveTemplate.Click += ButtonResolveTemplate_Click;
        buttonLoadTemplate.Click += ButtonLoadTemplate_Click;
        buttonSaveTemplate.Click += ButtonSaveTemplate_Click;
        buttonGenerateTemplate.Click += ButtonGenerateTemplate_Click;
        checkBoxUseGlobalMasterPrompt.Checked += CheckBoxUseGlobalMasterPrompt_Changed;
        checkBoxUseGlobalMasterPrompt.Unchecked += CheckBoxUseGlobalMasterPrompt_Changed;

        // Created disabled; the Editing property starts and stops it and attaches the tick handler
        // only while an edit is pending.
        _Timer = new DispatcherTimer();
        _Timer.Interval = TimeSpan.FromMilliseconds(TimerInterval);
        _Timer.IsEnabled = false;

        buttonResolveTemplate.ToolTip = "Resolve Template";
        buttonResolveTemplate.Content = new Image { Source = IconManager.GetImage(Localizable.Images.ResolveTemplate) };
        buttonSaveTemplate.ToolTip = "Save Template";
        buttonSaveTemplate.Content = new Image { Source = IconManager.GetImage(Localizable.Images.SaveTemplate) };
        buttonLoadTemplate.ToolTip = "Load Template";
        buttonLoadTemplate.Content = new Image { Source = IconManager.GetImage(Localizable.Images.ImportTemplate) };

        IsReadOnlyMode = false;
    }

    private void ButtonGenerateTemplate_Click(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Passed as DirectoryDefaultTag so the save and load dialogs share the same default directory
    /// tag.
    /// </summary>
    private const string AiTemplatePathMRU = nameof(AiTemplatePathMRU);

    private void ButtonSaveTemplate_Click(object sender, RoutedEventArgs e)
    {
        FileBrowserOptions options = new()
        {
            Usage = Core.FileUsage.Write,
            FileTypes = [Core.FileType.Agnt],
            PriorityFileType = Core.FileType.Agnt,
            IsDirectory = false,
            DirectoryDefaultTag = AiTemplatePathMRU
        };

        var filePath = GetFilePathUIWPF.GetFilePath(Window.GetWindow(this), options);

        // Nothing is written for a blank path or without a current template; otherwise the
        // template is wrapped in a document and saved as XML.
        if (!string.IsNullOrWhiteSpace(filePath) && CurrentTemplate != null)
        {
            var aiTemplateDocument = new Selmerel.DataTransfer.AiTemplateDocument { Template = CurrentTemplate };
            var persister = new Selmerel.DataTransfer.AiTemplateDocumentPersister();
            persister.SaveXmlToFile(aiTemplateDocument, filePath);
        }
    }



    /// <summary>
    /// The control resolves nothing itself; the resolve button only raises this for the host.
    /// </summary>
    public event EventHandler ResolveClicked;
    private void ButtonResolveTemplate_Click(object sender, RoutedEventArgs e)
    {
        ResolveClicked?.Invoke(this, EventArgs.Empty);
    }

    private void ButtonLoadTemplate_Click(object sender, RoutedEventArgs e)
    {
        FileBrowserOptions options = new()
        {
            Usage = Core.FileUsage.Read,
            FileTypes = [Core.FileType.Agnt],
            PriorityFileType = Core.FileType.Agnt,
            IsDirectory = false,
            DirectoryDefaultTag = AiTemplatePathMRU
        };

        var filePath = GetFilePathUIWPF.GetFilePath(Application.Current.MainWindow, options);

        if (string.IsNullOrEmpty(filePath))
        {
            return;
        }

        // The path string is handed to LoadPromptFile, which looks it up in a template manager
        // rebuilt from the project archive.
        LoadPromptFile(filePath);
    }

    private bool isReadOnlyMode;
    private bool isTopBarVisible;
    public bool IsReadOnlyMode
    {
        get => isReadOnlyMode;
        set
        {
            isReadOnlyMode = value;
            buttonLoadTemplate.Visibility = !value ? Visibility.Visible : Visibility.Collapsed;
            buttonSaveTemplate.Visibility = !value ? Visibility.Visible : Visibility.Collapsed;
            comboBoxPresets.Visibility = !value ? Visibility.Visible : Visibility.Collapsed;
            comboBoxPresets.Visibility = Visibility.Collapsed;
            Editor.IsDocumentReadOnly = value;
        }
    }

    public bool IsTopBarVisible
    {
        get => isTopBarVisible;
        set
        {
            isTopBarVisible = value;
        }
    }

    private IHasTemplateText _currentInstance => CurrentInstance as IHasTemplateText;

    private void ComboBoxPresets_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Prevent re-entrancy while we sync SelectedIndex in RefreshView
        if (_ModifiedByRefresh) return;

        // The flag stays set while the preset is applied so guarded handlers ignore the changes it
        // causes.
        _ModifiedByRefresh = true;
        var selectedTemplate = comboBoxPresets.SelectedItem as string;
        if (!string.IsNullOrEmpty(selectedTemplate))
        {
            LoadPromptFile(selectedTemplate);
        }

        // Raised even when nothing was loaded; after a successful load LoadPromptFile has already
        // raised it once, so listeners receive it twice.
        TextChanged?.Invoke(this, EventArgs.Empty);
        _ModifiedByRefresh = false;
    }
    private void LoadTemplate(string templateName)
    {
        // Uses the existing TemplateManager without rebuilding it and renames the found template
        // to "Template"; a successful lookup that yields null sets CurrentTemplate to null.
        if (string.IsNullOrEmpty(templateName) || TemplateManager == null)
            return;

        if (!TemplateManager.TryGetTemplate(templateName, out var template))
            return;

        if (template != null)
            template.Name = "Template";
        CurrentTemplate = template;
    }
    private void LoadPromptFile(string templateName)
    {
        if (string.IsNullOrEmpty(templateName))
            return;

        try
        {
            // A new manager is built from the current archive on every load, replacing any set by
            // RefreshView or the host.
            var archive = Core.JaldaLinContext.ProjectController?.GetArchive();
            TemplateManager = new AiTemplateManager(archive);

            if (TemplateManager.TryGetTemplate(templateName, out var template))
            {
                // Without a current template the preset is looked up but not applied.
                if (CurrentTemplate == null) return;

                // The system prompt wins over the plain text, with a fixed placeholder if both are
                // null. The text goes to the user prompt, the template text and the editor, and
                // the name is recorded so RefreshView can reselect the preset.
                var templateText = template.SystemPrompt ?? template.Text ?? "No Prmpt Found";
                CurrentTemplate.UserPrompt = templateText;
                CurrentTemplate.Text = templateText;
                CurrentTemplate.UserPromptTemplateName = templateName;
                Text = templateText;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        catch (Exception ex)
        {
            // Any failure is shown as an error message rather than propagating.
            InfoBoxWPF.ShowError("Error loading prompt file: " + ex.Message);
        }
    }


    public string Text
    {
        get => Editor.Text;
        set => Editor.Text = value;
    }

    public bool ResolveButtonEnabled
    {
        get => buttonResolveTemplate.IsEnabled;
        set => buttonResolveTemplate.IsEnabled = value;
    }

    public event EventHandler TextChanged;

    private void ActiveView_TextAreaLayout(object sender, QuaneniaSoftware.Windows.Controls.SyntaxEditor.TextViewTextAreaLayoutEventArgs e)
    {
        // Passes with no translated lines are skipped; others re-run highlighting so tags match
        // what is displayed.
        if (!e.TranslatedViewLines.Any())
            return;

        HighlightVariablesAsync();
    }

    private void TemplateEditor_DocumentTextChanged(object sender, QuaneniaSoftware.Windows.Controls.SyntaxEditor.EditorSnapshotChangedEventArgs e)
    {
        HighlightVariablesAsync();

        // The first change after a quiet period starts the debounce; later ones only move the
        // last-change time forward, delaying compilation.
        if (!Editing)
        {
            Editing = true;
        }
        else
        {
            _LastChange = DateTime.Now;
        }
    }

    private void SetError(Parser.LangException ex)
    {
        // Nothing is shown if the error tagger is not in the document properties.
        if (!Editor.Document.Properties.TryGetValue(typeof(CompilerErrorSquiggleTagger), out CompilerErrorSquiggleTagger tagger))
            return;

        tagger.Clear(); // Clear previous squiggles

        using var batch = tagger.CreateBatch();

        // The squiggle carries the exception message; only the first error info's range is
        // underlined, and a missing range falls back to a default EditorTextRange.
        QuaneniaSoftware.Text.Tagging.Implementation.SquiggleTag squiggleTag = tagger.GetSquiggleTag(ex.Message);

        RulesEngine.EditorTextRange textRange = ex.LangErrorInfos[0].TextRange ?? new RulesEngine.EditorTextRange();

        QuaneniaSoftware.Text.TextRange underline = new(textRange.StartOffset,
            textRange.EndOffset);

        // Offsets are placed on the current snapshot and turned into a version range so the tag is
        // tracked across document versions.
        var range = new QuaneniaSoftware.Text.TextSnapshotRange(Editor.ActiveView.CurrentSnapshot, underline);

        var versionRange = range.ToVersionRange(QuaneniaSoftware.Text.TextRangeTrackingModes.Default);
        tagger.Add(new QuaneniaSoftware.Text.Tagging.TagVersionRange<QuaneniaSoftware.Text.Tagging.ISquiggleTag>(versionRange, squiggleTag));
    }

    private void HighlightVariablesAsync()
    {
        // Runs synchronously on every text change and relayout, clearing and re-adding all
        // variable tags in one batch.
        if (!Editor.Document.Properties.TryGetValue(typeof(TemplateVariableTagger), out TemplateVariableTagger tagger))
            return;

        using var batch = tagger.CreateBatch();

        tagger.Clear(); // Clear previous highlights

        var snapShot = Editor.ActiveView.CurrentSnapshot.SnapshotRange;

        // remove all code-block regions before highlighting variables
        string result = Regex.Replace(snapShot.Text,
                                @"@@(.*?)@@",
                                match => new string(' ', match.Length),
                                RegexOptions.Singleline);


        // match anything inside matching { } only until a nested { or missing } appears
        var pattern = @"(?<!\{)\{([^{}@]*|@[^@]*@)\}(?!\})";

        MatchCollection matches = Regex.Matches(result.Replace("\r\n", "\n"), pattern, RegexOptions.IgnoreCase);

        if (matches.Count > 0)
        {
            foreach (Match match in matches)
            {
                TemplateVariableTag squiggleTag = new();
                tagger.Add(QuaneniaSoftware.Text.TextSnapshotRange.FromSpan(snapShot.Snapshot, snapShot.StartOffset + match.Index, match.Length),
                    squiggleTag);
            }
        }
    }

    public AiTemplateManager TemplateManager { get; set; }

    /// <summary>
    /// Set while RefreshView, a preset selection or DocumentTextChanged runs; guarded handlers
    /// return early while it is set.
    /// </summary>
    bool _ModifiedByRefresh;

    /// <summary>
    /// Records that read-only mode came from a catalog template, so only that case is undone when a
    /// non-catalog instance is shown.
    /// </summary>
    private bool _readOnlyForCatalog;

    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;
        base.RefreshView();
        // Without an archive the existing TemplateManager and preset list are kept.
        var archive = Core.JaldaLinContext.ProjectController?.GetArchive();
        if (archive != null)
        {
            TemplateManager = new AiTemplateManager(archive);
            comboBoxPresets.ItemsSource = TemplateManager.TemplateNames;
        }

        try
        {
            if (_currentInstance is not null)
            {
                // A container with a catalog path shows the template deployed on the current
                // server, fetched by blocking on the request, and is made read-only; a null result
                // leaves the current template as it was.
                if (_currentInstance is MasterPromptContainer { CatalogPath: not null and not "" } container)
                {
                    var templateObject = (JObject)Core.JaldaLinContext.Client.Servers.Current.GetDeployedAiTemplate(
                        container.CatalogPath).Result;
                    var deployedTemplate = JsonConvert.DeserializeObject<AiTemplate>(templateObject.ToString());

                    if (deployedTemplate is not null)
                    {
                        CurrentTemplate = deployedTemplate;
                        IsReadOnlyMode = true;
                        _readOnlyForCatalog = true;
                    }
                }
                else
                {
                    // Other instances show their own template; read-only mode is turned off only
                    // if a catalog template had turned it on.
                    CurrentTemplate = _currentInstance.Template;
                    if (_readOnlyForCatalog)
                    {
                        IsReadOnlyMode = false;
                        _readOnlyForCatalog = false;
                    }
                }
            }
        }
        catch (Parser.LangException ex)
        {
            SetError(ex);
        }
        catch
        {
            _ModifiedByRefresh = false;
            throw;
        }

        if (CurrentTemplate == null)
        {
            // Guarantees a template for the lines below, which dereference it.
            CurrentTemplate = AiTemplate.FromText("Template", string.Empty, CurrentTemplate?.Functions);
        }

        CurrentTemplate.CanTemplateBeEmpty = _currentInstance?.CanTemplateBeEmpty == true;
        checkBoxUseGlobalMasterPrompt.IsChecked = CurrentTemplate.UseClusterMasterPrompt;
        checkBoxUseGlobalMasterPrompt.Visibility = _showGlobalMasterPromptToggle ? Visibility.Visible : Visibility.Collapsed;

        // The combo moves to the recorded preset only while the trimmed texts still match exactly,
        // so edited text leaves the selection alone; the guard flag keeps this selection from
        // reloading the preset.
        if (CurrentTemplate != null
            && !string.IsNullOrEmpty(CurrentTemplate.UserPromptTemplateName)
            && TemplateManager != null
            && TemplateManager.TryGetTemplate(CurrentTemplate.UserPromptTemplateName, out var template))
        {
            var templateText = template.SystemPrompt ?? template.Text ?? string.Empty;
            var currentText = CurrentTemplate.Text ?? string.Empty;

            if (string.Equals(templateText.Trim(), currentText.Trim(), StringComparison.Ordinal))
            {
                var index = TemplateManager.TemplateNames.ToList()
                                            .IndexOf(CurrentTemplate.UserPromptTemplateName);
                if (index >= 0)
                    comboBoxPresets.SelectedIndex = index;
            }
        }
        _ModifiedByRefresh = false;
    }

    #region Properties

    /// <summary>
    /// True records the time, attaches the tick handler and starts the timer; false stops and
    /// detaches it, then compiles. The equality check prevents attaching the handler twice.
    /// </summary>
    private bool Editing
    {
        get => _Editing;
        set
        {
            if (Editing == value) return;

            _Editing = value;

            if (_Editing)
            {
                _LastChange = DateTime.Now;
                _Timer.Tick += _Timer_Tick;
                _Timer.IsEnabled = true;
                _Timer.Start();
            }
            else
            {
                _Timer.Stop();
                _Timer.IsEnabled = false;
                _Timer.Tick -= _Timer_Tick;

                DocumentTextChanged();
            }
        }
    }
    #endregion

    #region Events

    /// <summary>
    /// Runs once per burst of edits when the debounce ends, returning at once while a refresh or
    /// preset load holds the guard flag.
    /// </summary>
    private void DocumentTextChanged()
    {
        if (_ModifiedByRefresh) return;
        _ModifiedByRefresh = true;
        // clear out old errors
        if (Editor.Document.Properties.TryGetValue(typeof(CompilerErrorSquiggleTagger), out CompilerErrorSquiggleTagger tagger))
            tagger.Clear();

        try
        {
            // compile rules from the text editor
            currentTemplate ??= AiTemplate.FromText("Template", Text, CurrentTemplate?.Functions);

            // preserve Python body across text changes
            if (CurrentTemplate != null && !string.IsNullOrWhiteSpace(CurrentTemplate.PythonCode))
            {
                currentTemplate.PythonCode = CurrentTemplate.PythonCode;
                currentTemplate.PythonMethodName = CurrentTemplate.PythonMethodName;
            }

            currentTemplate.Text = Text;
            // Compile raises Parser.LangException on bad template syntax; then the error is
            // underlined, the push to the instance below is skipped, and TextChanged is still
            // raised.
            currentTemplate.Compile();

            if (_currentInstance is not null)
            {
                _currentInstance.Template = currentTemplate;
            }
        }

        catch (Parser.LangException ex)
        {
            SetError(ex);
        }

        TextChanged?.Invoke(this, EventArgs.Empty);
        _ModifiedByRefresh = false;
    }
    #endregion

    #region Privates
    public readonly QuaneniaSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor Editor;

    private readonly DispatcherTimer _Timer;
    private bool _Editing;
    /// <summary>
    /// Time of the latest edit, compared with MinimumWaitAfterLastKeystroke on each tick.
    /// </summary>
    public DateTime _LastChange;
    #endregion
    private void _Timer_Tick(object sender, EventArgs e)
    {
        // Ends editing, and so triggers compilation, once the quiet time reaches the wait; earlier
        // ticks do nothing.
        if ((DateTime.Now - _LastChange).TotalMilliseconds >= MinimumWaitAfterLastKeystroke)
        {
            Editing = false;
        }
    }

}
