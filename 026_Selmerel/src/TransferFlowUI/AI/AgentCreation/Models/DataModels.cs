/*
 * Defines the objects behind agent creation: an AgentCreationContext that collects the user's
 * choices, and the bindable AgentModel, TemplateCategory, Template, ToolModel and ToolFunction
 * items. Every bindable class keeps each value in a backing field and raises PropertyChanged from
 * the setter without comparing old and new values, so assigning the same value still notifies.
 * Categories own lists of templates, and tools own lists of functions. Their counts and "has
 * selected" flags are computed when read. A child's IsSelected change raises its event only on the
 * child, so the parent's notify method must be called after selections change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.AI.AgentCreation.Services;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Models;

/// <summary>
/// Plain state holder with no change notification. The list properties start empty, so callers can
/// add to them without a null check. The agent type starts as Custom and generation starts switched
/// off.
/// </summary>
public class AgentCreationContext
{
    public string TaskDescription { get; set; }
    public string SelectedTemplate { get; set; }
    public TemplateCategory SelectedTemplateCategory { get; set; }
    public Template SelectedTemplateModel { get; set; }
    public List<ToolModel> SelectedTools { get; set; } = new List<ToolModel>();
    public List<ToolFunction> SelectedFunctions { get; set; } = new List<ToolFunction>();
    public List<string> Functions { get; set; } = new List<string>();
    public AgentType SelectedAgentType { get; set; } = AgentType.Custom;
    public bool IsGenerating { get; set; } = false;
}

/// <summary>
/// Bindable summary of an existing agent, with a display-ready age text derived from CreatedDate.
/// </summary>
public class AgentModel : INotifyPropertyChanged
{
    private string _name;
    private string _description;
    private System.DateTime _createdDate;
    private AgentType _type;
    private bool _isSelected;

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    public string Description
    {
        get => _description;
        set
        {
            _description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    public System.DateTime CreatedDate
    {
        get => _createdDate;
        set
        {
            _createdDate = value;
            OnPropertyChanged(nameof(CreatedDate));
        }
    }

    public AgentType Type
    {
        get => _type;
        set
        {
            _type = value;
            OnPropertyChanged(nameof(Type));
        }
    }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            OnPropertyChanged(nameof(IsSelected));
        }
    }

    /// <summary>
    /// Recomputed against the current clock on every read, so the text can change over time without
    /// any property being set.
    /// </summary>
    public string CreatedDateText => GetCreatedDateText();

    private string GetCreatedDateText()
    {
        // TimeSpan.Days counts whole days and drops the remainder. An agent created 36 hours ago
        // gives 1 and shows "Yesterday", and one created 23 hours ago gives 0 and shows "Today"
        // even if that was on the previous calendar date.
        var days = (System.DateTime.Now - CreatedDate).Days;
        
        // Ages of 2 to 7 days read as "N days ago". From 8 days on, the date is shown as
        // abbreviated month, two-digit day and four-digit year, formatted with the current
        // culture.
        return days switch
        {
            0 => "Today",
            1 => "Yesterday",
            _ when days <= 7 => $"{days} days ago",
            _ => CreatedDate.ToString("MMM dd, yyyy")
        };
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The null-conditional invoke makes this a no-op while nothing is subscribed.
    /// </summary>
    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

/// <summary>
/// Bindable group of templates with a name, description, icon and tags, which also reports whether
/// any of its templates is selected.
/// </summary>
public class TemplateCategory : INotifyPropertyChanged
{
    private string _name;
    private string _description;
    private string _icon;
    private bool _isSelected;
    private List<Template> _templates;
    private List<string> _tags;

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    public string Description
    {
        get => _description;
        set
        {
            _description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    public string Icon
    {
        get => _icon;
        set
        {
            _icon = value;
            OnPropertyChanged(nameof(Icon));
        }
    }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            OnPropertyChanged(nameof(IsSelected));
        }
    }

    public List<Template> Templates
    {
        // Created on first read, so the getter never returns null, even after the property was set
        // to null. Creating the list this way raises no notification.
        get => _templates ?? (_templates = new List<Template>());
        set
        {
            // Replacing the list also notifies the two derived properties, because both are
            // computed from it.
            _templates = value;
            OnPropertyChanged(nameof(Templates));
            OnPropertyChanged(nameof(HasSelectedTemplate));
            OnPropertyChanged(nameof(TemplatesCount));
        }
    }

    public List<string> Tags
    {
        get => _tags ?? (_tags = new List<string>());
        set
        {
            _tags = value;
            OnPropertyChanged(nameof(Tags));
        }
    }

    /// <summary>
    /// Both values are computed from Templates on every read. An IsSelected change on a single
    /// template raises an event only on that template, so bindings to these values refresh only
    /// when Templates is replaced or NotifyFunctionSelectionChanged is called.
    /// </summary>
    public bool HasSelectedTemplate => Templates.Any(t => t.IsSelected);
    public int TemplatesCount => Templates.Count;

    /// <summary>
    /// Triggers property change notifications for selection-dependent properties.
    /// </summary>
    internal void NotifyFunctionSelectionChanged()
    {
        OnPropertyChanged(nameof(HasSelectedTemplate));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

/// <summary>
/// Bindable entry for one template, identified by a name and a file path, with its own selection
/// flag.
/// </summary>
public class Template : INotifyPropertyChanged
{
    private string _name;
    private string _description;
    private string _filePath;
    private bool _isSelected;

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    public string Description
    {
        get => _description;
        set
        {
            _description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    public string FilePath 
    {
        get => _filePath;
        set
        {
            _filePath = value;
            OnPropertyChanged(nameof(FilePath));
        }
    }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            OnPropertyChanged(nameof(IsSelected));
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

/// <summary>
/// Bindable group of functions that forms one selectable tool, with a selected-function count
/// derived from its children.
/// </summary>
public class ToolModel : INotifyPropertyChanged
{
    private string _name;
    private string _description;
    private string _icon;
    private bool _isSelected;
    private List<ToolFunction> _functions;

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    public string Description
    {
        get => _description;
        set
        {
            _description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    public string Icon
    {
        get => _icon;
        set
        {
            _icon = value;
            OnPropertyChanged(nameof(Icon));
        }
    }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            OnPropertyChanged(nameof(IsSelected));
        }
    }

    public List<ToolFunction> Functions
    {
        // Same lazy creation as the other list properties, so the count properties below never see
        // a null list.
        get => _functions ?? (_functions = new List<ToolFunction>());
        set
        {
            // Replacing the list notifies the count and the flag too, since both derive from it.
            _functions = value;
            OnPropertyChanged(nameof(Functions));
            OnPropertyChanged(nameof(SelectedFunctionCount));
            OnPropertyChanged(nameof(HasSelectedFunctions));
        }
    }

    /// <summary>
    /// FindAll builds a new list on each read and counts it. With three functions of which two are
    /// selected, the count is 2 and HasSelectedFunctions is true. Child selection changes reach
    /// these bindings only through NotifyFunctionSelectionChanged.
    /// </summary>
    public int SelectedFunctionCount => Functions.FindAll(f => f.IsSelected).Count;
    public bool HasSelectedFunctions => SelectedFunctionCount > 0;

    /// <summary>
    /// Triggers property change notifications for selection-dependent properties.
    /// </summary>
    internal void NotifyFunctionSelectionChanged()
    {
        OnPropertyChanged(nameof(SelectedFunctionCount));
        OnPropertyChanged(nameof(HasSelectedFunctions));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

/// <summary>
/// Bindable entry for a single function inside a tool, carrying its own selection flag.
/// </summary>
public class ToolFunction : INotifyPropertyChanged
{
    private string _name;
    private string _description;
    private bool _isSelected;

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    public string Description
    {
        get => _description;
        set
        {
            _description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            OnPropertyChanged(nameof(IsSelected));
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
