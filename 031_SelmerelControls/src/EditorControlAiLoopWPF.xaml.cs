/*
 * Edits an AI loop flow item. The loop type chosen in the combo decides which of the counter, data
 * source and Python containers is visible. For ForEach and While it also points the Python editor
 * at that type's own code object, and each text edit is written back to it. The other settings
 * bind through AiLoopViewModel, set as DataContext in RefreshView, which keeps IncrementBy and
 * StartValue no larger than MaxIterations. The _ModifiedByRefresh flag stops both handlers from
 * acting while RefreshView repopulates the controls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Controls;

/// <summary>
///     Interaction logic for EditorControlAiLoopWPF.xaml
/// </summary>
public partial class EditorControlAiLoopWPF : BaseDataFlowItemEditorControlWPF
{
    public EditorControlAiLoopWPF()
    {
        InitializeComponent();
        comboBoxLoopType.SelectionChanged += ComboBoxLoopType_SelectionChanged;
        pythonEditor.TextChanged += PythonEditor_TextChanged;

    }

    /// <summary>
    /// Reads the type from the model, not from the combo's new selection.
    /// </summary>
    private void ComboBoxLoopType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }
        SetLoopTypeControls(currentInstance.LoopSourceType);
    }

    private void SetLoopTypeControls(AiLoopSourceType type)
    {
        // Any type other than the four named ones collapses all three containers. Counter and
        // DataSource leave the Python editor on its previous target, but hidden.
        CounterContainer.Visibility = type == AiLoopSourceType.Counter ? Visibility.Visible : Visibility.Collapsed;
        DatasourceContainer.Visibility = type == AiLoopSourceType.DataSource ? Visibility.Visible : Visibility.Collapsed;
        PythonCodeContainer.Visibility = type is AiLoopSourceType.ForEach or AiLoopSourceType.While ? Visibility.Visible : Visibility.Collapsed;
        if (currentInstance is not null)
        {
            if (currentInstance.LoopSourceType == AiLoopSourceType.ForEach)
            {
                pythonEditor.CurrentInstance = currentInstance.ForEachPythonCode;
            }

            if (currentInstance.LoopSourceType == AiLoopSourceType.While)
            {
                pythonEditor.CurrentInstance = currentInstance.WhilePythonCode;
            }
        }

    }

    /// <summary>
    /// A direct cast: an action of another type throws here, while a null action yields null.
    /// </summary>
    private AiFlowItemDataLoop currentInstance => (AiFlowItemDataLoop)Action;

    private void PythonEditor_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Text goes only into the code object of the current type, so ForEach and While code are
        // kept apart. Other types drop the edit.
        if (currentInstance is not null)
        {
            if (currentInstance.LoopSourceType == AiLoopSourceType.ForEach)
            {
                currentInstance.ForEachPythonCode.PythonCode = pythonEditor.EditorText;
            }

            if (currentInstance.LoopSourceType == AiLoopSourceType.While)
            {
                currentInstance.WhilePythonCode.PythonCode = pythonEditor.EditorText;
            }
        }
    }

    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;
        base.RefreshView();

        var dsActions = JaldaLinContext.ProjectController?.GetAllSharedActionsWithSource();


        // The data source choices are the file names, without extension, of shared actions that
        // have a source. ItemsSource is null when there is no project controller.
        comboboxDatasourceName.ItemsSource = dsActions?.Select(source => FilePath.GetFileNameWithoutExtension(source.UncPath)).ToArray();
        comboBoxLoopType.EnumType = typeof(AiLoopSourceType);
        pythonEditor.FileContextProvider = DesignerContext;
        if (currentInstance is not null)
        {
            if (currentInstance.LoopSourceType == AiLoopSourceType.ForEach)
            {
                pythonEditor.CurrentInstance = currentInstance.ForEachPythonCode;
            }

            if (currentInstance.LoopSourceType == AiLoopSourceType.While)
            {
                pythonEditor.CurrentInstance = currentInstance.WhilePythonCode;
            }
        }

        // A new view model is created on every refresh, so the bindings always target the current
        // action.
        DataContext = new AiLoopViewModel(currentInstance);
        // The loop type controls are set only when an instance is assigned.
        if (currentInstance is not null)
        {
            SetLoopTypeControls(currentInstance.LoopSourceType);
        }
        _ModifiedByRefresh = false;

    }
}

/// <summary>
/// Adapts AiFlowItemDataLoop for binding. Each setter writes the model first, then raises a change
/// notification with the old and new values.
/// </summary>
public class AiLoopViewModel: Selmerel.BaseControls.ViewModelBase
{
    public AiFlowItemDataLoop Model;

    public AiLoopViewModel(AiFlowItemDataLoop itemDataLoop)
    {
        Model = itemDataLoop;
    }

    /// <summary>
    /// Exposed as the enum's description text for display. The setter maps the description back to
    /// the enum value.
    /// </summary>
    public string LoopSourceType
    {

        get
        {
            return EnumProcessor.GetDescription(typeof(AiLoopSourceType), Model.LoopSourceType);
        }
        set
        {
            var oldValue = LoopSourceType;
            Model.LoopSourceType = (AiLoopSourceType)EnumProcessor.GetValueForDescription(typeof(AiLoopSourceType), value);
            OnPropertyChanged(oldValue, LoopSourceType, nameof(LoopSourceType));
        }
    }

    public int MaxParallelExecutions
    {
        get => Model.MaxParallelExecutions;
        set
        {
            var oldvalue = Model.MaxParallelExecutions;
            Model.MaxParallelExecutions = value;
            OnPropertyChanged(oldvalue, Model.MaxParallelExecutions, nameof(MaxParallelExecutions));
        }
    }

    public string DataSourceName
    {
        get => Model.DataSourceName;
        set
        {
            var oldvalue = Model.DataSourceName;
            Model.DataSourceName = value;
            OnPropertyChanged(oldvalue, Model.DataSourceName, nameof(DataSourceName));
        }
    }

    /// <summary>
    /// Lowering the limit also pulls IncrementBy and StartValue down to it. With IncrementBy 10 and
    /// StartValue 7, setting 5 stores 5 in all three and raises a notification for each one
    /// changed.
    /// </summary>
    public int MaxIterations
    {
        get => Model.MaxIterations;
        set
        {
            var oldvalue = Model.MaxIterations;
            Model.MaxIterations = value;
            if (Model.IncrementBy > value)
            {
                var oldIncrement = Model.IncrementBy;
                Model.IncrementBy = value;
                OnPropertyChanged(oldIncrement, Model.IncrementBy, nameof(Model.IncrementBy));
            }

            if (Model.StartValue > value)
            {
                var oldStart = Model.StartValue;
                Model.StartValue = value;
                OnPropertyChanged(oldStart, Model.StartValue, nameof(StartValue));
            }

            OnPropertyChanged(oldvalue, Model.MaxIterations, nameof(MaxIterations));
        }
    }

    public bool AllowParallelExecution
    {
        get => Model.AllowParallelExecution;
        set
        {
            var oldvalue = Model.AllowParallelExecution;
            Model.AllowParallelExecution = value;
            OnPropertyChanged(oldvalue, Model.AllowParallelExecution, nameof(AllowParallelExecution));
        }
    }

    /// <summary>
    /// Clamped from above only: setting 20 with MaxIterations 10 stores 10, and the notification
    /// carries the stored value.
    /// </summary>
    public int IncrementBy
    {
        get => Model.IncrementBy;
        set
        {
            var oldvalue = Model.IncrementBy;
            var maxValue = Math.Min(value, Model.MaxIterations);
            Model.IncrementBy = maxValue;
            OnPropertyChanged(oldvalue, Model.IncrementBy, nameof(IncrementBy));
        }
    }

    /// <summary>
    /// Uses the same upper clamp as IncrementBy, and no lower bound is applied.
    /// </summary>
    public int StartValue
    {
        get => Model.StartValue;
        set
        {
            var oldvalue = Model.StartValue;
            var max = Math.Min(value, Model.MaxIterations);
            Model.StartValue = max;
            OnPropertyChanged(oldvalue, Model.StartValue, nameof(StartValue));
        }
    }

}
