/*
 * Builds a CPMetaModel's metadata either from the meta-database or from an XML model file that may
 * be encrypted, then answers on-demand load requests raised by the model. Every database read runs
 * a SQL Server FOR XML EXPLICIT query through GetXmlFromDatabase, and XmlSerializer turns that XML
 * into UDTs, static lookups, relationships, meta-objects and query or lookup objects. In database
 * mode, UDTs, relationships and three name lists are read up front. Full object definitions are
 * fetched one at a time when the model raises its load events, and the name lists decide which
 * names may be fetched. After a meta-object is loaded, SetObjectReferences wires its model, data
 * types, children, foreign-key elements and referenced objects. The database helpers take their
 * connection settings from CPMetaModel.Instance rather than from a passed model, so that instance
 * must be set before any database call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Data;
using Encryptor = Selmerel.Core.Encryptor;

namespace Selmerel.Core
{
    /// <summary>
    /// Keeps loading state between calls: the name lists captured during initialization are checked
    /// by every later single-object or load-all request, so they reflect the model most recently
    /// initialized through this loader.
    /// </summary>
    public class CPMetaModelLoader
    {
        #region Constructors

        public CPMetaModelLoader(CPMetaModel model)
        {
            // Initialization runs before any handler is attached, so events the model raises
            // during it do not reach this loader. Afterwards, each single-object and load-all
            // event is forwarded to the matching Load method.
            InitializeMetaModel(model);

            model.LoadMetaObject +=  MetaObjectLoader;
            model.LoadMetaLookupObject +=  MetaLookupObjectLoader;
            model.LoadMetaQueryObject += MetaQueryObjectLoader;

            // The load-all handlers walk the name lists gathered during initialization, so they
            // depend on those lists having been filled.
            model.LoadAllMetaObjects +=  MetaObjectCollectionLoader;
            model.LoadAllMetaQueryObjects +=  MetaQueryObjectCollectionLoader;
            model.LoadAllMetaLookupObjects +=  MetaLookupObjectCollectionLoader;
        }

        #endregion Constructors

        /// <summary>
        /// Initializes meta-model by either reading it from a file or by loading meta-data from the database.
        /// </summary>
        /// <remarks>
        /// <para>Meta-model files can only contain predetermined stable meta-objects.
        /// Any dynamic (e.g. query) objects must be loaded from database.
        /// If specified file contains all meta-data, the client (calling code) has to inform
        /// this loader that no loading from database is required. This is specified
        /// by setting the <see cref="CPMetaModel.InitInfo"/> parameter
        /// <see cref="CPInitInfo.LoadFlag">.LoadFlag</see> to <see cref="ObjectLoadFlag.AllFromFile"/>
        /// if only file is to be used or to <see cref="ObjectLoadFlag.SpecifiedFromDB"/>
        /// if only meta-object specified in <see cref="CPFileInfo.LoadObjectsFromDatabase">.LoadObjectsFromDatabase</see>
        /// should be loaded from database.
        /// </para>
        /// <para>When not loading from a file, meta-object definitions are loaded from database.
        /// This is done in 2 steps:
        /// <list type="number">
        /// <item><description>
        /// Reading the lists of all available meta-objects, lookup (predefined query) objects and query objects
        /// </description></item>
        /// <item><description>
        /// Detailed definitions are loaded on on-demand basis
        /// </description></item>
        /// </list>
        /// </para>
        /// </remarks>
        public void InitializeMetaModel(CPMetaModel model)
        {
            // The model object is the lock, the same one LoadMetaObject, LoadRelationships and
            // LoadUDTs take, so those blocks cannot run at the same time on the same model object.
            lock (model)
            {
                _InitInfo = model.InitInfo;

                // Only AllFromDB takes the database path. AllFromFile and SpecifiedFromDB both
                // start from the file, and SpecifiedFromDB then tops up from the database inside
                // the stream overload.
                if (_InitInfo.LoadFlag == ObjectLoadFlag.AllFromDB) // Always Read from the Database
                {
                    _MetaModel = model;
                    _MetaModel.ModelName = model.InitInfo.ModelName;

                    // UDTs and relationships are loaded before any object definition because
                    // SetObjectReferences resolves element UDTs and child and reference links from
                    // them. The three name lists then record which objects may be fetched on
                    // demand.
                    LoadUDTs(model);
                    LoadRelationships(model);
                    LoadMetaObjectNames(model);
                    LoadQueryObjectNames(model);
                    LoadLookupObjectNames(model);
                }
                else // Always Read from the File
                    InitializeMetaModelFromFile(model);
            }
        }

        /// <summary>
        /// Initiates model loading based on <paramref name="model"/> parameter settings.
        /// </summary>
        private void InitializeMetaModelFromFile(CPMetaModel model)
        {
            // Both the path and the encryption flag come from the model's file settings.
            InitializeMetaModelFromFile(model, model.InitInfo.FileInfo.Path,
                model.InitInfo.FileInfo.IsFileEncrypted);
        }

        /// <summary>
        /// Performs actual loading from file.
        /// </summary>
        internal void InitializeMetaModelFromFile(CPMetaModel model, string filePath, bool isEncrypted)
        {
            // A failure to open the file is wrapped with the path in its message; errors while
            // reading or deserializing the content come from the stream overload unwrapped.
            Stream reader = null;
            try
            {
                reader = CPFileStream.CreateRead(filePath);
            }
            catch (Exception x)
            {
                throw new CPMetaItemLoadingException(
                    $"Unable to open meta model file <{filePath}>. {x.Message}", x);
            }

            InitializeMetaModelFromFile(model, reader, isEncrypted);
        }

        internal void InitializeMetaModelFromFile(CPMetaModel model, Stream reader, bool isEncrypted)
        {
            // The serializer is built for the runtime type of model, so a derived model class is
            // read back as that class.
            var serializer = new XmlSerializer(model.GetType());
            var stream = reader;
            // For an encrypted file, reading goes through a decrypting stream layered on reader,
            // and the XML is parsed from the plain text it yields.
            if (isEncrypted)
            {
                var encryptor = new Encryptor();
                stream = encryptor.GetInputCryptoStream(reader);
            }

            CPMetaModel newModel = (CPMetaModel)serializer.Deserialize(stream);

            // The file supplies the metadata, but the initialization settings and both database
            // descriptions are taken from the caller's model, replacing whatever the file held for
            // these three.
            newModel.InitInfo = model.InitInfo;
            newModel.MetaDbInfo = model.MetaDbInfo;
            newModel.DbInfo = model.DbInfo;

            // Published before any database work because GetXmlFromDatabase and LoadNames take
            // their provider and connection settings from CPMetaModel.Instance, which must now
            // carry newModel's InitInfo and database info.
            CPMetaModel.SetInstance(newModel);

            // In SpecifiedFromDB mode the names are loaded first so the per-object Load methods
            // accept them. Next, each listed meta-object is replaced from the database, and then
            // every query and lookup object built on one of those objects.
            if (newModel.InitInfo.LoadFlag == ObjectLoadFlag.SpecifiedFromDB)
            {
                LoadMetaObjectNames(newModel);
                LoadQueryObjectNames(newModel);
                LoadLookupObjectNames(newModel);
                RefreshMetaObjects(newModel, newModel.InitInfo.FileInfo.LoadObjectsFromDatabase);
                // For example, if LoadObjectsFromDatabase holds Order, the file's Order definition
                // is dropped and re-read, and every query or lookup whose BaseObject is Order is
                // reloaded after it.
                RefreshQueryObjects(newModel.QueryObjects, newModel.InitInfo.FileInfo.LoadObjectsFromDatabase);
                RefreshQueryObjects(newModel.LookupObjects, newModel.InitInfo.FileInfo.LoadObjectsFromDatabase);

                // File entries take precedence: only UDTs whose names are absent from the file's
                // list are added.
                LoadMissingUDTs(newModel); //Incase dynamic meta-object referenced in list has added 
                //new custom UDTs that were not in the file
            }

            // Runs for every meta-object, including ones already wired during the refresh, so
            // objects that came from the file also gain their model, UDT, child and reference
            // links.
            foreach (CPMetaObject metaObject in newModel.MetaObjects)
                SetObjectReferences(newModel, metaObject);

            // Published again once all references are set.
            CPMetaModel.SetInstance(newModel);

            if (isEncrypted)
                stream.Close();
        }

        /// <summary>
        /// Each name must be in _MetaObjectNames, which is loaded just before this call, or
        /// LoadMetaObject throws CPInvalidObjectException. The file's entry is removed first, then
        /// the database definition is loaded and added.
        /// </summary>
        private void RefreshMetaObjects(CPMetaModel model, StringCollection names)
        {
            foreach (string name in names)
            {
                model.MetaObjects.Remove(name);
                LoadMetaObject(model, name);
            }
        }

        private void RefreshQueryObjects(CPMetaQueryList list, StringCollection metaObjectNames)
        {
            // Names are gathered in a first pass and removed in a second, because removing entries
            // while walking the list by index would shift later entries past the loop.
            var queriesToRefresh = new ArrayList();
            for (int i = 0; i < list.Count; i++)
            {
                CPMetaQueryObject queryObject = list[i];
                // Selection is by base object: a query qualifies when its BaseObject is one of the
                // refreshed meta-object names, whatever its own name is.
                if (metaObjectNames.Contains(queryObject.BaseObject))
                    queriesToRefresh.Add(queryObject.Name);
            }

            foreach (string name in queriesToRefresh)
            {
                list.Remove(name);
                // Each entry is reloaded into the list it was removed from.
                if (ReferenceEquals(list, list.MetaModel.LookupObjects))
                    LoadLookupMetaObject(list.MetaModel, name);
                else
                    LoadMetaQueryObject(list.MetaModel, name);
            }
        }

        private void LoadMissingUDTs(CPMetaModel model)
        {
            // Reads the model's full UDT list from the database, static lookups included, but
            // keeps only the UDTs whose names the file did not already define.
            var udts = LoadUDTsFromDatabase(model.ModelName);
            foreach (CPUDT udt in udts)
            {
                if (model.UDTs[udt.Name] == null)
                    model.UDTs.Add(udt);
            }
        }

        #region Meta Object Loading

        public void LoadMetaObject(CPMetaModel model, string name)
        {
            // Rejects names outside _MetaObjectNames before touching the database, so only active
            // objects of this model that were listed at initialization can be fetched.
            if (!_MetaObjectNames.Contains(name))
                throw new CPInvalidObjectException($"Meta object <{name}> not found in repository.");

            try
            {
                // The read and the add both happen under the model lock, so a second call on the
                // same model waits until this object and its references are in place.
                lock (model)
                {
                    IDataParameter[] parameters = new IDataParameter[2];
                    parameters[0] = CPMetaModel.Instance.DataProvider.CreateParameter("@ModelName", model.ModelName);
                    parameters[1] = CPMetaModel.Instance.DataProvider.CreateParameter("@ObjectName", name);

                    // FOR XML EXPLICIT builds nested XML from tagged rows: the Tag 1 row becomes
                    // the CPMetaObject element and each Tag 2 row becomes a CPMetaElement child.
                    // Ordering by SequenceNum puts the Tag 1 row first, because its null sequence
                    // sorts ahead in SQL Server, and the elements follow in sequence order.
                    // Inactive objects and inactive elements are excluded. No envelope is passed
                    // because the result already has a single CPMetaObject root.
                    StringBuilder sb = GetXmlFromDatabase(
                        @"Select 1 as Tag, 
Null as Parent,
BizObj.BizObjId as 		[CPMetaObject!1!ID], 
BizObj.BizObjName as 		[CPMetaObject!1!Name],
BizObj.TableName as			[CPMetaObject!1!TableName],
BizObj.FormName as			[CPMetaObject!1!FormName],
null as				[CPMetaElement!2!ID],
null as 			[CPMetaElement!2!ColumnName],
null as 			[CPMetaElement!2!UDTName],
null as 			[CPMetaElement!2!IsNullAllowed],
null as 			[CPMetaElement!2!IsPrimaryKey],
null as 			[CPMetaElement!2!IsForeignKey],
null as 			[CPMetaElement!2!DefaultType],
null as 			[CPMetaElement!2!DefValue],
null as 			[CPMetaElement!2!SpreadColTitle],
null as 			[CPMetaElement!2!IsUpdateAllowed],
null as 			[CPMetaElement!2!SpreadColSeq],
null as 			[CPMetaElement!2!IsActive],
null as 			[CPMetaElement!2!IsLogical],
null as 			[CPMetaElement!2!AlphaCase],
null as 			[CPMetaElement!2!Alignment],
null as 			[CPMetaElement!2!MinLength],
null as 			[CPMetaElement!2!SpreadColWidthMin],
null as 			[CPMetaElement!2!SpreadColWidthMax],
null as 			[CPMetaElement!2!BizObjElemPic],
null as 			[CPMetaElement!2!TooltipText],
null as 			[CPMetaElement!2!Label],
null as 			[CPMetaElement!2!MaxLength],
null as 			[CPMetaElement!2!Description],
null as 			[CPMetaElement!2!LookupObjectName],
null as 			[CPMetaElement!2!Name],
null as 			[CPMetaElement!2!IsSysGenKey],
null as 			[CPMetaElement!2!SequenceNum],
null as 			[CPMetaElement!2!LookupWhereClause],
null as 			[CPMetaElement!2!DecLength],
null as 			[CPMetaElement!2!IsLockNum],
null as 			[CPMetaElement!2!ElementSource],
null as 			[CPMetaElement!2!IsCreateDate],
null as 			[CPMetaElement!2!IsLastUpdateDate],
null as 			[CPMetaElement!2!Format]
from BizObj join BizModel on BizObj.BizModelId = BizModel.BizModelId
where BizObj.BizObjName = @ObjectName
and BizModel.BizModelName = @ModelName
and BizObj.IsActive = 1
union all
Select 2, 
1,
BizObj.BizObjId, 
BizObj.BizObjName,
BizObj.TableName,
BizObj.FormName,
BizObjElemId,
Columnname,
UDT.DefColumnName,
IsNullAllowed,
IsPrimarykey,
IsForeignkey,
BizObjElem.DefaultType,
BizObjElem.DefValue,
BizObjElem.SpreadColTitle,
IsUpdateAllowed,
SpreadColSeq,
BizObjElem.IsActive,
IsDisplayElem,
upper(CaseType),
upper(Alignment),
BizObjElem.MinLength,
BizObjElem.SpreadColWidthMin,
BizObjElem.SpreadColWidthMax,
BizObjElemPic,
TooltipText,
Prompt,
BizObjElem.MaxLength,
BizObjElem.Description,
SearchObj.SearchObjName,
BizObjElemName,
IsSysGenKey,
SequenceNum,
LKUPWhereClause,
BizObjElem.DecLength,
IsLockNum,
ElementSource,
IsCreateDate,
IsLastUpdateDate,
Format.FormatString as Format
from BizObj join BizObjElem on BizObj.BizObjId = BizObjElem.BizObjId
join UserDefType UDT on UDT.UserDefTypeId = BizObjElem.UserDefTypeId
join BizModel on BizObj.BizModelId = BizModel.BizModelId
left outer join SearchObj on SearchObj.SearchObjId = BizObjElem.LookupObjId
left outer join Format on BizObjElem.FormatId = Format.FormatId
where BizObj.BizObjName = @ObjectName
and BizModel.BizModelName = @ModelName
and BizObj.IsActive = 1
and BizObjElem.IsActive = 1
order by BizObjName, [CPMetaElement!2!SequenceNum]
for xml explicit",
                        parameters,
                        null);

                    // No rows means there is no active object of that name in this model, so the
                    // builder stays empty and the name is reported as not found.
                    if (sb.Length == 0)
                        throw new CPInvalidObjectException(string.Format("Meta object <{0}> not found in repository.", name));

                    // The XML is parsed straight into CPMetaObject, so the attribute names used in
                    // the query have to match what the serializer maps.
                    XmlSerializer ser = new XmlSerializer(typeof(CPMetaObject));
                    Object obj = ser.Deserialize(new StringReader(sb.ToString()));
                    CPMetaObject metaObject = (CPMetaObject)obj;

                    if (metaObject != null)
                    {
                        // The object is added before wiring because SetObjectReferences looks
                        // related objects up by name in model.MetaObjects. Where this object is
                        // the child in a relationship, that lookup lands on the object itself.
                        model.MetaObjects.Add(metaObject);

                        // Once the Loads are done we should set the relationship references
                        SetObjectReferences(model, metaObject);
                    }
                }
            }
            catch (CPException)
            {
                // CP exceptions, such as the not-found error above, pass through unchanged;
                // anything else is wrapped with the object name.
                throw;
            }
            catch (Exception x)
            {
                throw new CPMetaItemLoadingException(
                    $"Error attempting to Load CPMetaObject <{name}>. {x.Message}", x);
            }
        }

        /// <summary>
        /// Initializes various parent-child and other object references.
        /// Must be called after the meta-object is loaded.
        /// </summary>
        internal static void SetObjectReferences(DataModel model, CPMetaObject metaObject)
        {
            // Fill in references on this object
            metaObject.Model = model;

            // Resolving element UDTs needs a UDT list, which only a CPMetaModel carries, so this
            // step is skipped for other DataModel types.
            if (model is CPMetaModel)
                SetupDataTypesReferences(model, metaObject);

            // For each child named by the relationships, the child gets this object as its Parent
            // and joins its Children list. The child's foreign-key elements are then linked to the
            // parent-child relationship, with the child fetched by name from model.MetaObjects.
            foreach (string childObjectName in model.Relationships.GetChildren(metaObject.Name))
            {
                CPMetaObject childObject = model.MetaObjects[childObjectName];
                childObject.Parent = metaObject;
                metaObject.Children.Add(model.MetaObjects[childObjectName]);

                SetRelationshipOnForeignKeys(model.Relationships.GetParentChildRelationship(
                    childObjectName), childObject);
            }

            // The aliases returned for this object index model.Relationships. For each one, the
            // child side's foreign-key elements are marked, whichever side this object is on.
            string[] aliases = model.Relationships.GetReferencedAliases(metaObject.Name);

            // The container back-link is set before any AddReferenced call.
            metaObject.Referenced.Container = metaObject;
            foreach (string alias in aliases)
            {
                CPRelationship relationship = model.Relationships[alias];
                SetRelationshipOnForeignKeys(relationship, model.MetaObjects[relationship.ChildObjectName]);

                string key = null;
                // There are two cases in which this metaObject is actually referenced
                if (relationship.ParentObjectName == metaObject.Name &&
                    relationship.Cardinality == RelationshipCardinality.OneToOne)
                    key = relationship.ChildObjectName;
                else if (relationship.ChildObjectName == metaObject.Name &&
                    relationship.RelationshipType == RelationshipType.Referenced &&
                    relationship.Cardinality != RelationshipCardinality.OneToOne)
                    key = relationship.ParentObjectName;

                // Example: with parent Customer and child Address in a OneToOne relationship,
                // loading Customer adds Address under the key Address. With parent Country and
                // child Customer in a Referenced relationship of any other cardinality, loading
                // Customer adds Country under the key Country. Any other combination leaves key
                // null and adds nothing.
                if (!string.IsNullOrEmpty(key))
                    metaObject.Referenced.AddReferenced(key, model.MetaObjects[key]);
            }
        }

        private static void SetupDataTypesReferences(DataModel dataModel, CPMetaObject metaObject)
        {
            // The only caller checks that the model is a CPMetaModel before calling, so the cast
            // yields the model.
            CPMetaModel model = dataModel as CPMetaModel;
            foreach (CPMetaElement element in metaObject.Elements)
            {
                // UDTName comes from the UDT's DefColumnName in the object query, so it must match
                // a UDT Name in model.UDTs. The element's DataType is then copied from that UDT.
                element.UDT = model.UDTs[element.UDTName];
                element.DataType = element.UDT.DataType;
            }
        }

        /// <summary>
        /// Marks affected elements of the specified object as foreign keys
        /// to speed up working with meta-elements.
        /// </summary>
        private static void SetRelationshipOnForeignKeys(CPRelationship relationship, CPMetaObject childObject)
        {
            // Each field's ChildElementName picks the element in the child object. The
            // relationship is attached to that element, replacing any earlier one, so an element
            // shared by two relationships ends up pointing at the last one processed.
            foreach (CPRelationshipField field in relationship.Fields)
            {
                CPMetaElement element = childObject.Elements[field.ChildElementName];
                if (!element.IsForeignKey)
                    element.IsForeignKey = true;

                element.Relationship = relationship;
            }
        }
        #endregion Meta Object Loading

        #region LookupObject and Query object Loading

        public void LoadLookupMetaObject(CPMetaModel model, string name)
        {
            // Only names collected with type LKUP at initialization are accepted. This check sits
            // outside the try, so its CPException is not wrapped again.
            if (!_LookupObjectNames.Contains(name))
                throw new CPException(string.Format("Lookup object <{0}> not found in repository.", name));
            try
            {
                IDataParameter[] parameters = new IDataParameter[3];
                parameters[0] = CPMetaModel.Instance.DataProvider.CreateParameter("@ModelName", model.ModelName);
                parameters[1] = CPMetaModel.Instance.DataProvider.CreateParameter("@QueryObjName", name);
                // The LKUP object type is the only thing that separates this load from
                // LoadMetaQueryObject, which runs the same query with SRCH.
                parameters[2] = CPMetaModel.Instance.DataProvider.CreateParameter("@SearchObjType", "LKUP");

                // Tags build the nesting: 1 is the CPMetaQueryObject with its base object and
                // default where clause, 2 is the FilterElements container, and 3 is one
                // CPMetaQueryElement per INPUT search element. Tag 4 is the ResultElements
                // container and 5 is one element per Output search element, whose Sequence comes
                // from SpreadColSeq instead of SequenceNum. Parent 1 ties containers 2 and 4 to
                // the object, and parents 2 and 4 place elements in their container.
                StringBuilder sb = GetXmlFromDatabase(
                    @"Select Tag = 1, Parent = NULL,
		[CPMetaQueryObject!1!ID] = SO.SearchObjId , [CPMetaQueryObject!1!Name] = SO.SearchObjName ,
		[CPMetaQueryObject!1!BaseObject]= b.BizObjName ,[CPMetaQueryObject!1!DefWhereClause]= SO.DefWhereClause,

		null [FilterElements!2],
		null [CPMetaQueryElement!3!ObjectName],null [CPMetaQueryElement!3!BaseElementName],
		null [CPMetaQueryElement!3!Path], null [CPMetaQueryElement!3!Sequence],
		null [CPMetaQueryElement!3!IsHidden], null [CPMetaQueryElement!3!IsValidationType],
	
		null [ResultElements!4],
		null [CPMetaQueryElement!5!ObjectName], null [CPMetaQueryElement!5!BaseElementName],
		null [CPMetaQueryElement!5!Path], null [CPMetaQueryElement!5!Sequence],
		null [CPMetaQueryElement!5!IsHidden],null [CPMetaQueryElement!5!IsValidationType]

From SearchObj SO,  bizObj b, bizModel
Where SO.PrimaryBizObjId = b.BizObjId and SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
and SO.SearchObjName = @QueryObjName AND SO.SearchObjType = @SearchObjType

UNION
Select 2, 1,
	SO.SearchObjid, NULL, NULL,null,
	NULL,
	null, null, null, null, null,null,
	NULL,
	null, null, null, null, null,null
From SearchObj SO, BizModel where SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
and SO.SearchObjName = @QueryObjName AND SO.SearchObjType = @SearchObjType

UNION

Select 3, 2,
	S.SearchObjId, NULL, NULL,null,
	NULL,
	B.bizobjname, bizobjelemname,
	AccessPath, S.SequenceNum,
	IsHidden,IsValidationType,
	NULL,
	null, null, null, null, null,null
from bizobjelem E, bizobj B, SearchObjElem S, SearchObj SO, BizModel
where B.bizobjid = E.bizobjid
And S.BizObjElemId = E.bizobjElemId
And SO.SearchObjId = S.SearchObjId
And SearchElemType = 'INPUT'
and SO.SearchObjName = @QueryObjName
and SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
AND SO.SearchObjType = @SearchObjType


UNION

Select 4, 1,
	SO.SearchObjid, NULL, NULL,null,
	NULL,
	null, null, null, null, null,null,
	NULL,
	null, null, null, null, null,null
From SearchObj SO, BizModel where SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
and SO.SearchObjName = @QueryObjName
AND SO.SearchObjType = @SearchObjType


UNION

Select 5, 4,
	S.SearchObjId, NULL, NULL,null,
	NULL,
	null, null, null, null, null,null,
	NULL,
	B.bizobjname, bizobjelemname,
	AccessPath, S.SpreadColSeq,
	IsHidden,IsValidationType
from bizobjelem E, bizobj B, SearchObjElem S, SearchObj SO, BizModel
where B.bizobjid = E.bizobjid
And S.BizObjElemId = E.bizobjElemId
And SO.SearchObjId = S.SearchObjId
And SearchElemType = 'Output'
and SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
and SO.SearchObjName = @QueryObjName
AND SO.SearchObjType = @SearchObjType

For xml explicit",
                    parameters,
                    null);

                // An empty result makes Deserialize throw, and the catch below reports that as a
                // failed load.
                XmlSerializer ser = new XmlSerializer(typeof(CPMetaQueryObject));
                CPMetaQueryObject queryObject = (CPMetaQueryObject)ser.Deserialize(new StringReader(sb.ToString()));
                // The list's back-reference to the model is set before the add.
                model.LookupObjects.MetaModel = model;
                model.LookupObjects.Add(queryObject);
            }
            catch (Exception x)
            {
                // Every failure in the try, CP exceptions included, is rewrapped in CPException
                // with the lookup name.
                throw new CPException(string.Format("Could not load Lookup meta object <{0}>. {1}", name, x.Message), x);
            }
        }

        public void LoadMetaQueryObject(CPMetaModel model, string name)
        {
            // Only names gathered with type SRCH at initialization pass. The check runs before the
            // try, so its CPException reaches the caller unwrapped.
            if (!_QureyObjectNames.Contains(name))
                    throw new CPException(string.Format("Lookup object <{0}> not found in repository.", name));

            try
            {
                var parameters = new IDataParameter[3];
                parameters[0] = CPMetaModel.Instance.DataProvider.CreateParameter("@ModelName", model.ModelName);
                parameters[1] = CPMetaModel.Instance.DataProvider.CreateParameter("@QueryObjName", name);
                // Same query as LoadLookupMetaObject, differing only in the SRCH object type.
                parameters[2] = CPMetaModel.Instance.DataProvider.CreateParameter("@SearchObjType", "SRCH");

                StringBuilder sb = GetXmlFromDatabase(
                    @"Select Tag = 1, Parent = NULL,
		[CPMetaQueryObject!1!ID] = SO.SearchObjId , [CPMetaQueryObject!1!Name] = SO.SearchObjName ,
		[CPMetaQueryObject!1!BaseObject]= b.BizObjName ,[CPMetaQueryObject!1!DefWhereClause]= SO.DefWhereClause,

		null [FilterElements!2],
		null [CPMetaQueryElement!3!ObjectName],null [CPMetaQueryElement!3!BaseElementName],
		null [CPMetaQueryElement!3!Path], null [CPMetaQueryElement!3!Sequence],
		null [CPMetaQueryElement!3!IsHidden], null [CPMetaQueryElement!3!IsValidationType],
	
		null [ResultElements!4],
		null [CPMetaQueryElement!5!ObjectName], null [CPMetaQueryElement!5!BaseElementName],
		null [CPMetaQueryElement!5!Path], null [CPMetaQueryElement!5!Sequence],
		null [CPMetaQueryElement!5!IsHidden],null [CPMetaQueryElement!5!IsValidationType]

From SearchObj SO,  bizObj b, bizModel
Where SO.PrimaryBizObjId = b.BizObjId and SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
and SO.SearchObjName = @QueryObjName AND SO.SearchObjType = @SearchObjType

UNION
Select 2, 1,
	SO.SearchObjid, NULL, NULL,null,
	NULL,
	null, null, null, null, null,null,
	NULL,
	null, null, null, null, null,null
From SearchObj SO, BizModel where SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
and SO.SearchObjName = @QueryObjName AND SO.SearchObjType = @SearchObjType

UNION

Select 3, 2,
	S.SearchObjId, NULL, NULL,null,
	NULL,
	B.bizobjname, bizobjelemname,
	AccessPath, S.SequenceNum,
	IsHidden,IsValidationType,
	NULL,
	null, null, null, null, null,null
from bizobjelem E, bizobj B, SearchObjElem S, SearchObj SO, BizModel
where B.bizobjid = E.bizobjid
And S.BizObjElemId = E.bizobjElemId
And SO.SearchObjId = S.SearchObjId
And SearchElemType = 'INPUT'
and SO.SearchObjName = @QueryObjName
and SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
AND SO.SearchObjType = @SearchObjType


UNION

Select 4, 1,
	SO.SearchObjid, NULL, NULL,null,
	NULL,
	null, null, null, null, null,null,
	NULL,
	null, null, null, null, null,null
From SearchObj SO, BizModel where SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
and SO.SearchObjName = @QueryObjName
AND SO.SearchObjType = @SearchObjType


UNION

Select 5, 4,
	S.SearchObjId, NULL, NULL,null,
	NULL,
	null, null, null, null, null,null,
	NULL,
	B.bizobjname, bizobjelemname,
	AccessPath, S.SpreadColSeq,
	IsHidden,IsValidationType
from bizobjelem E, bizobj B, SearchObjElem S, SearchObj SO, BizModel
where B.bizobjid = E.bizobjid
And S.BizObjElemId = E.bizobjElemId
And SO.SearchObjId = S.SearchObjId
And SearchElemType = 'Output'
and SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
and SO.SearchObjName = @QueryObjName
AND SO.SearchObjType = @SearchObjType

For xml explicit",
                    parameters,
                    null);

                XmlSerializer ser = new XmlSerializer(typeof(CPMetaQueryObject));
                CPMetaQueryObject queryObject = (CPMetaQueryObject)
                    ser.Deserialize(new StringReader(sb.ToString()));
                // The parsed object joins QueryObjects after the list's back-reference is set.
                // Failures, including an empty result that Deserialize cannot parse, are wrapped
                // with the query name.
                model.QueryObjects.MetaModel = model;
                model.QueryObjects.Add(queryObject);
            }
            catch (Exception x)
            {
                throw new CPMetaItemLoadingException(
                    $"Error reading query object <{name}>. {x.Message}", x);
            }
        }
        #endregion

        #region Relationship and UDT Loading
        private void LoadRelationships(CPMetaModel model)
        {
            try
            {
                // Runs under the model lock and replaces model.Relationships wholesale, so the new
                // relationships are never merged into an earlier list.
                lock (model)
                {
                    IDataParameter[] parameters = new IDataParameter[1];
                    parameters[0] = CPMetaModel.Instance.DataProvider.CreateParameter("@ModelName", model.ModelName);

                    // Tag 1 rows describe each active relationship and Tag 2 rows each field pair.
                    // Sorting by RelshipId and then field name puts each relationship's Tag 1 row,
                    // whose null field name sorts first in SQL Server, directly ahead of its own
                    // field rows, which FOR XML EXPLICIT needs for nesting. The rows have no
                    // single root, so the CPRelationship envelope wraps them as
                    // ArrayOfCPRelationship.
                    StringBuilder sb = GetXmlFromDatabase(
@"
Select 1 as Tag, 
Null as Parent,
Relationship.RelshipId as [CPRelationship!1!ID], 
ParentAlias as [CPRelationship!1!ParentAlias],
ParentObject.BizObjName as [CPRelationship!1!ParentObjectName],
ParentObject.TableName as [CPRelationship!1!ParentTableName],
ChildObject.BizObjName as [CPRelationship!1!ChildObjectName],
ChildObject.TableName as [CPRelationship!1!ChildTableName],
ChildFateOnDelete as [CPRelationship!1!ChildActionOnParentDelete],
RelshipType as [CPRelationship!1!RelationshipType],
null as [CPRelationshipField!2!ParentElementName],
null as [CPRelationshipField!2!ParentColumnName],
null as [CPRelationshipField!2!ChildElementName],
null as [CPRelationshipField!2!ChildColumnName]
from Relship As Relationship 
join BizObj as ChildObject on ChildObject.BizObjId = Relationship.ChildObjId
join BizObj as ParentObject on ParentObject.BizObjId = Relationship.ParentObjId
join BizModel as BizModel on (BizModel.BizModelId = Relationship.BizModelId)
where BizModel.BizModelName = @ModelName
and Relationship.IsActive = 1
union all
Select 2,
1,
Relationship.RelshipId ,
ParentAlias,
ParentObject.BizObjName,
ParentObject.TableName,
ChildObject.BizObjName,
ChildObject.TableName,
ChildFateOnDelete,
RelshipType,
ParentElement.BizObjElemName,
ParentElement.ColumnName,
ChildElement.BizObjElemName,
ChildElement.ColumnName
from Relship As Relationship 
join BizObj as ChildObject on ChildObject.BizObjId = Relationship.ChildObjId
join BizObj as ParentObject on ParentObject.BizObjId = Relationship.ParentObjId
join RelshipField as RelationshipField on (Relationship.RelshipId = RelationshipField.RelshipId)
join BizObjElem as ParentElement on (RelationshipField.ParentObjElemId = ParentElement.BizObjElemId)
join BizObjElem as ChildElement on (RelationshipField.ChildObjElemId = ChildElement.BizObjElemId)
join BizModel as BizModel on (BizModel.BizModelId = Relationship.BizModelId)
where BizModel.BizModelName = @ModelName
and Relationship.IsActive = 1
order by Relationship.RelshipId, [CPRelationshipField!2!ParentElementName]
for xml explicit
",
                        parameters,
                        "CPRelationship");

                    // The root read here is the ArrayOfCPRelationship element added by the
                    // envelope, so the envelope name and CPRelationshipList's XML mapping must
                    // agree.
                    XmlSerializer ser = new XmlSerializer(typeof(CPRelationshipList));
                    model.Relationships = (CPRelationshipList)ser.Deserialize(new StringReader(sb.ToString()));
                    // The model back-reference is set here, after deserialization has built the
                    // list.
                    model.Relationships.MetaModel = model;
                }
            }
            catch (Exception x)
            {
                throw new CPMetaItemLoadingException(
                    $"Error reading relationship list. {x.Message}", x);
            }
        }

        private void LoadUDTs(CPMetaModel model)
        {
            lock (model)
            {
                // Replaces the model's UDT list, with static lookups already attached, and gives
                // the new list its model back-reference.
                model.UDTs = LoadUDTsFromDatabase(model.ModelName);
                model.UDTs.MetaModel = model;
            }
        }


        private CPUDTList LoadUDTsFromDatabase(string modelName)
        {
            CPUDTList udtList = null;
            // Failures of the UDT query or the parse are wrapped here. LoadUDTLookup runs after
            // the try and throws its own wrapped errors.
            try
            {
                IDataParameter[] parameters = new IDataParameter[1];
                parameters[0] = CPMetaModel.Instance.DataProvider.CreateParameter("@ModelName", modelName);

                // One Tag 1 row per UDT of the model, with no child rows. The CPUDT envelope turns
                // these rows into an ArrayOfCPUDT document.
                StringBuilder sb = GetXmlFromDatabase(
                    @"select 
		1 as Tag,
		Null as Parent,
		CPUDT.UserDefTypeId as [CPUDT!1!ID],
		CPUDT.DefColumnName as [CPUDT!1!Name],
		CPUDT.Description as [CPUDT!1!Description],
		CPUDT.UserDefTypePic as [CPUDT!1!Picture],
		CPUDT.DataTypeCode as [CPUDT!1!DBMSTypeCode],
		CPUDT.MinLength as [CPUDT!1!MinLength],
		CPUDT.MaxLength as [CPUDT!1!MaxLength],
		CPUDT.SpreadColWidthMin as [CPUDT!1!MinSpreadColWidth],
		CPUDT.SpreadColWidthMax as [CPUDT!1!MaxSpreadColWidth],
		CPUDT.SpreadColTitle as [CPUDT!1!SpreadColTitle],
		CPUDT.DefValue as [CPUDT!1!InitialValue],
		DataType.CSDataType as [CPUDT!1!DataType]
		from UserDefType CPUDT 
		join Datatype on DataType.DataTypeCode = CPUDT.DataTypeCode
		join BizModel on BizModel.BizModelId = CPUDT.BizModelId
		where BizModelName = @ModelName
		for xml explicit",
                    parameters,
                    "CPUDT");

                // FixDataTypes rewrites numeric DataType attribute values to DataType member names
                // before parsing, so the serializer reads names it can map to the enum.
                string str = FixDataTypes(sb.ToString());
                XmlSerializer ser = new XmlSerializer(typeof(CPUDTList));
                udtList = (CPUDTList)ser.Deserialize(new StringReader(str));
            }
            catch (Exception x)
            {
                throw new CPMetaItemLoadingException(
                    $"Error reading User Defined Type List. {x.Message}", x);
            }

            LoadUDTLookup(modelName, udtList);
            return udtList;
        }

        private string FixDataTypes(string xml)
        {
            string str = xml;
            // Runs one replacement per DataType member; a value that matches no member is left as
            // it is.
            foreach (object o in Enum.GetValues(typeof(DataType)))
                str = Replace(str, (DataType)o);

            return str;
        }

        private string Replace(string ret, DataType dataType)
        {
            // Both patterns include the leading space and the quotes, so only a whole DataType
            // attribute value matches. For a member valued 1, DataType="1" is rewritten but
            // DataType="12" is not, and an attribute whose name merely ends in DataType is
            // untouched because the space must come directly before it.
            string ord = string.Format(" DataType=\"{0}\"", (int)dataType);
            string str = string.Format(" DataType=\"{0}\"", dataType.ToString());
            return ret.Replace(ord, str);
        }


        private void LoadUDTLookup(string modelName, CPUDTList udtList)
        {
            try
            {
                IDataParameter[] parameters = new IDataParameter[1];
                parameters[0] = CPMetaModel.Instance.DataProvider.CreateParameter("@ModelName", modelName);

                // Tag 1 rows, made distinct because the join repeats each UDT once per lookup row,
                // describe every UDT with lookup rows; Tag 2 rows hold the non-null codes.
                // Ordering by UDT id and then sequence keeps each UDT's rows behind their header
                // and in sequence order. A UDT whose lookup rows all lack a code still gets a
                // CPStaticLookup with no rows.
                StringBuilder sb = GetXmlFromDatabase(
                    @"select distinct
 1 as Tag,
null as parent,
UDT.UserDefTypeId as [CPStaticLookup!1!ID],
UDT.DefColumnName as [CPStaticLookup!1!UDTName],
null as [LookupRow!2!Sequence],
null as [LookupRow!2!Code],
null as [LookupRow!2!Description]
from UserDefType UDT
join UDTLookup on UDTLookup.UserDefTypeId = UDT.UserDefTypeId
join BizModel on BizModel.BizModelId = UDT.BizModelId
where BizModel.BizModelName = @ModelName
--and UDTLookup.Code is not null
union all
select
2,
1,
UDTLookup.UserDefTypeId,
UDT.DefColumnName,
UDTLookup.SeqNo,
UDTLookup.Code,
UDTLookup.Description
from UDTLookup
join UserDefType UDT on UDT.UserDefTypeId = UDTLookup.UserDefTypeId
join BizModel on BizModel.BizModelId = UDT.BizModelId
where BizModel.BizModelName = @ModelName
and UDTLookup.Code is not null
order by [CPStaticLookup!1!ID], [LookupRow!2!Sequence]
for xml explicit",
                    parameters,
                    "CPStaticLookup");
                XmlSerializer ser = new XmlSerializer(typeof(CPStaticLookup[]));
                CPStaticLookup[] lookups = (CPStaticLookup[])ser.Deserialize(new StringReader(sb.ToString()));
                // Lookups are matched to UDTs by name; a lookup whose UDTName is not in udtList is
                // dropped.
                foreach (CPStaticLookup staticLookup in lookups)
                    if (udtList[staticLookup.UDTName] != null)
                        udtList[staticLookup.UDTName].StaticLookup = staticLookup;
            }
            catch (CPException)
            {
                // Already-typed CP errors pass through; other errors are wrapped as static-lookup
                // failures.
                throw;
            }
            catch (Exception x)
            {
                throw new CPMetaItemLoadingException(
                    $"Error reading static lookups. {x.Message}", x);
            }
        }


        #endregion Relationship and UDT Loading

        #region Db helpers

        private System.Text.StringBuilder GetXmlFromDatabase(string commandString,
            IDataParameter[] parameters, string arrayEnvelope)
        {
            System.Text.StringBuilder sb;
            try
            {
                // Connection settings come from CPMetaModel.Instance.InitInfo.Meta and the
                // provider from CPMetaModel.Instance.MetaProvider, not from any model the caller
                // holds, so the current instance decides which database is read.
                using (IDbConnection conn = CPMetaModel.Instance.InitInfo.Meta.CreateAndOpenConnection())
                {

                    IDbProvider connectionProvider = CPMetaModel.Instance.MetaProvider;

                    using (IDbCommand command = connectionProvider.CreateCommand(commandString, conn, CPMetaModel.Instance.InitInfo.Meta))
                    {
                        foreach (IDataParameter param in parameters)
                            command.Parameters.Add(param);

                        using (IDataReader reader = connectionProvider.ExecuteReader(command))
                        {
                            sb = new System.Text.StringBuilder();

                            // With an envelope name, the fragments are wrapped in ArrayOf plus
                            // that name, the root XmlSerializer uses for a list of that type. For
                            // example, CPUDT gives <ArrayOfCPUDT>...</ArrayOfCPUDT>, and no rows
                            // gives just the empty pair. Without an envelope, the query's own top
                            // element must be the single root.
                            if (arrayEnvelope != null) sb.Append($"<ArrayOf{arrayEnvelope}>");

                            // SQL Server can split a FOR XML result over several rows of one
                            // column, so each row's first column is appended in order to rebuild
                            // the whole document.
                            while (reader.Read())
                                sb.Append(reader.GetString(0));

                            reader.Close();

                            if (arrayEnvelope != null) sb.Append($"</ArrayOf{arrayEnvelope}>");
                        }
                    }
                }
            }
            catch (System.Data.Common.DbException x)
            {
                // Only database provider errors are converted here; other exceptions reach the
                // caller's own handler.
                throw new CPMetaItemLoadingException(x.Message, x);
            }
            return sb;
        }

        #endregion

        #region MetaModel Event Handlers

        public void MetaObjectLoader(CPMetaModel sender, CPMetaModelEventArgs args)
        {
            // Forwards the requested name with the sender as the model, so the object lands in
            // whichever model raised the event.
            LoadMetaObject(sender, args.Name);
        }

        public void MetaObjectCollectionLoader(CPMetaModel sender, CPMetaModelEventArgs args)
        {
            // Delegates to LoadAllMetaObjects, which needs the meta-object name list filled at
            // initialization.
            LoadAllMetaObjects(sender);
        }

        public void MetaLookupObjectLoader(CPMetaModel sender, CPMetaModelEventArgs args)
        {
            // Forwards the requested name to LoadLookupMetaObject, with the sender as the model.
            LoadLookupMetaObject(sender, args.Name);
        }

        public void MetaQueryObjectLoader(CPMetaModel sender, CPMetaModelEventArgs args)
        {
            LoadMetaQueryObject(sender, args.Name);
        }

        public void MetaQueryObjectCollectionLoader(CPMetaModel sender, CPMetaModelEventArgs args)
        {
            LoadAllMetaQueryObjects(sender);
        }

        public void MetaLookupObjectCollectionLoader(CPMetaModel sender, CPMetaModelEventArgs args)
        {
            LoadAllMetaLookupObjects(sender);
        }

        #endregion MetaModel Event Handlers

        #region Loading Meta Object Names

        private StringCollection LoadNames(string commandString, string objectType, string modelName)
        {
            // Returns the first column of every row as a string, in reader order and with
            // duplicates kept; no rows gives an empty collection. Only DbException is rewrapped,
            // with objectType naming the list in the message.
            StringCollection list = new StringCollection();
            try
            {
                IDbProvider connectionProvider = CPMetaModel.Instance.MetaProvider;
                // The connection is created and opened in two provider calls, and the using blocks
                // dispose the command and connection even when reading fails.
                using (IDbConnection conn = connectionProvider.CreateConnection(CPMetaModel.Instance.InitInfo.Meta))
                {
                    connectionProvider.OpenConnection(conn);
                    using (IDbCommand command = connectionProvider.CreateCommand(commandString, conn, CPMetaModel.Instance.InitInfo.Meta))
                    {
                        IDataParameter parameter = connectionProvider.CreateParameter("@ModelName", modelName);
                        command.Parameters.Add(parameter);

                        using (IDataReader reader = connectionProvider.ExecuteReader(command))
                        {
                            while (reader.Read())
                            {
                                string name = reader.GetString(0);

                                list.Add(name);
                            }
                        }
                    }
                }
            }
            catch (System.Data.Common.DbException x)
            {
                throw new CPMetaItemLoadingException(
                    string.Format("Error while loading {0} list. {1} ", objectType, x.Message), x);
            }
            return list;
        }

        private void LoadMetaObjectNames(CPMetaModel model)
        {
            // Active meta-objects of this model; these names gate LoadMetaObject and drive
            // LoadAllMetaObjects.
            _MetaObjectNames = LoadNames(
    @"select BizObjName
			from BizObj
			join BizModel on BizObj.BizModelId = BizModel.BizModelId
			where BizObj.IsActive = 1 and BizModelName = @ModelName", "meta object", model.ModelName);
        }

        private void LoadQueryObjectNames(CPMetaModel model)
        {
            // SRCH search objects only; these names gate LoadMetaQueryObject.
            _QureyObjectNames = LoadNames(
    @"select SearchObjName
			from SearchObj
			join BizModel on SearchObj.BizModelId = BizModel.BizModelId
			where SearchObj.IsActive = 1 and BizModelName = @ModelName
			and SearchObj.SearchObjType = 'SRCH'", "query object", model.ModelName);
        }

        private void LoadLookupObjectNames(CPMetaModel model)
        {
            // LKUP search objects only; these names gate LoadLookupMetaObject, and so also which
            // lookups RefreshQueryObjects can reload.
            _LookupObjectNames = LoadNames(
    @"select SearchObjName
			from SearchObj
			join BizModel on SearchObj.BizModelId = BizModel.BizModelId
			where SearchObj.IsActive = 1 and BizModelName = @ModelName
			and SearchObj.SearchObjType = 'LKUP'", "lookup object", model.ModelName);
        }
        #endregion

        #region Load all objects

        public void LoadAllMetaObjects(CPMetaModel model)
        {
            // Each known name is read through the MetaObjects indexer and the value is discarded,
            // so the loop's only effect is what that indexer does on access.
            foreach (string name in _MetaObjectNames)
            {
                CPMetaObject o = model.MetaObjects[name];
            }
        }

        public void LoadAllMetaQueryObjects(CPMetaModel model)
        {
            // Same pattern for query objects: each SRCH name is read through the QueryObjects
            // indexer and the value discarded.
            foreach (string name in _QureyObjectNames)
            {
                CPMetaQueryObject q = model.QueryObjects[name];
            }
        }

        public void LoadAllMetaLookupObjects(CPMetaModel model)
        {
            // Same pattern for lookups: each LKUP name is read through the LookupObjects indexer
            // and the value discarded.
            foreach (string name in _LookupObjectNames)
            {
                CPMetaQueryObject l = model.LookupObjects[name];
            }
        }
        #endregion Load all objects

        #region Member variables

        /// <summary>
        /// Set from the model's InitInfo on each InitializeMetaModel call.
        /// </summary>
        private CPInitInfo _InitInfo;
        /// <summary>
        /// These name lists are filled only when objects are read from the database (AllFromDB or
        /// SpecifiedFromDB).
        /// </summary>
        private StringCollection _LookupObjectNames;
        /// <summary>
        /// Assigned only on the AllFromDB path.
        /// </summary>
        private CPMetaModel _MetaModel;
        /// <summary>
        /// Null until a database-backed initialization fills it; LoadMetaObject checks it before
        /// running any query.
        /// </summary>
        private StringCollection _MetaObjectNames;
        /// <summary>
        /// Names of SRCH query objects, the counterpart of _LookupObjectNames for
        /// LoadMetaQueryObject.
        /// </summary>
        private StringCollection _QureyObjectNames;

        #endregion Member variables
    }
}
