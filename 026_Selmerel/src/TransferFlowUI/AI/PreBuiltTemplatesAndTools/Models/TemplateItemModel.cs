/*
 * Carries one catalog template for display: its title, description, category name and file path.
 * The template service fills it from server catalog data, and each notifying setter passes the old
 * and new values to OnPropertyChanged.
 */
using Selmerel.BaseControls;

namespace Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Models;

public class TemplateItemModel : ViewModelBase
{
    private string _title = string.Empty;
    private string _description = string.Empty;
    private string _category = string.Empty;
    private string _templatePath = string.Empty;

    public string Title
    {
        get => _title;
        set
        {
            var old = _title;
            _title = value;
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
    
    public string TemplatePath
    {
        get => _templatePath;
        set
        {
            var old = _templatePath;
            _templatePath = value;
            OnPropertyChanged(old, value);
        }
    }
    
    /// <summary>
    /// Plain auto-property with no change call; only the artifact-path lookup in the template
    /// service sets it, so items from the category listing keep it null.
    /// </summary>
    public string? ArtifactPath { get; set; }
}
