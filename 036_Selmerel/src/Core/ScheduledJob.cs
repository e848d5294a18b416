using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using NCrontab;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    /// <summary>
    /// Contains transfer information for a completed or pending job on a server.
    /// </summary>
    [Serializable]
    [PersistableTable("ScheduledTask", XmlDataField = "XmlData")]
    public class ScheduledJob : PersistableBase, IScheduledJob
    {
        [PersistableColumn]
        public bool IsDisposable { get; set; }

        /// <summary>
        /// Indicates whether this job is a Virtual Model cache job.
        /// </summary>
        public bool IsVirtualModelCacheJob => !string.IsNullOrEmpty(VirtualModelEntity);

        /// <summary>
        /// Gets or sets the ID of the Virtual Model associated with this job.
        /// </summary>
        public long VirtualModelId { get; set; }

        /// <summary>
        /// Gets or sets the Virtual Model entity name used to assign Virtual Model caching to the job.
        /// </summary>
        public string VirtualModelEntity { get; set; }

        /// <summary>
        /// Gets or sets the Virtual Model cache type name used to assign Virtual Model caching to the job.
        /// </summary>
        public string VirtualModelCacheType { get; set; }

        /// <summary>
        /// Gets or sets the provided path while scheduling archive files.
        /// </summary>
        public string ArchiveStartItem { get; set; }

        /// <summary>
        /// Gets or sets the name of the output model on the Report Model Export tab
        /// </summary>
        [PersistableColumnIgnore]
        public string ReportModelExportName { get; set; }

        /// <summary>
        /// This is a workaround to support schedule objects in this class, because
        /// we marked ScheduleType as a persistable column.
        /// </summary>
        [PersistableColumnIgnore]
        [JsonIgnore]
        public Schedule _Schedule { get; set; }

        /// <summary>
        /// Defaults to a NullSchedule rather than null, so Verify, FilePaths and
        /// CalculateNextRunTimerUtc can call into Schedule without a null check.
        /// </summary>
        [PersistableColumnIgnore]
        public Schedule Schedule { get; set; } = new NullSchedule();

        public string ScheduleDetails { get; set; } = string.Empty;

        [PersistableColumnIgnore]
        public virtual long JobId { get; set; }

        /// <summary>
        /// Returns an enumerable of all FilePaths associated with this scheduled job.
        /// </summary>
        public IEnumerable<FilePath> FilePaths => Schedule.FilePaths.Concat(new FilePath[] { FilePathResolved });

        private string _scheduleType;

        /// <summary>
        /// Gets or sets the Selmerel.Core.Schedule object type.
        /// </summary>
        public string ScheduleType
        {
            get
            {
                // Only a NullSchedule reports the value last assigned through the setter, falling
                // back to "Temporal". Every other schedule type is derived from the live Schedule
                // object, so the setter has no effect while a real schedule is attached.
                return
                    Schedule switch
                    {
                        null => null,
                        AS2ListenerSchedule => "AS2",
                        RunOnFileDropSchedule => "FileDrop",
                        RealTimeScheduleBase => "RealTime",
                        RunContinuouslySchedule => "Continuous",
                        NullSchedule => _scheduleType ?? "Temporal",
                        _ => "Temporal"
                    };
            }
            // This stored value is read back only when Schedule is a NullSchedule.
            set { _scheduleType = value; }
        }

        /// <summary>
        /// Gets the name of the server this job is deployed on
        /// </summary>
        [PersistableColumnIgnore]
        public string DeployOnServer { get; set; }

        /// <summary>
        /// Gets or sets the server where the job will be scheduled.
        /// </summary>
        [XmlAttribute]
        public string ServerName { get; set; }

        /// <summary>
        /// Gets Tenant Name associated with this job
        /// </summary>
        public string TenantSubdomain { get; set; }

        /// <summary>
        /// A new job starts with the schedule's maximum date as its next run. It is not due until a
        /// real time is calculated.
        /// </summary>
        private DateTimeOffset _nextRunTimer = Schedule.DateTimeMaxValue;

        /// <summary>
        /// Gets or sets the next time this job will run.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
        public DateTimeOffset NextRunTimer
        {
            get { return _nextRunTimer; }
	        set { _nextRunTimer = value; }
        }

        /// <summary>
        /// The next run is delegated entirely to the attached schedule. With the default
        /// NullSchedule, the result depends on that type.
        /// </summary>
        public DateTimeOffset CalculateNextRunTimerUtc(DateTimeOffset lastRun)
        {
            return Schedule.CalculateNextTimerUtc(lastRun);
        }

        /// <summary>
        /// The last time this job was started
        /// </summary>
        [XmlAttribute]
        [PersistableColumn(ColumnName = "LastStarted", ColumnFlags = PersistableColumnFlags.DateTime)]
        public DateTimeOffset Started { get; set; } = DateTimeOffset.MinValue;

        /// <summary>
        /// Gets or sets the notification email for this job
        /// </summary>
        [PersistableColumnIgnore]
        public NotificationEmail NotificationEmail { get; set; } = new NotificationEmail();

        /// <summary>
        /// File trace level where the actions are stored during execution i.e: read, write, skip etc
        /// </summary>
        [PersistableColumn(EnumStorage = EnumStorage.Name)]
        public FileTraceLevel TraceLevel { get; set; }

        /// <summary>
        /// Gets or sets the file trace path
        /// </summary>
        [PersistableColumnIgnore]
        public FilePath TraceFilePath { get; set; } = new FilePath();

        /// <summary>
        /// Gets or sets if resume info should be saved or not
        /// </summary>
        [PersistableColumnIgnore]
        public bool SaveResumeInfo { get; set; }

        /// <summary>
        /// Xml serialized string containing job parameters
        /// </summary>
        [PersistableColumnIgnore]
        public string JobParametersXml { get; set; }

        /// <summary>
        /// If same job is triggered again while it's running, if this flag is enabled, the second execution will be skipped.
        /// </summary>
        [PersistableColumnIgnore]
        public bool SkipIfRunning { get; set; }

        /// <summary>
        /// Gets or sets Job Priority
        /// </summary>
        [PersistableColumn(EnumStorage = EnumStorage.Value)]
        public JobPriority Priority { get; set; }

        /// <summary>
        /// Gets or sets the job group
        /// </summary>
        [PersistableColumnIgnore]
        public string JobGroup { get; set; }

        /// <summary>
        /// Gets or sets Job Options
        /// </summary>
        [PersistableColumnIgnore]
        public JobOptions JobOptions { get; set; } = new JobOptions();

        /// <summary>
        /// Gets or sets FilePath object with all its components evaluted
        /// </summary>
        [PersistableColumnIgnore]
        public FilePath FilePathResolved { get; set; } = new FilePath();

        /// <summary>
        /// UserName of the associated user.
        /// </summary>
        [PersistableColumn(ColumnName = "UserId", ColumnFlags = PersistableColumnFlags.ToString)]
        public string UserName
        {
            get { return _userName; }
            set
            {
                // Assigning a user name always replaces UserInfo with a fresh instance built from
                // that name, so any UserInfo set earlier is discarded.
                _userName = value;
                UserInfo = new UserInfo(value);
            }
        }

        [XmlAttribute]
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets the user entry
        /// </summary>
        [PersistableColumnIgnore]
        public UserInfo UserInfo { get; set; } = new UserInfo();

        [PersistableColumnIgnore] public bool RedirectLocalOutputFilesToStaging { get; set; }

        public bool IsFile { get; set; } = true;

        private string _userName;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm | PersistableColumnFlags.DateTime)]
        [Browsable(false)]
        public override DateTime CreateDtTm { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm | PersistableColumnFlags.DateTime)]
        [Browsable(false)]
        public override DateTime UpdateDtTm { get; set; }

        /// <summary>
        /// A record that has never been updated still has UpdateDtTm at DateTime.MinValue, so the
        /// creation date is used instead.
        /// </summary>
        [PersistableColumnIgnore]
        public override DateTime UpdateOrCreateDate => UpdateDtTm == DateTime.MinValue ? CreateDtTm : UpdateDtTm;

        public long DeploymentId { get; set; }

        public bool RunAllJobsOnSameServer { get; set; }
        public bool IsCatalogScheduledJob { get; set; }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            // This runs before any of the early returns below, so a file-drop schedule gets its
            // creator on every verification. It falls back to the current user context name when
            // CreatedBy is blank.
            if (Schedule is RunOnFileDropSchedule fileDropSchedule)
            {
                fileDropSchedule.CreatedBy =
                    string.IsNullOrWhiteSpace(CreatedBy) ? JaldaLinContext.UserContext.Name : CreatedBy;
            }

            // A job with an archive start item returns here. It skips the file path checks, the
            // notification check and the schedule check.
            if (!string.IsNullOrEmpty(ArchiveStartItem))
            {
                return;
            }

            // The path checks run in sequence and stop at the first failure, so at most one file
            // path error is reported per call.
            if (string.IsNullOrEmpty(FilePathResolved.UncPath))
            {
                context.Messages.Add(new VerificationError(Selmerel.Localization.Localizable.Messages.TaskFilePathMustBeProvided.Text));
                return;
            }

            if (!Common.IsFilePathValid(FilePathResolved.UncPath))
            {
                context.Messages.Add(new VerificationError(Selmerel.Localization.Localizable.Messages.TaskFilePathIsInvalid.Text));
                return;
            }

            if (!FilePathResolved.FileExists(true))
            {
                context.Messages.Add(new VerificationError(Selmerel.Localization.Localizable.Messages.TaskFileDoesNotExist.Text));
                return;
            }

            // This is reached only when ArchiveStartItem is empty. An archive file with the Car
            // extension therefore always produces the start item error at this point.
            VerifyArchiveStartItem(context);

            NotificationEmail?.Verify(context);

            Schedule.Verify(context);
        }

        private void VerifyArchiveStartItem(VerificationContext context)
        {
            // A job without a real schedule is not checked for the archive start item.
            if (Schedule is NullSchedule)
            {
                return;
            }

            // The extension comparison is case-insensitive, so ".CAR" and ".car" are treated the
            // same.
            if (string.Equals(
                    Selmerel.Core.FilePath.GetExtension(FilePathResolved.UncPath),
                    "." + FileType.Car, JaldaLinContext.Comparers.CaseInsensitiveStringComparison)
                && string.IsNullOrEmpty(ArchiveStartItem))
            {
                context.Messages.Add(new VerificationError(Selmerel.Localization.Localizable.Messages.StartItemMustBeSpecifiedForJobExecutionFromArchiveFile.Text));
            }
        }

        [PersistableColumnIgnore]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// This is a pass-through to FilePathResolved.UncPath, so setting it changes the same value
        /// that Verify checks.
        /// </summary>
        public string FilePath
        {
            get { return FilePathResolved.UncPath; }
            set { FilePathResolved.UncPath = value; }
        }
    }

    /// <summary>
    /// Transfer object for a scheduled job
    /// </summary>
    [Serializable]
    [PersistableTable("ScheduledTask", XmlDataField = "XmlData")]
    [PersistableColumnOwnObjectXml(ColumnFlags = PersistableColumnFlags.Xml,
        ColumnName = "XmlData")]
    [XmlInclude(typeof(ContinuousScheduledJobTransfer))]
    public class ScheduledJobTransfer : ScheduledJob, IScheduledJobTransfer, ICanBeClaimed
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull |
                                         PersistableColumnFlags.SystemGenerated |
                                         PersistableColumnFlags.PrimaryKey,
            SequenceName = "ScheduledJob_Id_Seq")]
        public override long Id { get; set; }

        public long DeploymentConfigId { get; set; }

        public string ClaimedProcessId { get; set; }

        public DatabaseInfoMapCollection DbInfoMaps { get; } = new DatabaseInfoMapCollection();

    }

    /// <summary>
    /// Transfer object for continuous scheduled job
    /// </summary>
    [Serializable]
    [PersistableTable("ScheduledTask", XmlDataField = "XmlData")]
    [PersistableColumnHasFullSerializedData]
    public class ContinuousScheduledJobTransfer : ScheduledJobTransfer
    {
        [PersistableColumn(ColumnName = "ScheduledTaskId",
            ColumnFlags = PersistableColumnFlags.NotNull |
                          PersistableColumnFlags.PrimaryKey)]
        public override long Id { get; set; }

        [PersistableColumn(ColumnName = "JobId")]
        public override long JobId { get; set; }

        public string Status { get; set; }

        public int? TotalRecordsWritten { get; set; }

        public DateTime? EndTime { get; set; }

        public DateTime? QueuedTime { get; set; }
    }

    /// <summary>
    /// Class to hold the job options that are used to specify optimization and their settings.
    /// </summary>
    [Serializable]
    public class JobOptions
    {
        /// <summary>
        /// Gets or sets whether the pushdown optimization is to be used.
        /// </summary>
        public bool UsePushdownOptimization
        {
            // This is true for any option other than None, including options other than
            // SourceAndTarget.
            get { return PushdownOption != PushdownOption.None; }
            // Setting true always selects SourceAndTarget, so assigning true replaces any other
            // non-None option that was chosen.
            set { PushdownOption = value ? PushdownOption.SourceAndTarget : PushdownOption.None; }
        }

        /// <summary>
        /// Gets or sets whether the pushdown optimization is to be used.
        /// </summary>
        public PushdownOption PushdownOption { get; set; }

        /// <summary>
        /// Gets a value indicating whether the job is using staging tables (transactional pushdown optimization)
        /// </summary>
        public bool UseStagingTables => PushdownOption == PushdownOption.SourceAndTarget;

        /// <summary>
        /// Gets or sets the hint to be used if pushdown optimization is used.
        /// </summary>
        public string PushdownQueryHint { get; set; }

        /// <summary>
        /// Gets or sets maximum amount of key buffer to be used
        /// </summary>
        public int MaxKeyBuffer { get; set; } = 20000000;

        /// <summary>
        /// Gets or sets maximum amount of record buffer to be used
        /// </summary>
        public int MaxRecordBuffer { get; set; } = 2000000;

        /// <summary>
        /// Gets or sets whether to use memory mapped file for sorting, if dataflow sorter is used
        /// </summary>
        public bool UseMemoryMappedFileForSort { get; set; }

        /// <summary>
        /// Gets or sets whether to use runtime dataflow optimizations or not.
        /// </summary>
        public bool UseDataflowOptimizations { get; set; } = true;

        /// <summary>
        /// Gets or sets whether to run the job out of the Loader proc.
        /// </summary>
        public bool OutOfProc { get; set; }

        /// <summary>
        /// Gets or sets the maximum job execution limit.
        /// </summary>
        public long MaxJobExecutionLimit { get; set; }

        /// <summary>
        /// Gets or sets whether the maximum job execution limit is active.
        /// </summary>
        public bool MaxJobExecutionLimitActive { get; set; }

        /// <summary>
        /// Gets or sets options specific to the AI flow.
        /// </summary>
        public AiFlowRunOptions AiFlowOptions { get; set; }
    }

    public class AiFlowRunOptions
    {
        public Guid? ParentSessionId { get; set; }

        public AiFlowRunType RunType { get; set; }
        
        public string TestCaseName { get; set; }
    }

    /// <summary>
    /// Factory class for creating schedule objects
    /// </summary>
    public static class ScheduleFactory
    {
        /// <summary>
        /// Creates an Selmerel.Core.Schedule object from a raw Cron expression string
        /// </summary>
        /// <param name="cron">Raw Cron Expression string</param>
        /// <returns>Selmerel.Core.Schedule object</returns>
        public static Schedule FromCron(string cron)
        {
            // Null, empty and whitespace-only input is rejected before any parsing.
            if (string.IsNullOrWhiteSpace(cron))
                throw new ArgumentException("Cron expression cannot be empty.", nameof(cron));

            // Check for nth weekday patterns (#) - handle these separately
            bool hasNthWeekdayPattern = cron.Contains('#');
            
            // Validate the cron format first using NCrontab (only if no # patterns)
            if (!hasNthWeekdayPattern)
            {
                // The call is made only for its validation and its result is ignored. Expressions
                // containing '#' skip it and are checked only by the field parsing below.
                NCrontab.CrontabSchedule.Parse(cron);
            }

            // Parse the cron expression into parts
            var cronParts = cron.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            
            // Splitting on spaces with empty entries removed tolerates repeated spaces. Six-field
            // or seven-field expressions are still rejected.
            if (cronParts.Length != 5)
                throw new NotSupportedException($"Cron expression '{cron}' is not in the expected 5-field format.");

            // Handle # pattern by creating a MonthlySchedule with nth weekday support
            if (hasNthWeekdayPattern)
            {
                // In the '#' path the day-of-month field is never read.
                return ParseNthWeekdayCron(cronParts, cron);
            }

            // Extract cron fields
            var minute = cronParts[0];
            var hour = cronParts[1]; 
            var dayOfMonth = cronParts[2];
            var month = cronParts[3];
            var dayOfWeek = cronParts[4];

            // Parse each field into concrete value lists
            var minutes = ParseCronField(minute, 0, 59);
            // The ranges match the cron fields: minutes 0-59, hours 0-23, day of month 1-31, month
            // 1-12.
            var hours = ParseCronField(hour, 0, 23);
            var daysOfMonth = ParseCronField(dayOfMonth, 1, 31);
            var months = ParseCronField(month, 1, 12);
            // A null list from any parser means "every". The schedule mapping below depends on
            // this distinction.
            var daysOfWeek = ParseDayOfWeekField(dayOfWeek);

            // Determine schedule type based on the parsed fields and create appropriate Schedule
            return CreateScheduleFromParsedFields(minutes, hours, daysOfMonth, months, daysOfWeek, cron);
        }

        /// <summary>
        /// Converts a cron field into a concrete list of numeric values, or null if it means "every"
        /// </summary>
        private static List<int> ParseCronField(string field, int min, int max)
        {
            var values = new List<int>();

            if (field == "*")
            {
                return null; // Every
            }
            foreach (var part in field.Split(','))
            {
                if (part.Contains('/'))
                {
                    // Step values (e.g., 0/3, *\/5)
                    var stepParts = part.Split('/');
                    // The step must be a positive integer. A zero or negative step would never
                    // advance the loop below.
                    if (stepParts.Length != 2 || !int.TryParse(stepParts[1], out var step) || step <= 0)
                        throw new NotSupportedException($"Invalid step syntax: {part}");

                    var baseField = stepParts[0];
                    List<int> baseValues;
                    
                    if (baseField == "*")
                    {
                        baseValues = Enumerable.Range(min, max - min + 1).ToList();
                    }
                    else if (baseField.Contains('-'))
                    {
                        var rangeParts = baseField.Split('-');
                        if (rangeParts.Length != 2 || !int.TryParse(rangeParts[0], out var start) || !int.TryParse(rangeParts[1], out var end))
                            throw new NotSupportedException($"Invalid range in step: {baseField}");
                        // The range end is inclusive. For example, "10-20" gives the base list 10
                        // through 20, and a step of 5 then yields 10, 15 and 20.
                        baseValues = Enumerable.Range(start, end - start + 1).ToList();
                    }
                    else
                    {
                        if (!int.TryParse(baseField, out var baseStart))
                            throw new NotSupportedException($"Invalid base value in step: {baseField}");
                        // A single base value starts the base list, which runs from that value up
                        // to the field maximum.
                        baseValues = Enumerable.Range(baseStart, Math.Max(0, max - baseStart + 1)).ToList();
                    }

                    // Apply step
                    for (var i = 0; i < baseValues.Count; i += step)
                    {
                        // Values outside min..max are dropped silently instead of raising an
                        // error.
                        if (baseValues[i] >= min && baseValues[i] <= max)
                            values.Add(baseValues[i]);
                    }
                }
                else if (part.Contains('-'))
                {
                    var rangeParts = part.Split('-');
                    if (rangeParts.Length != 2 || !int.TryParse(rangeParts[0], out var start) || !int.TryParse(rangeParts[1], out var end))
                        throw new NotSupportedException($"Invalid range syntax: {part}");
                    
                    for (var i = start; i <= end; i++)
                    {
                        // A range partly outside the field bounds is clipped. For example, "50-70"
                        // on minutes keeps 50 through 59.
                        if (i >= min && i <= max)
                            values.Add(i);
                    }
                }
                else
                {
                    if (!int.TryParse(part, out var value))
                        throw new NotSupportedException($"Invalid numeric value: {part}");
                    
                    if (value >= min && value <= max)
                        values.Add(value);
                }
            }

            // If every value was out of range, an error is thrown here instead of returning an
            // empty list.
            if (values.Count == 0)
                throw new NotSupportedException($"Cron field '{field}' produced no valid values in range {min}-{max}");

            // The result is de-duplicated and sorted ascending. IsStepPattern and the schedule
            // builders rely on this order.
            return values.Distinct().OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Parses day of week field, handling named days and ranges
        /// </summary>
        private static List<DayOfWeek> ParseDayOfWeekField(string field)
        {
            if (field == "*")
                return null; // Every day

            var values = new List<DayOfWeek>();

            foreach (var part in field.Split(','))
            {
                if (part.Contains('-'))
                {
                    var rangeParts = part.Split('-');
                    if (rangeParts.Length != 2)
                        throw new NotSupportedException($"Invalid day-of-week range: {part}");

                    var startDay = ParseSingleDayOfWeek(rangeParts[0]);
                    var endDay = ParseSingleDayOfWeek(rangeParts[1]);

                    // Handle range normally - Sunday(0) to Saturday(6)
                    var currentDay = startDay;
                    // Ranges wrap past Saturday. For example, "FRI-MON" gives Friday, Saturday,
                    // Sunday and Monday. The loop always ends because stepping by one modulo 7
                    // reaches endDay within seven steps.
                    while (true)
                    {
                        values.Add(currentDay);
                        if (currentDay == endDay)
                            break;
                        currentDay = (DayOfWeek)(((int)currentDay + 1) % 7);
                    }
                }
                else
                {
                    values.Add(ParseSingleDayOfWeek(part));
                }
            }

            // Day-of-week values are de-duplicated but keep the order in which they were parsed.
            return values.Distinct().ToList();
        }

        /// <summary>
        /// Parses a single day of week given by name or by number (0-7, where 0 and 7 are Sunday)
        /// </summary>
        private static DayOfWeek ParseSingleDayOfWeek(string dow)
        {
            var dayMapping = new Dictionary<string, DayOfWeek>
            {
                {"SUN", DayOfWeek.Sunday}, {"MON", DayOfWeek.Monday}, {"TUE", DayOfWeek.Tuesday},
                {"WED", DayOfWeek.Wednesday}, {"THU", DayOfWeek.Thursday}, {"FRI", DayOfWeek.Friday},
                {"SAT", DayOfWeek.Saturday},
                {"SUNDAY", DayOfWeek.Sunday}, {"MONDAY", DayOfWeek.Monday}, {"TUESDAY", DayOfWeek.Tuesday},
                {"WEDNESDAY", DayOfWeek.Wednesday}, {"THURSDAY", DayOfWeek.Thursday}, {"FRIDAY", DayOfWeek.Friday},
                {"SATURDAY", DayOfWeek.Saturday}
            };

            // Names are matched case-insensitively, in both three-letter and full form.
            if (dayMapping.TryGetValue(dow.ToUpperInvariant(), out var day))
                return day;

            if (int.TryParse(dow, out var dayNumber))
            {
                // Both 0 and 7 mean Sunday, following the cron convention.
                if (dayNumber == 7)
                    dayNumber = 0;

                if (dayNumber >= 0 && dayNumber <= 6)
                    return (DayOfWeek)dayNumber;
            }

            throw new NotSupportedException($"Invalid day-of-week value: {dow}");
        }

        /// <summary>
        /// Creates the appropriate Schedule object based on parsed cron fields
        /// </summary>
        private static Schedule CreateScheduleFromParsedFields(
            List<int> minutes, List<int> hours, List<int> daysOfMonth,
            List<int> months, List<DayOfWeek> daysOfWeek, string originalCron)
        {
            // Daily hourly pattern: specific minute(s), all hours = HourlySchedule
            if (minutes != null && (hours == null || IsFullRangeStep(hours, 0, 23)) && 
                daysOfMonth == null && months == null && daysOfWeek == null)
            {
                // Only the monthly branch accepts a specific month list. Any other pattern with a
                // month field given ends in the exception.
                return CreateHourlySchedule(minutes, hours);
            }

            // Daily pattern: specific minute, specific hour, any day of month = DailySchedule
            if (minutes != null && hours != null && (daysOfMonth == null || IsFullRangeStep(daysOfMonth, 1, 31)) && 
                months == null && daysOfWeek == null)
            {
                return CreateDailySchedule(minutes, hours, daysOfMonth);
            }

            // Weekly pattern: specific minute, specific hour, specific day of week = WeeklySchedule
            if (minutes != null && hours != null && daysOfMonth == null && months == null && daysOfWeek != null)
            {
                return CreateWeeklySchedule(minutes, hours, daysOfWeek);
            }

            // Monthly pattern: specific minute, specific hour, specific day of month = MonthlySchedule
            if (minutes != null && hours != null && daysOfMonth != null && daysOfWeek == null)
            {
                return CreateMonthlySchedule(minutes, hours, daysOfMonth, months);
            }

            // If we reach here, the pattern is too complex for a single schedule
            throw new NotSupportedException(
                $"The cron expression '{originalCron}' represents a complex schedule pattern that cannot be mapped to the existing schedule types. " +
                $"Consider using multiple simpler schedules or use the specific MCP methods like ScheduleJobWeekly, ScheduleJobDaily, etc.");
        }

        /// <summary>
        /// Checks if a list of values represents a step pattern (evenly spaced values)
        /// </summary>
        private static bool IsStepPattern(List<int> values)
        {
            // Fewer than two values never counts as a step pattern. A single specific hour or day
            // is therefore not treated as an interval.
            if (values == null || values.Count < 2)
                return false;

            var step = values[1] - values[0];
            for (var i = 2; i < values.Count; i++)
            {
                if (values[i] - values[i - 1] != step)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if a list of values is evenly spaced and spans the whole field range
        /// </summary>
        private static bool IsFullRangeStep(List<int> values, int min, int max)
        {
            if (!IsStepPattern(values))
                return false;

            var step = values[1] - values[0];
            return values[0] - min < step && max - values[values.Count - 1] < step;
        }

        /// <summary>
        /// Creates an HourlySchedule from parsed fields
        /// </summary>
        private static Schedule CreateHourlySchedule(List<int> minutes, List<int> hours)
        {
            var schedule = new HourlySchedule();

            // Single minute at specific intervals
            if (minutes.Count == 1)
            {
                schedule.StartMinute = minutes[0];
                
                if (hours == null) // Every hour at the specified minute
                {
                    schedule.RunPerHourType = RunPerHourType.Once;
                }
                else if (IsStepPattern(hours))
                {
                    // Every N hours at the specified minute
                    var step = hours.Count > 1 ? hours[1] - hours[0] : 1;
                    schedule.RunPerHourType = RunPerHourType.EveryNHour;
                    schedule.IntervalHours = step;
                }
                else
                {
                    throw new NotSupportedException("Complex hour patterns not supported for hourly schedules");
                }
            }
            else // Multiple minutes (step pattern)
            {
                // Several minutes must be evenly spaced. For example, "5,20,35,50" gives
                // EveryNMinute with interval 15 starting at minute 5. A list such as "0,10,45" is
                // rejected.
                if (IsStepPattern(minutes))
                {
                    var minuteStep = minutes[1] - minutes[0];
                    schedule.RunPerHourType = RunPerHourType.EveryNMinute;
                    schedule.IntervalMinutes = minuteStep;
                    schedule.StartMinute = minutes[0];
                }
                else
                {
                    throw new NotSupportedException("Complex minute patterns not supported for hourly schedules");
                }
            }

            return schedule;
        }

        /// <summary>
        /// Creates a DailySchedule from parsed fields
        /// </summary>
        private static Schedule CreateDailySchedule(List<int> minutes, List<int> hours, List<int> daysOfMonth)
        {
            // Daily, weekly and monthly schedules keep one start time, so lists of several hours
            // or minutes are rejected here.
            if (minutes.Count != 1 || hours.Count != 1)
                throw new NotSupportedException("Daily schedules must have a single specific time");

            var scheduledTime = BuildDateTime(hours[0], minutes[0]);

            if (daysOfMonth == null) // Every day
            {
                return new DailySchedule
                {
                    DailyScheduleBase = new DailyScheduleEveryDay
                    {
                        StartTime = scheduledTime
                    }
                };
            }
            else if (IsStepPattern(daysOfMonth))
            {
                // Every N days
                var step = daysOfMonth.Count > 1 ? daysOfMonth[1] - daysOfMonth[0] : 1;
                return new DailySchedule
                {
                    DailyScheduleBase = new DailyScheduleEveryNDays
                    {
                        ValueForN = step,
                        StartTime = scheduledTime
                    }
                };
            }
            else
            {
                throw new NotSupportedException("Complex day-of-month patterns not supported for daily schedules");
            }
        }

        /// <summary>
        /// Creates a WeeklySchedule from parsed fields
        /// </summary>
        private static Schedule CreateWeeklySchedule(List<int> minutes, List<int> hours, List<DayOfWeek> daysOfWeek)
        {
            if (minutes.Count != 1 || hours.Count != 1)
                throw new NotSupportedException("Weekly schedules must have a single specific time");

            var scheduledTime = BuildDateTime(hours[0], minutes[0]);
            var schedule = new WeeklySchedule
            {
                StartTime = scheduledTime
            };

            foreach (var day in daysOfWeek)
            {
                schedule.DaysToPerform.Add(day);
            }

            return schedule;
        }

        /// <summary>
        /// Creates a MonthlySchedule from parsed fields
        /// </summary>
        private static Schedule CreateMonthlySchedule(List<int> minutes, List<int> hours, List<int> daysOfMonth, List<int> months)
        {
            if (minutes.Count != 1 || hours.Count != 1)
                throw new NotSupportedException("Monthly schedules must have a single specific time");

            // A single day of month is required. The day is used as parsed, from 1 to 31.
            if (daysOfMonth.Count != 1)
                throw new NotSupportedException("Monthly schedules must specify a single day of month");

            var scheduledTime = BuildDateTime(hours[0], minutes[0]);
            
            var schedule = new MonthlySchedule();
            var monthlyScheduleBase = new MonthlyScheduleDayOfMonth
            {
                StartTime = scheduledTime,
                DayOfMonth = daysOfMonth[0],
                MonthsToPerform = months ?? Enumerable.Range(1, 12).ToList()
            };

            schedule.MonthlyScheduleBase = monthlyScheduleBase;

            return schedule;
        }



        /// <summary>
        /// Builds a DateTime from hour and minute components
        /// </summary>
        private static DateTime BuildDateTime(int hour, int minute)
        {
            // Only the time of day is meaningful here. The date part is always today's local date,
            // so a later time today stays in the future.
            var today = Schedule.GetCurrentTimeLocal().Date;
            return new DateTime(today.Year, today.Month, today.Day, hour, minute, 0);
        }

        /// <summary>
        /// Parses cron expressions with nth weekday patterns (e.g., "0 12 23-29 * SAT#5")
        /// Creates a MonthlySchedule with nth weekday support
        /// </summary>
        private static Schedule ParseNthWeekdayCron(string[] parts, string originalCron)
        {
            var minute = parts[0];
            var hour = parts[1];
            var month = parts[3];
            var dayOfWeek = parts[4];

            // Parse minute and hour
            var minutes = ParseCronField(minute, 0, 59);
            var hours = ParseCronField(hour, 0, 23);
            
            // A '#' schedule needs exactly one minute and one hour, and neither may be "*".
            if (minutes == null || hours == null || minutes.Count != 1 || hours.Count != 1)
                throw new NotSupportedException($"Cron expression '{originalCron}' must specify a single minute and hour when using '#' syntax.");

            // Parse months if specified
            var months = month == "*" ? null : ParseCronField(month, 1, 12);
            
            // Handle the # pattern (e.g., SAT#5)
            var dowParts = dayOfWeek.Split('#');
            // Only one '#' is allowed, and it must be in the day-of-week field. A '#' anywhere
            // else fails this split or the day parsing.
            if (dowParts.Length != 2)
                throw new NotSupportedException($"Invalid '#' pattern in cron expression '{originalCron}'. Expected DOW#N format.");

            var dowStr = dowParts[0];
            var nthStr = dowParts[1];

            // Parse day of week
            var daysOfWeek = ParseSingleDayOfWeek(dowStr);
            
            // Parse nth week (1-5)
            if (!int.TryParse(nthStr, out var nthInt) || nthInt < 1 || nthInt > 5)
                throw new NotSupportedException($"Invalid occurrence number '#{nthStr}' in cron expression '{originalCron}'. Must be 1-5.");

            // The occurrence number is cast directly to WeekOfMonth, so 1 through 5 rely on the
            // numeric values of that enum.
            var weekOfMonth = (WeekOfMonth)nthInt;

            // Create MonthlySchedule with MonthlyScheduleWeekdayOfMonth settings
            var monthlyWeekdayOfMonthSettings = new MonthlyScheduleWeekdayOfMonth
            {
                WeekOffset = weekOfMonth,
                Weekday = daysOfWeek,
                StartTime = BuildDateTime(hours[0], minutes[0]),
                MonthsToPerform = months ?? Enumerable.Range(1, 12).ToList()
            };

            return new MonthlySchedule
            {
                MonthlyScheduleBase = monthlyWeekdayOfMonthSettings
            };
        }
    }
}
