/*
 * Edits a read-from-file data-prep command in WPF, where the user picks either a browsed path or a
 * variable as the file source. OperationEnumComboBox chooses which child editor is placed in
 * OperationPanel, and that editor's events update _CurrentFilePath, FilePathIdentifier and the
 * dataset name, then raise CurrentFilePathChanged, which rebuilds Meta. BuildReadControl loads
 * everything from CommandInfo while _ModifiedByRefresh is set, so handlers ignore the changes it
 * makes itself. The file's extension decides whether Excel or delimited option boxes are added to
 * Container. BuiltFileInfo turns the current state back into an AtlFileInfo, and the shared
 * WasStringVerbatim/WasDriveLetterLowercase flags carry path-normalization state between the
 * helper methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepRead.ReadFromFileControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using InfoIconWPF = Selmerel.BaseControls.InfoIconWPF;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.ReadFromFileControlsWPF
{
  /// <summary>
  /// Interaction logic for DataPrepReadFromFileControlWPF.xaml
  /// </summary>
  public partial class DataPrepReadFromFileControlWPF : DataPrepReadControlBaseWPF
  {
    /// <summary>
    /// Variable set handed to the variable editor and declared into VariableInterpreter.
    /// </summary>
    private Selmerel.Core.IDataObject _VariableData;
    /// <summary>
    /// Set to false whenever the operation type is switched by the user.
    /// </summary>
    private bool ShouldValidateDatasetName;
    /// <summary>
    /// Only replaced by the interpreter that BuildExpressionControl builds; the property setter
    /// ignores null.
    /// </summary>
    private NetInterpreter _FileInterpreter = new NetInterpreter(false);
    private string _CurrentFilePath;
    /// <summary>
    /// Set by UppercaseDriveLetter whenever the path has the X:\ form, whatever the original case,
    /// so that AddInterpolationToString re-wraps the path; cleared again by that method or by
    /// BuiltFileInfo.
    /// </summary>
    private bool WasDriveLetterLowercase;
    /// <summary>
    /// When true, CurrentActionInstance uses ExternalItemData instead of Action.
    /// </summary>
    public bool ShouldAcceptExternalItemData = false;
    /// <summary>
    /// If this holds a DataflowItemDataDestination, UpdateFileOptions shows no file option boxes.
    /// </summary>
    public DataflowItemDataWithLayout ExternalItemData = default;

    /// <summary>
    /// Written only by the obsolete expression editor; read back by UpdateExpression and
    /// BuildExpressionControl.
    /// </summary>
    private AtlExpression ExpressionText;
    /// <summary>
    /// Built from the plain path (browse mode) or the variable's value (variable mode). File-type
    /// detection, the option boxes, worksheet listing and the dataset name all read it.
    /// </summary>
    private AeIdentifier FilePathIdentifier;
    /// <summary>
    /// Raised after the user switches operation type, once the panel has been rebuilt.
    /// </summary>
    public EventHandler<EventArgs> FilePathLocationChanged;
    /// <summary>
    /// This control subscribes to its own event in SetEventsToControl, so each raise rebuilds Meta.
    /// </summary>
    public EventHandler<EventArgs> CurrentFilePathChanged;
    /// <summary>
    /// Created each time VariableData is set; GetExpressionValue evaluates path expressions against
    /// it when building metadata.
    /// </summary>
    private NetInterpreter VariableInterpreter;
    /// <summary>
    /// Worksheet names bound to ExcelWorksheetComboBox; FillWorksheetsCombo replaces it through
    /// ComboBoxWorkSheets.
    /// </summary>
    private ObservableCollection<string> _ComboBoxWorkSheets = new ObservableCollection<string>();

    public Selmerel.Core.IDataObject VariableData
    {
      get => _VariableData;
      // Null is ignored; any other value rebuilds VariableInterpreter so it declares the new data.
      set
      {
        if (value == null) return;
        _VariableData = value;
        InitializeVariableInterpreter();
      }
    }

    private FilePath FilePath { get; set; }
    /// <summary>
    /// Re-read on every access from the first child of OperationPanel; null while the panel is
    /// empty.
    /// </summary>
    private DataPrepReadControlBaseWPF CurrentEditorControl => GetControlFromPanel();
    private AtlReadFromFile _CurrentReadCommand { get; set; }
    /// <summary>
    /// True while CustomInitialization or BuildReadControl is filling the controls; user-change
    /// handlers return early when it is set.
    /// </summary>
    public bool ModifiedByRefresh => _ModifiedByRefresh;

    private string CurrentFilePath
    {
      get => _CurrentFilePath;
      // Null is ignored. Other values go through UpdateFilePathBox, which may assign this property
      // again.
      set
      {
        if (value == null) return;
        _CurrentFilePath = value;
        UpdateFilePathBox();
      }
    }

    private DataflowItemDataWithDualMeta CurrentActionInstance =>
      ShouldAcceptExternalItemData
        ? ExternalItemData
        : (DataflowItemDataWithDualMeta) Action;

    /// <summary>
    /// True when no editor is shown or the browse editor is shown, and also no command is loaded or
    /// its file path is an AeConstant. For example, a loaded command whose path is an identifier
    /// gives false, which selects PathFromVariable in GetCurrentEnumValue.
    /// </summary>
    public bool IsCurrentControlCloud =>
      (CurrentEditorControl == null || CurrentEditorControl is ReadFromFileCloudConnectionControlWPF) &&
      (_CurrentReadCommand == null || _CurrentReadCommand.FileInfo.FilePath.Expression is AeConstant);

    private NetInterpreter FileInterpreter
    {
      get => _FileInterpreter;
      set
      {
        if (value == null) return;
        _FileInterpreter = value;
      }
    }

    public bool AllowFileEdit
    {
      // Forwarded to the browse editor only. With a variable editor, or a command whose path is
      // not constant, the value is dropped. The four setters below follow the same rule.
      set
      {
        if (!IsCurrentControlCloud)
          return;

        if (!(CurrentEditorControl is ReadFromFileCloudConnectionControlWPF cloudControl))
          return;

        cloudControl.FilePathAndCloudConnector.AllowFileEdit = value;
      }
    }

    public FileType[] FileTypes
    {
      set
      {
        if (!IsCurrentControlCloud)
          return;

        if (!(CurrentEditorControl is ReadFromFileCloudConnectionControlWPF cloudControl))
          return;

        cloudControl.FilePathAndCloudConnector.FileTypes = value;
      }
    }

    public FileUsage FileUsage
    {
      set
      {
        if (!IsCurrentControlCloud)
          return;

        if (!(CurrentEditorControl is ReadFromFileCloudConnectionControlWPF cloudControl))
          return;

        cloudControl.FilePathAndCloudConnector.FileUsage = value;
      }
    }

    public FileType PriorityFileType
    {
      set
      {
        if (!IsCurrentControlCloud)
          return;

        if (!(CurrentEditorControl is ReadFromFileCloudConnectionControlWPF cloudControl))
          return;

        cloudControl.FilePathAndCloudConnector.PriorityFileType = value;
      }
    }

    public bool SuspendFocusBasedNotification
    {
      set
      {
        if (!IsCurrentControlCloud)
          return;

        if (!(CurrentEditorControl is ReadFromFileCloudConnectionControlWPF cloudControl))
          return;

        cloudControl.FilePathAndCloudConnector.SuspendFocusBasedNotification = value;
      }
    }

    /// <summary>
    /// Set by RemoveInterpolatedNotation when it strips @"..."; consumed by
    /// AddInterpolationToString or cleared in BuiltFileInfo.
    /// </summary>
    private bool WasStringVerbatim { get; set; }

    /// <summary>
    /// Built lazily on first need and then reused; they are added to and removed from Container,
    /// not rebuilt each time.
    /// </summary>
    private CollapsibleGroupBoxDataPrepWPF ExcelOptionsGroupBox { get; set; }
    private CollapsibleGroupBoxDataPrepWPF DelimitedOptionsGroupBox { get; set; }
    private Label ExcelWorksheetLabel { get; set; }
    private ComboBox ExcelWorksheetComboBox { get; set; }
    private Label ExcelStartAddressLabel { get; set; }
    private TextBox ExcelStartAddressTextBox { get; set; }
    private Label DelimitedFieldDelimiterLabel { get; set; }
    private ComboBoxFieldDelimiterWPF DelimitedFieldDelimiterComboBox { get; set; }
    private InfoIconWPF.InfoIconWPF DelimitedFieldDelimiterInfoIcon { get; set; }
    private Label DelimitedRecordDelimiterLabel { get; set; }
    private ComboBoxRecordDelimiterWPF DelimitedRecordDelimiterComboBox { get; set; }

    public ObservableCollection<string> ComboBoxWorkSheets
    {
      get => _ComboBoxWorkSheets;
      // Rebinds the combo box, so it needs ExcelWorksheetComboBox to exist; FillWorksheetsCombo
      // only runs after CreateExcelControls has made it.
      set
      {
        _ComboBoxWorkSheets = value;
        ExcelWorksheetComboBox.ItemsSource = _ComboBoxWorkSheets;
      }
    }

    public DataPrepReadFromFileControlWPF()
    {
      InitializeComponent();
      CustomInitialization();
    }

    /// <summary>
    /// Declares VariableData under the name Variables, falling back to an empty CDataObject.
    /// </summary>
    private void InitializeVariableInterpreter()
    {
      VariableInterpreter = new NetInterpreter(false);
      VariableInterpreter?.Declare("Variables", VariableData ?? new CDataObject());
    }

    /// <summary>
    /// _ModifiedByRefresh wraps the setup so that SetEnumControl changing the combo selection does
    /// not run the operation-switch handler.
    /// </summary>
    private void CustomInitialization()
    {
      _ModifiedByRefresh = true;
      LocalizeStrings();
      SetEventsToControl();
      SetEnumControl();
      AdjustDatasetPanelAlignmentandParent(ReadFromFileGrid, 0, 3, 2, new Thickness(0, 5, 0, 10));
      _ModifiedByRefresh = false;
    }

    protected override void RefreshView()
    {
      BuildReadControl();
    }

    /// <summary>
    /// SelectionChanged drives user switching between browse and variable editors.
    /// </summary>
    private void SetEventsToControl()
    {
      OperationEnumComboBox.SelectionChanged += OperationEnumComboBoxOnSelectedValueChanged;
      CurrentFilePathChanged += CurrentFilePathChangedEvent;
    }

    private void CurrentFilePathChangedEvent(object sender, EventArgs e)
    {
      BuildMeta();
    }

    /// <summary>
    /// Delimiter and Excel option edits land here. Changes made while PopulateExistingFileOptions
    /// fills the boxes during a refresh are skipped, so Meta is not rebuilt once per field.
    /// </summary>
    private void ReaderOptionsChange_RebuildMeta()
    {
      if (_ModifiedByRefresh) return;
      BuildMeta();
    }

    /// <summary>
    /// Order matters. UpdateMeta empties the path and identifier before SetPropertiesAfterSwitching
    /// pushes values into the new editor, so that editor starts blank. The stored destination is
    /// cleared so a later refresh does not restore the old dataset name, and the stale option boxes
    /// are removed.
    /// </summary>
    private void OperationEnumComboBoxOnSelectedValueChanged(object sender, EventArgs eventArgs)
    {
      if (_ModifiedByRefresh)
        return;

      ShouldValidateDatasetName = false;
      ShowAppropriateControl();
      UpdateMeta();
      SetPropertiesAfterSwitching();
      ClearDestinationName();
      RemoveFileOptionsControls();
      FilePathLocationChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Example: a browsed path C:\data\a.csv becomes _CurrentFilePath @"C:\data\a.csv", while
    /// FilePathIdentifier keeps the raw path for type detection and the dataset name.
    /// </summary>
    private void FilePathChanged(object sender, EventArgs eventArgs)
    {
      var filePathTextBox = CurrentEditorControl as ReadFromFileCloudConnectionControlWPF;
      if (filePathTextBox == null) return;

      var filePath = filePathTextBox.FilePathAndCloudConnector.FilePath.Path;
      _CurrentFilePath = $"@\"{filePath}\"";
      FilePathIdentifier = new AeIdentifier(filePath);
      UpdateDatasetName();
      UpdateFileOptions();
      CurrentFilePathChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Obsolete handler for the expression editor; it stores the raw text both as the path and as
    /// an identifier expression.
    /// </summary>
    [Obsolete]
    private void ExpressionChanged(object sender, EventArgs eventArgs)
    {
      var expressionBox = CurrentEditorControl as ReadFromFileExpressionBoxControlWPF;

      if (expressionBox == null) return;

      var expressionText = expressionBox.ExpressionBox.Text;
      _CurrentFilePath = expressionText;
      ExpressionText = new AtlExpression(new AeIdentifier(expressionText));
      CurrentFilePathChanged?.Invoke(this, EventArgs.Empty);
    }

    private void VariableChanged(object sender, EventArgs eventArgs)
    {
      var variableControl = CurrentEditorControl as ReadFromVariableControlWPF;
      if (variableControl == null) return;

      var variableExpression = variableControl.CurrentVariableKey;
      _CurrentFilePath = $"@{variableExpression}";
      var chosenVariable = variableControl.CurrentVariableValue;
      FilePathIdentifier = new AeIdentifier(chosenVariable);
      UpdateDatasetName();
      UpdateFileOptions();
      CurrentFilePathChanged?.Invoke(this, EventArgs.Empty);
    }

    protected override void LocalizeStrings()
    {
      base.LocalizeStrings();

      ReadGroupBox.Header = Localizable.Strings.FileLocation;
    }

    /// <summary>
    /// Builds file info with the evaluated plain path and asks the shared provider for its
    /// metadata. Any exception, such as a missing or unreadable file, yields an empty AtlMetaObject
    /// instead of propagating.
    /// </summary>
    public override void BuildMeta()
    {
      if (!RequiresMeta) return;

      try
      {
        var atlFileInfo = BuiltFileInfo(true);
        Meta = SharedItemsProvider.SourceMetaProvider.GetFileMeta(atlFileInfo.GetFileReadInfo());
      }
      catch (Exception)
      {
        Meta = new AtlMetaObject();
      }
    }

    /// <summary>
    /// Browse mode uses CurrentFilePath and variable mode uses the identifier's Token. Either way
    /// the result is unwrapped and has its drive letter uppercased, for example @"c:\a.csv" becomes
    /// C:\a.csv.
    /// </summary>
    private string FilePathForMeta()
    {
      //remove @" ", uppercase the drive letter of the filepath
      var currentFilePath = IsCurrentControlCloud
        ? CurrentFilePath
        : FilePathIdentifier?.Token;

      currentFilePath ??= string.Empty;
      currentFilePath = RemoveInterpolatedNotation(currentFilePath);
      currentFilePath = UppercaseDriveLetter(currentFilePath);

      return currentFilePath;
    }

    /// <summary>
    /// Only paths longer than two characters with ':' at index 1 and '\' at index 2 are changed.
    /// Examples: c:\a.csv becomes C:\a.csv; c: and \\server\share come back unchanged.
    /// </summary>
    private string UppercaseDriveLetter(string currentFilePath)
    {
      if (currentFilePath.Length > 2)
      {
        var isSecondCharacterColon = currentFilePath[1] == ':';
        var isThirdCharacterBackSlash = currentFilePath[2] == '\\';

        if (!(isSecondCharacterColon && isThirdCharacterBackSlash))
          return currentFilePath;

        currentFilePath = currentFilePath[0].ToString().ToUpper() + currentFilePath.Substring(1);
        WasDriveLetterLowercase = true;
      }

      return currentFilePath;
    }

    /// <summary>
    /// The path must start with @" and end with ", and be longer than 3 characters. Substring(2,
    /// Length - 3) drops the two-character prefix and the closing quote, so @"x" becomes x, while
    /// @"" (length 3) is returned as is.
    /// </summary>
    private string RemoveInterpolatedNotation(string currentFilePath)
    {
      var isFileStringVerbatim = currentFilePath.StartsWith("@\"") && currentFilePath.EndsWith("\"");
      var isLengthEnough = currentFilePath.Length > 3;

      if (!(isFileStringVerbatim && isLengthEnough))
        return currentFilePath;

      // This flag stays set until AddInterpolationToString consumes it, so that method re-wraps
      // the path in @"...", or until BuiltFileInfo clears it after the metadata path.
      WasStringVerbatim = true;
      currentFilePath = currentFilePath.Substring(2, (currentFilePath.Length - 3));

      return currentFilePath;
    }

    /// <summary>
    /// Compiles the command's expression and runs it against VariableInterpreter. A LangException
    /// falls back to the expression's own text, or an empty string.
    /// </summary>
    private object GetExpressionValue(AtlExpression expression)
    {
      if (expression.Expression == null) return null;

      try
      {
        var expr = new Selmerel.RulesEngine.Expression(expression.Expression.Expression, false);
        expr.Initialize(VariableInterpreter);
        return expr.Run(VariableInterpreter);
      }
      catch (Selmerel.Parser.LangException)
      {
        return expression.GetExpressionText() ?? string.Empty;
      }
    }

    /// <summary>
    /// Parses the text as an expression and evaluates it. A result that is not a string becomes an
    /// empty string, and any parse or evaluation exception returns the input text unchanged.
    /// </summary>
    private string GetComputedValue(string currentFilePath)
    {
      var safeFilePath = currentFilePath ?? string.Empty;

      try
      {
        var parser = new ExpressionParser(safeFilePath);
        var atlExpression = new AtlExpression(parser.ParseExpression());
        var value = GetExpressionValue(atlExpression);

        return value as string ?? string.Empty;
      }
      catch
      {
        return safeFilePath;
      }
    }


    /// <summary>
    /// Strips one pair of surrounding double quotes, for example "C:\a.csv" becomes C:\a.csv. That
    /// assignment re-enters the setter and this method once more with the bare path. If no editor
    /// is shown yet, one is created, and FilePath is then rebuilt from the final value.
    /// </summary>
    private void UpdateFilePathBox()
    {
      if (CurrentFilePath == null) return;

      if (CurrentFilePath.StartsWith("\"") && CurrentFilePath.EndsWith("\""))
      {
        CurrentFilePath = CurrentFilePath.Substring(1, CurrentFilePath.Length - 2);
      }

      if (CurrentEditorControl == null)
        ShowAppropriateControl();

      FilePath = new FilePath() { Path = CurrentFilePath };
    }

    /// <summary>
    /// The order is base build, then loading the command, deriving the paths, choosing and filling
    /// the editor, restoring the destination name and showing the file options. Each step reads
    /// state that the previous step set, all under the refresh guard.
    /// </summary>
    public void BuildReadControl()
    {
      _ModifiedByRefresh = true;
      base.BuildReadControl(CommandInfo);
      UpdateCurrentReadCommand();
      UpdateFilePaths();
      FillDropDown();
      UpdateDatasetNameToDestination();
      UpdateFileOptions();
      _ModifiedByRefresh = false;
    }

    /// <summary>
    /// FilePathIdentifier always comes from the computed value. The text shown is that computed
    /// value in browse mode, or the expression text otherwise.
    /// </summary>
    private void UpdateFilePaths()
    {
      var expression = _CurrentReadCommand?.FileInfo.FilePath;
      var coalescedFileName = expression?.ComputedValue?.ToString() ?? string.Empty;
      var currentFilePath = IsCurrentControlCloud
        ? coalescedFileName
        : expression?.GetExpressionText() ?? string.Empty;

      FilePathIdentifier = new AeIdentifier(coalescedFileName);
      CurrentFilePath = currentFilePath;
    }

    private void UpdateCurrentReadCommand()
    {
      _CurrentReadCommand = CommandInfo.Command as AtlReadFromFile;
    }

    /// <summary>
    /// Uses the control's current expression without evaluating it, in contrast to BuildMeta.
    /// </summary>
    public override AtlRead GetUpdatedReadCommand()
    {
      return new AtlReadFromFile(BuiltFileInfo());
    }

    /// <summary>
    /// By default the path is the editor's expression with the drive letter fixed. With
    /// useParsedFilePath it is replaced by the evaluated plain path, and the flags set by
    /// FilePathForMeta are cleared here because AddInterpolationToString is not called on that
    /// route. The file type comes from FilePathIdentifier, not from the built path.
    /// </summary>
    private AtlFileInfo BuiltFileInfo(bool useParsedFilePath = false)
    {
      var controlFilePath = GetCurrentFilePathFromControl();
      var filePath = string.IsNullOrEmpty(controlFilePath) ? string.Empty : controlFilePath;
      var correctDriveLetterFormat = FixLoweredDriveLetter(filePath);
      var isControlHierarchical = CurrentEditorControl is ReadFromFileCloudConnectionControlWPF;

      if (useParsedFilePath)
      {
        correctDriveLetterFormat = GetComputedValue(FilePathForMeta());
        WasStringVerbatim = false;
        WasDriveLetterLowercase = false;
      }

      // The browse editor produces a string constant and the variable editor produces an
      // identifier, which matches the AeConstant test in IsCurrentControlCloud.
      var filePathExpression = isControlHierarchical ?
        new AtlExpression(new AeConstant(correctDriveLetterFormat, DataType.String)) :
        new AtlExpression(new AeIdentifier(correctDriveLetterFormat));

      var fileType = GetFileTypeFromPath(FilePathIdentifier?.Expression);

      return CreateFileInfoForType(fileType, filePathExpression);
    }


    private string FixLoweredDriveLetter(string coalescedFilePath)
    {
      var noInterpolatedFilePath = RemoveInterpolatedNotation(coalescedFilePath);
      var uppercaseFilePath = UppercaseDriveLetter(noInterpolatedFilePath);

      return AddInterpolationToString(uppercaseFilePath);
    }


    /// <summary>
    /// Re-wraps only when one of the flags is set, and resets both flags so the next path starts
    /// clean.
    /// </summary>
    private string AddInterpolationToString(string uppercaseFilePath)
    {
      if (!(WasDriveLetterLowercase || WasStringVerbatim))
        return uppercaseFilePath;

      WasStringVerbatim = false;
      WasDriveLetterLowercase = false;

      return "@\"" + uppercaseFilePath + "\"";
    }

    /// <summary>
    /// Pushes the stored path state into whichever editor is shown; it is called from FillDropDown
    /// during a refresh.
    /// </summary>
    private void SetPropertiesAccordingToOperation()
    {
      switch (CurrentEditorControl)
      {
        default:
          return;
        case ReadFromFileCloudConnectionControlWPF cloudConnectionControl:
          UpdateFilePath(cloudConnectionControl);
          break;
        case ReadFromFileExpressionBoxControlWPF expressionBoxControl:
          UpdateExpression(expressionBoxControl);
          break;
        case ReadFromVariableControlWPF variableControl:
          UpdateVariablePath(variableControl);
          break;
      }
    }

    /// <summary>
    /// Same dispatch as SetPropertiesAccordingToOperation, called after a user switch, when the
    /// stored state has just been reset.
    /// </summary>
    private void SetPropertiesAfterSwitching()
    {
      switch (CurrentEditorControl)
      {
        default:
          return;
        case ReadFromFileCloudConnectionControlWPF cloudConnectionControl:
          UpdateFilePath(cloudConnectionControl);
          break;
        case ReadFromFileExpressionBoxControlWPF expressionBoxControl:
          UpdateExpression(expressionBoxControl);
          break;
        case ReadFromVariableControlWPF variableControl:
          UpdateVariablePath(variableControl);
          break;
      }
    }

    private void UpdateExpression(ReadFromFileExpressionBoxControlWPF expressionBoxControl)
    {
      var textExpression = ExpressionText?.GetExpressionText() ?? string.Empty;
      expressionBoxControl.ExpressionBox.Text = textExpression;
    }

    /// <summary>
    /// Removes an @"..." wrapper if present, so @"C:\a.csv" becomes C:\a.csv before it reaches the
    /// browse editor.
    /// </summary>
    private void UpdateFilePath(ReadFromFileCloudConnectionControlWPF cloudConnectionControl)
    {
      var expression = FilePathIdentifier?.Expression ?? string.Empty;
      if (expression.StartsWith("@\"") && expression.EndsWith("\""))
      {
        expression = expression.Substring(2, expression.Length - 3);
      }

      cloudConnectionControl.FilePathAndCloudConnector.FilePath = new FilePath(expression, true);
    }

    private void UpdateVariablePath(ReadFromVariableControlWPF variableControl)
    {
      if (CurrentFilePath == null) return;

      if (CurrentFilePath.StartsWith("@\"")) return;

      string variableKey;

      if (CurrentFilePath.StartsWith("@"))
        variableKey = CurrentFilePath.Substring(1) ?? string.Empty;
      else variableKey = CurrentFilePath ?? string.Empty;

      var sanitizedVariable = variableKey.Split('.');

      var sanitizedVariableKey = sanitizedVariable.Length > 1 ? sanitizedVariable[1] : variableKey;

      variableControl.UpdateComboBoxSelectedVariable(sanitizedVariableKey);
    }

    /// <summary>
    /// Builds a fresh editor on every call and replaces the panel content. An enum value with no
    /// editor leaves the panel as it was.
    /// </summary>
    private void ShowAppropriateControl()
    {
      var currentEnumValue = (ReadFromFileOperationTypes) OperationEnumComboBox.CurrentEnumValue;
      var userControl = GetControl(currentEnumValue);
      if (userControl == null) return;

      BuildControl(userControl);
    }

    private void BuildControl(BaseDataFlowItemEditorControlWPF userControl)
    {
      UpdateOperationalPanel(userControl);
    }

    /// <summary>
    /// The new editor takes the panel's width, and the panel is made visible in case it was hidden.
    /// </summary>
    private void UpdateOperationalPanel(BaseDataFlowItemEditorControlWPF userControl)
    {
      OperationPanel.Children.Clear();
      userControl.Width = OperationPanel.Width;
      OperationPanel.Children.Add(userControl);
      OperationPanel.Visibility = Visibility.Visible;
    }

    private BaseDataFlowItemEditorControlWPF GetControl(ReadFromFileOperationTypes currentEnumValue)
    {
      switch (currentEnumValue)
      {
        case ReadFromFileOperationTypes.BrowsePath:
          return BuildCloudConnectionControl();
        case ReadFromFileOperationTypes.PathFromVariable:
          return BuildVariableControl();
        default:
          return null;
      }
    }

    /// <summary>
    /// The editor is seeded with the current path, and its path changes are routed to
    /// FilePathChanged.
    /// </summary>
    private BaseDataFlowItemEditorControlWPF BuildCloudConnectionControl()
    {
      var cloudConnectionControlWpf = new ReadFromFileCloudConnectionControlWPF(CurrentFilePath);
      cloudConnectionControlWpf.SetDesignerContext(DesignerContext);
      cloudConnectionControlWpf.FilePathChanged += FilePathChanged;

      return cloudConnectionControlWpf;
    }

    /// <summary>
    /// The editor is given VariableData so it can list the available variables.
    /// </summary>
    private BaseDataFlowItemEditorControlWPF BuildVariableControl()
    {
      var variableControlWpf = new ReadFromVariableControlWPF();
      variableControlWpf.VariableChanged += VariableChanged;
      variableControlWpf.GetVariableData(VariableData);

      return variableControlWpf;
    }

    /// <summary>
    /// The interpreter is taken from the action instance when there is one; otherwise one is built
    /// from the document variables' meta. An empty expression is shown as the default text true.
    /// </summary>
    [Obsolete]
    private BaseDataFlowItemEditorControlWPF BuildExpressionControl()
    {
      var expressionBoxControl = new ReadFromFileExpressionBoxControlWPF();

      void SetInterpreter()
      {
        var variables = DesignerContext?.DocumentContext?.Variables;

        var meta = variables?.Meta ?? new AtlMetaObject();

        var varsInterpreter = new NetInterpreter(meta);
        var instanceInterpreter =
          CurrentActionInstance?.CreateInterpreter(DesignerContext) ?? varsInterpreter;
        FileInterpreter = instanceInterpreter;
        FileInterpreter.Declare("Variables", variables);
        expressionBoxControl.ExpressionBox.Interpreter = FileInterpreter;
      }

      void ConfigureExpressionBox()
      {
        expressionBoxControl.ExpressionChanged += ExpressionChanged;
        var expressionText = ExpressionText?.GetExpressionText();
        var expressionContent = !string.IsNullOrEmpty(expressionText) ? expressionText : "true";
        expressionBoxControl.Content = expressionContent;
        expressionBoxControl.ExpressionBox.Focus();
      }

      SetInterpreter();
      ConfigureExpressionBox();

      return expressionBoxControl;
    }

    /// <summary>
    /// Only the first child is considered; anything that is not the browse editor is treated as the
    /// variable editor.
    /// </summary>
    private DataPrepReadControlBaseWPF GetControlFromPanel()
    {
      if (OperationPanel.Children.Count == 0) return null;

      var firstElement = OperationPanel.Children[0];

      return !(firstElement is ReadFromFileCloudConnectionControlWPF)
        ? (ReadFromVariableControlWPF) firstElement
        : (ReadFromFileCloudConnectionControlWPF) firstElement;
    }

    public DataPrepReadControlBaseWPF GetCurrentEditorControl()
    {
      return CurrentEditorControl;
    }

    /// <summary>
    /// Selects the operation type, builds the matching editor, and fills it from the stored state.
    /// </summary>
    private void FillDropDown()
    {
      SetEnumControl();
      ShowAppropriateControl();
      SetPropertiesAccordingToOperation();
    }

    /// <summary>
    /// Browse when IsCurrentControlCloud holds, otherwise PathFromVariable.
    /// </summary>
    private ReadFromFileOperationTypes GetCurrentEnumValue()
    {
      var currentEnumValue = IsCurrentControlCloud
        ? ReadFromFileOperationTypes.BrowsePath
        : ReadFromFileOperationTypes.PathFromVariable;
      return currentEnumValue;
    }

    private void SetEnumControl()
    {
      OperationEnumComboBox.EnumType = typeof(ReadFromFileOperationTypes);
      OperationEnumComboBox.CurrentEnumValue = GetCurrentEnumValue();
    }

    public string GetCurrentFilePathFromControl()
    {
      var readFromFileControl = CurrentEditorControl;

      var fileExpression = string.Empty;

      switch (readFromFileControl)
      {
        case ReadFromFileCloudConnectionControlWPF cloudConnectionControl:
        {
          var filePath = cloudConnectionControl.FilePathAndCloudConnector.FilePath.Path;
          fileExpression = $"@\"{filePath}\"";
          break;
        }
        case ReadFromFileExpressionBoxControlWPF expressionBoxControl:
          fileExpression = expressionBoxControl.ExpressionBox.VariableParameterizedExpression;
          break;
        case ReadFromVariableControlWPF variableControl:
        {
          var variableKey = variableControl.CurrentVariableKey;
          fileExpression = $"@{variableKey}";
          break;
        }
      }

      return fileExpression;
    }

    /// <summary>
    /// Only restores a non-empty stored destination name. RemoveIfNamedDatasetsContainFirstDataset
    /// runs before the name is assigned.
    /// </summary>
    private void UpdateDatasetNameToDestination()
    {
      if (DestinationExists())
      {
        var destinationName = _CurrentReadCommand?.DestinationDataset?.Token;
        RemoveIfNamedDatasetsContainFirstDataset(destinationName);
        DatasetName = destinationName;
      }
    }

    /// <summary>
    /// Nothing is shown for a destination item, when RequiresAdditionalFileOptions is false, or
    /// when there is no path yet. Otherwise the boxes are chosen by the path's file type and then
    /// filled from the loaded command.
    /// </summary>
    private void UpdateFileOptions()
    {
      if (ExternalItemData is DataflowItemDataDestination || !RequiresAdditionalFileOptions)
        return;

      if (string.IsNullOrEmpty(FilePathIdentifier?.Expression ?? string.Empty))
        return;

      var fileType = GetFileTypeFromPath(FilePathIdentifier?.Expression ?? string.Empty);
      ShowFileOptionsForType(fileType);
      PopulateExistingFileOptions();
    }

    /// <summary>
    /// Any existing box is removed first, so at most one of the two is present. Delimited and File
    /// share the delimited box, the three Excel types share the Excel box, and any other type shows
    /// none.
    /// </summary>
    private void ShowFileOptionsForType(FileType fileType)
    {
      RemoveFileOptionsControls();

      switch (fileType)
      {
        case FileType.Delimited:
        case FileType.File:
          CreateDelimitedOptionsControls();
          break;
        case FileType.Excel:
        case FileType.Xls:
        case FileType.Xlsx:
          CreateExcelOptionsControls();
          break;
      }
    }

    /// <summary>
    /// Matches on Name so that only these two boxes are removed and the rest of Container is left
    /// alone.
    /// </summary>
    private void RemoveFileOptionsControls()
    {
      var fileOptionsControls = Container.Children
        .OfType<CollapsibleGroupBoxDataPrepWPF>()
        .Where(gb => gb.Name == "ExcelOptionsGroupBox" || gb.Name == "DelimitedOptionsGroupBox")
        .ToList();

      foreach (var control in fileOptionsControls)
      {
        Container.Children.Remove(control);
      }
    }

    /// <summary>
    /// The group box is created and bound once. The worksheet list is reloaded on every call
    /// because the file may have changed.
    /// </summary>
    private void CreateExcelOptionsControls()
    {
      if (ExcelOptionsGroupBox == null)
      {
        CreateExcelControls();
        ExcelWorksheetComboBox.ItemsSource = _ComboBoxWorkSheets;
      }

      Container.Children.Add(ExcelOptionsGroupBox);

      FillWorksheetsCombo();
    }

    /// <summary>
    /// Parameters in the path are resolved before the sheets are listed. Any failure leaves an
    /// empty list instead of throwing.
    /// </summary>
    private void FillWorksheetsCombo()
    {
      try
      {
        var inputDirectory = DesignerContext.ResolveParameters(FilePathIdentifier?.Expression.ToString());
        ComboBoxWorkSheets =
          new ObservableCollection<string>(
            ExcelLayout.EnumerateSheets(inputDirectory, DesignerContext?.DocumentContext));
      }
      catch
      {
        ComboBoxWorkSheets = new ObservableCollection<string>();
      }
    }

    private void CreateDelimitedOptionsControls()
    {
      if (DelimitedOptionsGroupBox == null)
        CreateDelimitedControls();

      Container.Children.Add(DelimitedOptionsGroupBox);
    }

    /// <summary>
    /// Clears both delimiter texts; their TextChanged handlers then go through
    /// ReaderOptionsChange_RebuildMeta.
    /// </summary>
    private void InitializaeDelimiterValues()
    {
      DelimitedRecordDelimiterComboBox.Text = string.Empty;
      DelimitedFieldDelimiterComboBox.Text = string.Empty;
    }


    /// <summary>
    /// Builds a 2x2 grid with a 100-unit label column, holding the worksheet and start-address
    /// rows. Both editors rebuild Meta on change unless a refresh is in progress.
    /// </summary>
    private void CreateExcelControls()
    {
      ExcelOptionsGroupBox = new CollapsibleGroupBoxDataPrepWPF
      {
        Name = "ExcelOptionsGroupBox",
        Header = "Excel Options",
        Margin = new Thickness(10),
        VerticalAlignment = VerticalAlignment.Top
      };

      var excelGrid = new Grid
      {
        Margin = new Thickness(10)
      };

      excelGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
      excelGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

      excelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
      excelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

      ExcelWorksheetLabel = new Label
      {
        Content = "Worksheet:",
        Margin = new Thickness(0, 0, 0, 10)
      };
      Grid.SetRow(ExcelWorksheetLabel, 0);
      Grid.SetColumn(ExcelWorksheetLabel, 0);

      ExcelWorksheetComboBox = new ComboBox
      {
        Margin = new Thickness(10, 0, 20, 10)
      };

      ExcelWorksheetComboBox.SelectionChanged += (_, _) => ReaderOptionsChange_RebuildMeta();
      Grid.SetRow(ExcelWorksheetComboBox, 0);
      Grid.SetColumn(ExcelWorksheetComboBox, 1);

      ExcelStartAddressLabel = new Label
      {
        Content = "Start Address:",
        Margin = new Thickness(0, 0, 0, 10)
      };
      Grid.SetRow(ExcelStartAddressLabel, 1);
      Grid.SetColumn(ExcelStartAddressLabel, 0);

      ExcelStartAddressTextBox = new TextBox
      {
        Margin = new Thickness(10, 0, 20, 10)
      };

      ExcelStartAddressTextBox.TextChanged += (_, _) => ReaderOptionsChange_RebuildMeta();
      Grid.SetRow(ExcelStartAddressTextBox, 1);
      Grid.SetColumn(ExcelStartAddressTextBox, 1);

      excelGrid.Children.Add(ExcelWorksheetLabel);
      excelGrid.Children.Add(ExcelWorksheetComboBox);
      excelGrid.Children.Add(ExcelStartAddressLabel);
      excelGrid.Children.Add(ExcelStartAddressTextBox);

      ExcelOptionsGroupBox.Content = excelGrid;
    }

    /// <summary>
    /// Builds two rows and three columns, where the third column holds a field-delimiter info icon
    /// that starts collapsed. Both delimiter boxes rebuild Meta on text change.
    /// </summary>
    private void CreateDelimitedControls()
    {
      DelimitedOptionsGroupBox = new CollapsibleGroupBoxDataPrepWPF
      {
        Name = "DelimitedOptionsGroupBox",
        Header = "Delimited Options",
        Margin = new Thickness(10),
        VerticalAlignment = VerticalAlignment.Top
      };

      var delimitedGrid = new Grid
      {
        Margin = new Thickness(10)
      };

      delimitedGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
      delimitedGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

      delimitedGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
      delimitedGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      delimitedGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

      DelimitedFieldDelimiterLabel = new Label
      {
        Content = "Field Delimiter:",
        Margin = new Thickness(0, 0, 0, 10)
      };
      Grid.SetRow(DelimitedFieldDelimiterLabel, 0);
      Grid.SetColumn(DelimitedFieldDelimiterLabel, 0);

      DelimitedFieldDelimiterComboBox = new ComboBoxFieldDelimiterWPF
      {
        Margin = new Thickness(10, 0, 20, 10)
      };

      DelimitedFieldDelimiterComboBox.TextChanged += (_, _) => ReaderOptionsChange_RebuildMeta();
      Grid.SetRow(DelimitedFieldDelimiterComboBox, 0);
      Grid.SetColumn(DelimitedFieldDelimiterComboBox, 1);

      DelimitedFieldDelimiterInfoIcon = new InfoIconWPF.InfoIconWPF
      {
        Margin = new Thickness(0, 0, 0, 10),
      };

      Grid.SetRow(DelimitedFieldDelimiterInfoIcon, 0);
      Grid.SetColumn(DelimitedFieldDelimiterInfoIcon, 2);
      DelimitedFieldDelimiterInfoIcon.Visibility =
        Visibility.Collapsed;

      DelimitedRecordDelimiterLabel = new Label
      {
        Content = "Record Delimiter:",
        Margin = new Thickness(0, 0, 0, 10)
      };
      Grid.SetRow(DelimitedRecordDelimiterLabel, 1);
      Grid.SetColumn(DelimitedRecordDelimiterLabel, 0);

      DelimitedRecordDelimiterComboBox = new ComboBoxRecordDelimiterWPF
      {
        Margin = new Thickness(10, 0, 20, 10)
      };

      DelimitedRecordDelimiterComboBox.TextChanged += (_, _) => ReaderOptionsChange_RebuildMeta();
      Grid.SetRow(DelimitedRecordDelimiterComboBox, 1);
      Grid.SetColumn(DelimitedRecordDelimiterComboBox, 1);

      delimitedGrid.Children.Add(DelimitedFieldDelimiterLabel);
      delimitedGrid.Children.Add(DelimitedFieldDelimiterComboBox);
      delimitedGrid.Children.Add(DelimitedFieldDelimiterInfoIcon);
      delimitedGrid.Children.Add(DelimitedRecordDelimiterLabel);
      delimitedGrid.Children.Add(DelimitedRecordDelimiterComboBox);

      DelimitedOptionsGroupBox.Content = delimitedGrid;
    }

    /// <summary>
    /// Fills the boxes only from the loaded command's file info; file info of any other type leaves
    /// them as they are.
    /// </summary>
    private void PopulateExistingFileOptions()
    {
      if (_CurrentReadCommand?.FileInfo == null) return;

      switch (_CurrentReadCommand.FileInfo)
      {
        case AtlExcelFileInfo excelFileInfo:
          PopulateExcelOptions(excelFileInfo);
          break;

        case AtlDelimitedFileInfo delimitedFileInfo:
          PopulateDelimitedOptions(delimitedFileInfo);
          break;
      }
    }

    /// <summary>
    /// The stored worksheet is trimmed of quotes to match the combo items, because
    /// CreateExcelFileInfo writes the name quoted; for example "Sheet1" selects Sheet1.
    /// </summary>
    private void PopulateExcelOptions(AtlExcelFileInfo excelFileInfo)
    {
      if (excelFileInfo.Worksheet != null && ExcelWorksheetComboBox != null)
      {
        var worksheetName = excelFileInfo.Worksheet.ComputedValue?.ToString();
        if (!string.IsNullOrEmpty(worksheetName))
        {
          ExcelWorksheetComboBox.SelectedItem = worksheetName.Trim('"');
        }
      }


      if (excelFileInfo.StartAddress != null && ExcelStartAddressTextBox != null)
      {
        ExcelStartAddressTextBox.Text = excelFileInfo.StartAddress.Value?.ToString() ?? "";
      }
    }

    /// <summary>
    /// Both delimiter combo boxes must exist; a missing delimiter value shows as empty text.
    /// </summary>
    private void PopulateDelimitedOptions(AtlDelimitedFileInfo delimitedFileInfo)
    {
      if (delimitedFileInfo.FileDelimiters != null &&
          DelimitedFieldDelimiterComboBox != null &&
          DelimitedRecordDelimiterComboBox != null)
      {
        var fieldDelimiter = delimitedFileInfo.FileDelimiters.ColumnDelimiter?.Value?.ToString() ?? string.Empty;
        DelimitedFieldDelimiterComboBox.Text = fieldDelimiter;

        var recordDelimiter = delimitedFileInfo.FileDelimiters.RowDelimiter?.Value?.ToString() ?? string.Empty;
        DelimitedRecordDelimiterComboBox.Text = recordDelimiter;
      }
    }

    /// <summary>
    /// The name comes from CurrentFilePath without its @ when it is verbatim, otherwise from the
    /// identifier's Token, and is then made unique by GetUniqueDatasetName.
    /// </summary>
    private void UpdateDatasetName()
    {
      if (CurrentFilePath == null) return;

      var simpleFileName = FilePath.GetFileNameWithoutExtension(CurrentFilePath.StartsWith("@\"")
        ? CurrentFilePath.Substring(1)
        : FilePathIdentifier?.Token);

      DatasetName = GetUniqueDatasetName(simpleFileName);
    }


    private bool DestinationExists()
    {
      if (string.IsNullOrEmpty(_CurrentReadCommand?.DestinationDataset?.Token))
        return false;

      return true;
    }

    /// <summary>
    /// Changes the loaded command itself, so a later UpdateDatasetNameToDestination no longer finds
    /// a destination.
    /// </summary>
    private void ClearDestinationName()
    {
      if (_CurrentReadCommand == null)
        return;

      _CurrentReadCommand.DestinationDataset = null;
    }

    private void ClearDatasetName()
    {
      DatasetName = string.Empty;
      ClearDatasetError();
    }

    /// <summary>
    /// Empties the path and dataset name, then raises CurrentFilePathChanged, which rebuilds Meta
    /// for the empty path.
    /// </summary>
    private void UpdateMeta()
    {
      ResetFields();
      CurrentFilePathChanged?.Invoke(this, EventArgs.Empty);
    }

    private void ResetFields()
    {
      CurrentFilePath = string.Empty;
      FilePathIdentifier = new AeIdentifier(string.Empty);
      ClearDatasetName();
    }

    private bool ValidateDatasetName()
    {
      return ValidateDataset();
    }

    /// <summary>
    /// With no editor shown the source counts as invalid; otherwise the shown editor validates its
    /// own input.
    /// </summary>
    private bool ValidateReadSource()
    {
      if (CurrentEditorControl == null) return false;

      return CurrentEditorControl is ReadFromFileCloudConnectionControlWPF
        ? ((ReadFromFileCloudConnectionControlWPF) CurrentEditorControl).ValidateFilePath()
        : ((ReadFromVariableControlWPF) CurrentEditorControl).ValidateSelectedVariable();
    }

    /// <summary>
    /// Both checks run before the results are combined, so neither is skipped when the other fails.
    /// </summary>
    private bool ValidateAllFields()
    {
      var sourceIsValid = ValidateReadSource();
      var datasetIsValid = ValidateDatasetName();

      return sourceIsValid && datasetIsValid;
    }

    public override bool IsPanelValid => ValidateAllFields();

    /// <summary>
    /// Hides or shows the operation selector together with its label.
    /// </summary>
    public void SetBrowsePathVisibility(Visibility visibility)
    {
      OperationEnumComboBox.Visibility = visibility;
      OperationLabel.Visibility = visibility;
    }

    public void SetDatasetVisibility(Visibility visibility)
    {
      DatasetPanel.Visibility = visibility;
    }

    /// <summary>
    /// A blank or whitespace path gives FileType.None without calling GetFileType.
    /// </summary>
    private FileType GetFileTypeFromPath(string filePath)
    {
      if (string.IsNullOrWhiteSpace(filePath)) return FileType.None;

      return filePath.GetFileType();
    }

    /// <summary>
    /// Only the three Excel types produce Excel info; every other type, None included, produces
    /// delimited info.
    /// </summary>
    private AtlFileInfo CreateFileInfoForType(FileType fileType, AtlExpression filePathExpression)
    {
      switch (fileType)
      {
        case FileType.Excel:
        case FileType.Xls:
        case FileType.Xlsx:
          return CreateExcelFileInfo(filePathExpression);
        default:
          return CreateDelimitedFileInfo(filePathExpression);
      }
    }

    /// <summary>
    /// The worksheet and start address are set only when non-empty. The worksheet is stored quoted,
    /// so Sheet1 becomes "Sheet1", and the start address is stored as typed.
    /// </summary>
    private AtlExcelFileInfo CreateExcelFileInfo(AtlExpression filePathExpression)
    {
      var excelFileInfo = new AtlExcelFileInfo(filePathExpression);
      if (!string.IsNullOrEmpty(ExcelWorksheetComboBox?.SelectedItem?.ToString()))
      {
        excelFileInfo.Worksheet =
          new AtlExpression(new AeConstant($"\"{ExcelWorksheetComboBox.SelectedItem}\"", DataType.String));
      }

      if (!string.IsNullOrEmpty(ExcelStartAddressTextBox?.Text))
      {
        excelFileInfo.StartAddress = new AeConstant(ExcelStartAddressTextBox.Text, DataType.String);
      }

      return excelFileInfo;
    }

    /// <summary>
    /// Delimiters are attached when either text is non-blank, in which case the other is stored as
    /// its own text, possibly empty. FileDelimiters takes the row delimiter first, then the column
    /// delimiter.
    /// </summary>
    private AtlDelimitedFileInfo CreateDelimitedFileInfo(AtlExpression filePathExpression)
    {
      var atlDelimitedFileInfo = new AtlDelimitedFileInfo(filePathExpression);
      var fieldDelimiterText = DelimitedFieldDelimiterComboBox?.Text ?? string.Empty;
      var recordDelimiterText = DelimitedRecordDelimiterComboBox?.Text ?? string.Empty;

      if (!string.IsNullOrWhiteSpace(fieldDelimiterText) ||
          !string.IsNullOrWhiteSpace(recordDelimiterText))
      {
        var columnDelimiter = new AeConstant(fieldDelimiterText, DataType.String);
        var rowDelimiter = new AeConstant(recordDelimiterText, DataType.String);

        atlDelimitedFileInfo.FileDelimiters = new FileDelimiters(rowDelimiter, columnDelimiter);
      }

      return atlDelimitedFileInfo;
    }
  }
}
