/*
 * A bindable row for a resource grid. Each property setter stores the new value and raises
 * PropertyChanged with that property's name, but only when the value actually differs, so bound
 * views update once per real change.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace Selmerel.ServerManager;

public class ResourceGridRow : INotifyPropertyChanged
{
    #region Private Members

    private string url;
    /// <summary>
    /// Rows start visible.
    /// </summary>
    private bool visible = true;
    private string description;
    private string toolTip;
    private string urlComplete;
    
    private ImageSource method;
    private ImageSource permission;

    #endregion

    #region PublicProperties

    public string Url
    {
        get => url;
        set
        {
            if (url != value)
            {
                url = value;
                // The name is passed as a literal and must match the property name for bindings to
                // update. Renaming a property means changing its string too.
                OnPropertyChanged("Url");
            }
        }
    }

    public bool Visible
    {
        get => visible;
        set
        {
            if (visible != value)
            {
                visible = value;
                OnPropertyChanged("Visible");
            }
        }
    }
    
    public string Description
    {
        get => description;
        set
        {
            if (description != value)
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }
    }
    
    public string ToolTip
    {
        get => toolTip;
        set
        {
            if (toolTip != value)
            {
                toolTip = value;
                OnPropertyChanged("ToolTip");
            }
        }
    }
    
    public string URLComplete
    {
        get => urlComplete;
        set
        {
            if (urlComplete != value)
            {
                urlComplete = value;
                OnPropertyChanged("URLComplete");
            }
        }
    }
    
    public ImageSource Method
    {
        get => method;
        set
        {
            if (method != value)
            {
                method = value;
                OnPropertyChanged("Method");
            }
        }
    }
    
    public ImageSource Permission
    {
        get => permission;
        set
        {
            if (permission != value)
            {
                permission = value;
                OnPropertyChanged("Permission");
            }
        }
    }

    #endregion

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Does nothing when no handler is subscribed.
    /// </summary>
    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
