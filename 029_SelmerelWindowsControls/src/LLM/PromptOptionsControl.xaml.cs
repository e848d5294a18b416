/*
 * Edits the run options of a Prompt in a WPF form. Assigning a non-null Prompt loads its values
 * into the controls while a refresh flag is set. Each control's change handler writes its value
 * back to the Prompt unless that flag is set or no Prompt is assigned. The condition editor gets
 * its own interpreter, built from LlmTemplateMeta with some context entries trimmed. A second
 * class adds LLM template commands to a toolbar and builds two popup menus, registering them with
 * the IDE bar manager.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Selmerel.WindowsControls.LLM;

public partial class PromptOptionsControl : BaseUserControlWPF
{
    private Prompt _prompt;
    private NetInterpreter _interpreter;
    /// <summary>
    /// True only while RefreshView runs, so handlers fired by programmatic control updates do not
    /// write the same values back into the Prompt.
    /// </summary>
    private bool _ModifiedByRefresh;

    public Prompt Prompt
    {
        get => _prompt;
        set
        {
            _prompt = value;
            // Assigning null clears the field but leaves the controls showing the previous values;
            // RefreshView is skipped because it reads Prompt without null checks.
            if (value is null) return;

            RefreshView();
        }
    }


    /// <summary>
    /// Must be set before Prompt or Interpreter for the condition editor to receive an interpreter,
    /// since SetInterpreter returns early while this is null.
    /// </summary>
    public MetaObject LlmTemplateMeta { get; set; }

    public NetInterpreter Interpreter
    {
        get => _interpreter;
        set
        {
            _interpreter = value;
            // The assigned value is only stored; the condition editor gets the interpreter that
            // SetInterpreter builds from LlmTemplateMeta, not this one.
            SetInterpreter();
        }
    }


    public PromptOptionsControl()
    {
        InitializeComponent();

        // Combo items are filled before handlers are attached, so filling them fires no handler.
        CustomInitialization();
    }

    private void CustomInitialization()
    {
        FillComboBoxes();
        SetEventsToControls();
    }

    private void SetEventsToControls()
    {
        runStrategyType.SelectionChanged += RunStrategyType_SelectionChanged;
        groupingField.TextChanged += GroupingField_TextChanged;
        batchSize.ValueChanged += BatchSize_ValueChanged;
        conditionExpression.ExpressionChanged += ConditionExpression_ExpressionChanged;
        conditionExpressionGroupBox.SizeChanged += ConditionExpressionGroupBox_SizeChanged;
        ResultFilePath.FilePathChanged += OutputFilePathOnFilePathChanged;
        IsEnabledCheckBox.Click += IsEnabledCheckBoxOnClick;
    }

    private void IsEnabledCheckBoxOnClick(object sender, System.Windows.RoutedEventArgs e)
    {
        if (_ModifiedByRefresh || Prompt == null) return;
        // An indeterminate (null) check state is stored as disabled.
        Prompt.IsEnabled = IsEnabledCheckBox.IsChecked ?? false;
    }

    private void OutputFilePathOnFilePathChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || Prompt == null) return;
        Prompt.SetResultToPath = ResultFilePath.FilePath.Path;
    }


    private void ConditionExpressionGroupBox_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
    {
        // Keeps the rule editor at a fixed height of 60 and 70 pixels narrower than the group box,
        // e.g. a width of 400 gives 330.
        conditionExpression.SetRuleEditorHeightandWidth(60, conditionExpressionGroupBox.ActualWidth - 70);
    }

    private void ConditionExpression_ExpressionChanged(object sender, System.EventArgs e)
    {
        if (_ModifiedByRefresh || Prompt == null) return;
        Prompt.ConditionExpression = conditionExpression.Text;
    }

    private void BatchSize_ValueChanged(object sender, System.EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        // An empty numeric field leaves the Prompt's BatchSize unchanged.
        if (batchSize.Value == null) return;
        if (Prompt == null) return;
        Prompt.BatchSize = (int)batchSize.Value.Value;
    }

    private void GroupingField_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (_ModifiedByRefresh || Prompt == null) return;
        Prompt.GroupingField = groupingField.Text;
    }

    private void RunStrategyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_ModifiedByRefresh || Prompt == null) return;
        if (runStrategyType.SelectedItem is null) return;

        // Only a selected PromptRunStrategyType value is applied; any other item is ignored.
        if (runStrategyType.SelectedItem is PromptRunStrategyType enumType)
        {
            Prompt.RunStrategyType = enumType;
        }
    }

    protected override void RefreshView()
    {
        // The interpreter is set before the condition text, so the text is loaded into an editor
        // that already has the new interpreter.
        _ModifiedByRefresh = true;
        UpdateComboBoxes();
        UpdateGroupingField();
        UpdateBatchSize();
        SetInterpreter();
        UpdateConditionExpression();
        UpdateFilePath();
        IsEnabledCheckBox.IsChecked = Prompt.IsEnabled;
        _ModifiedByRefresh = false;
    }

    private void UpdateFilePath()
    {
        ResultFilePath.FilePath = new FilePath(Prompt.SetResultToPath, true);
    }

    private void UpdateConditionExpression()
    {
        conditionExpression.Text = Prompt.ConditionExpression ?? string.Empty;
    }

    private void FillComboBoxes()
    {
        runStrategyType.EnumType = typeof(PromptRunStrategyType);
        runStrategyType.Items.Clear();

        // None is removed so it cannot be chosen; a Prompt whose RunStrategyType is None has no
        // matching item in UpdateComboBoxes.
        var runStrategyTypes = new List<object>(System.Enum.GetValues(typeof(PromptRunStrategyType)).Cast<object>());
        runStrategyTypes.Remove(PromptRunStrategyType.None);
        runStrategyType.ItemsSource = runStrategyTypes;
    }

    private void UpdateBatchSize()
    {
        batchSize.Value = Prompt.BatchSize;
    }

    private void UpdateGroupingField()
    {
        groupingField.Text = Prompt.GroupingField ?? string.Empty;
    }

    private void UpdateComboBoxes()
    {
        runStrategyType.SelectedValue = Prompt.RunStrategyType;
    }


    private void SetInterpreter()
    {
        if (LlmTemplateMeta == null) return;

        // The interpreter is built from the result of CloneWithXmlSerialization, and the trimming
        // below acts on the entries of this interpreter's context.
        var interpreter = PromptVerifier.CreateCompileInterpreter(XmlConverter.CloneWithXmlSerialization(LlmTemplateMeta, false));

        // Finds the first context entry named "LLM", empties its meta children, then empties the
        // children of the MetaObject it references at index 0. A missing entry, meta or child list
        // makes the matching step do nothing.
        void ClearLlmNodeMeta()
        {
            var llmNodeMeta = interpreter.Context?.OfType<NetContextEntry>()
                .FirstOrDefault(entry => entry.ObjectName == "LLM");
            
            if (llmNodeMeta?.Meta?.Children != null)
            {
                llmNodeMeta.Meta.Children.Clear();
            }

            var optionsNode = llmNodeMeta?.Meta?.GetReferencedAt(0) as MetaObject;
            
            optionsNode?.Children?.Clear();
        }
        
        // Removes the reference at index 1 of the "LLMTemplate" entry. It expects that entry's
        // Meta to hold at least two references, and it does nothing when the entry is absent.
        void RemoveLlmTemplateReference()
        {
            var llmTemplateEntry = interpreter.Context?.OfType<NetContextEntry>()
                .FirstOrDefault(entry => entry.ObjectName == "LLMTemplate");
            
            // remove second referenced value at index [1] 
            llmTemplateEntry?.Meta.Referenced.RemoveAt(1);
        }

        ClearLlmNodeMeta();
        RemoveLlmTemplateReference();
        
        conditionExpression.Interpreter = interpreter;
    }
    

}

/// <summary>
/// Each command is built with LLMTemplateBrowser, so that property must be set before any Build
/// method is called.
/// </summary>
public class LLMTemplateMenuBuilder : ToolBarBuilderBase
{
    public LLMGenerationLayoutBrowser LLMTemplateBrowser { get; set; }

    UserInterface.Interfaces.ISelmerelBarManager barmanager
    {
        get { return ToolBarBuilderBase.IdeManager.BarManager; }
    }

    public void BuildLLMTemplateLayoutTreeToolbar(UserInterface.Interfaces.BarControls.ISelmerelToolBar toolBar)
    {
        var links = toolBar.CommandLinks;

        AddLink(links, new LLMTemplateCommandAddReferenceNode(LLMTemplateBrowser), barmanager);
        AddLink(links, new LLMTemplateCommandAddChildNode(LLMTemplateBrowser), barmanager);
        AddLink(links, new LLMTemplateCommandDeleteLayoutNode(LLMTemplateBrowser), barmanager);
        AddLink(links, new LLMTemplateCommandAddPrompt(LLMTemplateBrowser), true, barmanager);
        AddLink(links, new LLMTemplateCommandDeletePrompt(LLMTemplateBrowser), barmanager);
    }

    public IPopupMenuBase BuildLayoutNodePopUpMenu()
    {
        // Each call creates a new menu and adds it to PopupMenus, so calling it again registers
        // another menu.
        var menu = PopupMenuBase.CreateInstance("LayoutNodePopUpMenu", IdeManager);
        var barManager = IdeManager.BarManager;


        AddPopupMenuLink(menu.CommandLinks, new LLMTemplateCommandAddReferenceNode(LLMTemplateBrowser));
        AddPopupMenuLink(menu.CommandLinks, new LLMTemplateCommandAddChildNode(LLMTemplateBrowser));
        AddPopupMenuLink(menu.CommandLinks, new LLMTemplateCommandDeleteLayoutNode(LLMTemplateBrowser));


        barManager.PopupMenus.Add(menu);

        return menu;
    }

    public IPopupMenuBase BuildPromptNodePopUpMenu()
    {
        var menu = PopupMenuBase.CreateInstance("PromptNodePopUpMenu", IdeManager);
        var barManager = IdeManager.BarManager;

        AddPopupMenuLink(menu.CommandLinks, new LLMTemplateCommandAddPrompt(LLMTemplateBrowser));
        AddPopupMenuLink(menu.CommandLinks, new LLMTemplateCommandDeletePrompt(LLMTemplateBrowser));
        // Rename appears only in this popup menu, not in the toolbar built above.
        AddPopupMenuLink(menu.CommandLinks, new LLMTemplateCommandRenamePrompt(LLMTemplateBrowser));

        barManager.PopupMenus.Add(menu);

        return menu;
    }
}
