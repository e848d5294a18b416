/*
 * Holds a mapping between a source and a target data model: the use case, both model paths, a
 * source system key and groups of entity mappings. Each property setter raises PropertyChanged.
 * ApplyChanges copies a mapping transaction's values through those setters, so applying one
 * transaction raises one notification per property. Persistence goes through a mapping persister.
 */
using System;
using Selmerel.Core;
using Selmerel.Persistence;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Selmerel.Transfer;

public class DataModelMappingDocument : ObservedDocument, INotifyPropertyChanged
{
    private MappingUseCase _useCase;
    private string _sourceDataModelPath;
    private string _sourceSystemKey;
    private string _targetDataModelPath;
    private ObservableCollection<EntityMappingGroup> _entityMappingGroups;

    /// <summary>
    /// Declared with new, so it hides the inherited PropertyChanged member. OnPropertyChanged
    /// raises only this event, so handlers attached through the base type do not receive these
    /// notifications.
    /// </summary>
    public new event PropertyChangedEventHandler PropertyChanged;

    public MappingUseCase UseCase
    {
        get => _useCase;
        set
        {
            _useCase = value;
            OnPropertyChanged(nameof(UseCase));
        }
    }

    public string SourceDataModelPath
    {
        get => _sourceDataModelPath;
        set
        {
            _sourceDataModelPath = value;
            OnPropertyChanged(nameof(SourceDataModelPath));
        }
    }

    public string SourceSystemKey
    {
        get => _sourceSystemKey;
        set
        {
            _sourceSystemKey = value;
            OnPropertyChanged(nameof(SourceSystemKey));
        }
    }

    public string TargetDataModelPath
    {
        get => _targetDataModelPath;
        set
        {
            _targetDataModelPath = value;
            OnPropertyChanged(nameof(TargetDataModelPath));
        }
    }

    public ObservableCollection<EntityMappingGroup> EntityMappingGroups
    {
        get => _entityMappingGroups;
        set
        {
            _entityMappingGroups = value;
            OnPropertyChanged(nameof(EntityMappingGroups));
        }
    }

    public DataModelMappingDocument()
    {
        // Starts with an empty collection so EntityMappingGroups is not null before a transaction
        // or a setter replaces it.
        _entityMappingGroups = new ObservableCollection<EntityMappingGroup>();
    }

    protected override Type DocumentTransactionType => typeof(DataModelMappingTransaction);

    public override void ApplyChanges(DocumentTransactionBase transaction)
    {
        // Transactions of any other type are ignored.
        if (transaction is DataModelMappingTransaction mappingTransaction)
        {
            UseCase = mappingTransaction.UseCase;
            SourceDataModelPath = mappingTransaction.SourceDataModelPath;
            SourceSystemKey = mappingTransaction.SourceSystemKey;
            TargetDataModelPath = mappingTransaction.TargetDataModelPath;
            // The transaction's mappings are copied into a new collection, so later changes to
            // that collection leave the transaction's list as it was.
            EntityMappingGroups = new ObservableCollection<EntityMappingGroup>(mappingTransaction.EntityMappings);
        }
    }

    public override IObjectPersister CreatePersister(IProjectContext repository = null)
    {
        return new MappingDocumentPersister(repository);
    }

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
