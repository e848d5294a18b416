/*
 * Defines persisters for data mart settings, dataprep documents and data model sync settings. Each
 * one passes two names to the base persister, and its CreateObject returns a new empty instance of
 * the type it handles. Two of them add a step. Before a dataprep document is saved, an empty
 * description is filled from the file name. After sync settings are loaded, their entities are
 * synced unless the persister is verifying.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class DataMartSettingsDocumentPersister : ObjectPersister<DataMartSettings>
{
    public DataMartSettingsDocumentPersister()
        : base(Localizable.Strings.DataMartSettings1, Localizable.Strings.DataMartSettings)
    {
    }

    protected override DataMartSettings CreateObject(CPTopObject cpo)
    {
        return new DataMartSettings();
    }
}

public class DataprepPersister : ObjectPersister<DataprepDocument>
{
    public DataprepPersister(IProjectContext repository = null, bool isRuntime = false)
        : base("Dataprep Document", "Dataprep")
    {
        IsRuntime = isRuntime;
        // The repository may be null because the parameter defaults to null.
        Archive = repository;
    }

    protected override void PerformPreSave(DataprepDocument obj, string filePath)
    {
        if (string.IsNullOrEmpty(obj.Description))
        {
            // For example, saving to "Orders.xml" with no description sets the description to
            // "Orders".
            obj.Description = FilePath.GetFileNameWithoutExtension(filePath);
        }
        // The description is filled in before the base pre-save runs, so the base step sees the
        // value.
        base.PerformPreSave(obj, filePath);
    }

    protected override DataprepDocument CreateObject(CPTopObject cpo)
    {
        return new DataprepDocument();
    }
}

public class LoadSettingsDocumentPersister : ObjectPersister<DataModelSyncSetting>
{
    public LoadSettingsDocumentPersister() : base("DataModelSyncSetting", "DataModelSyncSetting")
    {
    }

    protected override void PerformPreSave(DataModelSyncSetting obj, string filePath)
    {
        base.PerformPreSave(obj, filePath);
    }

    protected override void PerformPostLoad(DataModelSyncSetting obj, string filePath)
    {
        base.PerformPostLoad(obj, filePath);
        // When verifying, the sync step is skipped, and the loaded object keeps the entities it
        // was read with.
        if (!IsVerifying)
        {
            obj.SyncEntities();
        }
    }

    protected override DataModelSyncSetting CreateObject(CPTopObject cpo)
    {
        return new DataModelSyncSetting();
    }
}
