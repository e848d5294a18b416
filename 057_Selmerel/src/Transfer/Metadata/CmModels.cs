/*
 * Plain data classes for a metadata catalogue: a repository of projects and maps, projects holding
 * documents, and actions, data stores, data models and tables holding fields. Every item carries a
 * name through NamedBase, items derived from CmItem add descriptions, file-backed items add a file
 * path, and project items add the owning project's name. Collection properties are get-only and
 * created with their object, so they are never null and are filled in place. Lists of named items
 * use NamedObjectList, while documents, maps, dependencies and relationship fields use plain List.
 * Maps, links and shared actions refer to other items by name or path strings, not by object
 * references.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer.Metadata
{
    public class CmItem : NamedBase
    {
        public string LongDescription;
        public string ShortDescription;
    }
    
    /// <summary>
    /// Adds a file path to the shared name and descriptions; projects and project items build on
    /// it.
    /// </summary>
    public class CmFileItem : CmItem
    {
        public string FilePath;
    }
    
    public class CmProject : CmFileItem
    {
        public IEnumerable<CmDocumentAction> AllActions => null;
        public IEnumerable<CmDocumentAction> AllSourceActions => null;
        public IEnumerable<CmDocumentAction> AllDestinationActions => null;
        public IEnumerable<CmDataStore> DistinctDataStores => null;
        public IEnumerable<CmDocumentAction> AllTransformationActions => null;
        public IEnumerable<CmDocument> AllDataflowDocumentTyeps => null;
        public IEnumerable<CmDocument> AllWorkflowDocumentTypes => null;
        public CmDocumentList Documents { get; } = new CmDocumentList();
    }

    /// <summary>
    /// Items that live inside a project record that project by name only.
    /// </summary>
    public class CmProjectItem : CmFileItem
    {
        public string ProjectName;
    }

    public class CmDataStore : CmItem
    {
        public CmDataStoreType DataStoreType;
        public IEnumerable<CmDocumentAction> UsedInAction => null;
        public CmFieldList Fields { get; } = new CmFieldList();
    }

    /// <summary>
    /// SharedActionName refers to the shared action by name. DependsOnActions and DependentActions
    /// are separate lists, so adding a link to one updates neither the other list nor the other
    /// action.
    /// </summary>
    public class CmDocumentAction : CmItem
    {
        public string SharedActionName;
        public IEnumerable<string> GetDocumentsUsedDeep()
        {
            return null;
        }

        public CmFieldList Fields { get; } = new CmFieldList();
        public CmPropertyList ActionProperties { get; } = new CmPropertyList();
        public List<string> DocumentsUsed { get; } = new List<string>();
        public CmDocumentActionList DependsOnActions { get; } = new CmDocumentActionList();
        public CmDocumentActionList DependentActions { get; } = new CmDocumentActionList();
    }

    /// <summary>
    /// One field mapping. The source and destination are each an action name plus a field path
    /// within that action, and the document and project are also given by name, so resolving a map
    /// means looking up each of these strings.
    /// </summary>
    public class CmMap
    {
        public string DestinationAction;
        public string DestinationFieldPath;
        public string Document;
        public MapType MapType;
        public string Project;
        public string SourceAction;
        public string SourceFieldPath;
    }

    /// <summary>
    /// Joins two actions by name; LinkType says what kind of link it is.
    /// </summary>
    public class CmLink
    {
        public string EndAction;
        public FlowDocumentLinkType LinkType;
        public string StartAction;
    }

    public class CmProperty : NamedBase
    {
        public CmPropertyType PropertyType;
        public string Value;
    }

    public class CmPropertyList : NamedObjectList<CmProperty>
    {
    }

    /// <summary>
    /// Length, Precision and Scale are kept as text, so callers parse them and handle blank or
    /// non-numeric values. DependsOnFields and DependentFields are independent lists, and nothing
    /// here keeps them mirrored.
    /// </summary>
    public class CmField : CmItem
    {
        public string ColumnHeader;
        public string ColumnName;
        public CoreDbType CoreDbType;
        public DataType DataType;
        public string DBMSType;
        public string Length;
        public string Precision;
        public string Scale;

        public IEnumerable<CmDocument> GetDependentFieldsDeep()
        {
            return null;
        }

        public IEnumerable<CmDocument> GetDependsOnFieldsDeep()
        {
            return null;
        }

        public IEnumerable<CmDocument> GetFinalDependsOnFields()
        {
            return null;
        }

        public CmFieldList DependsOnFields { get; } = new CmFieldList();
        public CmFieldList DependentFields { get; } = new CmFieldList();
    }

    public class CmFieldList : NamedObjectList<CmField>
    {
    }

    public class CmDocument : CmProjectItem
    {
        public IEnumerable<CmDocument> GetDependentDocumentsDeep()
        {
            return null;
        }

        public IEnumerable<CmDocument> GetDependsOnDocumentsDeep()
        {
            return null;
        }

        public IEnumerable<CmDocument> GetFinalDependsOnDocuments()
        {
            return null;
        }

        public CmDocumentList DependsOnDocuments { get; } = new CmDocumentList();
        public CmDocumentList DependentDocuments { get; } = new CmDocumentList();
    }

    /// <summary>
    /// A plain List rather than NamedObjectList, so it offers only List&lt;CmDocument&gt;
    /// behaviour.
    /// </summary>
    public class CmDocumentList : List<CmDocument>
    {
    }

    public class CmDocumentActionList : NamedObjectList<CmDocumentAction>
    {
    }

    public class CmSharedAction : CmProjectItem
    {
        public string ActionTemplateName;
    }

    public class CmActionTemplate : CmItem
    {
        public FlowActionTemplateType TemplateType;
    }

    public class CmSession
    {
        public string ItemPath;
        public string ProjectPath;
    }
    
    public class CmRepository
    {
        public IEnumerable<CmDocument> FlowDocuments => null;
        public IEnumerable<CmProjectItem> AllItems => null;
        public IEnumerable<CmDataStore> DataStores => null;
        public IEnumerable<CmDataModel> DataModels => null;
        public List<CmProject> Projects { get; } = new List<CmProject>();
        public CmMapList Maps { get; } = new CmMapList();
    }
    
    /// <summary>
    /// An action identified by name, type, document and path, with its incoming and outgoing
    /// dependencies kept in separate lists.
    /// </summary>
    public class CmDependency
    {
        public string ActionName;
        public string ActionType;
        public string Document;
        public string Path;
        public IEnumerable<ActionDependency> IncomingActions => null;
        public IEnumerable<CmDependency> OutgoingActions => null;
        public CmDependencyList IncomingDependencies { get; } = new CmDependencyList();
        public CmDependencyList OutgoingDependencies { get; } = new CmDependencyList();
    }
    
    public class ActionDependency
    {
        public CmDependencyList ElementDependencies { get; } = new CmDependencyList();
    }

    public class CmDependencyList : List<CmDependency>
    {
    }

    public class CmMapList : List<CmMap>
    {
    }

    // DataModels Packages
    public class CmDataSource : CmProjectItem
    {
        public string Database;
        public DataProviderType ProviderType;
        public string Server;
        public string TableName;
    }

    /// <summary>
    /// Ties one data source to a set of tables, and each table holds its own field list.
    /// </summary>
    public class CmDataModel : CmProjectItem
    {
        public CmDataSource DataSource;
        public CmTableList Tables { get; } = new CmTableList();
    }

    public class CmTable : NamedBase
    {
        public CmFieldList Fields { get; } = new CmFieldList();
    }

    public class CmTableList : NamedObjectList<CmTable>
    {
    }
    
    /// <summary>
    /// Relates two tables by name. Each field pair gives a referencing column and the referenced
    /// column it points to.
    /// </summary>
    public class CmRelationship : NamedBase
    {
        public string ReferencedTableName;
        public string ReferencingTableName;
        public CmRelationshipFieldList Fields { get; } = new CmRelationshipFieldList();
    }

    public class CmRelationshipField
    {
        public string ReferencedColumnName;
        public string ReferencingColumnName;
    }

    public class CmRelationshipFieldList : List<CmRelationshipField>
    {
    }

    class MetadataBuilder
    {
    }
}
