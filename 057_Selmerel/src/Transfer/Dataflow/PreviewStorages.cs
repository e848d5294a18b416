/*
 * Stores preview records as serialized blobs in the single Data column of a PreviewData table
 * inside a SQLite file. The writer recreates the file on construction and keeps one connection and
 * one open transaction for its lifetime. It inserts each record serialized with
 * RecordObject.WriteData, and OnClose commits. The reader opens its own connection, pages by rowid
 * and turns each blob back into a data row with the given meta object, using the same encoding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;


namespace Selmerel.Transfer.Dataflow;

internal class PreviewRecordPersister : Processor
{
	protected readonly string FilePath;
	protected readonly DatabaseInfo DbInfo;
	protected readonly SqliteDbProvider Provider;

	/// <summary>
	/// The file path itself is used as the SQLite database name.
	/// </summary>
	public PreviewRecordPersister(string filePath)
	{
		FilePath = filePath;
		DbInfo = new DatabaseInfo
		{
			DataProvider = DataProviderType.Sqlite,
			Database = filePath,
		};
		Provider = (SqliteDbProvider)DbInfo.GetProvider();
	}
}

internal class PreviewRecordReader : PreviewRecordPersister
{
    private readonly IMetaObject PreviewMeta;

    public PreviewRecordReader(string filePath, IMetaObject previewMeta)
        : base(filePath)
    {
        PreviewMeta = previewMeta;
    }

    public IEnumerable<PreviewRecord> Read(int startIndex, int maxCount)
    {
        var query = $"SELECT rowid, Data "
                  + $"FROM PreviewData "
                  + $"WHERE rowid > {startIndex} LIMIT {maxCount + 1}";

        // Reading is lazy: the connection stays open until the caller finishes or disposes the
        // enumeration.
        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var command = Provider.CreateCommand(query, connection))
        {
            command.CommandTimeout = DbInfo.CommandTimeOut;
            using (var reader = Provider.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    var item = new PreviewRecord
                    {
                        Index = reader.GetInt32Safe(0),
                        Data = ProcessRecord((byte[])reader[1])
                    };

                    yield return item;
                }
            }
        }
    }

    private ADataRow ProcessRecord(byte[] data)
    {
        using (var stream = new MemoryStream(data))
        using (var reader = new BinaryReader(stream, ArraySerializer.DefaultEncoding))
        {
            // The blob must have been written by RecordObject.WriteData with the same encoding, as
            // PreviewRecordWriter.Add does.
            return new RecordObject(reader) {Meta = PreviewMeta}.ToDataRow();
        }
    }
}

internal class PreviewRecordWriter : PreviewRecordPersister
{
	public const string InsertStr = "INSERT INTO PreviewData (Data) VALUES (:1)";

	private readonly IDbCommand InsertCommand;
	private readonly IDbConnection Connection;
	private readonly IDbTransaction Transaction;

	private readonly object _Locker = new object();

    public PreviewRecordWriter(string filePath)
        : base(filePath)
    {
        // The command is prepared before the file exists and only gets its connection and
        // transaction after CreateDatabase has replaced the file.
        InsertCommand = Provider.CreateCommand(InsertStr);
        var parameter = Provider.CreateParameter(":1", CoreDbType.Blob);
        InsertCommand.Parameters.Add(parameter);
        
        CreateDatabase(filePath);
        
        Connection = DbInfo.CreateAndOpenConnection();
        // All inserts share this one transaction, so in SQLite they stay invisible to other
        // connections until OnClose commits.
        Transaction = Provider.BeginTransaction(Connection, "PreviewWriter", IsolationLevel.Unspecified);
    
        InsertCommand.Connection = Connection;
        InsertCommand.Transaction = Transaction;
    }

    public void Add(RecordObject record)
    {
        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream, ArraySerializer.DefaultEncoding))
        {
            record.WriteData(writer);
            writer.Flush();

            var bytes = stream.ToArray();
            SaveRecord(bytes);
        }
    }

    private void SaveRecord(byte[] bytes)
    {
        // The command and its single parameter are shared, so concurrent Add calls are serialized
        // here. A failed insert is reported through RaiseUnhandledException instead of being
        // thrown to the caller.
        lock (_Locker)
        {
            try
            {
                Provider.SetParameterValue(InsertCommand, 0, bytes);
                Provider.ExecuteNonQuery(InsertCommand);
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }
    }

    private void CreateDatabase(string filePath)
    {
        try
        {
            // Any existing file is deleted, so each writer starts from an empty preview.
            if (Selmerel.Core.FilePath.FileExists(filePath, null))
            {
                Selmerel.Core.FilePath.DeleteFile(filePath, null);
            }

            Provider.CreateDatabase(filePath, null, false);

            RunScript(new[] { "PRAGMA journal_mode=WAL" });

            var table = CreateTable();
            var dropScript = Provider.GetDropTableScript(table);
            RunScript(new[] { dropScript });

            var createScript = Provider.GetCreateTableScript(table, false, true);
            RunScript(createScript);
        }
        catch (Exception ex)
        {
            // Any failure while creating the file or table surfaces as a TransferException naming
            // the file.
            var msg = string.Format(Localizable.Messages.ErrorCreatingSqliteDatabaseP0ForPreview_P1.Text, filePath, ex.Message);
            throw new TransferException(msg, ex);
        }
    }

    private Table CreateTable()
    {
        var result = new Table();
        result.Name = "PreviewData";

        result.AddColumn("Data", DataType.Blob);

        return result;
    }

    protected void RunScript(IEnumerable<string> script)
    {
        foreach (var command in script)
        {
            // Blank entries in a script are skipped rather than executed.
            if (string.IsNullOrWhiteSpace(command))
            {
                continue;
            }

            Provider.ExecuteNonQuery(command, DbInfo);
        }
    }

    protected override void OnClose()
    {
        InsertCommand?.Dispose();

        // Committing before the connection closes is what makes the inserted rows persist.
        Transaction?.Commit();
        Connection?.Close();

        base.OnClose();
    }
}
