/*
 * Reads submissions for one submission schedule from two sources. GetItems() asks the remote
 * submission service for the schedule's organization, through a client logged in with the
 * schedule's credentials, and maps each JSON entry to a Submission. The overload reads the
 * Submission table under a lock, optionally filtered by user and by an extra condition, and
 * rethrows provider and CP errors as SchedulerException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Persistence;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Scheduler
{
    public class SubmissionPersister : ObjectPersister<Submission>
    {
        private SubmissionServiceClient _Client;
        private const string STR_Id = nameof(Submission.Id);
        private const string STR_Name = nameof(Submission.Name);
        /// <summary>
        /// Column in the Submission table that fills FilePathUrl.
        /// </summary>
        private const string STR_Url = "FileUrl";
        private const string STR_Status = nameof(Submission.Status);
        private const string STR_Submission = "Submission";
        /// <summary>
        /// Column used only to filter by user; it is never selected.
        /// </summary>
        private const string STR_UserId = "UserId";
        private readonly RunOnSubmissionSchedule _schedule;
        private readonly object _Locker = new object();

        public SubmissionPersister(RunOnSubmissionSchedule schedule) : base( Strings.Submission1, Strings.Submission)
        {
            _schedule = schedule;
        }

        SubmissionServiceClient Client
        {
            get
            {
                // The client is made and logged in on first use, and kept for the life of this
                // persister only once its login succeeds; this getter takes no lock.
                if (_Client == null)
                {
                    var client = new SubmissionServiceClient(_schedule.Url);
                    if (!client.Connect(_schedule.UserName, _schedule.Password))
                        return client;
                    _Client = client;
                }
                return _Client;
            }
        }

        public List<Submission> GetItems()
        {
            // An OrganizationID of 0 is sent as "-1"; for example, 0 gives "-1" in the list URL
            // and 42 gives "42".
            var url = string.Format(ObjectURLMap.Map[typeof(SubmissionList)].List, _schedule.OrganizationID == 0 ? "-1" : _schedule.OrganizationID.ToString());
            // Blocks on the async call; a failure surfaces through Result as an
            // AggregateException.
            var results = Client.ReadListAsync(url).Result;
            return GetItems(results);

        }

        private List<Submission> GetItems(SubmissionList results)
        {
            return results.data.Select(GetItem).ToList();
        }

        private Submission GetItem(SubmissionJSONObject jsonObj)
        {
            // FilePathUrl gets the file name, the same value as Name; DateTime.Parse throws on
            // CreateDtTm text it cannot read.
            var item = new Submission
            {
                Id = jsonObj.Id,
                Name = jsonObj.FileName,
                Status = jsonObj.Status.ToString(),
                CreateDtTm = DateTime.Parse(jsonObj.CreateDtTm),
                FilePathUrl = jsonObj.FileName

            };
            return item;
        }

        public List<Submission> GetItems(UserInfo userInfo, SqlWhere whereClause = null)
        {
            var items = new List<Submission>();
            // The lock serializes database reads on this persister instance.
            lock (_Locker)
            {
                try
                {
                    var query = BuildAllItemQuery();
                    // With a user, only rows whose UserId equals the user's full name are
                    // returned; with null, all users' rows are returned.
                    if(userInfo != null)
                        query.Where.AddBinaryExpression(STR_UserId, userInfo.FullUserName);

                    if (whereClause != null)
                        query.Where.AddExpression(whereClause.Expression, SqlBinaryOperatorType.And);

                    var sqlCommand = DbInfo.CreateSqlCodeGenerator(query).GenerateSql();

                    using (var connection = JaldaLinContext.Host.DbInfo.CreateAndOpenConnection())
                    using (var command = JaldaLinContext.Host.DbInfo.GetProvider().CreateCommand(sqlCommand, connection, CPMetaModel.Instance.DbInfo))
                    using (var reader = JaldaLinContext.Host.DbInfo.GetProvider().ExecuteReader(command))
                    {
                        while (reader.Read())
                            ReadAndProcessItem(items, reader);
                    }
                   
                }
                catch (DbProviderException ex)
                {
                    // Provider errors get a localized message, CP errors keep their own message,
                    // and any other exception passes through unchanged.
                    var message = string.Format(Messages.ErrorRetrievingScheduledJobs_P0.Text, ex.Message);
                    throw new SchedulerException(message, ex);
                }
                catch (CPException ex)
                {
                    throw new SchedulerException(ex.Message, ex);
                }
            }
            return items;
        }

        Submission ReadItem(IDataReader reader)
        {
            var item = new Submission
            {
                Id = Convert.ToInt64(reader[STR_Id]),
                Name = Convert.ToString(reader[STR_Name]),
                Status = Convert.ToString(reader[STR_Status]),
                FilePathUrl = Convert.ToString(reader[STR_Url])
            };
            return item;
        }

        private void ReadAndProcessItem(List<Submission> items, IDataReader reader)
        {
            var item = ReadItem(reader);
            items.Add(item);
        }

        SqlQuery BuildAllItemQuery()
        {
            var query = new SqlQuery(STR_Submission);
            query.Select.AddColumns(STR_Id, STR_Name, STR_Url, STR_Status);

            // Results are ordered by Id.
            query.OrderBy.AddColumn(STR_Id, null, false);

            return query;
        }



 
    }
}
