/*
 * Hosts the Dataprep side panel and chooses what it shows: the recipe script list, the properties
 * editor for one command, or a prompt to open a Dataprep document. DocumentModified first lets
 * ProcessCommandAddition take a command that is being added. Otherwise it maps the action type to
 * a panel choice and passes the transaction on to the scripts panel. Semantic checks rebuild the
 * script from the first command up to a chosen index, then parse and compile it against the
 * project archive. They combine that result with the properties control's own validity. Both
 * controllers come from the document selected in the IDE, so they are null when no Dataprep
 * document is active.
 */
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;
using Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl;
using Selmerel.WindowsControls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferFlowUI.Atl.DataPrepMainPanel;

public partial class DataPrepMainPanelWPF : IDocumentObserver
{
    /// <summary>
    /// Constant true, so the guard in DocumentModified never stops processing.
    /// </summary>
    public bool IsObserving => true;

    public DataPrepMainPanelWPF()
    {
        InitializeComponent();
        // Runs after InitializeComponent because the XAML-named controls it uses only exist from
        // then on.
        CustomInitialization();
    }
    
    private void CustomInitialization()
    {
        SetEventsToControls();
        
        // Shows the script list, or the open-document prompt when there is no docking parent or no
        // Dataprep document.
        SwitchPanelToScriptPanel();
    }
    
    public DataPrepScriptsPanelWPF ScriptsPanelWpf => ScriptsPanel;
    
    public DataPrepPropertiesControlWPF PropertiesControlWpf => PropertiesControl;

    /// <summary>
    /// Re-read from the selected document on each access; null when that document is not a Dataprep
    /// window.
    /// </summary>
    private AtlCommandEditorController Controller => DocumentWindowDataprep?.AtlCommandEditorController;

    private AtlCommandEditorController AuxController => DocumentWindowDataprep?.AuxAtlCommandEditorController;
    
    private DocumentWindowDataprepWPF DocumentWindowDataprep => IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

    public void DocumentModified(DocumentTransactionBase transaction)
    {
        if (!IsObserving)
        {
            return;
        }

        if (transaction is not DataPrepTransaction data)
        {
            return;
        }

        if (Controller is null)
        {
            return;
        }

        DataPrepActionType actionType = data.ActionType;
        DataPrepUICommandInfo current = data.Current;

        // An addition in progress is handled entirely there, including the panel switch, so the
        // steps below are skipped.
        bool commandHasBeenAdded = ProcessCommandAddition(current, data);

        if (commandHasBeenAdded)
        {
            return;
        }
                
        // True means show the script list; false means show the properties panel.
        bool actionSwitchesPanelToScriptPanel = PerformAction(actionType, current);
        
        SwitchPanelToScriptPanel(actionSwitchesPanelToScriptPanel);
        
        ScriptsPanel.PerformAction(data, actionSwitchesPanelToScriptPanel);
    }

    private void SetEventsToControls()
    {
        PropertiesControl.TransactionCannotBeSent += PropertiesControlOnTransactionCannotBeSent;
    }

    /// <summary>
    /// Joins the selected command's messages into one error toast, with script-level text as a
    /// fallback. It then returns to the script list only if the transaction is unmodified and
    /// linguistically valid, whether or not a toast was shown.
    /// </summary>
    private void PropertiesControlOnTransactionCannotBeSent(object sender, SendTransactionDto sendTransactionDto)
    {
        if (!sendTransactionDto.AreSemanticErrorsAbsent)
        {
            StringBuilder messageBuilder = new();

            LangMessageInfoList messages = sendTransactionDto.SelectedCommandMessage;

            // When messages is null the comparison with a null count is false, so the loop body
            // never runs.
            for (int index = 0; index < messages?.Count; index++)
            {
                messageBuilder.Append(messages[index].Message);

                // Newlines go only between messages, so "A" and "B" become "A\nB" with no trailing
                // newline.
                if (index + 1 != messages.Count)
                {
                    messageBuilder.Append('\n');
                }
            }

            if (messageBuilder.Length == 0)
            {
                string errorSource = GetErrorMessage(sendTransactionDto);

                messageBuilder.Append(errorSource);
            }

            ToastNotification.ShowError(messageBuilder.ToString());
        }

        if (!sendTransactionDto.IsTransactionValid())
        {
            return;
        }

        SwitchPanelToScriptPanel();
    }

    /// <summary>
    /// Returns the first script message. It falls back to the localized configuration error when
    /// the list is null or empty, or when that message is null.
    /// </summary>
    private string GetErrorMessage(SendTransactionDto sendTransactionDto)
    {
        LangMessageInfoList scriptMessages = sendTransactionDto.ScriptMessages;

        string errorMessage = scriptMessages?.FirstOrDefault()?.Message;

        if (errorMessage is null)
        {
            errorMessage = Localizable.Messages.RecipeConfigurationError.Text;
        }

        return errorMessage;
    }

