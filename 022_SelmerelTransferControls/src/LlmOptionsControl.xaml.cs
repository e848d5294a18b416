/*
 * Editor for an LlmModel's settings: which configured LLM it uses, its sampling parameters,
 * streaming, structured output, and how much memory context goes into a request. RefreshView
 * copies the model into the controls and builds four option rows (temperature, top P, max tokens,
 * timeout), which llmOptions displays. After that, each control's handler writes user changes
 * straight back into the model. The shared _ModifiedByRefresh flag is set for the whole refresh,
 * so change events raised while the controls are being filled neither write back nor raise events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
/// Interaction logic for LlmOptionsControl.xaml
/// </summary>
public partial class LlmOptionsControl : BaseUserControlWPF
{
    /// <summary>
    /// These four events are raised from the handlers below before the new value is written. A
    /// subscriber that reads the model therefore still sees the old value.
    /// </summary>
    public event EventHandler? StructuredOutputChanged;
    public event EventHandler? StreamingOptionChanged;
    public event EventHandler? IncludeHistoryChanged;
    public event EventHandler? LlmChanged;
    /// <summary>
    /// True during RefreshView. Every handler returns early while it is set.
    /// </summary>
    private bool _ModifiedByRefresh = false;

    /// <summary>
    /// Holds the option rows that RefreshView rebuilds, and is handed to llmOptions for display.
    /// </summary>
    public AiLlmOptionsControlViewModel OptionsModel { get; } = new AiLlmOptionsControlViewModel();

    public LlmOptionsControl()
    {
        InitializeComponent();
        comboBoxLlms.SelectionChanged += ComboBoxModels_SelectionChanged;
        checkboxStreaming.Click += CheckboxStreaming_Click;
        checkBoxStructuredOutput.Click += CheckBoxStructuredOutput_Click;
        checkBoxIncludeParentsContext.Click += CheckBoxIncludeParentsContext_Click;
        checkBoxIncludeAncestralContext.Click += CheckBoxIncludeAncestralContext_Click;
        checkBoxLimitToolCallsInContext.Click += CheckBoxLimitToolCallsInContext_Click;
        numericBoxIncludeLastNMessages.ValueChanged += NumericBoxIncludeLastNMessages_ValueChanged;
        numericBoxToolCallLimit.ValueChanged += NumericBoxToolCallLimit_ValueChanged;
    }

    private void ComboBoxModels_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        // With no LlmModel there is nothing to update, so neither the event nor the name change
        // happens.
        if(_ModifiedByRefresh || currentInstance is null)
        {
            return;
        }

        LlmChanged?.Invoke(this, EventArgs.Empty);
        currentInstance.Name = comboBoxLlms.SelectedItem.ToString() ?? string.Empty;
    }

    private void NumericBoxIncludeLastNMessages_ValueChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        if (currentInstance != null)
        {
            IncludeHistoryChanged?.Invoke(this, EventArgs.Empty);
            // An empty box stores 0.
            currentInstance.WorkingMemoryContextWindow = MessagesIncluded();
        }
    }

    private void CheckBoxStructuredOutput_Click(object sender, RoutedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        if (currentInstance != null)
        {
            StructuredOutputChanged?.Invoke(this, EventArgs.Empty);
            // Stores the checkbox state read back through the public helper, not the event
            // arguments.
            currentInstance.ReturnsStructuredOutput = IsReturnStructuredOutputSelected();
        }
    }

    private void CheckboxStreaming_Click(object sender, RoutedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        if (currentInstance is not null)
        {
            StreamingOptionChanged?.Invoke(this, EventArgs.Empty);
            currentInstance.StreamResponseToUser = IsStreamingOn();
        }
    }

    private void CheckBoxIncludeParentsContext_Click(object sender, RoutedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        if (currentInstance is not null)
        {
            // This setting, the ancestral context, the tool call limit switch and its number raise
            // no event; they only update Memory.
            currentInstance.Memory.IncludeParentsContext = IsIncludeParentsContextSelected();
        }
    }

    private void CheckBoxIncludeAncestralContext_Click(object sender, RoutedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        if (currentInstance is not null)
        {
            currentInstance.Memory.IncludeAncestralContext = IsIncludeAncestralContextSelected();
        }
    }

    private void CheckBoxLimitToolCallsInContext_Click(object sender, RoutedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        if (currentInstance is not null)
        {
            currentInstance.Memory.LimitToolCallsInContext = IsLimitToolCallsInContextSelected();
        }
    }

    private void NumericBoxToolCallLimit_ValueChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        if (currentInstance is not null)
        {
            // An empty box stores 10, the same default RefreshView shows. The cast drops any
            // fraction.
            currentInstance.Memory.ToolCallLimit = (int)(numericBoxToolCallLimit.Value ?? 10);
        }
    }

    /// <summary>
    /// Method to check what checkboxes are checked
    /// and return a boolean value is so
    /// </summary>
    public bool IsReturnStructuredOutputSelected()
    {
        // An indeterminate (null) check state counts as unchecked, as in the other Is... methods
        // below.
        return checkBoxStructuredOutput.IsChecked.HasValue && checkBoxStructuredOutput.IsChecked.Value;
    }

    /// <summary>
    /// returns true is checkbox for streaming is checked false if unchecked
    /// </summary>
    public bool IsStreamingOn()
    {
        return checkboxStreaming.IsChecked.HasValue && checkboxStreaming.IsChecked.Value;
    }

    /// <summary>
    /// Get number of messages selected to be included
    /// </summary>
    public int MessagesIncluded()
    {
        // An empty box counts as 0, and any fraction is dropped.
        return (int) (numericBoxIncludeLastNMessages.Value ?? 0);
    }

    public bool IsIncludeParentsContextSelected()
    {
        return checkBoxIncludeParentsContext.IsChecked.HasValue && checkBoxIncludeParentsContext.IsChecked.Value;
    }

    public bool IsIncludeAncestralContextSelected()
    {
        return checkBoxIncludeAncestralContext.IsChecked.HasValue && checkBoxIncludeAncestralContext.IsChecked.Value;
    }

    public bool IsLimitToolCallsInContextSelected()
    {
        return checkBoxLimitToolCallsInContext.IsChecked.HasValue && checkBoxLimitToolCallsInContext.IsChecked.Value;
    }

    /// <summary>
    /// Used to update model
    /// </summary>
    public string ChangedLlmName()
    {
        // A null selection gives an empty string.
        return comboBoxLlms.SelectedItem?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Typed view of the base CurrentInstance. It is null when nothing is assigned.
    /// </summary>
    public LlmModel? currentInstance => (LlmModel?) this.CurrentInstance;

    /// <summary>
    /// The option rows are kept as properties so RefreshView can unhook the previous row before it
    /// replaces it.
    /// </summary>
    public AiLlmOptionViewModel TemperatureOption { get; set; }
    public AiLlmOptionViewModel TopPOption { get; set; }
    public AiLlmOptionViewModel MaxTokensOption { get; set; }
    public AiLlmOptionViewModel TimeoutOption { get; set; }

    protected override void RefreshView()
    {
        // Set before base.RefreshView so that any handler fired while controls are refilled
        // returns early. It is cleared only at the very end.
        _ModifiedByRefresh = true;
        base.RefreshView();

        // The rows are rebuilt from scratch on each refresh, so the list always holds exactly the
        // four rows added below.
        OptionsModel.LlmOptions.Clear();

        var instance = currentInstance;
        
        // Without a model, each option falls back to its recommended value; for example,
        // temperature is 0.5 within 0 to 2 in steps of 0.1.
        var temperatureOption = new AiLlmOptionViewModel
        {
            Header = "Temperature",
            OptionValue = instance?.Parameters.Temperature ?? 0.5,
            Description = "Recommended: Temperature: 0.5",
            ChangeValue = 0.1,
            MaxValue = 2,
            MinValue = 0,
        };
        OptionsModel.LlmOptions.Add(temperatureOption);
        if (TemperatureOption is not null)
        {
            // Unhooking the old row means each refresh leaves only the current row object wired to
            // this control.
            TemperatureOption.PropertyChanged -= TemperatureOption_PropertyChanged;
        }

        TemperatureOption = temperatureOption;
        TemperatureOption.PropertyChanged += TemperatureOption_PropertyChanged;

        var topPOption = new AiLlmOptionViewModel
        {
            Header = "Top P",
            OptionValue = instance?.Parameters.TopP ?? 0.5,
            Description = "Recommended: Top P: 0.5",
            ChangeValue = 0.1,
            MaxValue = 1,
            MinValue = 0,
        };
        OptionsModel.LlmOptions.Add(topPOption);

        if (TopPOption is not null)
        {
            TopPOption.PropertyChanged -= TopPOption_PropertyChanged;
        }

        TopPOption = topPOption;
        TopPOption.PropertyChanged += TopPOption_PropertyChanged;

        // This option has no practical upper bound, and its handler casts the value to int.
        var maxTokensOption = new AiLlmOptionViewModel
        {
            Header = "Max Tokens",
            OptionValue = instance?.Parameters.MaxTokens ?? 4096,
            Description = "Recommended: Max Tokens: 4096",
            ChangeValue = 1,
            MinValue = 0,
            MaxValue = double.MaxValue
        };
        OptionsModel.LlmOptions.Add(maxTokensOption);

        if (MaxTokensOption is not null)
        {
            MaxTokensOption.PropertyChanged -= MaxTokensOption_PropertyChanged;
        }

        MaxTokensOption = maxTokensOption;
        MaxTokensOption.PropertyChanged += MaxTokensOption_PropertyChanged;

        // Timeout is limited to 120 to 600 and is also stored as an int.
        var timeoutOption = new AiLlmOptionViewModel
        {
            Header = "Timeout",
            OptionValue = instance?.Parameters.Timeout ?? 120,
            Description = "Recommended: Timeout: 120",
            ChangeValue = 1,
            MaxValue = 600,
            MinValue = 120
        };
        OptionsModel.LlmOptions.Add(timeoutOption);

        if (TimeoutOption is not null)
        {
            TimeoutOption.PropertyChanged -= TimeoutOption_PropertyChanged;
        }

        TimeoutOption = timeoutOption;
        TimeoutOption.PropertyChanged += TimeoutOption_PropertyChanged;

        // Assigned after all four rows are in the list.
        llmOptions.CurrentInstance = OptionsModel;

        try
        {
            // The null-conditional chain yields null when there is no server list, current server
            // or general configuration, which leaves the combo empty.
            IEnumerable<string>? llmConfigurations = JaldaLinContext.Client.Servers?.Current?.GeneralConfigurations
                ?.LlmConfigurations.Select(x => x.Name);
            comboBoxLlms.ItemsSource = llmConfigurations;
            
            // A blank model name selects the first configured LLM. For example, with Name "" and
            // configurations "A" and "B", the combo shows "A", but because the flag is set the
            // model's Name stays empty until the user picks one.
            var llmName = string.IsNullOrWhiteSpace(currentInstance?.Name)
                ? llmConfigurations?.FirstOrDefault()
                : currentInstance.Name;
            comboBoxLlms.SelectedItem = llmName;
        }
        catch(Exception e)
        {
            // Any failure here is reported to the user, and the rest of the refresh still runs.
            InfoBoxWPF.ShowError(e, "Unable to load llms: " + e.Message, System.Windows.Window.GetWindow(this));
        }

        // Comparing with true turns a missing model into unchecked. In WPF, setting IsChecked in
        // code raises no Click, so these lines never reach the click handlers.
        checkboxStreaming.IsChecked = currentInstance?.StreamResponseToUser == true;
        checkBoxStructuredOutput.IsChecked = currentInstance?.ReturnsStructuredOutput == true;
        // With no model the box is left empty, which MessagesIncluded reads as 0.
        numericBoxIncludeLastNMessages.Value = currentInstance?.WorkingMemoryContextWindow;
        checkBoxIncludeParentsContext.IsChecked = currentInstance?.Memory.IncludeParentsContext == true;
        checkBoxIncludeAncestralContext.IsChecked = currentInstance?.Memory.IncludeAncestralContext == true;
        checkBoxLimitToolCallsInContext.IsChecked = currentInstance?.Memory.LimitToolCallsInContext == true;
        // Setting this value raises ValueChanged, which the still-set flag ignores.
        numericBoxToolCallLimit.Value = currentInstance?.Memory.ToolCallLimit ?? 10;
        _ModifiedByRefresh = false;
    }

    private void MaxTokensOption_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Any PropertyChanged from the row writes the value back, not only a change to
        // OptionValue.
        if (_ModifiedByRefresh || currentInstance is null || this.MaxTokensOption is null)
        {
            return;
        }

        // The cast truncates, so 4096.7 is stored as 4096.
        currentInstance.Parameters.MaxTokens = (int)this.MaxTokensOption.OptionValue;
    }

    private void TopPOption_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (_ModifiedByRefresh || currentInstance is null || this.TopPOption is null)
        {
            return;
        }

        currentInstance.Parameters.TopP = this.TopPOption.OptionValue;
    }

    private void TemperatureOption_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (_ModifiedByRefresh || currentInstance is null || this.TemperatureOption is null)
        {
            return;
        }

        currentInstance.Parameters.Temperature = this.TemperatureOption.OptionValue;
    }

    private void TimeoutOption_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (_ModifiedByRefresh || currentInstance is null || this.TimeoutOption is null)
        {
            return;
        }

        // Truncated to whole seconds the same way as MaxTokens.
        currentInstance.Parameters.Timeout = (int)this.TimeoutOption.OptionValue;
    }
}
