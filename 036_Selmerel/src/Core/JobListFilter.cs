/*
 * Holds the criteria for listing jobs and writes them into a SqlQuery as WHERE conditions and
 * ORDER BY columns. GetWhereClause calls a fixed series of private builders. Most of them add a
 * condition only when their field differs from its zero, empty or default value. All column
 * references except VirtualModelId are qualified with JobInfoAlias. DbInfo must be set before
 * search text or "durationStr" sorting is built, because both read its DataProvider. Fill copies
 * the user-facing subset of these settings from another filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    /// <summary>
    /// Plain fields and settable properties carry the filter state; JobIds and JobGuidIds are
    /// get-only and are filled in place rather than replaced.
    /// </summary>
    [Serializable]
    public class JobListFilter : PersistableBase
    {
        /// <summary>
        /// Defaults to All, which makes JobLevelFilter add no ParentId condition.
        /// </summary>
        private JobLevelType _JobLevelType = JobLevelType.All;

        /// <summary>
        /// Used only when JobIds is empty and EndJobId is 0, as an offset from StartJobId:
        /// StartJobId 100 and Count 50 give Id &gt; 100 AND Id &lt;= 150.
        /// </summary>
        public int Count;

        /// <summary>
        /// DataProvider is read from this in GetSortClause and SearchTextFilter, so it must be
        /// assigned before those run.
        /// </summary>
        public DatabaseInfo DbInfo;
        /// <summary>
        /// Inclusive upper Id bound; when non-zero it takes precedence over Count.
        /// </summary>
        public long EndJobId;
        /// <summary>
        /// Applied only when non-null with a non-empty UserName; the UserId column is then compared
        /// with FullUserName.
        /// </summary>
        public UserInfo FilterUser;
        /// <summary>
        /// When true, JobTypesFilter is skipped and ProcessType is compared with the description of
        /// ServerJobType.APIflow instead.
        /// </summary>
        public bool GetRTJobs;
        public GroupBy GroupBy;
        /// <summary>
        /// Each of these flags requires its record counter to be greater than 0; both can apply at
        /// once.
        /// </summary>
        public bool HasRecordsWithErrors;
        public bool HasRecordsWithWarnings;

        /// <summary>
        /// IsParentChecked adds ParentId = 0, and IsChildChecked adds ParentId = this filter's own
        /// Id.
        /// </summary>
        public bool IsParentChecked { get; set; }
        public bool IsChildChecked { get; set; }
        public JobLevelType JobLevelType
        {
            get { return _JobLevelType; }
            set { _JobLevelType = value; }
        }

        /// <summary>
        /// A non-zero value is compared against ScheduledTask.VirtualModelId, so the query must
        /// expose a table under that name.
        /// </summary>
        public long VirtualDataModelId { get; set; }

        /// <summary>
        /// A non-empty list becomes an Id IN (...) condition and replaces the
        /// StartJobId/EndJobId/Count range entirely.
        /// </summary>
        public List<long> JobIds { get; } = new List<long>();
        /// <summary>
        /// Matched against the JobId column, independently of JobIds.
        /// </summary>
        public List<Guid> JobGuidIds { get; } = new List<Guid>();

        public string JobGroup;
        /// <summary>
        /// Used only when JobStatusAdvanceSearch is null or empty.
        /// </summary>
        public JobStatusGroups JobStatus { get; set; }
        /// <summary>
        /// XmlSerializer skips this field, so a deserialized filter has no alias until one is
        /// assigned.
        /// </summary>
        [XmlIgnore] public string JobInfoAlias;
        public string JobTitle;
        public int MaxItems;
        /// <summary>
        /// MaxQueuedTime and MaxStartTime use DateTime.MinValue as "not set"; otherwise each one is
        /// an inclusive upper bound.
        /// </summary>
        public DateTime MaxQueuedTime;
        public DateTime MaxStartTime;
        public BatchJobType JobType { get; set; }
        /// <summary>
        /// Unknown means no priority condition; any other value is compared as its enum name
        /// string.
        /// </summary>
        public JobPriority Priority = JobPriority.Unknown;
        /// <summary>
        /// Either a column name passed through unchanged or the special value "durationStr".
        /// </summary>
        public string OrderByColumn;
        public int Page;
        public long ScheduledTaskId;
        public string SearchText;
        public string ServerName;
        public string WorkerName;
        /// <summary>
        /// Applies to both the chosen column and the Id tie-breaker.
        /// </summary>
        public SortOrder SortOrder;
        public int StartAt;
        public long StartJobId;
        /// <summary>
        /// Drives JobStartTimeRange; only CustomRange reads FromDate and ToDate.
        /// </summary>
        public DateRangeType JobStartDateRange { get; set; }
        public JobUserFilter UserFilter;
        public UserInfo UserInfo = new UserInfo();
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        /// <summary>
        /// A non-empty list overrides JobStatus, and the statuses of all listed groups are combined
        /// into one IN list.
        /// </summary>
        public List<JobStatusGroups> JobStatusAdvanceSearch { get; set; }

        public bool IsAdvanceSearchApplied { get; set; }

        public bool SkipLockedRows { get; set; }

        /// <summary>
        /// Copies only the listed members, including the inherited Name and Id. JobIds, JobGuidIds,
        /// DbInfo, JobInfoAlias and the paging and sort direction fields keep their current values.
        /// JobStatusAdvanceSearch is assigned by reference, so both filters then share one list.
        /// </summary>
        public void Fill(JobListFilter source)
        {
            this.JobStatus = source.JobStatus;
            JobType = source.JobType;
            Priority = source.Priority;
            UserFilter = source.UserFilter;
            GroupBy = source.GroupBy;
            OrderByColumn = source.OrderByColumn;
            Name = source.Name;
            Id = source.Id;
            JobGroup = source.JobGroup;
            JobTitle = source.JobTitle;
            JobStartDateRange = source.JobStartDateRange;
            HasRecordsWithErrors = source.HasRecordsWithErrors;
            HasRecordsWithWarnings = source.HasRecordsWithWarnings;
            SearchText = source.SearchText;
            ServerName = source.ServerName;
            WorkerName = source.WorkerName;
            IsParentChecked = source.IsParentChecked;
            IsChildChecked = source.IsChildChecked;
            JobStatusAdvanceSearch = source.JobStatusAdvanceSearch;
            FromDate = source.FromDate;
            ToDate = source.ToDate;
            SkipLockedRows = source.SkipLockedRows;
        }

        public void GetSortClause(SqlQuery query)
        {
            // A blank column adds no ORDER BY at all, not even the Id tie-breaker.
            if (string.IsNullOrWhiteSpace(OrderByColumn)) return;
            
            // Duration is computed in seconds as EndTime minus StartTime: with EXTRACT(EPOCH ...)
            // on PostgreSQL, and with DATEDIFF on every other provider.
            if (OrderByColumn == "durationStr")
            {
                var selectedValue = SortOrder == SortOrder.Descending ? "DESC" : "ASC";
                var orderByClause = DbInfo.DataProvider == DataProviderType.PostgreSql
                    ? "EXTRACT(EPOCH FROM (\"JobInfo\".\"EndTime\" - \"JobInfo\".\"StartTime\"))"
                    : "DATEDIFF(SECOND, [JobInfo].[StartTime], [JobInfo].[EndTime])";

                // A raw expression cannot carry a desc flag, so the direction keyword is appended
                // to the text.
                query.OrderBy.AddCustomColumn(orderByClause + " " + selectedValue);
            }
            else
            {
                query.OrderBy.AddColumn(OrderByColumn, desc: SortOrder == SortOrder.Descending);
            }

            // Adding Id as a secondary key gives a stable order for equal values, which paging
            // depends on; for example, "Name" descending yields Name DESC, Id DESC.
            if (OrderByColumn != "Id") query.OrderBy.AddColumn("Id", desc: SortOrder == SortOrder.Descending);
        }

        public void GetWhereClause(SqlQuery query)
        {
            // Conditions are added in the order of the calls below, and each builder reads only
            // this filter's fields.
            var where = query.Where;
            
            JobIdFilter(where);
            GuidJobIdFilter(where);
            JobTypesFilter(where);
            SearchTextFilter(where); 
            ParentJobsFilter(where);
            ChildJobsFilter(where); 
            JobStartTimeRange(where);
            ScheduledItemFilter(where);
            JobLevelFilter(where);
            StatusCodesFilter(where);
            RTJobTypesFilter(where);
            BuildUserFilter(where);
            PriorityFilter(where);
            JobGroupFilter(where);
            ErrorWarningFilter(where);
            VirtualModelIdFilter(where);
            ServerNameFilter(where);
            WorkerNameFilter(where);
        }

        private void VirtualModelIdFilter(SqlWhere where)
        {
            // The value is wrapped in SqlConstant and compared against the ScheduledTask table
            // rather than JobInfoAlias.
            if(VirtualDataModelId != 0) where.AddBinaryExpression(new SqlColumn("VirtualModelId", "ScheduledTask"), new SqlConstant(VirtualDataModelId), SqlBinaryOperatorType.Equal);
        }

        private void SearchTextFilter(SqlWhere where)
        {
            // This whitespace check matters because the StringBuilder overload rejects only null
            // or empty text; without it, "   " would become a LIKE '%   %' match.
            if(string.IsNullOrWhiteSpace(SearchText)) return;

            var stringBuilder = new StringBuilder();
            SearchTextFilter(stringBuilder);
            where.AddExpression(new SqlSnippetExpression { Text = stringBuilder.ToString() }, SqlBinaryOperatorType.And);
        }

        private void SearchTextFilter(StringBuilder where)
        {
            if (string.IsNullOrEmpty(SearchText))
            {
                return;
            }

            // If the whole text parses as an int, only an exact match on Id, ParentId or
            // ScheduledTaskId is built: "42" gives (Id = 42 OR ParentId = 42 OR ScheduledTaskId =
            // 42). The name search is then skipped.
            if (int.TryParse(SearchText, out var number))
            {
                // PostgreSQL identifiers are double-quoted so their mixed case is kept.
                if (DbInfo.DataProvider == DataProviderType.PostgreSql)
                {
                    where.Append($"(\"Id\" = {number} OR \"ParentId\" = {number} OR \"ScheduledTaskId\" = {number})");
                    return;
                }

                where.Append($"(Id = {number} OR ParentId = {number} OR ScheduledTaskId = {number})");
                return;
            }

            // Single quotes are doubled so the text stays inside the SQL string literal: O'Brien
            // becomes O''Brien.
            var searchStr = SearchText.Replace("'", "''");

            // ILIKE makes the PostgreSQL match case-insensitive; elsewhere, LIKE follows the
            // database collation.
            if (DbInfo.DataProvider == DataProviderType.PostgreSql)
            {
                where.Append($"(\"Name\" Ilike '%{searchStr}%' OR \"JobGroup\" Ilike '%{searchStr}%' OR \"Description\" Ilike '%{searchStr}%')");
                return;
            }

            where.Append($"(Name like '%{searchStr}%' OR JobGroup like '%{searchStr}%' OR Description like '%{searchStr}%')");
        }

        private void ParentJobsFilter(SqlWhere where)
        {
            if (!IsParentChecked)
            {
                return;
            }

            // Top-level jobs are matched here by ParentId = 0, whereas JobLevelFilter tests
            // ParentId for NULL.
            var number = 0;
            where.AddBinaryExpression(new SqlColumn("ParentId", JobInfoAlias), number, SqlBinaryOperatorType.Equal);
        }

        private void ChildJobsFilter(SqlWhere where)
        {
            if (!IsChildChecked)
            {
                return;
            }

            where.AddBinaryExpression(new SqlColumn("ParentId", JobInfoAlias), Id, SqlBinaryOperatorType.Equal);
        }

        private void ServerNameFilter(SqlWhere where)
        {
            if(string.IsNullOrWhiteSpace(ServerName)) return;

            where.AddBinaryExpression(new SqlColumn("ServerName", JobInfoAlias), ServerName, SqlBinaryOperatorType.Equal);
        }

        private void WorkerNameFilter(SqlWhere where)
        {
            if(string.IsNullOrWhiteSpace(WorkerName)) return;

            where.AddBinaryExpression(new SqlColumn("WorkerName", JobInfoAlias), WorkerName, SqlBinaryOperatorType.Equal);
        }

        private void RTJobTypesFilter(SqlWhere where)
        {
            if(!GetRTJobs) return;

           where.AddBinaryExpression(new SqlColumn("ProcessType", JobInfoAlias), EnumProcessor.GetDescription(ServerJobType.APIflow), SqlBinaryOperatorType.Equal);
        }

        private void ScheduledItemFilter(SqlWhere where)
        {
            // A ScheduledTaskId of 0 means no schedule condition.
            if (ScheduledTaskId != 0)
                where.AddBinaryExpression(new SqlColumn("ScheduledTaskId", JobInfoAlias), ScheduledTaskId,
                    SqlBinaryOperatorType.Equal);
        }

        private void PriorityFilter(SqlWhere where)
        {
            if (Priority != JobPriority.Unknown)
                where.AddBinaryExpression(new SqlColumn("Priority", JobInfoAlias), Priority.ToString(),
                    SqlBinaryOperatorType.Equal);
        }

        private void JobGroupFilter(SqlWhere where)
        {
            if (string.IsNullOrWhiteSpace(JobGroup)) return;

            where.AddBinaryExpression(new SqlColumn("JobGroup", JobInfoAlias), JobGroup, SqlBinaryOperatorType.Equal);
        }

        private void ErrorWarningFilter(SqlWhere where)
        {
            if (HasRecordsWithErrors)
                where.AddBinaryExpression(new SqlColumn("RecordsWithErrors", JobInfoAlias), 0,
                    SqlBinaryOperatorType.GreaterThan);
            if (HasRecordsWithWarnings)
                where.AddBinaryExpression(new SqlColumn("RecordsWithWarnings", JobInfoAlias), 0,
                    SqlBinaryOperatorType.GreaterThan);
        }

        /// <summary>
        /// build all the job ids related filter
        /// </summary>
        /// <param name="where"></param>
        private void JobIdFilter(SqlWhere where)
        {
            // Explicit ids win: when any are listed, StartJobId, EndJobId and Count are ignored.
            if (JobIds.Count > 0)
            {
                JobIdsSpecified(where);
            }
            else
            {
                JobRangeSpecified(where);
            }

            // The MaxStartTime and MaxQueuedTime bounds apply in both branches.
            if (MaxStartTime != DateTime.MinValue)
                where.AddBinaryExpression(new SqlColumn("StartTime", JobInfoAlias), MaxStartTime,
                    SqlBinaryOperatorType.LessThanOrEqual);
            if (MaxQueuedTime != DateTime.MinValue)
                where.AddBinaryExpression(new SqlColumn("QueuedTime", JobInfoAlias), MaxQueuedTime,
                    SqlBinaryOperatorType.LessThanOrEqual);
        }

        private void GuidJobIdFilter(SqlWhere where)
        {
            if (JobGuidIds.Count > 0)
            {
                JobGuidIdsSpecified(where);
            }
        }

        private void BuildUserFilter(SqlWhere where)
        {
            // Presence is tested on UserName, but the value compared is FullUserName.
            if (FilterUser != null && !string.IsNullOrEmpty(FilterUser.UserName))
                where.AddBinaryExpression(new SqlColumn("UserId", JobInfoAlias), FilterUser.FullUserName,
                    SqlBinaryOperatorType.Equal);
        }

        private void JobTypesFilter(SqlWhere @where)
        {
            // Skipped in this case so that RTJobTypesFilter's ProcessType equality is the only
            // process-type condition.
            if (GetRTJobs) return;

            var serverJobTypes = GetJobTypes();

            // An empty array means every job type, so no IN list is built.
            if (serverJobTypes.Length == 0) return;

            // These values are enum names from ToString(), unlike the description strings used by
            // RTJobTypesFilter.
            var sqlInList = new SqlInList(serverJobTypes.Select(item => item.ToString()), DataType.Unknown);

            @where.AddBinaryExpression(new SqlColumn("ProcessType", JobInfoAlias), sqlInList, SqlBinaryOperatorType.In);
        }

        private ServerJobType[] GetJobTypes()
        {
            // All maps to no types. Any value not matched by the checks below also yields an empty
            // array.
            if (JobType == BatchJobType.All)
            {
                return Array.Empty<ServerJobType>();
            }

            var serverJobTypes = new List<ServerJobType>();

            if (JobType == BatchJobType.Dataflows) serverJobTypes.Add(ServerJobType.Dataflow);

            if (JobType == BatchJobType.Workflows) serverJobTypes.Add(ServerJobType.Workflow);

            if (JobType == BatchJobType.Dataprep)
            {
                serverJobTypes.Add(ServerJobType.DataPrep);
            }

            // AiFlows adds two process types, AiFlow and BatchedAiFlow.
            if (JobType == BatchJobType.AiFlows)
            {
                serverJobTypes.Add(ServerJobType.AiFlow);
            }

            if (JobType == BatchJobType.AiFlows)
            {
                serverJobTypes.Add(ServerJobType.BatchedAiFlow);
            }

            return serverJobTypes.ToArray();
        }

        private void StatusCodesFilter(SqlWhere @where)
        {
            List<JobStatus> jobStatusList = null;

            // For a null list, ?. gives null and null > 0 is false, so a null list falls through
            // to JobStatus just like an empty one.
            if (JobStatusAdvanceSearch?.Count > 0)
            {
                jobStatusList = GetJobStatusList(JobStatusAdvanceSearch);
            }
            else
            {
                // The single group is wrapped in a list so both paths share GetJobStatusList.
                var jobStatus = new List<JobStatusGroups>{this.JobStatus};
                jobStatusList = GetJobStatusList(jobStatus);
            }

            // No job status specified.
            // No processing needed, exit.
            if (jobStatusList.Count == 0) return;

            // Build Sql In List with list of job statuses specified in filter.
            // (*) Job status specified in filter is stored as a string in DB,
            // so add all values as string.
            var sqlInList = new SqlInList(jobStatusList.Select(item => item.GetDescription()), DataType.Unknown);

            // Add Where expression with In List.
            @where.AddBinaryExpression(new SqlColumn("Status", JobInfoAlias), sqlInList, SqlBinaryOperatorType.In);
        }

        /// <summary>
        /// Builds the union of the statuses for each group. For example, [Success, Queued] gives
        /// Completed and Queued. A list holding only All gives an empty result, which means no
        /// status condition.
        /// </summary>
        private List<JobStatus> GetJobStatusList(List<JobStatusGroups> jobStatusGroups)
        {
            var jobStatusList = new List<JobStatus>();

            foreach (var jobStatusGroup in jobStatusGroups)
            {
                switch (jobStatusGroup)
                {
                    // Done covers finished outcomes plus Unknown and NotStarted, and it also adds
                    // every error status.
                    case JobStatusGroups.Done:
                        jobStatusList.Add(Selmerel.Core.JobStatus.Completed);
                        jobStatusList.Add(Selmerel.Core.JobStatus.Skipped);
                        jobStatusList.Add(Selmerel.Core.JobStatus.Unknown);
                        jobStatusList.Add(Selmerel.Core.JobStatus.NotStarted);
    
                        AddErrorStatus(jobStatusList);
                        break;
                    case JobStatusGroups.Error: // Error
                        AddErrorStatus(jobStatusList);
                        break;
                    case JobStatusGroups.Running: // Running
                        jobStatusList.Add(Selmerel.Core.JobStatus.Initializing);
                        jobStatusList.Add(Selmerel.Core.JobStatus.Running);
                        jobStatusList.Add(Selmerel.Core.JobStatus.Terminating);
                        break;
                    case JobStatusGroups.Queued: // Queued
                        jobStatusList.Add(Selmerel.Core.JobStatus.Queued);
                        break;
                    case JobStatusGroups.Success: // Success
                        jobStatusList.Add(Selmerel.Core.JobStatus.Completed);
                        break;
                    case JobStatusGroups.Terminated: // Terminated
                        jobStatusList.Add(Selmerel.Core.JobStatus.AbortedByUser);
                        jobStatusList.Add(Selmerel.Core.JobStatus.JobExpired);
                        break;
                    // Active is Queued plus the three statuses of the Running group.
                    case JobStatusGroups.Active: // Active
                        jobStatusList.Add(Selmerel.Core.JobStatus.Queued);
                        jobStatusList.Add(Selmerel.Core.JobStatus.Initializing);
                        jobStatusList.Add(Selmerel.Core.JobStatus.Running);
                        jobStatusList.Add(Selmerel.Core.JobStatus.Terminating);
                        break;
                    case JobStatusGroups.TerminatedServerShutdown: // Terminated Due to Server Shutdown
                        jobStatusList.Add(Selmerel.Core.JobStatus.TerminatedServerShutdown);
                        break;
                    case JobStatusGroups.Hibernated:
                        jobStatusList.Add(Selmerel.Core.JobStatus.Hibernated);
                        break;
                    case JobStatusGroups.All:
                        // nothing to add
                        break;
                }
            }

            // Overlapping groups repeat statuses (Done and Success both add Completed); Distinct
            // removes the repeats and keeps first-seen order.
            return jobStatusList.Distinct().ToList();
        }

        /// <summary>
        /// Shared by the Done and Error groups. It includes AbortedByUser and JobExpired, which
        /// Terminated also adds.
        /// </summary>
        private static void AddErrorStatus(List<JobStatus> jobStatusList)
        {
            jobStatusList.Add(Selmerel.Core.JobStatus.AbortedByUser);
            jobStatusList.Add( Selmerel.Core.JobStatus.FailedToStart);
            jobStatusList.Add( Selmerel.Core.JobStatus.TerminatedDueToError);
            jobStatusList.Add( Selmerel.Core.JobStatus.TerminatedServerShutdown);
            jobStatusList.Add( Selmerel.Core.JobStatus.JobExpired);
            jobStatusList.Add( Selmerel.Core.JobStatus.JobLimitTermination);
        }

        /// <summary>
        ///     filter records based on whether they are parent/child/top-level
        /// </summary>
        /// <param name="where"></param>
        private void JobLevelFilter(SqlWhere where)
        {
            switch (JobLevelType)
            {
                // TopLevelOnly adds ParentId IS NULL, ChildOnly adds ParentId IS NOT NULL, and All
                // adds nothing.
                case JobLevelType.TopLevelOnly:
                    where.AddBinaryExpression(new SqlColumn("ParentId", JobInfoAlias), new SqlNull(), 
                        SqlBinaryOperatorType.Is);
                    break;
                case JobLevelType.ChildOnly:
                    where.AddBinaryExpression(new SqlColumn("ParentId", JobInfoAlias), new SqlNull(),
                        SqlBinaryOperatorType.IsNot);
                    break;
                case JobLevelType.All:
                    break;
            }
        }

        private void JobStartTimeRange(SqlWhere where)
        {
            var includeState = false;
            // Only minute and hour ranges pass true to GetDateFromTo for the StartTime range; the
            // QueuedTime range always passes false.
            if (JobStartDateRange is DateRangeType.TimeInMinutes or DateRangeType.TimeInHours)
            {
                includeState = true;
            }

            var dateRange = JobStartDateRange.GetDateFromTo(includeState);
            var queuedDateRange = JobStartDateRange.GetDateFromTo(false);

            // A custom range replaces both computed ranges with FromDate and ToDate, converted by
            // ToUniversalTimeWithMinMaxCheck.
            if (JobStartDateRange == DateRangeType.CustomRange)
            {
                dateRange.From = queuedDateRange.From = FromDate.ToUniversalTimeWithMinMaxCheck();
                dateRange.To = queuedDateRange.To = ToDate.ToUniversalTimeWithMinMaxCheck();
            }

            // A null range from GetDateFromTo adds no condition. Otherwise the column must fall
            // within From and To, both inclusive.
            if (dateRange != null)
            {
                where.AddBinaryExpression(new SqlColumn("StartTime", JobInfoAlias), dateRange.From,
                    SqlBinaryOperatorType.GreaterThanEqual);
                where.AddBinaryExpression(new SqlColumn("StartTime", JobInfoAlias), dateRange.To,
                    SqlBinaryOperatorType.LessThanOrEqual);
            }

            // The queued range is applied in addition to the start range, so a job must satisfy
            // both.
            if (queuedDateRange != null)
            {
                where.AddBinaryExpression(new SqlColumn("QueuedTime", JobInfoAlias), queuedDateRange.From,
                    SqlBinaryOperatorType.GreaterThanEqual);
                where.AddBinaryExpression(new SqlColumn("QueuedTime", JobInfoAlias), queuedDateRange.To,
                    SqlBinaryOperatorType.LessThanOrEqual);
            }
        }

        private void JobRangeSpecified(SqlWhere where)
        {
            // Filter by Start Job ID
            if (StartJobId != 0) where.AddBinaryExpression(new SqlColumn("Id", JobInfoAlias), StartJobId, SqlBinaryOperatorType.GreaterThan);

            // Filter by End Job ID
            if (EndJobId != 0)
                where.AddBinaryExpression(new SqlColumn("Id", JobInfoAlias), EndJobId, SqlBinaryOperatorType.LessThanOrEqual);
            else if (Count != 0)
                where.AddBinaryExpression(new SqlColumn("Id", JobInfoAlias), StartJobId + Count,
                    SqlBinaryOperatorType.LessThanOrEqual);
        }

        private void JobIdsSpecified(SqlWhere where)
        {
            // Ids are cast to object so the list builder accepts them; the Guid list below is
            // handled the same way.
            var sqlInList = new SqlInList(JobIds.Cast<object>(), DataType.Unknown);
            where.AddBinaryExpression(new SqlColumn("Id", JobInfoAlias), sqlInList, SqlBinaryOperatorType.In);
        }
        private void JobGuidIdsSpecified(SqlWhere where)
        {
            var sqlInList = new SqlInList(JobGuidIds.Cast<object>(), DataType.Unknown);
            where.AddBinaryExpression(new SqlColumn("JobId", JobInfoAlias), sqlInList, SqlBinaryOperatorType.In);
        }
    }
}