    /// <summary>
    /// Shows the open-document prompt when the panel is not docked in a ToolWindowHolder or no
    /// Dataprep document is selected. Otherwise it shows the script list under a fixed title, or
    /// the properties panel titled with the command name.
    /// </summary>
    public void SwitchPanelToScriptPanel(bool switchToScriptPanel = true)
    {
        ToolWindowHolder parentDockingWindow = Parent as ToolWindowHolder;

        if (parentDockingWindow is null)
        {
            SetOpenDpDocumentMessage();

            ShowOpenDpDocumentLabel();
            
            return;
        }

        if (DocumentWindowDataprep is null)
        {
            SetOpenDpDocumentMessage();

            ShowOpenDpDocumentLabel();

            return;
        }

        if (switchToScriptPanel)
        {
            ShowScriptPanel();

            parentDockingWindow.Title = "Dataprep Recipe";
            
            return;
        }

        ShowPropertiesPanel();

        parentDockingWindow.Title = GetPropertyPanelHeader();
    }

    private void ShowScriptPanel()
    {
        ScriptsPanel.Visibility = Visibility.Visible;
        
        OpenDataprepDocumentLabel.Visibility = Visibility.Collapsed;
        
        PropertiesControl.Visibility = Visibility.Collapsed;
    }

    private void ShowPropertiesPanel()
    {
        PropertiesControl.Visibility = Visibility.Visible;
        
        OpenDataprepDocumentLabel.Visibility = Visibility.Collapsed;
        
        ScriptsPanel.Visibility = Visibility.Collapsed;
    }

