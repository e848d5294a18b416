/*
 * Option enums for forward engineering: where generated output goes, which output form is
 * produced, what kind of item is compared, and how a compared item differs.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.DataModel.Schema
{
    public enum ForwardEngineerAction
    {
        WriteToScriptFile,
        ApplyToDatabase
    }
    
    public enum ForwardEngineerOutputType
    {
        DropAndCreate,
        CreateOnly,
        Script,
        ToSql
    }
    
    public enum CompareItemType
    {
        None,
        Database,
        DataModel
    }
    
    /// <summary>
    /// Only two comparison modes exist.
    /// </summary>
    public enum ForwardEngineeringComparisonType
    {
        NoComparison,
        DataModelToDatabase,
    }
    
    public enum CompareDiffType
    {
        NoChanges,
        Added,
        Deleted,
        Modified
    }
}
