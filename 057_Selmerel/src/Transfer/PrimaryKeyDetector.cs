/*
 * Finds likely primary keys for the entities of a data model by running count queries against
 * their tables, and optionally writes the model back with those keys applied. StartTask drives one
 * pass. Single-field candidates are found for every eligible entity first. Composite candidates
 * are then tried only for entities still without a candidate. Ties that cannot be settled locally
 * are collected as conflicts and sent to DataModelDocumentAiManager, whose JSON answer is
 * validated before its keys are accepted. The two instance lists, PotentialPrimaryKeys and
 * unresolvedConflicts, carry state between detection and that later resolution and marking.
 */
using System.Data;
using System.Text.Json;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Workflow;
using MongoDB.Bson;

namespace Selmerel.Transfer
{
    public class PrimaryKeyDetector : KeyDetector
    {
        /// <summary>
        /// Turns the allowed composite size and the eligible field names into the field-name
        /// combinations that get counted together.
        /// </summary>
        private readonly MultiFieldCombinationBuilder _multiFieldCombinationBuilder;
        private DatabaseInfo DbInfo => ProfileContext.DbInfo;
        /// <summary>
        /// Keys accepted so far, one record per chosen single or composite key;
        /// UpdatePrimaryKeyProfileAttributes reads it to mark fields.
        /// </summary>
        private List<PotentialPrimaryKey> PotentialPrimaryKeys = new();
        /// <summary>
        /// Entities whose candidates tied, kept until SaveUnresolvedConflicts hands them to the AI
        /// manager.
        /// </summary>
        private List<UnresolvedPrimaryKeyConflict> unresolvedConflicts = new();

        /// <summary>
        /// Used when the task is started from background-task data; the base class is given the
        /// primary-key context type to build.
        /// </summary>
        public PrimaryKeyDetector(
            IFlowRuntimeContext context,
            WorkflowItemDataRunBackgroundTask data)
            : base(context, data, typeof(DataModelProfilerPrimaryKeysContext))
        {
            _multiFieldCombinationBuilder = new MultiFieldCombinationBuilder();
        }

        /// <summary>
        /// Used when a ready DataModelProfilerPrimaryKeysContext is supplied directly.
        /// </summary>
        public PrimaryKeyDetector(
            IFlowRuntimeContext context,
            DataModelProfilerPrimaryKeysContext profileContext)
            : base(context, profileContext)
        {
            _multiFieldCombinationBuilder = new MultiFieldCombinationBuilder();
        }


        /// <summary>
        /// The cast throws InvalidCastException if ProfileContext is not a
        /// DataModelProfilerPrimaryKeysContext.
        /// </summary>
        private PrimaryKeyOptions PrimaryKeyOptions =>
            ((DataModelProfilerPrimaryKeysContext)ProfileContext).PrimaryKeyOptions;

        public override void StartTask()
        {
            DetectPrimaryKeys();
            var context = (DataModelProfilerPrimaryKeysContext)ProfileContext;

            // Detection-only runs return the simplified candidates through the context and write
            // no files.
            if (context.DetectionOnlyMode)
            {
                StoreCandidateKeysInContext();
                return;
            }

            if (!string.IsNullOrWhiteSpace(ProfileContext.ResultsFilePath?.UncPath))
            {
                // The results file is written before conflicts are resolved, so it shows the
                // detection state without AI-chosen keys.
                XmlConverter.ClassObjectToXmlFile(ProfileContext, ProfileContext.ResultsFilePath.UncPath);
                Context.AddFilePathTrace(ProfileContext.ResultsFilePath.UncPath,
                    "Primary key detection results");
            }

            if (!string.IsNullOrWhiteSpace(ProfileContext.OutputDataModelFilePath?.UncPath))
            {
                // Changes go into the document returned by CloneWithXmlSerialization, not into
                // ProfileContext.DataModel itself.
                var document = XmlConverter.CloneWithXmlSerialization(ProfileContext.DataModel);

                // Order matters here: AI-resolved keys must join PotentialPrimaryKeys before
                // fields are marked, and marking must finish before ApplyPrimaryKeys reads
                // ProfileEntities.
                SaveUnresolvedConflicts();
                UpdatePrimaryKeyProfileAttributes();
                ApplyPrimaryKeys(document);

                XmlConverter.ClassObjectToXmlFile(document, ProfileContext.OutputDataModelFilePath.UncPath);
                Context.AddFilePathTrace(ProfileContext.OutputDataModelFilePath.UncPath,
                    "Data model with primary keys");
            }
        }

