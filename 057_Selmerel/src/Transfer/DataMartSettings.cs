/*
 * Holds persistable data mart settings: a list of data marts, each with a name, a fact table,
 * chosen columns with aliases, a connection file and a data model file. DbInfo reads the
 * connection file as a shared action, takes its first action, derives database info from it and
 * caches the result until ConnectionPath is replaced. SelectedDataModel has no cache and loads the
 * data model file again on every read.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class DataMartSettings : PersistableBase
{
    public List<DataMart> DataMarts = new List<DataMart>();
}

public class DataMart
{
    private DatabaseInfo _dbInfo;
    private FilePath _connectionPath = new FilePath();

    public List<SelectedColumn> SelectedColumns = new List<SelectedColumn>();

    public FilePath DataModelFile { get; set; } = new FilePath();

    public DataMart(string name)
    {
        Name = name;
    }

    public DataMart()
    {
    }

    public string Name { get; set; }

    public string FactTableName { get; set; }

    public FilePath ConnectionPath
    {
        get => _connectionPath;
        set
        {
            _connectionPath = value;
            // Clearing the cache makes the next DbInfo read load from the new path instead of
            // returning info for the old one.
            _dbInfo = null;
        }
    }

    public DatabaseInfo DbInfo
    {
        get
        {
            if (_dbInfo is not null)
            {
                return _dbInfo;
            }

            // An empty path gives null without caching, so a later read tries again.
            if (string.IsNullOrEmpty(ConnectionPath.UncPath))
            {
                return null;
            }

            var persister = new SharedActionPersister(null, false, null);
            SharedAction sharedAction = persister.LoadXmlFromFile(ConnectionPath.UncPath);
            FlowDocumentItemAction action = sharedAction?.Actions.FirstOrDefault();
            // A missing shared action or an empty action list leaves the cache null, so every read
            // retries the file load until a result is found.
            _dbInfo = action == null ? null : CommonPushdownMethods.GetDbInfo(action);
            return _dbInfo;
        }
        // A value set here is returned as is until ConnectionPath is replaced.
        set => _dbInfo = value;
    }

    public DataModelDocument SelectedDataModel
    {
        get
        {
            if (string.IsNullOrEmpty(DataModelFile.UncPath))
            {
                return null;
            }

            // Each read returns a newly loaded document; the explicit cast throws
            // InvalidCastException if the file loads as another non-null document type.
            return (DataModelDocument)FlowDocument.Load(DataModelFile.UncPath, null, null);
        }
    }
}

public class SelectedColumn
{
    public SelectedColumn(string name, string alias)
    {
        Name = name;
        Alias = alias;
    }

    public SelectedColumn()
    {
    }

    public string Name { get; set; }

    public string Alias { get; set; }
}
