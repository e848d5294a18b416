/*
 * Holds a fixed, per-type catalogue of settable properties for dataflow item-data classes and
 * answers lookups into it. A static dictionary built once, when the class is first used, maps each
 * of fifteen item-data types to its own inner dictionary. Each inner dictionary maps a property
 * name or dotted path to a ParameterObject carrying that name, a prose description and a type name
 * string. GetDescriptionsForType is the only way in: it looks up the outer dictionary by exact
 * type and hands back that inner dictionary, or null. No state changes after initialization inside
 * this class, so callers need no particular call order.
 */
using System;
using System.Collections.Generic;
using Selmerel.DataContracts;
using Selmerel.ServerManager.VectorDb;

namespace Selmerel.Transfer.Descriptions;

/// <summary>
/// Static holder with no instance state, so every caller shares the one catalogue built by the
/// field initializer. The per-type split matters because several names repeat across components
/// with different meanings. IsCaseSensitive appears under sort, code lookup, denormalize and
/// aggregate. KeyFieldNames appears under distinct and denormalize. TableInfo and TableInfo.Name
/// appear under database destination and database lookup. Keeping each type in its own inner
/// dictionary lets those names coexist without clashing. A flat name-keyed table could not hold
/// them.
/// </summary>
public static class ItemDataPropertyDescriptions
{
    /// <summary>
    /// The collection initializers call Add, so a key repeated within one inner dictionary, or a
    /// type repeated in the outer one, throws when the class initializes, and every later use of
    /// the class then fails. In each entry, Name repeats its key. Keys are compared ordinally and
    /// case-sensitively. Dotted keys such as SortKeys.SortOrder or DbLayout.ReaderOptions.TableName
    /// are flat strings with no indices, and nothing here parses them. Type strings come from
    /// nameof, which keeps only the last identifier: Core.SortOrder gives "SortOrder".
    /// typeof(ICollection&lt;string&gt;).Name gives "ICollection`1", so every collection entry gets
    /// that same string whatever its element type.
    /// </summary>
    private static readonly
        Dictionary<Type, Dictionary<string, ParameterObject>> _descriptions = new()
        {
            {
                // Item Data Properties : Sort Component
                typeof(Dataflow.DataflowItemDataSort), new()
                {
                    { "SortKeys", new()
                    {
                        Name = "SortKeys",
                        Description = "Array of sort key objects that specify fields to sort by. Each sort key object contains a FieldName property (the field to sort on) and a SortOrder property (Ascending or Descending). Can be accessed using array indexing (e.g., SortKeys[0].SortOrder = SortOrder.Descending)",
                        Type = nameof(SortKeyList)
                    } },
                    { "SortKeys.SortOrder", new()
                    {
                        Name = "SortKeys.SortOrder",
                        Description = "Direction of the sort, can be 'Ascending' or 'Descending'. Can be set on individual sort keys using array indexing (e.g., SortKeys[0].SortOrder = SortOrder.Descending)",
                        Type = nameof(Core.SortOrder)
                    } },
                    { "SortKeys.FieldName", new()
                    {
                        Name = "SortKeys.FieldName",
                        Description = "Name of the field to sort by. Can be set on individual sort keys using array indexing (e.g., SortKeys[0].FieldName = \"CustomerID\")",
                        Type = nameof(String)
                    } },
                    { "IsCaseSensitive", new()
                    {
                        Name = "IsCaseSensitive",
                        Description = "Sets if case sensitive sorting is enabled",
                        Type = nameof(Boolean)
                    } },
                    { "IsNullHighest", new()
                    {
                        Name = "IsNullHighest",
                        Description = "Null values are placed highest",
                        Type = nameof(Boolean)
                    } },
                    { "DistinctValuesOnly", new()
                    {
                        Name = "DistinctValuesOnly",
                        Description = "Only distinct values will be included",
                        Type = nameof(Boolean)
                    } },
                    { "UseInMemorySort", new()
                    {
                        Name = "UseInMemorySort",
                        Description = "Using in-memory sorting",
                        Type = nameof(Boolean)
                    } }
                }
            },
            {
                // Item Data Properties : Join Component
                typeof(Dataflow.DataflowItemDataRelationalJoin), new()
                {
                    { "JoinKeys", new()
                    {
                        Name = "JoinKeys",
                        Description = "Collection of join key pairs. Each element in the collection is a JoinMergeKey that specifies a pair of fields to join on: LeftKey and RightKey must be element names from the join's own layout (not source object paths). Can be accessed using array indexing (e.g., JoinKeys[0].LeftKey). Example: new[] { new JoinMergeKey { LeftKey = \"CustomerID\", RightKey = \"CustomerID_1\" } } for joining on customer ID fields.",
                        Type = typeof(ICollection<Dataflow.JoinMergeKey>).Name
                    } },
                    { "SortLeftInput", new()
                    {
                        Name = "SortLeftInput",
                        Description = "Whether to sort the left input before joining",
                        Type = nameof(Boolean)
                    } },
                    { "SortRightInput", new()
                    {
                        Name = "SortRightInput",
                        Description = "Whether to sort the right input before joining",
                        Type = nameof(Boolean)
                    } },
                    { "JoinType", new()
                        {
                            Name = "JoinType",
                            Description = "Type of join to perform (Inner, Left, Right, Full)",
                            Type = nameof(Dataflow.RelationalJoinType)
                        } }
                }
            },
            {
                // Item Data Properties : Filter Component
                typeof(Dataflow.DataflowItemDataFilter), new()
                {
                    { "Expression", new()
                    {
                        Name = "Expression",
                        Description = "Boolean expression that determines which records to keep",
                        Type = nameof(String)
                    } }
                }
            },
            {
                // Item Data Properties : Transform Component
                typeof(DataflowItemDataExpressionList), new()
                {
                    { "Layout", new()
                    {
                        Name = "Layout",
                        Description = "Layout containing fields with their expressions",
                        Type = nameof(RecordLayout)
                    } }
                }
            },
            {
                // Item Data Properties : Union Component
                typeof(Dataflow.DataflowItemDataUnion), new()
                {
                    { "InputItems", new()
                    {
                        Name = "InputItems",
                        Description = "Names of the input items to combine",
                        Type = typeof(ICollection<string>).Name
                    } }
                }
            },
            {
                // Item Data Properties : Distinct Component
                typeof(Dataflow.DataflowItemDataDistinct), new()
                {
                    { "KeyFieldNames", new()
                    {
                        Name = "KeyFieldNames",
                        Description = "Fields to use for determining duplicates",
                        Type = typeof(ICollection<string>).Name
                    } }
                }
            },
            {
                // Item Data Properties : Route Component
                typeof(Dataflow.DataflowItemDataRoute), new()
                {
                    { "Conditions", new()
                    {
                        Name = "Conditions",
                        Description = "Conditions that determine where records are routed",
                        Type = typeof(ICollection<Dataflow.DataflowRouteCondition>).Name
                    } }
                }
            },
            {
                // Item Data Properties : Code Lookup (Map) Component
                typeof(DataflowItemDataCodeLookupMap), new()
                {
                    { "LookupList", new()
                    {
                        Name = "LookupList",
                        Description = "List of values to use for the lookup operation",
                        Type = typeof(ICollection<object>).Name
                    } },
                    { "IsCaseSensitive", new()
                    {
                        Name = "IsCaseSensitive",
                        Description = "Whether the lookup is case sensitive",
                        Type = nameof(Boolean)
                    } },
                    { "UnmappedValueOption", new()
                    {
                        Name = "UnmappedValueOption",
                        Description = "How to handle values that don't match any lookup entries",
                        Type = nameof(UnmappedValueOption)
                    } },
                    { "UnmappedValueDefault", new()
                    {
                        Name = "UnmappedValueDefault",
                        Description = "Default value to use for unmapped values",
                        Type = nameof(Object)
                    } }
                }
            },
            {
                // Item Data Properties : Denormalize Component
                typeof(DataflowItemDataDenormalize), new()
                {
                    { "KeyFieldNames", new()
                    {
                        Name = "KeyFieldNames",
                        Description = "Fields used to group records before mapping",
                        Type = typeof(ICollection<string>).Name
                    } },
                    { "DenormalizeType", new()
                        {
                            Name = "DenormalizeType",
                            Description = "Type of denormalization to perform (SequenceBased or PivotValueBased)",
                            Type = nameof(DenormalizeType)
                        } },
                    { "PivotFieldValues", new()
                    {
                        Name = "PivotFieldValues",
                        Description = "Values used for pivot-based denormalization",
                        Type = typeof(ICollection<string>).Name
                    } },
                    { "SortInput", new()
                    {
                        Name = "SortInput",
                        Description = "Whether to sort input records before denormalization",
                        Type = nameof(Boolean)
                    } },
                    { "IsCaseSensitive", new()
                    {
                        Name = "IsCaseSensitive",
                        Description = "Whether to perform case-sensitive comparisons",
                        Type = nameof(Boolean)
                    } },
                    { "NumberOfGroups", new()
                    {
                        Name = "NumberOfGroups",
                        Description = "Number of groups for sequence-based denormalization",
                        Type = nameof(Int32)
                    } }
                }
            },
            {
                // Item Data Properties : Rules Component
                typeof(Dataflow.DataflowItemDataRules), new()
                {
                    { "RulesList", new()
                    {
                        Name = "RulesList",
                        Description = "List of validation rules to apply",
                        Type = typeof(ICollection<ValidationRule>).Name
                    } },
                    { "RulesList.ExpressionText", new()
                    {
                        Name = "RulesList.ExpressionText",
                        Description = "Boolean expression that determines if a record passes validation.  You'll have to know the rules grammar to write these expressions.",
                        Type = nameof(String)
                    } },
                    { "RulesList.FieldName", new()
                        {
                            Name = "RulesList.FieldName",
                            Description = "Name of the field to validate. Can be set on individual rules using array indexing (e.g., RulesList[0].FieldName = \"CustomerID\")",
                            Type = nameof(String)
                        }
                    },
                    { "RulesList.Description", new()
                    {
                        Name = "RulesList.Description",
                        Description = "Description of what the validation rule checks for",
                        Type = nameof(String)
                    } },
                    { "RulesList.ErrorMessage", new()
                        {
                            Name = "RulesList.ErrorMessage",
                            Description = "Message to display when validation fails",
                            Type = nameof(String)
                        } },
                    { "RulesList.IsActive", new()
                        {
                            Name = "RulesList.IsActive",
                            Description = "Whether the validation rule is active",
                            Type = nameof(Boolean)
                        } },
                    { "RulesList.IsWarning", new()
                        {
                            Name = "RulesList.IsWarning",
                            Description = "Whether validation failures should be treated as warnings instead of errors",
                            Type = nameof(Boolean)
                        } },
                    { "CalculateForWeb", new()
                        {
                            Name = "CalculateForWeb",
                            Description = "Whether to calculate rules for web interface",
                            Type = nameof(Boolean)
                        } }
                }
            },
            {
                // Item Data Properties : File Lookup (Map) Component
                typeof(DataflowItemDataFileLookupMap), new()
                {
                    { "FilePath", new()
                    {
                        Name = "FilePath",
                        Description = "Path to the reference file for lookups",
                        Type = nameof(String)
                    } },
                    { "LookupFileType", new()
                        {
                            Name = "LookupFileType",
                            Description = "Type of lookup file (Excel or Delimited)",
                            Type = nameof(Dataflow.LookupFileType)
                        } },
                    { "FirstRowContainsHeader", new()
                        {
                            Name = "FirstRowContainsHeader",
                            Description = "Whether the first row contains column headers",
                            Type = nameof(Boolean)
                        } },
                    { "FieldDelimiter", new()
                    {
                        Name = "FieldDelimiter",
                        Description = "Delimiter used to separate fields in the lookup file",
                        Type = nameof(String)
                    } },
                    { "RecordDelimiter", new()
                    {
                        Name = "RecordDelimiter",
                        Description = "Delimiter used to separate records in the lookup file",
                        Type = nameof(String)
                    } },
                    { "Encoding", new()
                    {
                        Name = "Encoding",
                        Description = "Character encoding of the lookup file",
                        Type = nameof(System.Text.Encoding)
                    } },
                    { "Sheet", new()
                    {
                        Name = "Sheet",
                        Description = "Excel sheet name (for Excel files only)",
                        Type = nameof(String)
                    } }
                }
            },
            {
                // Item Data Properties : Database Source Component
                typeof(Dataflow.DataflowItemDataSourceDatabase), new()
                {
                    { "DbLayout", new()
                    {
                        Name = "DbLayout",
                        Description = "Layout containing the table's column definitions and metadata",
                        Type = nameof(DbLayout)
                    } },
                    { "DbLayout.ReaderOptions.TableName", new()
                    {
                        Name = "DbLayout.ReaderOptions.TableName",
                        Description = "Name of the database table",
                        Type = nameof(String)
                    } }
                }
            },
            {
                // Item Data Properties : Database Destination Component
                typeof(Dataflow.DataflowItemDataDestinationDatabase), new()
                {
                    {
                        "DbWriterOptions", new()
                    {
                        Name = "DbWriterOptions",
                        Description = "Configuration options for database writing including batch size, transaction settings, and table creation options",
                        Type = nameof(DbWriterOptions)
                    } },
                    { "TableInfo", new()
                    {
                        Name = "TableInfo",
                        Description = "Table information containing the target table's metadata",
                        Type = nameof(Core.TableInfo)
                    } },
                    { "TableInfo.Name", new()
                    {
                        Name = "TableInfo.Name",
                        Description = "Name of the database table to write to",
                        Type = nameof(String)
                    } },
                    { "PortType", new()
                    {
                        Name = "PortType",
                        Description = "Controls how input ports are handled - Single for one input port, OneForEachAction for multiple input ports",
                        Type = nameof(Dataflow.WritePortType)
                    } },
                    { "WritePorts", new()
                    {
                        Name = "WritePorts",
                        Description = "Controls which write operations are enabled (Insert, Update, Delete, Upsert, etc.)",
                        Type = nameof(Dataflow.WritePorts)
                    } },
                    { "IsPushdown", new()
                    {
                        Name = "IsPushdown",
                        Description = "Whether the destination can be pushed down to the database for better performance",
                        Type = nameof(Boolean)
                    } },
                    { "CreateNewTable", new()
                    {
                        Name = "CreateNewTable",
                        Description = "Whether to create a new table or use an existing one",
                        Type = nameof(Boolean)
                    } },
                    { "TruncateTable", new()
                    {
                        Name = "TruncateTable",
                        Description = "Whether to truncate the table before writing data",
                        Type = nameof(Boolean)
                    } },
                    { "InsertBatchSize", new()
                    {
                        Name = "InsertBatchSize",
                        Description = "Number of records to write in each batch during bulk insert operations",
                        Type = nameof(Int32)
                    } },
                    { "DbWriterOptions.UseConstraintBasedWrite", new()
                        {
                            Name = "DbWriterOptions.UseConstraintBasedWrite",
                            Description = "Use constraint-based write for upserts and inserts",
                            Type = nameof(Boolean)
                        }
                    },
                    { "DbWriterOptions.PreserveSystemGeneratedIds", new()
                        {
                            Name = "DbWriterOptions.PreserveSystemGeneratedIds",
                            Description = "Preserve system-generated key values when writing",
                            Type = nameof(Boolean)
                        }
                    },
                    { "DbWriterOptions.UseTransactions", new()
                        {
                            Name = "DbWriterOptions.UseTransactions",
                            Description = "Wrap database writes in a transaction",
                            Type = nameof(Boolean)
                        }
                    },
                    { "DbWriterOptions.TransactionCommitAction", new()
                        {
                            Name = "DbWriterOptions.TransactionCommitAction",
                            Description = "Controls whether to always commit or rollback on error",
                            Type = nameof(TransactionCommitAction)
                        }
                    },
                    { "DbWriterOptions.CheckForNulls", new()
                        {
                            Name = "DbWriterOptions.CheckForNulls",
                            Description = "Check for null values before writing to the database",
                            Type = nameof(Boolean)
                        }
                    },
                    { "DbWriterOptions.WriteNullStringAsEmptyString", new()
                        {
                            Name = "DbWriterOptions.WriteNullStringAsEmptyString",
                            Description = "Write null string values as zero-length strings",
                            Type = nameof(Boolean)
                        }
                    },
                    { "DbWriterOptions.WriteNullNumericValuesAsZeros", new()
                        {
                            Name = "DbWriterOptions.WriteNullNumericValuesAsZeros",
                            Description = "Write null numeric values as zeros",
                            Type = nameof(Boolean)
                        }
                    },
                    { "DbWriterOptions.DisableIndexesDuringLoad", new()
                        {
                            Name = "DbWriterOptions.DisableIndexesDuringLoad",
                            Description = "Disable indexes during data load for performance",
                            Type = nameof(Boolean)
                        }
                    },
                    { "DbWriterOptions.CheckFieldLengths", new()
                        {
                            Name = "DbWriterOptions.CheckFieldLengths",
                            Description = "Check field lengths before writing to the database",
                            Type = nameof(Boolean)
                        }
                    },
                    { "DbWriterOptions.UseParallelWrites", new()
                        {
                            Name = "DbWriterOptions.UseParallelWrites",
                            Description = "Enable parallel writing to the database",
                            Type = nameof(Boolean)
                        }
                    },
                    { "DbWriterOptions.ParallelWriterCount", new()
                        {
                            Name = "DbWriterOptions.ParallelWriterCount",
                            Description = "Number of parallel writers to use for database load",
                            Type = nameof(Int32)
                        }
                    },
                    { "DbWriterOptions.BulkInsertBatchSize", new()
                        {
                            Name = "DbWriterOptions.BulkInsertBatchSize",
                            Description = "Number of records to write in each batch during bulk or array insert operations. Use Int32.MaxValue to insert all records in a single batch.",
                            Type = nameof(Int32)
                        }
                    },
                    { "DbWriterOptions.InsertOptions", new()
                        {
                            Name = "DbWriterOptions.InsertOptions",
                            Description = "Controls the insert mode: SingleInsert, ArrayInsert, BulkInsert, or SQLLoader.",
                            Type = nameof(InsertOptions)
                        }
                    },
                    { "DbWriterOptions.BulkCopyOptions", new()
                        {
                            Name = "DbWriterOptions.BulkCopyOptions",
                            Description = "Flags to control bulk copy behavior (e.g., KeepIdentity, CheckConstraints, TableLock, KeepNulls, FireTriggers, KeepTableLock, UseInternalTransaction, AllowEncryptedValueModifications)",
                            Type = nameof(Int32)
                        }
                    }
                }
            },
            {
                // Item Data Properties : Database Lookup (Map) Component
                typeof(DataflowItemDataDbLookupMap), new()
                {
                    { "TableInfo", new()
                        {
                            Name = "TableInfo",
                            Description = "Information about the lookup table including name and schema",
                            Type = nameof(Core.TableInfo)
                        }
                    },
                    { "TableInfo.Name", new()
                    {
                        Name = "TableInfo.Name",
                        Description = "Name of the database table to lookup from",
                        Type = nameof(String)
                    } },
                    { "DbInfo", new()
                    {
                        Name = "DbInfo",
                        Description = "Database connection information and provider details",
                        Type = nameof(Core.DatabaseInfo)
                    } },
                    { "InputParameters", new()
                        {
                            Name = "InputParameters",
                            Description = "Collection of input parameters used for the lookup operation",
                            Type = typeof(ICollection<string>).Name
                        }
                    },
                    { "ReturnColumnName", new()
                    {
                        Name = "ReturnColumnName",
                        Description = "Column name to return from the lookup operation",
                        Type = nameof(String)
                    } },
                    { "KeepDatabaseConnectionsOpen", new()
                    {
                        Name = "KeepDatabaseConnectionsOpen",
                        Description = "Whether to keep database connections open for better performance",
                        Type = nameof(Boolean)
                    } },
                    { "NumberOfConnectionsToKeepOpen", new()
                    {
                        Name = "NumberOfConnectionsToKeepOpen",
                        Description = "Number of database connections to maintain when keeping connections open",
                        Type = nameof(Int32)
                    } },
                    { "IsDetached", new()
                    {
                        Name = "IsDetached",
                        Description = "Whether this is a detached lookup operation",
                        Type = nameof(Boolean)
                    } },
                    { "WhereClause", new()
                    {
                        Name = "WhereClause",
                        Description = "Additional WHERE clause conditions for the lookup query",
                        Type = nameof(String)
                    } },
                    { "CacheType", new()
                        {
                            Name = "CacheType",
                            Description = "How to handle caching of lookup results (Static, Dynamic, None)",
                            Type = nameof(CacheType)
                        } }
                }
            },
            {
                // Item Data Properties : Aggregate Component
                typeof(Dataflow.DataflowItemDataAggregate), new()
                {
                    { "SortType", new()
                    {
                        Name = "SortType",
                        Description = "Type of sorting to perform for aggregation (Unsorted, Presorted, InplaceSort)",
                        Type = nameof(Dataflow.AggregateSortType)
                    } },
                    { "IsCaseSensitive", new()
                    {
                        Name = "IsCaseSensitive",
                        Description = "Whether to perform case-sensitive comparisons during aggregation",
                        Type = nameof(Boolean)
                    } },
                    { "UseIncrementalAggregate", new()
                    {
                        Name = "UseIncrementalAggregate",
                        Description = "Whether to use incremental aggregation for better performance with large datasets",
                        Type = nameof(Boolean)
                    } },
                    { "IncrementalAggregateFilePath", new()
                    {
                        Name = "IncrementalAggregateFilePath",
                        Description = "File path for storing incremental aggregation data",
                        Type = nameof(Core.FilePath)
                    } },
                    { "PerformFullLoad", new()
                    {
                        Name = "PerformFullLoad",
                        Description = "Whether to perform a full load instead of incremental aggregation",
                        Type = nameof(Boolean)
                    } },
                    { "EnableSortOptimization", new()
                    {
                        Name = "EnableSortOptimization",
                        Description = "Whether to enable sort optimization for better aggregation performance",
                        Type = nameof(Boolean)
                    } }
                }
            }
        };

    /// <summary>
    /// Returns the inner dictionary for exactly the given type, or null when that type has no
    /// entry. Matching uses the Type's default equality, so a subclass or base class of a listed
    /// item-data type does not match. For example, typeof(Dataflow.DataflowItemDataFilter) returns
    /// a one-entry dictionary holding "Expression", while typeof(object) returns null. Callers must
    /// check for null before reading the result. A null argument is not handled here, and
    /// Dictionary.TryGetValue throws ArgumentNullException for a null key.
    /// </summary>
    public static Dictionary<string, ParameterObject> GetDescriptionsForType(Type type)
    {
        // TryGetValue does a single hash lookup and, on a miss, leaves descriptions at its
        // default, which is why the conditional returns null explicitly. The dictionary handed
        // back is the same instance stored in the static field, not a copy. Adding, removing or
        // replacing entries through it therefore changes what every later caller receives for that
        // type. Those changes last for the lifetime of the application domain. Concurrent reads of
        // the unchanged dictionaries are fine, but writes made through a returned reference are
        // not synchronized with other readers.
        return _descriptions.TryGetValue(type, out var descriptions) ? descriptions : null;
    }
}