        public void DetectPrimaryKeys()
        {
            DetectSingleFieldPrimaryKeys();

            if (IsTerminating)
            {
                return;
            }

            // Each entity is checked for termination before its composite search, so a cancel
            // stops between entities, not inside one.
            ProfileContext.ProfileEntities.Where(_ => !IsTerminating)
                .ForEach(DetectMultipleFieldPrimaryKeys);
        }

        private void ApplyPrimaryKeys(DataModelDocument document)
        {
            var modifier = new DataModelModifier(document, "Primary Key Detection");
            modifier.ApplyPrimaryKeys(ProfileContext.ProfileEntities);
            modifier.NotifyObservers();
        }

        private void DetectSingleFieldPrimaryKeys()
        {
            // Every eligible entity is wrapped and registered first, so the candidate search below
            // runs over the complete list.
            DataModel.Entities
                .Where(item => !IsTerminating && ProfileContext.IsEntityEligible(item.Name))
                .ForEach(entity =>
                {
                    Context.AddTrace($"Processing {entity.Name}.");
                    var profileEntity = new ProfileEntity(entity, true);
                    ProfileEntities.Add(profileEntity);
                });

            ProfileContext.ProfileEntities.ForEach(FindCandidatePrimaryKeys);
        }

        private bool MeetsPrimaryKeyCriteria(KeyCounts counts)
        {
            // A key needs rows and no nulls, and its uniqueness percentage must equal the
            // configured threshold within 0.000111. With threshold 100 and DuplicatePercentage 0,
            // the gap is 0 and the key passes. With DuplicatePercentage 0.01, the gap is 1 and it
            // fails.
            var meetsCriteria = counts.TotalCount > 0 && counts.NullCount == 0 &&
                                Math.Abs(100 - (counts.DuplicatePercentage * 100) -
                                         PrimaryKeyOptions.PrimaryKeyUniquenessThreshold) <= 0.000111;

            return meetsCriteria;
        }

        private void FindCandidatePrimaryKeys(ProfileEntity entity)
        {
            // An entity that already declares primary-key fields keeps them as its only candidate,
            // and no count queries are run for it.
            if (entity.DbLayout.PrimaryKeyFields.Any())
            {
                entity.CandidatePrimaryKeys.Add(new CandidatePrimaryKey(entity.ProfileAttributes
                    .Where(item => item.Field.IsPrimaryKey).ToArray()));

                Context.AddTrace($"PK already exists for {entity.Name}");
                return;
            }

            var keyTypes = PrimaryKeyOptions.KeyTypes.SelectMany(dataType => GetKeyCompatibleCoreDbTypes(dataType))
                .ToList();

            // The Select sets IsCandidateForPrimaryKey and DataType as a side effect, which
            // happens when ToList enumerates it.
            var eligibleFields = entity.ProfileAttributes
                .Where(f => keyTypes.Contains(f.Field.CoreDbType))
                .Select(f =>
                {
                    f.IsCandidateForPrimaryKey = true;
                    f.DataType = f.Field.CoreDbType.GetDataType();
                    return f;
                }).ToList();

            if (PrimaryKeyOptions.IsPrefixEnabled || PrimaryKeyOptions.IsSuffixEnabled)
            {
                eligibleFields = FilterByPrefixSuffix(eligibleFields).ToList();
            }

            ProcessAttributes(entity, eligibleFields);

            // EntityHasNoData is set by GetAttributesCount when the counted table has zero rows.
            if (entity.EntityHasNoData)
            {
                Context.AddTrace($"Entity {entity.Name} has no data. It will not be processed further.",
                    TraceSeverity.Warning);
                return;
            }

            var attributes = entity.ProfileAttributes
                .Where(item => item.IsCandidateForPrimaryKey)
                .Where(item => MeetsPrimaryKeyCriteria(item.Counts))
                .ToArray();

            switch (attributes.Length)
            {
                case 0:
                    return;
                case 1:
                    PotentialPrimaryKeys.Add(new PotentialPrimaryKey
                    {
                        EntityName = entity.Name,
                        FieldNames = [attributes[0].Name],
                        IsCompositeKey = false,
                        Counts = attributes[0].Counts
                    });
                    
                    entity.CandidatePrimaryKeys.Add(new CandidatePrimaryKey([attributes[0]]));
                    Context.AddTrace(
                        $"{attributes[0].Name} marked as PK for {entity.Name}. Total Count: {attributes[0].Counts.TotalCount}. Distinct Count: {attributes[0].Counts.DistinctCount}. Null Count: {attributes[0].Counts.NullCount}");
                    break;
                // Several fields qualify, so PrimaryKeyResolution narrows them. If anything other
                // than exactly one remains, including none, the result is stored as a "Single"
                // conflict.
                default:

                    var resolution = new PrimaryKeyResolution(PrimaryKeyOptions);
                    attributes = resolution.Resolve(attributes);

                    if (attributes.Length == 1)
                    {
                        PotentialPrimaryKeys.Add(new PotentialPrimaryKey
                        {
                            EntityName = entity.Name,
                            FieldNames = [attributes[0].Name],
                            IsCompositeKey = false,
                            Counts = attributes[0].Counts
                        });
                    }
                    else
                    {
                        unresolvedConflicts.Add(new UnresolvedPrimaryKeyConflict
                        {
                            EntityName = entity.Name,
                            ConflictType = "Single",
                            Reason = "Multiple single-column candidates",
                            Candidates = attributes.Select(c => new PotentialPrimaryKey
                            {
                                EntityName = entity.Name,
                                FieldNames = [c.Name],
                                IsCompositeKey = false,
                                Counts = c.Counts
                            }).ToList()
                        });
                    }
                    
                    // Every remaining field becomes a candidate even when the tie is unresolved;
                    // UpdatePrimaryKeyProfileAttributes later collapses these to the accepted key.
                    entity.CandidatePrimaryKeys.AddRange(attributes.Select(item => new CandidatePrimaryKey([item])));
                    
                    break;
            }
        }


