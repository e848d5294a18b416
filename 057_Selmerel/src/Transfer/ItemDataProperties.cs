/*
 * Names the settings an item's data can hold, covering files, delimited text, COBOL, EDI,
 * databases, incremental reads, writes, lookups, web services and REST.
 */
namespace Selmerel.Transfer
{
    /// <summary>
    /// Values are implicit and count up from 0 in declaration order: None is 0, SourceFilePath is
    /// 1, and TimeoutSeconds, the 117th member, is 116; inserting or reordering members shifts
    /// every value after the change.
    /// </summary>
    public enum ItemDataProperties
    {
        None,
        SourceFilePath,
        DestinationFilePath,
        SchemaFilePath,
        ExcelWorksheet,
        ConsecutiveBlankRowsToMarkEof,
        StartAddress,
        /// <summary>
        /// Delimited text parsing options, from delimiters through header handling and record
        /// skipping rules.
        /// </summary>
        FieldDelimiter,
        RecordDelimiter,
        Encoding,
        AllowDelimiterInsideFields,
        TextQualifier,
        IsHierarchical,
        ColumnMatching,
        FirstRowContainsHeaders,
        HeaderRowCount,
        CaseInsensitiveHeaderMatch,
        SkipNullRecords,
        SkipFirstNRecords,
        MissingFieldsOk,
        IgnoreExtraFields,
        PreparseFilterType,
        PreparseFilterRegex,
        NumberOfRecordsToReadForLayoutBuilding,
        IgnoreLastRow,
        TreatEmptyStringsAsNull,
        FilterRule,
        RecordLength,
        IsCobolDataFile,
        XmlDataFormat,
        /// <summary>
        /// EDI partner, transaction set, standard, version and terminator settings.
        /// </summary>
        EdiPartner,
        EdiTransactionSet,
        EdiStandard,
        EdiVersion,
        HasMultipleTransactionTypes,
        EdiSegmentTerminator,
        EdiElementTerminator,
        /// <summary>
        /// Database connections, tables and incremental read settings.
        /// </summary>
        SourceDbConnection,
        DestDbConnection,
        SourceDbTable,
        DestDbTable,
        UseAuditFieldCdc,
        IncrementalReadFilePath,
        IncrementalReadKeyFields,
        PerformFullLoad,
        /// <summary>
        /// Record error handling flags.
        /// </summary>
        ClearIncomingErrorMessages,
        DoNotOverrideDefaultWithNullValues,
        DoNotProcessRecordsWithErrors,
        DbWhereClause,
        PartitionTable,
        PartitionCount,
        PartitionValues,
        /// <summary>
        /// Sorting options.
        /// </summary>
        IsCaseSensitive,
        SortIsNullHighest,
        SortDistinctOnly,
        /// <summary>
        /// Destination write behaviour: record match actions, batching, bulk insert, table
        /// handling, checks, transactions and parallel writes.
        /// </summary>
        FieldsWithoutMapAction,
        RecordExistsAction,
        RecordDoesNotExistAction,
        UpdateBatchSize,
        UseBatchUpdate,
        TruncateToFit,
        UseBulkInsert,
        BulkInsertBatchSize,
        UpdateMatchingFields,
        TruncateTable,
        CreateNewTable,
        BulkCopyErrorAction,
        PreserveSystemGeneratedKeys,
        CheckFieldLengths,
        CheckForNulls,
        UseTransactions,
        TransactionCommitAction,
        UseParallelWrites,
        ParallelWritesCount,
        IsolationLevel,
        /// <summary>
        /// Join and input sort options.
        /// </summary>
        RelationalJoinType,
        SortInput,
        SortLeftInput,
        SortRightInput,
        /// <summary>
        /// COBOL copybook options.
        /// </summary>
        CobolCopybookFilePath,
        CobolCompIsNibbles,
        CobolIgnoreLineNumbersAtStart,
        SqlStatement,
        /// <summary>
        /// Lookup cache type, loading and persistence, and handling of unmapped values or multiple
        /// matches.
        /// </summary>
        LookupCacheType,
        LookupCacheLoadType,
        PersistedLookupCache,
        PersistedCacheFilePath,
        RebuildPersistedCache,
        UnmappedValueOption,
        MultipleRecordsFoundOption,
        DynamicLookupCacheKeyName,
        DynamicLookupCacheOption,
        CacheCommitCount,
        DbElementName,
        InputElementName,
        Operator,
        CommandPoolSize,
        /// <summary>
        /// Function and web service call settings.
        /// </summary>
        FunctionName,
        WebServiceName,
        WsdlPath,
        MethodName,
        EnforceFullyValidWsdl,
        MaximumMessageSize,
        UserName,
        Password,
        DataModelFilePath,
        SharedActionFilePath,
        SharedConnectionFilePath,
        /// <summary>
        /// REST call settings.
        /// </summary>
        RestMethod,
        RestResource,
        BaseUrl,
        ConsumerKey,
        ConsumerSecret,
        AccessToken,
        AccessSecret,
        Accepts,
        TimeoutSeconds
    }
}
