/*
 * Pushes batch-level options down into each transfer in the inherited Settings, so that one
 * configuration drives a whole set of table copies. ApplyOptionsToTransfers updates writer options
 * for every database destination, then reader options for every database source, then per-table
 * file paths when the batch does not write to a database. Reader updates run in a fixed order: the
 * incremental read set name is built first because the CDC file path is derived from it, and the
 * connection info is replaced last while each table's own TableInfo is kept. GetCommonSourceFields
 * and ReplaceDbInfos work on the same settings independently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class TransferBatchTableCopy : TransferBatch
{
    public const string TableCopySourceTag = "TableCopySourceTag";
    public const string TableCopyDestinationTag = "TableCopyDestinationTag";

    /// <summary>
    /// A new batch defaults to creating the destination table, truncating it and performing a full
    /// load.
    /// </summary>
    public TransferBatchTableCopy()
    {
        LogOptions = new LogOptions();
        CreateNewTable = true;
        TruncateTable = true;
        PerformFullLoad = true;
    }

    public DatabaseInfo SourceDbInfo { get; set; }
    public DbBatchDestinationType DbBatchDestinationType { get; set; }

    public FilePath DestinationDirectory { get; set; }

    public FilePath CdcDirectory { get; set; }
    public bool AppendToTheSameFile { get; set; }

    public IncrementalReadStrategy IncrementalReadStrategy { get; set; }
    
    public DbWriteStrategyType DbWriteStrategyType { get; set; }

    public bool CopyForeignKeys { get; set; }

    public bool TruncateTable { get; set; }

    public bool UseTransactions { get; set; }

    public TransactionCommitAction TransactionCommitAction { get; set; }

    public RecordNotInSourceAction RecordNotInSourceAction { get; set; }

    public bool ApplyIncrementalReadDelete { get; set; }

    public string IncrementalReadSetName { get; set; }

    public bool CreateNewTable { get; set; }

    public bool PerformFullLoad { get; set; }

    public string IncrementalTransferFieldName { get; set; }

    public LogOptions LogOptions { get; set; }

    public DatabaseInfo DestinationDbInfo { get; set; }

    public bool PreserveSystemGeneratedIds { get; set; }

    /// <summary>
    /// Lazily yields writer options only for settings whose Destination is a DbLayout, so file
    /// destinations are skipped; each such WriterOptions must be a DbWriterOptions or the cast
    /// throws.
    /// </summary>
    private IEnumerable<DbWriterOptions> TransferWriterOptions
    {
        get 
        {
            foreach (TransferSetting setting in Settings)
            {
                if (setting.Destination is DbLayout)
                {
                    yield return (DbWriterOptions)setting.Destination.WriterOptions;
                }
            }
        }
    }

    private IEnumerable<DbReaderOptions> TransferReaderOptions
    {
        get 
        {
            foreach (TransferSetting setting in Settings)
            {
                if (setting.Source is DbLayout)
                {
                    yield return (DbReaderOptions)setting.Source.ReaderOptions;
                }
            }
        }
    }

    /// <summary>
    /// Updates the state of <see cref="DbReaderOptions"/> to incorporate given DB connection and operation 
    /// parameters specified at "Batch" level.
    /// </summary>
    /// <param name="options">The <see cref="DbReaderOptions"/> to be updated</param>
    private void UpdateSettingSourceDbInfo(DbReaderOptions options)
    {
        var fullTableName = options.DbInfo.TableInfo; // because full table name won't be overridden
        options.DbInfo = new DatabaseInfo(SourceDbInfo) { TableInfo = fullTableName };
    }

    /// <summary>
    /// Updates the state of <see cref="DbWriterOptions"/> to incorporate given DB connection and operation 
    /// parameters specified at "Batch" level.
    /// </summary>
    /// <param name="options">The <see cref="DbWriterOptions"/> to be updated</param>
    private void UpdateSettingDestinationDbInfo(DbWriterOptions options)
    {
        var fullTableName = options.DbInfo.TableInfo; // because full table name won't be overridden
        // CreateNewTable is set here as well as on the writer options themselves.
        options.DbInfo = new DatabaseInfo(DestinationDbInfo) { CreateNewTable = CreateNewTable, TableInfo = fullTableName };

        // When the table carries no schema, the schema of the batch destination database is used
        // instead.
        if (string.IsNullOrEmpty(options.DbInfo.TableInfo.Schema))
        {
            options.DbInfo.TableInfo.Schema = options.DbInfo.Schema;
        }
    }
    
    /// <summary>
    /// Updates the state of writer and reader options in all of the transfers (<see cref="TransferSetting"/>) registered
    /// in this batch. 
    /// </summary>
    public void ApplyOptionsToTransfers()
    {
        // Writers are updated before readers, and file options come last because they read each
        // source's DbInfo.FullTableName.
        foreach (var options in TransferWriterOptions)
            UpdateWriterOptions(options);

        foreach (var options in TransferReaderOptions)
            UpdateReaderOptions(options);

        if (DbBatchDestinationType != DbBatchDestinationType.Database)
        {
            ApplyFileOptionsToTransfers();
        }
    }

    /// <summary>
    /// Expects every setting's destination to hold FileWriterOptions and every source to hold
    /// DbReaderOptions, because both are direct casts. Each table gets its own file in
    /// DestinationDirectory, named after the source full table name with an .xls extension for
    /// Excel and .csv otherwise.
    /// </summary>
    public void ApplyFileOptionsToTransfers()
    {
        foreach (TransferSetting setting in Settings)
        {
            var options = ((FileWriterOptions)setting.Destination.WriterOptions);

            if (DbBatchDestinationType == DbBatchDestinationType.Excel)
            {
                options.FilePathResolved.SetPath(DestinationDirectory.UncPath + "\\" + ((DbReaderOptions)setting.Source.ReaderOptions).DbInfo
                                                         .FullTableName + ".xls", true);
            }
            else
            {
                options.FilePathResolved.SetPath(DestinationDirectory.UncPath + "\\" + ((DbReaderOptions)setting.Source.ReaderOptions).DbInfo
                                                         .FullTableName + ".csv", true);
            }

            options.Append = AppendToTheSameFile;
        }
    }

    /// <summary>
    /// Copies the four batch log settings onto each setting's log options, overwriting whatever the
    /// setting had.
    /// </summary>
    public void ApplyLogOptionsToTransfers()
    {
        foreach (TransferSetting setting in Settings)
        {
            var options = setting.LogOptions;
            options.LogLevel = LogOptions.LogLevel;
            options.FieldLevelStatistics = LogOptions.FieldLevelStatistics;
            options.UseFilePathProvided = LogOptions.UseFilePathProvided;
            options.LogFilePath = LogOptions.LogFilePath;

            // When a provided path is used, the copied batch path is replaced by one generated
            // from the source full table name and that path.
            if (options.UseFilePathProvided)
            {
                options.LogFilePath = LogOptions.GenerateLogFilePath(((DbReaderOptions)setting.Source.ReaderOptions).DbInfo.FullTableName, options.LogFilePath);
            }
        }
    }

    /// <summary>
    /// Applies batch options to a single setting: its source must carry DbReaderOptions, while
    /// writer options are touched only for a database destination.
    /// </summary>
    public void SetBatchOptions(TransferSetting setting)
    {
        UpdateReaderOptions(setting.Source.ReaderOptions as DbReaderOptions);

        if (setting.Destination is DbLayout)
            UpdateWriterOptions(setting.Destination.WriterOptions as DbWriterOptions);
    }

    private void UpdateReaderOptions(DbReaderOptions options)
    {
        options.IncrementalReadStrategy = IncrementalReadStrategy;

        // The set name is made unique per table by appending the source short description with
        // spaces turned into underscores, so a batch name "Nightly" and a source "dbo Orders" give
        // "Nightly_dbo_Orders"; with no batch name only "dbo_Orders" is used.
        if (IncrementalReadSetName is not null)
            options.IncrementalReadSetName = $"{IncrementalReadSetName}_{options.Layout.ShortDescriptionSource.Replace(' ', '_')}";
        else
            options.IncrementalReadSetName = options.Layout.ShortDescriptionSource.Replace(' ', '_');

        options.PerformFullLoad = PerformFullLoad;

        // A field name already set on the reader wins; the batch value only fills an empty one.
        if (string.IsNullOrEmpty(options.IncrementalTransferFieldName))
            options.IncrementalTransferFieldName = IncrementalTransferFieldName;

        if (CdcDirectory is not null)
        {
            // Builds the change-tracking file path from the set name computed above, so it must
            // run after that step.
            options.IncrementalTransferFilePath.SetPath(CdcDirectory.Path + "\\" + options.IncrementalReadSetName + ".cdc", true);
        }

        SetIncrementalReadKeys(options);
        
        UpdateSettingSourceDbInfo(options);
    }

    private void UpdateWriterOptions(DbWriterOptions options)
    {
        options.WriteStrategy = DbWriteStrategyType;
        options.CreateNewTable = CreateNewTable;
        options.TruncateTable = TruncateTable;
        options.UseTransactions = UseTransactions;
        options.TransactionCommitAction = TransactionCommitAction;
        options.RecordNotInSourceAction = RecordNotInSourceAction;
        options.PreserveSystemGeneratedIds = PreserveSystemGeneratedIds;

        // Keys configured on the writer are kept; only an empty key list is filled from the
        // layout's primary key fields.
        if (options.KeyFields.Count == 0)
            options.KeyFields.AddRange(KeyFields(options.Layout));

        UpdateSettingDestinationDbInfo(options);
    }

    void SetIncrementalReadKeys(DbReaderOptions options)
    {
        // Keys are only derived for the ChangesSinceLastRead strategy and only when none are
        // configured, taking every primary key field of the source layout in field order.
        if (IncrementalReadStrategy == IncrementalReadStrategy.ChangesSinceLastRead
                && options.IncrementalTransferKeys.Count == 0)
        {
            foreach (DbLayoutField field in options.Layout.Fields)
            {
                if (field.IsPrimaryKey)
                    options.IncrementalTransferKeys.Add(field.Name);
            }
        }
    }

    private IEnumerable<string> KeyFields(BaseLayout layout)
    {
        return layout.Fields.Cast<BaseField>().Where(field => field.IsPrimaryKey)
                     .Select(field => field.Name);
    }

    /// <summary>
    /// Returns the source field names present in every setting, in the order of the first setting's
    /// source; an empty Settings gives an empty list. For example, sources with fields A, B, C and
    /// A, C yield A, C.
    /// </summary>
    public List<string> GetCommonSourceFields()
    {
        var commonFields = new List<string>();

        var first = true;

        foreach (TransferSetting setting in Settings)
        {
            if (first)
            {
                first = false;
                commonFields.AddRange(setting.Source.Fields.GetNames());
            }
            else
            {
                // Walking backwards lets RemoveAt drop entries without skipping the element that
                // shifts into the freed index.
                for (var i = commonFields.Count - 1; i >= 0; i--)
                {
                    var name = commonFields[i];

                    if (!setting.Source.Fields.Contains(name))
                    {
                        commonFields.RemoveAt(i);
                    }
                }
            }
        }

        return commonFields;
    }

    public override void ReplaceDbInfos(DatabaseInfoMapCollection maps)
    {
        base.ReplaceDbInfos(maps);

        // The batch-level infos are replaced after the base class has done its replacements, and
        // only when they are set.
        if (DestinationDbInfo != null)
        {
            DestinationDbInfo = maps.GetReplacement(DestinationDbInfo);
        }

        if (SourceDbInfo != null)
        {
            SourceDbInfo = maps.GetReplacement(SourceDbInfo);
        }
    }
}
