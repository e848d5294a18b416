/*
 * A data model layout that, when DataModelSource is UseSpecified (its default), loads its model
 * from the document at the resolved path and builds its source metadata from its own copy of the
 * model's object tree. Any other source falls back to the base behaviour. It reports
 * RecordType.Query and creates a QueryLayout.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class FileBasedDataModelLayout : DataModelLayoutBase
{
    public override DataModelSource DataModelSource { get; set; } = DataModelSource.UseSpecified;

    public FileBasedDataModelLayout()
    {
    }

    public FileBasedDataModelLayout(DataModelLayoutBase source)
        : base(source)
    {
    }

    public override RecordType RecordType => RecordType.Query;

    public override BaseLayout CreateLayout()
    {
        return new QueryLayout();
    }

    /// <summary>
    /// Copies the tree recursively: each element is wrapped in a new MetaElement, referenced
    /// objects are always copied, and children are copied only when AllowCollections is set. The
    /// root takes the given name, while nested objects keep their own names.
    /// </summary>
    private MetaObject BuildMetaObjectTree(IMetaObject source, string name)
    {
        var result = new MetaObject(name);

        foreach (IMetaElement item in source.Elements)
        {
            result.Elements.Add(new MetaElement(item));
        }

        foreach (IMetaObject item in source.Referenced)
        {
            var child = BuildMetaObjectTree(item, item.Name);
            result.Referenced.Add(child);
        }

        if (AllowCollections)
        {
            foreach (IMetaObject item in source.Children)
            {
                var child = BuildMetaObjectTree(item, item.Name);
                result.Children.Add(child);
            }
        }

        return result;
    }

    protected override void SetupBaseMeta()
    {
        // Cleared first so that a missing model, an empty base object name or a failed lookup
        // leaves no earlier tree behind.
        _SourceMeta = null;
        if (DataModel == null || string.IsNullOrEmpty(BaseObjectName))
            return;

        if (DataModelSource == DataModelSource.UseSpecified)
        {
            var meta = DataModel.GetMetaObjectTree(BaseObjectName);
            if (meta != null)
            {
                _SourceMeta = BuildMetaObjectTree(meta, Name);
            }
        }
        else
        {
            base.SetupBaseMeta();
        }
    }

    /// <summary>
    /// Loads from the file only when a UNC path is resolved and the document loads, attaching this
    /// layout's DbInfo to it; every other case uses the base loader.
    /// </summary>
    protected override IDataModel LoadDataModel()
    {
        if (DataModelSource == DataModelSource.UseSpecified)
        {
            if (!string.IsNullOrEmpty(DataModelPathResolved?.UncPath))
            {
                var dataModel = LoadDataModelDocument();
                if (dataModel != null)
                {
                    dataModel.DbInfo = DbInfo;
                    return dataModel;
                }
            }
        }

        return base.LoadDataModel();
    }

    /// <summary>
    /// Works like the parameterless overload, but the loaded model gets the caller's DatabaseInfo
    /// instead of the layout's.
    /// </summary>
    public override IDataModel LoadDataModel(DatabaseInfo info)
    {
        if (DataModelSource == DataModelSource.UseSpecified)
        {
            if (!string.IsNullOrEmpty(DataModelPathResolved?.UncPath))
            {
                var dataModel = LoadDataModelDocument();
                if (dataModel != null)
                {
                    dataModel.DbInfo = info;
                    return dataModel;
                }
            }
        }

        return base.LoadDataModel(info);
    }
}
