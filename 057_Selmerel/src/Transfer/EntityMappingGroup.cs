/*
 * Groups the field mappings between one source entity and one target entity. Every setter raises
 * PropertyChanged, even when the assigned value equals the current one.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Selmerel.Transfer;

public class EntityMappingGroup : INotifyPropertyChanged
{
    private string _sourceEntity;
    private string _targetEntity;
    private ObservableCollection<EntityMapping> _entityMappings;

    public string SourceEntity
    {
        get => _sourceEntity;
        set
        {
            _sourceEntity = value;
            OnPropertyChanged(nameof(SourceEntity));
        }
    }

    public string TargetEntity
    {
        get => _targetEntity;
        set
        {
            _targetEntity = value;
            OnPropertyChanged(nameof(TargetEntity));
        }
    }

    public ObservableCollection<EntityMapping> EntityMappings
    {
        get => _entityMappings;
        set
        {
            // Replacing the collection raises a notification, but this class does not report
            // changes made inside the collection.
            _entityMappings = value;
            OnPropertyChanged(nameof(EntityMappings));
        }
    }

    public EntityMappingGroup()
    {
        // Starts empty so EntityMappings is not null until a caller assigns one; the setter itself
        // accepts null.
        _entityMappings = new ObservableCollection<EntityMapping>();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
