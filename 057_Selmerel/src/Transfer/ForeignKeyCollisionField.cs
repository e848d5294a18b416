/*
 * One child-table field involved in a foreign key name collision, together with the resolution
 * chosen for it and an optional new name. EntityField is fixed at construction. ResolutionType and
 * NewName raise PropertyChanged on every set, even when the value does not change.
 */
using System.ComponentModel;

namespace Selmerel.Transfer
{
    public class ForeignKeyCollisionField : INotifyPropertyChanged
    {
        public ForeignKeyCollisionField(DbLayoutField entityField)
        {
            EntityField = entityField;
        }

        /// <summary>
        /// Set after construction; ForeignKeyCollisionInfo.Create fills it with the relationship
        /// element whose name matches the field.
        /// </summary>
        public FlowDocumentRelationshipElement RelationshipField { get; set; }

        public DbLayoutField EntityField { get; }

        ForeignKeyCollisionResolutionType _resolutionType;

        string _newName;

        public ForeignKeyCollisionResolutionType ResolutionType
        {
            get => _resolutionType;
            set
            {
                _resolutionType = value;
                OnPropertyChanged(nameof(ResolutionType));
            }
        }

        public string NewName
        {
            get => _newName;
            set
            {
                _newName = value;
                OnPropertyChanged(nameof(NewName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
