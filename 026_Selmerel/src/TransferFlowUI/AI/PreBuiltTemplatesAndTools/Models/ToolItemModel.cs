/*
 * Describes one catalog tool listed in the tools view model, where the name, description and
 * category are searched and the category drives the filter.
 */
using Selmerel.BaseControls;

namespace Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Models;

public class ToolItemModel : ViewModelBase
{
    private string _name = string.Empty;
    private string _description = string.Empty;
    private string _path = string.Empty;
    private string _category = string.Empty;

    public string Name
    {
        get => _name;
        set
        {
            var old = _name;
            _name = value;
            OnPropertyChanged(old, value);
        }
    }

    public string Description
    {
        get => _description;
        set
        {
            var old = _description;
            _description = value;
            OnPropertyChanged(old, value);
        }
    }

    /// <summary>
    /// Source location of the tool file; adding the tool to a project checks that it exists,
    /// downloads it, and reuses its file name inside the project directory.
    /// </summary>
    public string Path
    {
        get => _path;
        set
        {
            var old = _path;
            _path = value;
            OnPropertyChanged(old, value);
        }
    }

    public string Category
    {
        get => _category;
        set
        {
            var old = _category;
            _category = value;
            OnPropertyChanged(old, value);
        }
    }
}
