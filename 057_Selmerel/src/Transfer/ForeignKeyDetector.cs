/*
 * Finds foreign-key relationships in a data model by running count queries against the database.
 * For each eligible entity, it pairs the primary-key columns with type-compatible columns of other
 * entities. It then unions one left-outer-join count query per pair into a single statement and
 * keeps the pairs whose child values matched parent rows. Outside detection-only mode, the
 * candidates are sent to DataModelDocumentAiManager for filtering, the best parent is chosen per
 * child column, multi-column keys are assembled, and the results are written to XML and optionally
 * applied to the model. In detection-only mode, the raw candidates are instead grouped into
 * Relationship records on the context. The static ParentChildList and the instance lists
 * sqlQueries and temporaryRelationships carry state between these steps, so the call order in
 * StartTask matters.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer.Workflow;
using MongoDB.Bson;

namespace Selmerel.Transfer;

public class ForeignKeyDetector : KeyDetector
{
    /// <summary>
    /// Static, so it is shared by every instance. FillForeignKeyCounts appends one tuple per result
    /// row: parent name, child name, parent column and child column. ProcessMatchingCounts reads it
    /// by index alongside the counts array and then clears it, so its rows must stay in the same
    /// order as the counts.
    /// </summary>
    private static List<(string, string, string, string)> ParentChildList = new List<(string, string, string, string)>();
    /// <summary>
    /// Holds the single-column matches found by the count queries, plus composite candidates in
    /// detection-only mode. TransformTemporaryRelationships or StoreCandidateRelationshipsInContext
    /// consumes it.
    /// </summary>
    private List<PotentialForeignKeyRelationship> temporaryRelationships = new List<PotentialForeignKeyRelationship>();
    /// <summary>
    /// Holds the queries for the parent currently being checked. They are chained into one UNION
    /// and the list is cleared after each parent.
    /// </summary>
    private List<SqlQuery> sqlQueries = new List<SqlQuery>();

    public ForeignKeyDetector(IFlowRuntimeContext context, WorkflowItemDataRunBackgroundTask itemData)
        : base(context, itemData, typeof(DataModelProfilerForeignKeysContext))
    {
    }

    public ForeignKeyDetector(IFlowRuntimeContext context, DataModelProfilerContextBase profileContext)
        : base(context, profileContext)
    {
    }

    /// <summary>
    /// The profiling context must be a DataModelProfilerForeignKeysContext. This cast, and the
    /// others like it below, throw InvalidCastException for any other context type.
    /// </summary>
    private ForeignKeyOptions ForeignKeyOptions => ((DataModelProfilerForeignKeysContext)(object)base.ProfileContext).ForeignKeyOptions;

    public override void StartTask()
    {
        // Only entities the context marks eligible get a ProfileEntity, and the cancellation check
        // stops adding more once the task is cancelled.
        base.DataModel.Entities.Where((FlowDocumentItemAction item) => !IsCancelled && base.ProfileContext.IsEntityEligible(item.Name)).ForEach(delegate (FlowDocumentItemAction item)
        {
            base.ProfileEntities.Add(new ProfileEntity(item));
        });
        // Runs one batch of count queries per parent entity, which fills temporaryRelationships
        // before any later step reads it.
        base.ProfileEntities.Where((ProfileEntity item) => !IsCancelled && base.ProfileContext.IsEntityEligible(item.Name)).ForEach(AddPotentialForeignKeyMatches);
        // Declared here but called only in the full path below, after multi-column candidates are
        // built.
        void ResolveMultipleRelationshipCandidates()
        {
            ForeignKeyResolution foreignKeyResolution = new ForeignKeyResolution((DataModelProfilerForeignKeysContext)(object)base.ProfileContext);
            base.ProfileEntities.ForEach(foreignKeyResolution.Resolve);
        }

        var context = (DataModelProfilerForeignKeysContext)(object)base.ProfileContext;
        if (context.DetectionOnlyMode)
        {
            // In detection-only mode, store candidate relationships in context without modifying DataModelFilePath
            StoreCandidateRelationshipsInContext();
            // Returns before the AI filtering, RaiseCompleted and any file output;
            // GetTaskResultXml later rebuilds the same candidate list.
            return;
        }

        // Order matters here. Single-column matches must be recorded on the parent attributes
        // before IdentifyMultiColumnForeignKeyCandidates reads MatchingFieldInfosByTable, and
        // ResolveMultipleRelationshipCandidates runs only after both steps.
        TransformTemporaryRelationships();
        IdentifyMultiColumnForeignKeyCandidates();
        ResolveMultipleRelationshipCandidates();
        SaveResultsToFile();
        RaiseCompleted();
        // The model is changed and re-saved only when an output path is set, and DbInfo is copied
        // onto the model before it is serialized.
        if (!string.IsNullOrWhiteSpace(base.ProfileContext.OutputDataModelFilePath?.UncPath))
        {
            ApplyForeignKeys();
            base.ProfileContext.DataModel.DbInfo = base.ProfileContext.DbInfo;
            XmlConverter.ClassObjectToXmlFile(base.ProfileContext.DataModel, base.ProfileContext.OutputDataModelFilePath.UncPath);
            base.Context.AddFilePathTrace(base.ProfileContext.OutputDataModelFilePath.UncPath, "Data model with foreign keys", true);
        }
    }

    /// <summary>
    /// Runs the unioned count query for one parent and turns each result row into a candidate when
    /// its child values matched parent rows. Row i of the result is described by
    /// ParentChildList[i], which FillForeignKeyCounts filled while reading.
    /// </summary>
    private void ProcessMatchingCounts(SqlQuery query, ProfileEntity parentEntity)
    {
        SqlQuery sqlQuery = query;
        // Sampling applies unless the options turn it off or it was already disabled for this
        // parent after a low count.
        var isSampled = ForeignKeyOptions.SampleSizeType != SampleSizeType.NoSampling && !parentEntity.SamplingDisabledDueToLowSize;
        if (isSampled)
        {
            AddSampling(sqlQuery, ForeignKeyOptions);
        }

        // FillForeignKeyCounts runs for each row and also appends to ParentChildList; the number
        // of unioned queries is passed along with it.
        KeyCounts[] counts = GetCounts(sqlQuery, FillForeignKeyCounts, sqlQueries.Count);
        if (isSampled)
        {
            // Only the first row's total count is checked. The rebuilt queries skip sampling
            // because the flag is now set, so this re-run happens at most once per parent.
            DisableSamplingIfCountIsTooLow(counts.First(), parentEntity);
            if (parentEntity.SamplingDisabledDueToLowSize)
            {
                // Rebuilds this parent's queries without sampling and processes those instead;
                // the rows collected so far are discarded.
                ParentChildList.Clear();
                sqlQueries.Clear();
                AddPotentialForeignKeyMatches(parentEntity);
                return;
            }
        }

        // For example, a row with TotalCount 500, MatchingCount 480 and IsMatch true becomes a
        // candidate. A row with MatchingCount 0 never does, whatever IsMatch says.
        for (int i = 0; i < counts.Length; i++)
        {
            ProfileEntity profileEntity = base.ProfileEntities[ParentChildList[i].Item2];
            // Column names arrive as SQL constants and may carry square brackets. They are
            // stripped so that TransformTemporaryRelationships can use them as attribute names.
            string text = ParentChildList[i].Item3.Trim('[', ']');
            string text2 = ParentChildList[i].Item4.Trim('[', ']');
            if (counts[i].IsMatch && counts[i].MatchingCount > 0)
            {
                temporaryRelationships.Add(new PotentialForeignKeyRelationship
                {
                    ParentEntityName = parentEntity.Name,
                    ParentFieldName = text,
                    ChildEntityName = profileEntity.Name,
                    ChildFieldName = text2,
                    TotalCount = counts[i].TotalCount,
                    MatchingCount = counts[i].MatchingCount,
                    NullCount = counts[i].NullCount
                });
            }

            Context?.AddTrace($"Checking FK relationship from {parentEntity.Name}.{text} to {profileEntity.Name}.{text2}. Total Count: {counts[i].TotalCount}. Maching Count: {counts[i].MatchingCount}. Null Count: {counts[i].NullCount}");
        }

        // Cleared so the next parent's rows start at index 0.
        ParentChildList.Clear();
    }

    /// <summary>
    /// Sends the data model path and the candidates as JSON to DataModelDocumentAiManager and
    /// parses the reply as a candidate list. A reply entry is kept only when it names an existing
    /// candidate on all four entity and field names, and its counts come from the reply rather than
    /// the original record. Returns null when the reply deserializes to null.
    /// </summary>
    private List<PotentialForeignKeyRelationship> UpdateTemporaryRelationshipFromAI()
    {
        var ai = new DataModelDocumentAiManager();
        var result = ai.GetForeignKeys(ProfileContext?.DataModelFilePath?.Path, temporaryRelationships.ToJson());
        var relationships = JsonSerializer.Deserialize<List<PotentialForeignKeyRelationship>>(result);
        var filteredRelationships = relationships?
            .Where(aiRel => temporaryRelationships.Any(tempRel =>
                tempRel.ParentEntityName == aiRel.ParentEntityName &&
                tempRel.ParentFieldName == aiRel.ParentFieldName &&
                tempRel.ChildEntityName == aiRel.ChildEntityName &&
                tempRel.ChildFieldName == aiRel.ChildFieldName))
            .ToList();

        if (relationships?.Count > filteredRelationships?.Count)
        {
            Context?.AddTrace($"AI suggested {relationships.Count - filteredRelationships.Count} new relationships that were not in the original set. These were filtered out.", TraceSeverity.Warning);
        }

        return filteredRelationships;
    }

    /// <summary>
    /// Chooses one parent per child column and records it on the parent's attribute, which is where
    /// the multi-column step and the resolution step read it.
    /// </summary>
    private void TransformTemporaryRelationships()
    {
        var relationships = UpdateTemporaryRelationshipFromAI();
        var groups = relationships.GroupBy(r => (r.ChildEntityName, r.ChildFieldName));
        foreach (var group in groups)
        {
            // The most matches wins, and ties go to the higher match ratio. For example,
            // Customer.Id at 90 of 100 and Account.Id at 90 of 90 tie on 90, so Account.Id wins
            // with a ratio of 1.0 against 0.9.
            var bestRelationship = group
                .OrderByDescending(r => r.MatchingCount)
                .ThenByDescending(r => (double)r.MatchingCount / r.TotalCount)
                .First();
            var parentEntity = ProfileEntities[bestRelationship.ParentEntityName];
            var childEntity = ProfileEntities[bestRelationship.ChildEntityName];
            var profileAttribute = parentEntity.ProfileAttributes[bestRelationship.ParentFieldName];
            // Keyed by the child entity name, so IdentifyMultiColumnForeignKeyCandidates can look
            // up matches per child table.
            profileAttribute.MatchingFieldInfosByTable.Add(
                childEntity.Name,
                new MatchingFieldInfo(childEntity.Name, childEntity.DbLayout.GetDbField(bestRelationship.ChildFieldName)));
        }

        var context = (DataModelProfilerForeignKeysContext)(object)base.ProfileContext;
        // In detection-only mode the list is kept for StoreCandidateRelationshipsInContext.
        if (!context.DetectionOnlyMode)
        {
            temporaryRelationships.Clear();
        }
    }

    /// <summary>
    /// Sets the parent's flag so later queries skip sampling when the sampled total is below the
    /// configured threshold. For example, with a threshold of 1000, a total of 250 sets the flag,
    /// while a total of exactly 1000 does not.
    /// </summary>
    private void DisableSamplingIfCountIsTooLow(KeyCounts counts, ProfileEntity parentEntity)
    {
        if (ForeignKeyOptions.SampleSizeType == SampleSizeType.NoSampling || counts.TotalCount >= ForeignKeyOptions.DisablingSamplingForEntityIfCountLessThan)
        {
            return;
        }

        parentEntity.SamplingDisabledDueToLowSize = true;
        Context?.AddTrace($"Disabling sampling for the parent entity '{parentEntity.Name} due to low row count.");
    }

    /// <summary>
    /// Reads one result row in the column order set by BuildQueryToFindCountForNonMatchingValues.
    /// Indexes 0 to 3 hold the parent name, child name, parent column and child column, and indexes
    /// 4 to 6 hold the total, matching and null counts. Reordering either side breaks this mapping.
    /// </summary>
    private static void FillForeignKeyCounts(KeyCounts counts, IDataReader reader, int startAt = 0)
    {
        ParentChildList.Add((reader.GetString(0).ToString(), reader.GetString(1).ToString(), reader.GetString(2).ToString(), reader.GetString(3).ToString()));
        counts.TotalCount = reader.GetInt32Safe(4);
        counts.MatchingCount = reader.GetInt32Safe(5);
        counts.NullCount = reader.GetInt32Safe(6);
    }

    /// <summary>
    /// Writes the relationships held on the profile entities into the data model, then notifies the
    /// modifier's observers.
    /// </summary>
    private void ApplyForeignKeys()
    {
        DataModelModifier dataModelModifier = new DataModelModifier(base.ProfileContext.DataModel, "Foreign Key Detection");
        dataModelModifier.ApplyForeignKeys(base.ProfileContext.ProfileEntities);
        dataModelModifier.NotifyObservers();
    }

    /// <summary>
    /// Entities with the most primary-key fields go first. Child fields used by a relationship are
    /// marked as foreign keys and GetChildFieldNamesList skips marked fields, so a column claimed
    /// by a wider key is not reused by a narrower one later. Single-column keys also pass through
    /// here.
    /// </summary>
    private void IdentifyMultiColumnForeignKeyCandidates()
    {
        base.ProfileEntities.Where((ProfileEntity item) => item.DbLayout.PrimaryKeyFields.Any()).OrderByDescending((ProfileEntity item) => item.DbLayout.PrimaryKeyFields.Count())
            .ForEach(IdentifyMultiColumnForeignKeyCandidates);
    }

    /// <summary>
    /// Builds relationships from a parent's primary key to each child table in which every key
    /// field has at least one usable matching child column.
    /// </summary>
    private void IdentifyMultiColumnForeignKeyCandidates(ProfileEntity entity)
    {
        DbLayoutField[] pkFields = entity.DbLayout.PrimaryKeyFields.ToArray();
        string[] pkFieldNames = pkFields.Select((DbLayoutField item) => item.Name).ToArray();
        // Child tables come from the matches of the first key field only, so a table not matched
        // there is never considered.
        string[] source = entity.ProfileAttributes[pkFieldNames.First()].MatchingFieldInfosByTable.Keys.ToArray();
        source.ForEach(delegate (string childTable)
        {
            // Self-references are skipped.
            if (!(childTable == entity.Name))
            {
                List<string[]> list = GetChildFieldNamesList(childTable);
                if (list.Count != 0)
                {
                    // Each combination is zipped by position with pkFields below, so its element i
                    // is used as the child column for key field i.
                    string[][] array = new CombinationBuilder(list).Build().ToArray();
                    array.ForEach(delegate (string[] childFieldNames)
                    {
                        DbLayout childLayout = ProfileEntities[childTable].DbLayout;
                        DbLayoutField[] childFields = childFieldNames.Select((string item) => (DbLayoutField)childLayout.Fields[item, true]).ToArray();
                        // OneToOne when any chosen child field is in the child's primary key,
                        // otherwise OneToMany.
                        RelationshipType relationshipType = ((!childLayout.PrimaryKeyFields.Any((DbLayoutField field) => childFields.Contains(field))) ? RelationshipType.OneToMany : RelationshipType.OneToOne);
                        DbRelationship r = CreateRelationship(entity.Name, childTable, relationshipType);
                        r.Fields.AddRange(pkFields.Zip(childFields, CreateRelationshipField));
                        // The relationship is attached to each child attribute it uses, and those
                        // fields are then marked as foreign keys, which keeps them out of later
                        // candidates.
                        ProfileEntities[childTable].ProfileAttributes.Where((ProfileAttribute item) => childFieldNames.Contains(item.Name)).ForEach(delegate (ProfileAttribute item)
                        {
                            item.IncomingRelationships.Add(r);
                        });
                        childFields.ForEach(delegate (DbLayoutField field)
                        {
                            field.IsForeignKey = true;
                        });
                        
                        // In detection only mode, store candidate relationships but DO NOT modify DataModelFilePath
                        var context = (DataModelProfilerForeignKeysContext)(object)base.ProfileContext;
                        if (context.DetectionOnlyMode)
                        {
                            // Adds one record per key-field pair, with zero counts and
                            // IsCompositeKey set, so StoreCandidateRelationshipsInContext can
                            // group them into a single multi-field relationship.
                            for (int i = 0; i < pkFields.Length; i++)
                            {
                                temporaryRelationships.Add(new PotentialForeignKeyRelationship
                                {
                                    ParentEntityName = entity.Name,
                                    ParentFieldName = pkFields[i].Name,
                                    ChildEntityName = childTable,
                                    ChildFieldName = childFields[i].Name,
                                    TotalCount = 0,
                                    MatchingCount = 0,
                                    NullCount = 0,
                                    IsCompositeKey = true
                                });
                            }
                        }
                    });
                }
            }
        });

        // For each primary-key field in order, returns the matched child fields that are not yet
        // foreign keys and whose counts matched. It returns an empty list when any key field has
        // no match in this child or ends up with none. For example, key (OrderId, LineNo), with
        // OrderId matched by OrdId and RefId and LineNo matched by LineNo, yields [[OrdId, RefId],
        // [LineNo]].
        List<string[]> GetChildFieldNamesList(string childTable)
        {
            ProfileAttribute[] profileAttributes = pkFieldNames.Select((string item) => entity.ProfileAttributes[item]).ToArray();
            MatchingFieldInfoList[] source = profileAttributes.Select((ProfileAttribute att) => att.MatchingFieldInfosByTable.GetValueOrDefault(childTable)).ToArray();
            if (source.Any((MatchingFieldInfoList item) => item == null) || source.Length != pkFields.Length)
            {
                return new List<string[]>();
            }

            List<string[]> list2 = source.Select(item => item
                .Where(info =>
                {
                    // The field is looked up on the entity named in the match info, and a field
                    // that is not found excludes the match.
                    var existingField = ProfileEntities[info.EntityName].DbLayout;
                    var field = (DbLayoutField)existingField.Fields[info.Name, true];
                    return field != null && !field.IsForeignKey && info.Counts.IsMatch;
                })
                .Select(field => field.Name)
                .ToArray()).ToList();
            if (list2.Count < pkFields.Length)
            {
                return new List<string[]>();
            }

            if (list2.Any((string[] item) => item.Length == 0))
            {
                return new List<string[]>();
            }

            return list2;
        }
    }

    /// <summary>
    /// Pairs one parent key field with one child field, by element name and by column name.
    /// </summary>
    private static DbRelationshipField CreateRelationshipField(DbLayoutField pk, DbLayoutField fk)
    {
        return new DbRelationshipField
        {
            ParentElementName = pk.Name,
            ChildElementName = fk.Name,
            ParentColumnName = pk.ColumnName,
            ChildColumnName = fk.ColumnName
        };
    }

    /// <summary>
    /// Builds a single-field relationship from two attributes' entity and table info, leaving
    /// RelationshipType at its default.
    /// </summary>
    private static DbRelationship CreateRelationship(ProfileAttribute parent, ProfileAttribute child)
    {
        return new DbRelationship
        {
            ParentObjectName = parent.Entity.Name,
            ChildObjectName = child.Entity.Name,
            ChildTableName = child.TableInfo.Name,
            ChildSchema = child.TableInfo.Schema,
            ParentTableName = parent.TableInfo.Name,
            ParentSchema = parent.TableInfo.Schema,
            Fields = { CreateRelationshipField(parent.Field, child.Field) }
        };
    }

    /// <summary>
    /// Looks up both profiles for their table names and schemas, and leaves Fields empty for the
    /// caller to fill.
    /// </summary>
    private DbRelationship CreateRelationship(string parentEntityName, string childEntityName, RelationshipType relationshipType = RelationshipType.OneToMany)
    {
        var parentProfile = ProfileEntities[parentEntityName];
        var childProfile = ProfileEntities[childEntityName];
        var relationship = new DbRelationship
        {
            ParentObjectName = parentEntityName,
            ChildObjectName = childEntityName,
            ChildTableName = childProfile.TableInfo.Name,
            ChildSchema = childProfile.TableInfo.Schema,
            ParentTableName = parentProfile.TableInfo.Name,
            ParentSchema = parentProfile.TableInfo.Schema,
            RelationshipType = relationshipType
        };
        return relationship;
    }

    /// <summary>
    /// Serializes the whole profile context next to the configured results file, with the job id in
    /// the file name. For example, a results path ending in fk.xml for job 42 writes fk_42_.xml in
    /// the same folder. Nothing is written when no path is set.
    /// </summary>
    private void SaveResultsToFile()
    {
        if (string.IsNullOrWhiteSpace(base.ProfileContext.ResultsFilePath?.UncPath))
        {
            return;
        }

        string uncPath = base.ProfileContext.ResultsFilePath.UncPath;
        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(uncPath);
        string directoryName = Path.GetDirectoryName(uncPath);
        string text = Path.Combine(directoryName, $"{fileNameWithoutExtension}_{base.Context.Job.Id}_{".xml"}");
        XmlConverter.ClassObjectToXmlFile(base.ProfileContext, text);
        base.Context.AddFilePathTrace(text, "Foreign Key Detection Results", true);
    }

    /// <summary>
    /// Builds one count query per pair of parent key field and compatible child column across the
    /// other entities. It chains them with UNION into one statement and hands the head of the chain
    /// to ProcessMatchingCounts.
    /// </summary>
    private void AddPotentialForeignKeyMatches(ProfileEntity parentEntity)
    {
        foreach (ProfileEntity value in base.ProfileEntities.Values)
        {
            AddQueriesForChild(value.DbLayout);
        }

        if (!sqlQueries.Any())
        {
            return;
        }

        SqlQuery sqlQuery = new SqlQuery();
        SqlQuery sqlQuery2 = sqlQueries[0];
        sqlQuery = sqlQueries[0];
        // Each query's Union points at the next one, forming a chain that starts at sqlQueries[0],
        // which is the query that gets executed.
        foreach (var sqlQuery3 in sqlQueries.Skip(1))
        {
            sqlQuery2.Union = new SqlUnion
            {
                UnionQuery = sqlQuery3
            };
            sqlQuery2 = sqlQuery3;
        }

        ProcessMatchingCounts(sqlQuery, parentEntity);
        // Cleared after processing. ProcessMatchingCounts may also clear and refill this list when
        // it re-runs the parent without sampling.
        sqlQueries.Clear();

        void AddQueriesForChild(IMetaObject meta)
        {
            ProfileEntity childEntity = ProfileEntities[meta.Name];
            if (childEntity.Name == parentEntity.Name)
            {
                return;
            }

            if (!ShouldProfileEntityPair(parentEntity.Name, childEntity.Name))
            {
                return;
            }

            // When the child has more than one candidate primary key, its primary-key columns are
            // tested as well.
            bool childHasCompositePrimaryKey = childEntity.CandidatePrimaryKeys.Count > 1;
            foreach (DbLayoutField primaryKey in parentEntity.DbLayout.PrimaryKeyFields)
            {
                foreach (DbLayoutField field in childEntity.DbLayout.DbFields.Where(item => IsPotentialForeignKey(primaryKey, item)))
                {
                    // Sampling is requested unless the parent has had sampling disabled.
                    SqlQuery item = BuildQueryToFindCountForNonMatchingValues(parentEntity.Name, primaryKey, childEntity.Name, field, !parentEntity.SamplingDisabledDueToLowSize);
                    sqlQueries.Add(item);
                }
            }

            // Checks child columns in this order: key type allowed by the context, not already a
            // foreign key, not a primary key unless the child key is composite, and then the
            // optional name and type checks from the options.
            bool IsPotentialForeignKey(DbLayoutField primaryKey, DbLayoutField childField)
            {
                string primaryKeyName = primaryKey.Name;
                string childFieldName = childField.Name;
                if (!base.ProfileContext.KeyTypes.Contains(childField.CoreDbType))
                {
                    return false;
                }

                if (childField.IsForeignKey || (childField.IsPrimaryKey && !childHasCompositePrimaryKey))
                {
                    return false;
                }

                // The name comparison is exact, ordinal and case-sensitive.
                if (ForeignKeyOptions.MatchByPrimaryKeyFieldName && !primaryKeyName.Equals(childFieldName))
                {
                    return false;
                }

                if (ForeignKeyOptions.MatchByPrimaryKeyLengthAndDataType)
                {
                    bool sameType = primaryKey.CoreDbType == childField.CoreDbType && primaryKey.DataType == childField.DataType;
                    if (!sameType)
                    {
                        return false;
                    }

                    // String columns may differ in length, but other types must match exactly. For
                    // example, a parent integer of length 4 and a child of length 8 are rejected,
                    // while string columns of length 50 and 100 pass.
                    if (primaryKey.DataType != DataType.String && primaryKey.Length != childField.Length)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }

    /// <summary>
    /// Wraps one parent key column and one child column in a single-field relationship for the
    /// query builder below.
    /// </summary>
    private SqlQuery BuildQueryToFindCountForNonMatchingValues(string parent, DbLayoutField pk, string child, DbLayoutField fk, bool sampling = true)
    {
        DbRelationship dbRelationship = CreateRelationship(parent, child);
        dbRelationship.Fields.Add(CreateRelationshipField(pk, fk));
        return BuildQueryToFindCountForNonMatchingValues(dbRelationship, sampling);
    }

    /// <summary>
    /// Builds a query that selects from the child table as CHILD, left outer joined to the parent
    /// as PARENT on every field pair. COUNT(*) gives the child row total. COUNT over the
    /// parent-side expression counts only rows where that expression is not NULL, which after the
    /// left join means a parent row was found. The select-list order must match the indexes read by
    /// FillForeignKeyCounts.
    /// </summary>
    private SqlQuery BuildQueryToFindCountForNonMatchingValues(IDbRelationship relship, bool sampling = true)
    {
        var childProfile = ProfileEntities[relship.ChildObjectName];
        IDbMetaObject dbMetaObject = MetaObjects[relship.ParentObjectName];
        IDbMetaObject dbMetaObject2 = MetaObjects[relship.ChildObjectName];
        SqlQuery sqlQuery = new SqlQuery(new TableInfo(dbMetaObject2.TableName, dbMetaObject2.TableSchema), "CHILD", false);
        SqlExpression sqlExpression = BuildConcatExpression(relship.Fields.Cast<IDbRelationshipField>().Select((IDbRelationshipField item) => item.ParentColumnName).ToArray(), "PARENT", "__");
        SqlExpression sqlExpression2 = BuildConcatExpression(relship.Fields.Cast<IDbRelationshipField>().Select((IDbRelationshipField item) => item.ChildColumnName).ToArray(), "CHILD", null);
        // Only the first field pair is reported in the Parent_Field and Child_Field columns.
        string text = relship.Fields.Cast<IDbRelationshipField>().Select((IDbRelationshipField item) => item.ParentColumnName).ToArray()[0];
        string text2 = relship.Fields.Cast<IDbRelationshipField>().Select((IDbRelationshipField item) => item.ChildColumnName).ToArray()[0];
        sqlQuery.Select.AddColumn(new SqlConstant(dbMetaObject.Name), "PARENT");
        sqlQuery.Select.AddColumn(new SqlConstant(dbMetaObject2.Name), "CHILD");
        sqlQuery.Select.AddColumn(new SqlConstant(text), "Parent_Field");
        sqlQuery.Select.AddColumn(new SqlConstant(text2), "Child_Field");
        sqlQuery.Select.AddColumn(new SqlFunction("COUNT", new SqlConstant("*")), TotalCount);
        sqlQuery.Select.AddColumn(new SqlFunction("COUNT", sqlExpression), MatchingCount);
        AddNullSumForColumn(sqlQuery, sqlExpression2, NullCount);

        // The child's own low-count flag can also turn sampling off for this query.
        if (sampling && !childProfile.SamplingDisabledDueToLowSize)
        {
            AddSampling(sqlQuery, ForeignKeyOptions);
        }

        SqlJoinSimple joinItem = new SqlJoinSimple
        {
            JoinType = SqlJoinType.LeftOuter,
            Table = new SqlTable(dbMetaObject2.TableName, dbMetaObject2.TableSchema, null),
            JoinTable = new SqlTable(dbMetaObject.TableName, dbMetaObject.TableSchema, null)
            {
                Alias = "PARENT"
            }
        };
        // Join keys pair the columns by element name, looked up on the parent and child meta
        // objects.
        foreach (var relationshipField in relship.Fields.Cast<IDbRelationshipField>())
        {
            var field = dbMetaObject2.Elements[relationshipField.ChildElementName];
            joinItem.JoinKeys.Add(new SqlJoinKey
            {
                Left = new SqlColumn(dbMetaObject.Elements[relationshipField.ParentElementName].ColumnName, "PARENT", null),
                Right = new SqlColumn(field.ColumnName, "CHILD", null)
            });
        }

        sqlQuery.Joins.Joins.Add(joinItem);
        return sqlQuery;
    }

    /// <summary>
    /// Joins the columns into one expression, inserting the separator between them when it is not
    /// blank. For example, A and B with alias PARENT and separator __ give PARENT.A, then __, then
    /// PARENT.B concatenated. With a null separator the columns are joined directly, and a single
    /// column yields just that column.
    /// </summary>
    private static SqlExpression BuildConcatExpression(string[] fieldNames, string tableAlias, string separator = null)
    {
        SqlExpression sqlExpression = new SqlColumn(fieldNames[0], tableAlias);
        for (int i = 1; i < fieldNames.Length; i++)
        {
            if (!string.IsNullOrWhiteSpace(separator))
            {
                sqlExpression = new SqlBinaryOperator(sqlExpression, new SqlConstant(separator), SqlBinaryOperatorType.Concatenate);
            }

            sqlExpression = new SqlBinaryOperator(sqlExpression, new SqlColumn(fieldNames[i], tableAlias), SqlBinaryOperatorType.Concatenate);
        }

        return sqlExpression;
    }

    /// <summary>
    /// When no pairs are configured, every pair is allowed. Otherwise the pair must be listed in
    /// this parent-to-child direction, with names compared ignoring case.
    /// </summary>
    private bool ShouldProfileEntityPair(string parentEntity, string childEntity)
    {
        if (ForeignKeyOptions.EntityPairsToProfile == null || !ForeignKeyOptions.EntityPairsToProfile.Any())
        {
            return true;
        }

        return ForeignKeyOptions.EntityPairsToProfile.Any(pair
            => string.Equals(pair.ParentEntity, parentEntity, StringComparison.OrdinalIgnoreCase)
            && string.Equals(pair.ChildEntity, childEntity, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Groups the raw candidates by child and parent entity into Relationship records, drops those
    /// that cover only part of a composite parent key, and stores the rest on the context.
    /// </summary>
    private void StoreCandidateRelationshipsInContext()
    {
        var context = (DataModelProfilerForeignKeysContext)(object)base.ProfileContext;

        var relationships = temporaryRelationships
            .GroupBy(rel => (rel.ChildEntityName, rel.ParentEntityName))
            .SelectMany(group =>
            {
                var childEntityName = group.Key.ChildEntityName;
                var parentEntityName = group.Key.ParentEntityName;
                
                // Get all unique parent field names in this group
                var parentFieldNames = group.Select(r => r.ParentFieldName).Distinct().ToArray();
                // A single distinct parent field means separate single-column keys. For example,
                // Order.CustomerId and Order.BillToId both matching Customer.Id give two
                // relationships, not one.
                var isSingleParentField = parentFieldNames.Length == 1;

                if (isSingleParentField)
                {
                    // Single-column FK: create one relationship per child field
                    return group.Select(rel => new Relationship
                    {
                        ChildEntityName = childEntityName,
                        ParentEntityName = parentEntityName,
                        Fields = new[] { new RelationshipField { ChildFieldName = rel.ChildFieldName, ParentFieldName = rel.ParentFieldName } },
                        // Check if child field is part of the primary key
                        IsCompositeForeignKey = IsCompositePrimaryKeyField(childEntityName, rel.ChildFieldName)
                    });
                }
                else
                {
                    // Multi-column FK: create one relationship with all pairs
                    var childFieldNames = group.Select(r => r.ChildFieldName).ToArray();
                    // The relationship is flagged composite only when every child field is a
                    // primary-key field of the child.
                    var isComposite = childFieldNames.All(fieldName => IsCompositePrimaryKeyField(childEntityName, fieldName));

                    return new[] { new Relationship
                    {
                        ChildEntityName = childEntityName,
                        ParentEntityName = parentEntityName,
                        Fields = group.Select(rel => new RelationshipField
                        {
                                    ChildFieldName = rel.ChildFieldName, 
                                    ParentFieldName = rel.ParentFieldName 
                        }).ToArray(),
                        IsCompositeForeignKey = isComposite
                    }};
                }
            })
            .ToArray();

        var filteredRelationships = relationships
            .Where(relationship => IsParentCompositeKeyFullyCovered(relationship))
            .ToArray();

        context.Relationships = filteredRelationships;
    }


    /// <summary>
    /// Rebuilds context.Relationships from temporaryRelationships just before the base class
    /// produces the result XML, so the result reflects that list as it stands at this moment.
    /// </summary>
    public override string GetTaskResultXml()
    {
        StoreCandidateRelationshipsInContext();
        return base.GetTaskResultXml();
    }
    
    /// <summary>
    /// Returns 1.0 when either string contains the other, which covers equal strings and any empty
    /// string. Otherwise it divides the number of distinct shared characters by the number of
    /// distinct characters across both strings, case-sensitively. For example, abc and bcd share b
    /// and c out of a, b, c and d, giving 0.5. Null input throws.
    /// </summary>
    internal static double CalculateJaccardIndex(string str1, string str2)
    {        
        // Exact match or substring check - return 1.0 immediately
        if (str1.Contains(str2) || str2.Contains(str1) || str1.Equals(str2))
        {
            return 1.0;
        }
        
        IEnumerable<char> intersection = str1.Intersect(str2);
        IEnumerable<char> union = str1.Union(str2);

        return (double)intersection.Count() / union.Count();
    }
    
    /// <summary>
    /// Returns whether the field is a primary-key field of the entity, whether or not that key has
    /// more than one column.
    /// </summary>
    private bool IsCompositePrimaryKeyField(string entityName, string fieldName)
    {
        var entity = ProfileEntities[entityName];
        var field = (DbLayoutField)entity.DbLayout.Fields[fieldName, true];
        return field.IsPrimaryKey;
    }
    
    /// <summary>
    /// Field names are compared case-sensitively. For example, a parent key (A, B) with a
    /// relationship covering only A is dropped.
    /// </summary>
    private bool IsParentCompositeKeyFullyCovered(Relationship relationship)
    {
        var parentEntity = ProfileEntities[relationship.ParentEntityName];
        var parentPrimaryKeyFields = parentEntity.DbLayout.PrimaryKeyFields.ToArray();
        
        // If parent isn't composite key, always keep the relationship
        if (parentPrimaryKeyFields.Length <= 1)
        {
            return true;
        }
        
        // Get all parent field names covered in the relationship
        var coveredParentFields = relationship.Fields.Select(f => f.ParentFieldName).ToHashSet();
        var parentPKFieldNames = parentPrimaryKeyFields.Select(f => f.Name).ToHashSet();
        
        // Check if ALL composite primary key fields are covered
        return parentPKFieldNames.IsSubsetOf(coveredParentFields);
    }
    /// <summary>
    /// The result shape stored in context.Relationships: one entry per detected key, with its
    /// column pairs.
    /// </summary>
    public class Relationship
    {
        public string ChildEntityName { get; set; }
        public string ParentEntityName { get; set; }
        public RelationshipField[] Fields { get; set; }
        public bool IsCompositeForeignKey { get; set; }
    }

    public class RelationshipField
    {
        public string ChildFieldName { get; set; }
        public string ParentFieldName { get; set; }
    }
    
    /// <summary>
    /// Also defines the JSON exchanged with DataModelDocumentAiManager. The reply is read back by
    /// property name, so renaming a property changes what deserializes.
    /// </summary>
    public class PotentialForeignKeyRelationship
    {
        public string ParentEntityName { get; set; }
        public string ParentFieldName { get; set; }
        public string ChildEntityName { get; set; }
        public string ChildFieldName { get; set; }
        public long TotalCount { get; set; }
        public long MatchingCount { get; set; }
        public long NullCount { get; set; }
        public bool IsCompositeKey { get; set; }
    }
}