    private void ShowOpenDpDocumentLabel()
    {
        OpenDataprepDocumentLabel.Visibility = Visibility.Visible;
        
        ScriptsPanel.Visibility = Visibility.Collapsed;

        PropertiesControl.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Builds "Recipe Configuration - &lt;name&gt;". While a command is being added, the name comes
    /// from the properties control. Otherwise it comes from the controller's current command. A
    /// null name leaves only "Recipe Configuration - ".
    /// </summary>
    private string GetPropertyPanelHeader()
    {
        StringBuilder headerTitle = new StringBuilder();

        headerTitle.Append("Recipe Configuration");
        
        headerTitle.Append(" ").Append('-').Append(" ");

        string panelCommandName = Controller is
        {
            IsCommandBeingAdded: true, 
        }
        ?
        PropertiesControl?.CurrentCommandInfo?.CommandName
        :
        Controller?.Current?.CommandName;
        
        headerTitle.Append(panelCommandName);

        return headerTitle.ToString();
    }
    
    private void SetOpenDpDocumentMessage()
    {
        if (OpenDataprepDocumentLabel.Content is TextBlock textBlock)
        {
            textBlock.Text = "Open a Dataprep file to view the Dataprep Recipes";
        }
    }

    public void RefreshMainPanel()
    {
        SetUiCommandInfos();

        SwitchPanelToScriptPanel();
    }

    /// <summary>
    /// Refreshes the scripts panel's command infos only when that panel and the controller both
    /// exist.
    /// </summary>
    private void SetUiCommandInfos()
    {
        if (ScriptsPanelWpf is null)
        {
            return;
        }

        if (Controller is null)
        {
            return;
        }

        ScriptsPanelWpf.UpdateUiCommandInfo();
    }

    /// <summary>
    /// Passes when the command parsed to neither an invalid nor a null command and no addition is
    /// in progress. A null command info also passes this test, because null matches neither
    /// pattern.
    /// </summary>
    private bool DoesNewCommandHaveNoSemanticErrors(NoSemanticErrorsDto noSemanticErrorsDto)
    {
        if (noSemanticErrorsDto.Controller is null)
        {
            return false;
        }
        
        bool noSyntaxErrorsWereFound = noSemanticErrorsDto.CurrentCommandInfo?.Command is not (AtlInvalidCommand or AtlNullCommand);
        
        // Reads the panel's own controller, not the one in the DTO. A null controller makes this
        // false.
        bool commandIsNotBeingAdded = Controller?.IsCommandBeingAdded == false;

        return noSyntaxErrorsWereFound && commandIsNotBeingAdded;
    }

    /// <summary>
    /// A null controller counts as a pass with empty script messages. Otherwise any message
    /// anywhere in the rebuilt script prefix fails the check. When a properties command control
    /// exists, the panel must be valid and the compiled script must contain a command at the index.
    /// For example, index 2 against a script that compiled only 2 commands gives null from
    /// ElementAtOrDefault, so the check fails.
    /// </summary>
    public AreSemanticErrorsAbsentDto AreSemanticErrorsAbsent(AreSemanticErrorsAbsentInputDto absentInputDto)
    {
        IAtlCommandEditorController controller = absentInputDto.Controller;
        int commandIndex = absentInputDto.CommandIndex;
        string commandText = absentInputDto.CommandText;

        if (controller is null)
        {
            return new AreSemanticErrorsAbsentDto();
        }
        
        AtlScript script = BuildScriptParser(controller, commandIndex, commandText);

        bool scriptHasNoErrors = script.Messages.Count == 0;
        
        bool commandHasNoErrors = scriptHasNoErrors;

        DataPrepBaseControlWPF control = PropertiesControl.CurrentCommandControl as DataPrepBaseControlWPF;
        
        if (control is null)
        {
            // With no command control, the result rests on script messages alone and both message
            // lists stay null.
            return new AreSemanticErrorsAbsentDto(commandHasNoErrors);
        }

        bool panelStateIsTheSameAsCommand = control.isPanelValid();

        var compiledCommand = script.Commands.ElementAtOrDefault(commandIndex);
        
        return new AreSemanticErrorsAbsentDto(
            panelStateIsTheSameAsCommand && commandHasNoErrors && compiledCommand is not null,
            script.Messages,
            compiledCommand?.Messages);
    }
    
    /// <summary>
    /// Concatenates the texts of commands 0 through commandIndex, capped at the list's length, so
    /// later commands cannot affect the check. Non-empty commandText replaces the text at
    /// commandIndex. The result is parsed and compiled against the project archive, with a tracker
    /// over its shared items. For example, index 1 in a list of 3 uses the texts of commands 0 and
    /// 1.
    /// </summary>
    private static AtlScript BuildScriptParser(
        IAtlCommandEditorController controller, int commandIndex, 
        string commandText = "")
    {
        StringBuilder script = new StringBuilder();

        IArchive archive = JaldaLinContext.ProjectController.GetArchive();
        
        DependencyTracker tracker = new(archive.GetSharedItemsProvider());

        var commandList = controller.UICommandList;

        for (int index = 0; index <= commandIndex && index < commandList.Count; index++)
        {
            bool useCommandTextInstead = index == commandIndex && !string.IsNullOrEmpty(commandText);

            // Texts are joined with nothing between them.
            script.Append(useCommandTextInstead ? commandText : commandList[index].CommandText);
        }

        AtlScript parser = new AtlScriptParser(script.ToString()).ParseScript();
        parser.Compile(archive, tracker);

        return parser;
    }

    /// <summary>
    /// Returns whether to show the script list. None and AddCommand always show it, and
    /// DeleteCommand shows it while the scripts panel is selecting or deleting. ModifyCommand shows
    /// it when the changed command passes the no-errors test. Any other action shows the properties
    /// panel.
    /// </summary>
    private bool PerformAction(DataPrepActionType actionType, DataPrepUICommandInfo current)
    {
        return actionType switch
        {
            DataPrepActionType.None or DataPrepActionType.AddCommand 
                => true,

            DataPrepActionType.DeleteCommand 
                => ScriptsPanel.IsSelectingCommand || ScriptsPanel.IsDeletingCommand,

            DataPrepActionType.ModifyCommand 
                => DoesNewCommandHaveNoSemanticErrors(new NoSemanticErrorsDto(Controller, current)),

            _ => false
        };
    }

    /// <summary>
    /// Returns false unless an addition is in progress. Otherwise it hands the transaction to the
    /// properties control and checks the new command through the auxiliary controller. It then
    /// sends the addition on a pass, or opens the properties panel on a fail. It ends with the
    /// adding flag lowered and returns true.
    /// </summary>
    private bool ProcessCommandAddition(DataPrepUICommandInfo current, DocumentTransactionBase dataPrepTransaction)
    {
        if (Controller is null)
        {
            return false;
        }

        if (!Controller.IsCommandBeingAdded)
        {
            return false;
        }
        
        PropertiesControl.WasThisCommandAddedFromToolBar = true;
        
        PropertiesControl.DocumentModified(dataPrepTransaction);

        // Checked against the auxiliary controller, which holds the step being added. The check
        // fails while the adding flag is set, so the flag is lowered for it.
        Controller.IsCommandBeingAdded = false;

        bool commandIsValid = DoesNewCommandHaveNoSemanticErrors(new NoSemanticErrorsDto(AuxController, current));

        // Raised again so that a failed check titles the properties panel with the properties
        // control's command name.
        Controller.IsCommandBeingAdded = true;

        if (commandIsValid)
        {
            ProcessAdditionTransaction();
        }
        else
        {
            SwitchPanelToScriptPanel(false);
        }

        // The toolbar marker stays set after a failed check, so a later Apply still counts as part
        // of this addition.
        if (commandIsValid)
        {
            PropertiesControl.WasThisCommandAddedFromToolBar = false;
        }

        Controller.IsCommandBeingAdded = false;

        return true;
    }

    /// <summary>
    /// Lowers the adding flag and sends the transaction with the toolbar-origin marker. A
    /// syntactically valid send starts a script preview, and otherwise the properties panel is
    /// shown.
    /// </summary>
    private void ProcessAdditionTransaction()
    {
        if (Controller is null)
        {
            return;
        }

        Controller.IsCommandBeingAdded = false;

        bool ApplyChangesFromToolBar = PropertiesControl.WasThisCommandAddedFromToolBar;
        
        bool transactionIsValid = PropertiesControl
            .SendTransactionIfSyntaxAndSemanticsAreValid(ApplyChangesFromToolBar).IsPanelCommandSyntacticallyValid;

        if (transactionIsValid)
        {
            DocumentWindowDataprep?.PerformAsyncScriptPreview();
        }
        else
        {
            SwitchPanelToScriptPanel(false);
        }
    }
}