        private void SaveUnresolvedConflicts()
        {
            if (!unresolvedConflicts.Any())
                return;

            var manager = new DataModelDocumentAiManager();
            // The conflicts go out as JSON together with the data model file path, and the answer
            // comes back as a JSON string.
            var aiResolvedJson = manager.ResolvePrimaryKeyConflicts(
                ProfileContext.DataModelFilePath.Path, unresolvedConflicts.ToJson());
            
            if (!string.IsNullOrWhiteSpace(aiResolvedJson))
            {
                List<PotentialPrimaryKey> aiResolvedKeys = null;
                
                // The answer may be a JSON array of keys or a single key object; both are
                // normalised into a list.
                if (aiResolvedJson.TrimStart().StartsWith("["))
                {
                    // Default JsonSerializer options match property names case-sensitively, so the
                    // answer must use the exact names EntityName, FieldNames, IsCompositeKey and
                    // Counts.
                    aiResolvedKeys = JsonSerializer.Deserialize<List<PotentialPrimaryKey>>(aiResolvedJson);
                }
                else
                {
                    PotentialPrimaryKey aiResolved = null;
                    aiResolved = JsonSerializer.Deserialize<PotentialPrimaryKey>(aiResolvedJson);
                    aiResolvedKeys = [aiResolved];
                }
                
                // Invented entities or fields are dropped here; a single-object answer that
                // deserialises to null becomes [null] and is removed by IsKnownKey.
                aiResolvedKeys = aiResolvedKeys?.Where(IsKnownKey).ToList();

                if (aiResolvedKeys != null && aiResolvedKeys.Any())
                {
                    PotentialPrimaryKeys.AddRange(aiResolvedKeys);
                    // A conflict is cleared when any accepted key names its entity, even if that
                    // key did not come from its candidate list.
                    unresolvedConflicts.RemoveAll(conflict => 
                        aiResolvedKeys.Any(resolved => resolved.EntityName == conflict.EntityName));
                }
            }
        }


        private bool IsKnownKey(PotentialPrimaryKey key)
        {
            // A key is accepted only when its entity exists in ProfileEntities and each of its
            // field names is found among that entity's profile attributes.
            return key?.EntityName != null && key.FieldNames != null && ProfileEntities.TryGet(key.EntityName, out var entity) &&
                   key.FieldNames.All(name => entity.ProfileAttributes.Contains(name));
        }

