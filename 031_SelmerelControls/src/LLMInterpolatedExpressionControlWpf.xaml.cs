/*
 * Edits the prompt list of an LLM generation item. A list box shows the item's Prompts, a rule
 * editor shows and compiles the selected prompt's text, and a function list inserts function
 * snippets into that editor. RefreshView rebinds the list, hands the item's interpreter to the
 * editor and the function list, then selects the first prompt. Edits in the editor are copied
 * straight into the selected Prompt. The _ModifiedByRefresh flag marks changes made by code, so
 * the selection and document handlers ignore them.
 */
#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Rule_Controls;
using Selmerel.WindowsControlWPF;

#endregion

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for LLMInterpolatedExpressionControlWpf.xaml
/// </summary>
public partial class LLMInterpolatedExpressionControlWpf : BaseDataFlowItemEditorControlWPF
{
    private DataflowItemDataLlmGeneration CurrentInstance => (DataflowItemDataLlmGeneration)Action;

    public LLMInterpolatedExpressionControlWpf()
    {
        InitializeComponent();
        BuildPromptControlToolbar();
        Loaded += OnLoaded;
    }

    #region Toolbar Builders

    void BuildPromptControlToolbar()
    {
        // The builder creates the add and remove command links with this control as their context.
        new LLMPromptBrowserToolbarBuilder(this)?.BuildToolbar(PromptControlToolbar);
    }

    #endregion

    #region Event Handlers

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        PromptsListControl.SelectionChanged += PromptsListControlOnSelectionChanged;
        RuleEditor.DocumentModified += RuleEditorOnDocumentModified;
        listBoxFunctions.ListBoxDoubleClicked += ListBoxFunctionsDoubleClick;
        // Unloaded is subscribed here and unsubscribed by its own handler, so each load's
        // subscriptions are removed on the next unload.
        Unloaded += OnUnloaded;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        PromptsListControl.SelectionChanged -= PromptsListControlOnSelectionChanged;
        RuleEditor.DocumentModified -= RuleEditorOnDocumentModified;
        listBoxFunctions.ListBoxDoubleClicked -= ListBoxFunctionsDoubleClick;
        Unloaded -= OnUnloaded;
    }

    private void ClearPrompt()
    {
        // The flag stops RuleEditorOnDocumentModified from copying the empty text into the prompt
        // that is still selected. ClearPrompt always ends with the flag false, even when its
        // caller had set it.
        _ModifiedByRefresh = true;
        RuleEditor.Text = String.Empty;
        _ModifiedByRefresh = false;
    }

    private void PromptsListControlOnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // The editor is emptied first, so it stays empty when the new selection is not a Prompt or
        // its text is blank.
        ClearPrompt();

        if (PromptsListControl.SelectedItem is not Prompt prompt)
        {
            return;
        }

        GroupBoxPromptEditor.IsEnabled = true;

        if (string.IsNullOrWhiteSpace(prompt.Text))
        {
            return;
        }

        RuleEditor.Text = prompt.Text;
        RuleEditor.Compile();
        _ModifiedByRefresh = false;
    }

    private void RuleEditorOnDocumentModified(object sender, System.EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Each edit is copied into the selected Prompt, so the prompt list holds the live text
        // without a separate save step.
        if (PromptsListControl.SelectedItem is Prompt prompt)
        {
            prompt.Text = RuleEditor.Text;
        }

        if (string.IsNullOrWhiteSpace(RuleEditor.Text))
        {
            return;
        }

        RuleEditor.Compile();
    }

    private void ListBoxFunctionsDoubleClick(object sender, System.EventArgs e)
    {
        var builder = new RuleFunctionSnippetBuilderWPF();
        var snippet = builder.BuildFunctionSnippet(listBoxFunctions.SelectedFunction, null);

        // Wraps the snippet so the inserted call sits between braces in the prompt text; for
        // example, X becomes {X}.
        snippet.CodeText = "{" + snippet.CodeText + "}";
        RuleEditor.ActivateSnippet(snippet);
    }

    #endregion

    #region Refresh

    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;

        // Clearing ItemsSource first also clears the selection. The SelectionChanged this raises
        // arrives while the flag is set, so it is ignored.
        PromptsListControl.ItemsSource = null;
        PromptsListControl.ItemsSource = CurrentInstance.Prompts;

        var interpreter = CurrentInstance.CreateInterpreter(DesignerContext);

        if (interpreter == null)
        {
            // With no interpreter the method returns early; the flag is cleared so later edits and
            // selection changes are still handled.
            _ModifiedByRefresh = false;
            return;
        }

        // Both controls get the interpreter before SetCurrentPrompt loads and compiles the first
        // prompt.
        RuleEditor.Interpreter = interpreter;
        listBoxFunctions.Interpreter = interpreter;
        SetCurrentPrompt();

        _ModifiedByRefresh = false;
    }


    private void SetCurrentPrompt()
    {
        // ClearPrompt leaves the flag false, so while the control is loaded, the selection change
        // below reaches PromptsListControlOnSelectionChanged and the text assignment reaches the
        // document handler.
        ClearPrompt();
        
        if(PromptsListControl.Items.Count == 0)
        {
            GroupBoxPromptEditor.IsEnabled = false;
            return;
        }

        PromptsListControl.SelectedIndex = 0;
        var selectedPrompt = PromptsListControl.SelectedItem as Prompt;

        if (selectedPrompt != null && selectedPrompt.Text != null)
        {
            RuleEditor.Text = selectedPrompt.Text;
            RuleEditor.Compile();
        }
    }

    #endregion

    #region Toolbar Functionality

    internal bool CanRemovePrompt()
    {
        return PromptsListControl.SelectedItem != null;
    }

    internal void RemoveSelectedPrompt()
    {
        if(PromptsListControl.SelectedItem == null)
            return;

        int indexToBeDeleted = PromptsListControl.SelectedIndex;

        // The list index matches the position in Prompts because the list is bound directly to
        // that collection.
        CurrentInstance.Prompts.RemoveAt(indexToBeDeleted);

        // The refresh selects the first remaining prompt again, or disables the editor when no
        // prompts remain.
        RefreshView();
    }

    internal void AddNewPrompt()
    {
        CurrentInstance.Prompts.Add(new Prompt());

        RefreshView();

        // For example, with two existing prompts the new one sits at index 2. Selecting it raises
        // SelectionChanged, which enables the editor and leaves it empty for the new prompt.
        PromptsListControl.SelectedIndex = PromptsListControl.Items.Count - 1;
    }

    #endregion
}
