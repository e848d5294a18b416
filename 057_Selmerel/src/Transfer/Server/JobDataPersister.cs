/*
 * Stores and reads one row per job submission, keyed by its Guid, holding job XML, an async
 * response and serialized resume state. JobData maps the table's columns, and JobDataPersister
 * builds SqlQuery or SqlUpdate objects that DbInfo's code generator turns into SQL. GetByJobId and
 * SaveOrUpdate work on a connection, and for saves a transaction, supplied by the caller.
 * SaveResumeInfo and LoadResumeInfo each open and dispose their own connection. XmlData is
 * decompressed on read only while the context's compression flag is on.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Server;

/// <summary>
/// The three Text columns hold strings, and Id is marked to be left out of the column mapping.
/// </summary>
[PersistableTable("JobData")]
public class JobData : PersistableBase
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey, ColumnName = "JobSubmissionId")]
    public Guid JobSubmissionId { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text)]
    public string XmlData { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text)]
    public string AsyncJobResponse { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text)]
    public string ResumeInfo { get; set; }

    [PersistableColumnIgnore]
    public long Id { get; set; }
}

public class JobDataPersister : DbPersisterWithParams<JobData>
{
    /// <summary>
    /// Resolved once per instance from the JobData type and used by the resume-info methods, while
    /// GetByJobId names the table directly.
    /// </summary>
    private readonly string TableName = PersistableTableBaseExtensionMethods.GetTableName(typeof(JobData));
    private IDbProvider _dbProvider;

    public JobDataPersister(DatabaseInfo dbInfo) : base(dbInfo, false, false, false)
    {
    }

    /// <summary>
    /// Obtained from DbInfo on first access and reused after that.
    /// </summary>
    private IDbProvider DbProvider => _dbProvider ??= DbInfo.GetProvider();

    /// <summary>
    /// Reads with the caller's open connection and returns null when no row matches; only the first
    /// row is used, and Id is left unset.
    /// </summary>
    public JobData GetByJobId(Guid jobId, IDbConnection connection)
    {
        var query = new SqlQuery("JobData");
        query.Select.AddColumn("JobSubmissionId");
        query.Select.AddColumn("XmlData");
        query.Select.AddColumn("AsyncJobResponse");
        query.Select.AddColumn("ResumeInfo");
        query.Where.AddBinaryExpression("JobSubmissionId", jobId);

        var sql = DbInfo.CreateSqlCodeGenerator(query).GenerateSql();

        using var cmd = DbInfo.GetProvider().CreateCommand(sql, connection);
        using (var reader = DbInfo.GetProvider().ExecuteReader(cmd))
        {
            if (reader.Read())
            {
                // JobSubmissionId is taken from the argument, since the row was matched on that
                // value.
                var jobData = new JobData {JobSubmissionId = jobId};

                var xmlDataOrdinal = reader.GetOrdinal("XmlData");
                // A DBNull column leaves the property null instead of reaching GetString, which
                // throws on DBNull.
                if (!reader.IsDBNull(xmlDataOrdinal))
                {
                    // Only XmlData goes through decompression; AsyncJobResponse and ResumeInfo are
                    // returned as stored.
                    jobData.XmlData = DecompressXmlDataIfActive(reader.GetString(xmlDataOrdinal));
                }

                var asyncJobResponseOrdinal = reader.GetOrdinal("AsyncJobResponse");
                if (!reader.IsDBNull(asyncJobResponseOrdinal))
                {
                    jobData.AsyncJobResponse = reader.GetString(asyncJobResponseOrdinal);
                }

                var resumeInfoOrdinal = reader.GetOrdinal("ResumeInfo");
                if (!reader.IsDBNull(resumeInfoOrdinal))
                {
                    jobData.ResumeInfo = reader.GetString(resumeInfoOrdinal);
                }

                return jobData;
            }
        }

        return null;
    }

    public void SaveOrUpdate(JobData data, IDbConnection connection, IDbTransaction transaction)
    {
        // A null argument is ignored; otherwise the write runs on the caller's connection and
        // transaction.
        if (data == null)
        {
            return;
        }

        UpdateElseInsertWithParams(data, false, connection, transaction);
    }

    /// <summary>
    ///     Saves the resume information to the JobData table
    /// </summary>
    /// <param name="jobId">Job Id (may be the same as Tick)</param>
    /// <param name="resumeInfo">The resume info object to be serialized and saved</param>
    public void SaveResumeInfo(Guid jobId, JobStateBase resumeInfo)
    {
        var query = new SqlUpdate(TableName);
        // Serialized with JobStateBase as the declared type, the same type LoadResumeInfo
        // deserializes to.
        query.AddSet("ResumeInfo", XmlConverter.ClassObjectToXml(resumeInfo, typeof(JobStateBase)));
        query.Where.AddBinaryExpression("JobSubmissionId", jobId);

        var sql = DbInfo.CreateSqlCodeGenerator(query).GenerateSql();

        // Uses its own connection, so the update is outside any transaction the caller holds; if
        // no row has this job id, zero rows change and the discarded result leaves that
        // unreported.
        using (var connection = DbInfo.CreateAndOpenConnection())
        {
            DbProvider.ExecuteNonQuery(sql, connection);
        }
    }

    /// <summary>
    ///     Loads state of an interrupted job for a resume operation
    /// </summary>
    /// <param name="jobId">Job Id (may be the same as Tick)</param>
    /// <returns>State of interrupted job as saved during interruption</returns>
    public JobStateBase LoadResumeInfo(Guid jobId)
    {
        // Any exception, such as a DBNull ResumeInfo making GetString throw or XML that does not
        // deserialize, yields null, the same result as a missing row.
        try
        {
            var query = new SqlQuery(TableName);
            query.Select.AddColumn("ResumeInfo");
            query.Where.AddBinaryExpression("JobSubmissionId", jobId);

            var sql = DbInfo.CreateSqlCodeGenerator(query).GenerateSql();

            using (var connection = DbInfo.CreateAndOpenConnection())
            {
                using (var cmd = DbProvider.CreateCommand(sql, connection))
                {
                    using (var reader = DbProvider.ExecuteReader(cmd, connection))
                    {
                        if (reader.Read())
                        {
                            // Column 0 is ResumeInfo because it is the only selected column.
                            return XmlConverter.XmlToClassObject<JobStateBase>(reader.GetString(0));
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            return null;
        }

        return null;
    }

    private static string DecompressXmlDataIfActive(string xml)
    {
        // With compression off, the stored text is returned as it is.
        if (!JaldaLinContext.IsXmlDataCompressionActive)
        {
            return xml;
        }

        try
        {
            // When decoding raises FormatException, the stored text is returned unchanged, so rows
            // not held as Base64 still read.
            return XmlConverter.DecompressBase64ToXml(xml);
        }
        catch (FormatException)
        {
            return xml;
        }
    }
}