        private void UpdatePrimaryKeyProfileAttributes()
        {
            foreach (var key in PotentialPrimaryKeys)
            {
                var entity = ProfileEntities[key.EntityName];
                
                // When an entity holds several candidates (a tie), they are replaced by one
                // candidate built from the accepted key's fields and counts.
                if (entity.CandidatePrimaryKeys.Count > 1)
                {
                    entity.CandidatePrimaryKeys.Clear();
                    var fields = key.FieldNames.Select(fieldName => entity.ProfileAttributes[fieldName]).ToArray();
                    var candidateKey = new CandidatePrimaryKey(fields) { Counts = key.Counts };
                    entity.CandidatePrimaryKeys.Add(candidateKey);
                }

                foreach (var fieldName in key.FieldNames)
                {
                    var profileAttribute = entity.ProfileAttributes[fieldName];
                    profileAttribute.IsPrimaryMarked = true;
                }
            }
        }

        private void DetectMultipleFieldPrimaryKeys(ProfileEntity entity)
        {
            // Entities that already have a single-field or declared key are not searched for
            // composites.
            if (entity.CandidatePrimaryKeys.Any())
            {
                return;
            }

            if (!PrimaryKeyOptions.LookForCompositeKeys ||
                PrimaryKeyOptions.MaxNumberOfCompositeKeyFields == 1)
            {
                return;
            }

            var eligibleFields =
                entity.ProfileAttributes.Where(IsMultiFieldKeyEligible);

            var combos =
                _multiFieldCombinationBuilder.CreateCombinationsForMultipleFieldPrimaryKey(
                    PrimaryKeyOptions.MaxNumberOfCompositeKeyFields,
                    eligibleFields.Select(item => item.Field.Name));

            // Fields qualify for composites only if their type is a key type, they are not already
            // primary-key fields, and the single-field counts show no nulls and at least one
            // distinct value.
            bool IsMultiFieldKeyEligible(ProfileAttribute f)
            {
                return KeyTypes.Contains(f.Field.CoreDbType) && f.Field.IsPrimaryKey == false && f.Counts.NullCount == 0 &&
                       f.Counts.DistinctCount > 0;
            }


            if (combos.Any())
            {
                ProcessMultipleFieldPrimaryKeyCombos(entity, combos);
            }
        }

        private static void FillPrimaryKeyCounts(KeyCounts counts, IDataReader reader, int startAt = 0)
        {
            // Column 0 is always the shared COUNT(*). When each field adds a distinct column and
            // then a null column, field k's pair sits at 2k+1 and 2k+2, so startAt 2k selects it;
            // for k = 1 that is columns 3 and 4.
            counts.TotalCount = reader.GetInt32Safe(0);
            counts.DistinctCount = reader.GetInt32Safe(startAt + 1);
            counts.NullCount = reader.GetInt32Safe(startAt + 2);
        }

        private void AddColumnDistinctAndNulls(SqlQuery query, SqlExpression expression, string name)
        {
            query.Select.AddColumn(
                new SqlFunction("COUNT", new SqlExpression[] { expression })
                {
                    IsDistinct = true
                }, name + "_DistinctCount");

            // The null-count column is added right after the distinct column, so each field takes
            // two adjacent result columns.
            KeyDetector.AddNullSumForColumn(query, expression, name + "_NullCount");
        }


        private SqlQuery BuildCountSqlQuery(ProfileEntity entity, bool addSampling = true)
        {
            SqlQuery sql = new SqlQuery();
            sql.Select.AddColumn(new SqlFunction("COUNT", new SqlExpression[] { SqlConstant.STAR }), TotalCount);
            // The table name is also used as its alias in the FROM clause.
            sql.From = new SqlFrom(entity.ItemData.TableInfo.Name, entity.ItemData.TableInfo.Name,
                entity.ItemData.TableInfo.Schema);

            if (addSampling)
            {
                // Sampling is left out once an entity was found too small to sample.
                AddSampling(sql, PrimaryKeyOptions);
            }

            return sql;
        }

        private string CreateSqlExpression(ProfileEntity entity, string expression)
        {
            var concatNode = LangProcessor.ParseExpression(expression);


            // The expression is type-checked against the entity's layout, converted to a SQL
            // expression tree, and rendered as SQL text for the current database.
            var concatFieldExpression = new NetInterpreter(entity.DbLayout)
                .BuildAndTypeCheckExpressionTree(expression, false);

            var converter = new ExpressionToSqlConverter(DbInfo, false);

            var sqlExpression = converter.Build(concatFieldExpression);

            var sqlGenerator = DbInfo.CreateSqlCodeGenerator(sqlExpression);
            return sqlGenerator.GenerateSql();
        }

        public SqlExpression BuildConcatSqlExpression(DbLayoutField[] columns, ProfileEntity entity,
            string separator = "-")
        {
            var concat = "";

            // A single column is converted with ToString alone. Several columns are nested
            // pairwise: for a, b, c with "-" this gives Concatenate(Concatenate(ToString(a), "-",
            // ToString(b)),"-", ToString(c)).
            if (columns.Length == 1)
            {
                concat = $"ToString({columns[0]})";
            }
            else
            {
                concat = $"Concatenate(ToString({columns[0].Name}), \"{separator}\", ToString({columns[1].Name}))";

                for (int i = 2; i < columns.Length; i++)
                {
                    concat = $"Concatenate({concat},\"{separator}\", ToString({columns[i].Name}))";
                }
            }

            // The generated SQL text is wrapped as a snippet so it can be used inside
            // COUNT(DISTINCT ...).
            return new SqlSnippetExpression(CreateSqlExpression(entity, concat));
        }
    
    private void StoreCandidateKeysInContext()
    {
        var context = (DataModelProfilerPrimaryKeysContext)ProfileContext;
        
        // Only entities with at least one candidate appear; a key counts as composite when it has
        // more than one field.
        var candidateKeys = ProfileContext.ProfileEntities
            .OfType<ProfileEntity>()
            .Where(entity => entity.CandidatePrimaryKeys.Count > 0)
            .Select(entity => new SimplifiedEntityKeys
            {
                EntityName = entity.Name,
                CandidateKeys = entity.CandidatePrimaryKeys.Select(key => new SimplifiedCandidateKey
                {
                    Fields = key.KeyFields.Select(field => field.Name).ToArray(),
                    IsComposite = key.KeyFields.Count > 1
                }).ToArray()
            })
            .ToArray();
        
        context.SimplifiedEntities = candidateKeys;
    }


    public override string GetTaskResultXml()
    {
        // The simplified candidates are refreshed so the result XML built by the base class
        // includes them.
        StoreCandidateKeysInContext();
        return base.GetTaskResultXml();
    }

    /// <summary>
    /// One proposed key for one entity; it is also the JSON shape sent to and read back from the AI
    /// manager.
    /// </summary>
    private class PotentialPrimaryKey
    {
        public string EntityName { get; set; }
        public string[] FieldNames { get; set; }
        public bool IsCompositeKey { get; set; }
        public KeyCounts Counts { get; set; }
    }

    private IEnumerable<ProfileAttribute> FilterByPrefixSuffix(IEnumerable<ProfileAttribute> eligibleFields)
    {
        // PrefixSuffix is a comma-separated list; the entries are not trimmed, so "ID, Key" yields
        // " Key" with a leading space.
        var prefixSuffix = PrimaryKeyOptions.PrefixSuffix.Split(',');

        // If both options are on, prefix matching wins and suffixes are not checked. Matching
        // ignores case: with "ID", prefix mode keeps "IdCustomer" and suffix mode keeps
        // "CustomerID".
        if (PrimaryKeyOptions.IsPrefixEnabled)
        {
            eligibleFields = eligibleFields
                .Where(item => prefixSuffix.Any(prefix =>
                    item.Field.Name.Length >= prefix.Length &&
                    item.Field.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)));
        }
        else
        {
            eligibleFields = eligibleFields
                .Where(item => prefixSuffix.Any(suffix =>
                    item.Field.Name.Length >= suffix.Length &&
                    item.Field.Name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)));
        }

        return eligibleFields;
    }

    private void ProcessAttributes(ProfileEntity entity, IEnumerable<ProfileAttribute> attributes)
    {
        try
        {
            var attributeList = attributes.ToArray();

            if (attributeList.Length == 0)
            {
                return;
            }

            Context?.AddTrace($"Processing attributes  for entity {entity.Name}.");

            // The first pass is sampled unless sampling was already disabled for this entity.
            GetAttributesCount(entity, attributeList);

            var attempts = 0;
            // The loop re-counts at most once in practice: a low count sets
            // SamplingDisabledDueToLowSize, which ends the loop. For example, with a limit of 1000
            // and a sampled total of 250, the next pass counts the whole table without sampling.
            while (PrimaryKeyOptions.SampleSizeType != SampleSizeType.NoSampling && !entity.SamplingDisabledDueToLowSize &&
                   attempts < 3)
            {
                // All attributes share one COUNT(*), so the first one's total stands for the
                // entity.
                var first = attributeList.First();

                var stop = CheckForLowCount(entity, first.Counts);

                if (stop)
                {
                    break;
                }

                GetAttributesCount(entity, attributeList);
                attempts++;
            }
        }
        catch (Exception e)
        {
            var message = $"Error processing entity {entity.Name}. {e.Message}";
            var trace = new TraceItem { Message = message, ErrorInfo = new ErrorInfo(e), Severity = TraceSeverity.Error };
            Context?.AddTrace(trace);
        }
    }

    private bool CheckForLowCount(ProfileEntity entity, KeyCounts counts)
    {
        // Returns true to stop re-counting. It returns false only after disabling sampling because
        // the row total fell below DisablingSamplingForEntityIfCountLessThan.
        var lowRowCount = PrimaryKeyOptions.SampleSizeType != SampleSizeType.NoSampling &&
                          counts.TotalCount < PrimaryKeyOptions.DisablingSamplingForEntityIfCountLessThan;

        if (!lowRowCount)
        {
            return true;
        }

        Context?.AddTrace($"Disabling sampling for entity '{entity.Name} due to low row count.");
        entity.SamplingDisabledDueToLowSize = true;
        return false;
    }

    private void GetAttributesCount(ProfileEntity entity, IReadOnlyList<ProfileAttribute> attributeList)
    {
        var sql = BuildSql(entity,
            attributeList.Select(item => item.Field), !entity.SamplingDisabledDueToLowSize);

        // GetCounts returns one KeyCounts per attribute, in the same order as the columns added by
        // BuildSql.
        KeyCounts[] countList = GetCounts(sql, entity.Name, FillPrimaryKeyCounts, attributeList.Count);

        // The flag is reset before each pass, so a non-empty full count after an empty sampled one
        // clears it.
        entity.EntityHasNoData = false;
        for (int i = 0; i < attributeList.Count; i++)
        {
            attributeList[i].Counts = countList[i];

            if (attributeList[i].Counts.TotalCount == 0)
            {
                entity.EntityHasNoData = true;
            }
        }
    }

    private SqlQuery
        BuildSql(ProfileEntity entity, IEnumerable<DbLayoutField> fields, bool addSampling = true)
    {
        var sql = BuildCountSqlQuery(entity, addSampling);
        fields.ForEach(item =>
        {
            // Columns are selected by ColumnName, but result aliases use the field Name.
            AddColumnDistinctAndNulls(sql, new SqlColumn(item.ColumnName), item.Name);
        });
        return sql;
    }

    private void ProcessMultipleFieldPrimaryKeyCombos(ProfileEntity entity, IEnumerable<string[]> combos)
    {
        try
        {
            // The query below is built from the same sequence, so its column pairs line up with
            // comboArray indexes and countList entries.
            var comboArray = combos.ToArray();

            var addSampling = !entity.SamplingDisabledDueToLowSize;

            Context?.AddTrace($"Processing multi-field primary keys for entity {entity.Name}.");
            
            var query = BuildCountSqlQuery(entity, combos, addSampling);
            var countList = GetCounts(query, entity.Name, FillPrimaryKeyCounts, comboArray.Length);

            // fieldLength starts at 2 and becomes the size of the last match. When combinations
            // come shortest first, [a,b] matching stops the loop at the first three-field
            // combination, so only the smallest matching size is kept.
            int fieldLength = 2;
            bool foundMatch = false;
            int conflictCount = 0;
            var matchedCombos = new List<string[]>();
            
            for (var i = 0; i < comboArray.Length; i++)
            {
                if (foundMatch && comboArray[i].Length > fieldLength)
                    break;
                
                var isValidCombination = InspectAndAddCombination(entity, comboArray[i], countList[i]);
                if (isValidCombination)
                {
                    foundMatch = true;
                    fieldLength = comboArray[i].Length;
                    matchedCombos.Add(comboArray[i]);

                    Context?.AddTrace(
                        $"Combination {++conflictCount}: ({string.Join(" + ", comboArray[i])}) candidates as PK for {entity.Name}. Total Count: {countList[i].TotalCount}. Distinct Count: {countList[i].DistinctCount}. Null Count: {countList[i].NullCount}");
                }
            }

            // More than one matching combination is a tie. The keys InspectAndAddCombination added
            // for this entity are withdrawn and stored as a "Composite" conflict, while all
            // matches stay as entity candidates.
            if (conflictCount > 1)
            {
                PotentialPrimaryKeys.RemoveAll(key => key.EntityName == entity.Name);
                unresolvedConflicts.Add(new UnresolvedPrimaryKeyConflict
                {
                    EntityName = entity.Name,
                    ConflictType = "Composite",
                    Reason = "Multiple composite key combinations",
                    Candidates = matchedCombos
                        .Select(combo => new PotentialPrimaryKey
                        {
                            EntityName = entity.Name,
                            FieldNames = combo,
                            IsCompositeKey = true,
                            Counts = countList[Array.IndexOf(comboArray, combo)]
                        })
                        .ToList()
                });
                
                Context?.AddTrace($"Conflict stored for later resolution in entity {entity.Name}.");
            }
        }
        catch (Exception ex)
        {
            var message =
                $"Error processing primary for entity {entity.Name}.";
            var trace = new TraceItem { Message = message, ErrorInfo = new ErrorInfo(ex), Severity = TraceSeverity.Error };
            Context?.AddTrace(trace);
        }
    }

    private SqlQuery BuildCountSqlQuery(ProfileEntity entity, IEnumerable<string[]> combos, bool addSampling = true)
    {
        SqlQuery query = BuildCountSqlQuery(entity, addSampling);

        var keyCombinations = combos.Select(combo =>
            combo.Select(item => entity.ProfileAttributes.First(f => f.Field.Name == item).Field).ToArray());

        keyCombinations.ForEach(combo =>
        {
            AddColumnDistinctAndNulls(entity,
                query, combo, combo.Select(field => field.Name)
                    .ToDelimitedString("_"));
        });
        
        return query;
    }

    private void AddColumnDistinctAndNulls(ProfileEntity entity, SqlQuery query, IEnumerable<DbLayoutField> combo, string name)
    {
        var combos = combo.ToArray();

        // COUNT(DISTINCT) takes one expression, so the fields are concatenated. The separator
        // keeps ("1","23") and ("12","3") apart as "1-23" and "12-3" instead of both becoming
        // "123".
        var expressionToCount = BuildConcatSqlExpression(combos, entity,
            PrimaryKeyOptions.SeparatorWhenMultipleKeys);

        query.Select.AddColumn(
            new SqlFunction("COUNT", new SqlExpression[] { expressionToCount })
            {
                IsDistinct = true
            }, name + "_DistinctCount");


        KeyDetector.AddNullSumForMultipleColumns(query, combos, name + "_NullCount");
    }

    private bool InspectAndAddCombination(ProfileEntity entity, IEnumerable<string> fieldNames, KeyCounts counts)
    {
        // The candidate's fields follow the order of ProfileAttributes, not the order of the
        // combination, while the PotentialPrimaryKey below keeps the combination order.
        var potentialPK = new CandidatePrimaryKey(entity.ProfileAttributes
                .Where(item => fieldNames.Contains(item.Field.Name))
                .ToArray())
            { Counts = counts };

        if (MeetsPrimaryKeyCriteria(counts))
        {
            PotentialPrimaryKeys.Add(new PotentialPrimaryKey
            {
                EntityName = entity.Name,
                FieldNames = fieldNames.ToArray(),
                IsCompositeKey = true,
                Counts = counts
            });

            entity.CandidatePrimaryKeys.Add(potentialPK);
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Flattened view of an entity's candidates, stored in context.SimplifiedEntities by
    /// StoreCandidateKeysInContext.
    /// </summary>
    public class SimplifiedEntityKeys
    {
        public string EntityName { get; set; }
        public SimplifiedCandidateKey[] CandidateKeys { get; set; }
    }

    /// <summary>
    /// One candidate key as plain field names, flagged composite when it has more than one field.
    /// </summary>
    public class SimplifiedCandidateKey
    {
        public string[] Fields { get; set; }
        public bool IsComposite { get; set; }
    }

    /// <summary>
    /// A tie passed to the AI manager; this class sets ConflictType to "Single" or "Composite" and
    /// lists every tied candidate.
    /// </summary>
    private class UnresolvedPrimaryKeyConflict
    {
        public string EntityName { get; set; }
        public string ConflictType { get; set; }
        public string Reason { get; set; }
        public List<PotentialPrimaryKey> Candidates { get; set; } = new();
    }

}


}
