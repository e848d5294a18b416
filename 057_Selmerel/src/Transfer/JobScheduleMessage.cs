/*
 * Scheduled-job messages that serialize to a single text line and parse back from it. ToString
 * appends labelled fields after the base text in the form "Label: [value]". Parse reads each field
 * back with ExtractValueByPrefix, so the labels used in both methods must match. The derived
 * consumed message adds a job id and a next run time to the same line. Equality checks the base
 * message plus tenant, schedule id and file name.
 */
using Selmerel.DataTransfer.Messaging;

namespace Selmerel.Transfer
{
    public class JobScheduleMessage : NamedConsoleProcessMessage
    {
        private const string TenantSpecifier = "Tenant:";
        private const string SchedulerSpecifier = "Schedule:";
        protected const string FileNameSpecifier = "FileName:";

        public string Tenant { get; private set; }
        public long ScheduleId { get; private set; }
        public string FileName { get; set; }

        public JobScheduleMessage(string fileName, long scheduleId, string tenant, string name, DateTime timeStamp, string message)
            : base(name, timeStamp, message)
        {
            FileName = fileName;
            ScheduleId = scheduleId;
            Tenant = tenant;
        }

        public JobScheduleMessage(string str) : base(str)
        {
        }

        public override bool Equals(object obj)
        {
            return obj is JobScheduleMessage message &&
                   base.Equals(obj) &&
                   Tenant == message.Tenant &&
                   ScheduleId == message.ScheduleId &&
                   FileName == message.FileName;
        }

        public override void Parse(string output)
        {
            base.Parse(output);
            FileName = ExtractValueByPrefix(output, FileNameSpecifier);
            // long.Parse throws if the extracted schedule text is not a valid number.
            ScheduleId = long.Parse(ExtractValueByPrefix(output, SchedulerSpecifier));
            Tenant = ExtractValueByPrefix(output, TenantSpecifier);
        }

        public override string ToString()
        {
            var output = base.ToString();
            // For example, FileName a.csv, ScheduleId 7 and Tenant t1 append " FileName: [a.csv]
            // Schedule: [7] Tenant: [t1]" to the base text.
            var result = $"{output} {FileNameSpecifier} [{FileName}] {SchedulerSpecifier} [{ScheduleId}] {TenantSpecifier} [{Tenant}]";

            return result;
        }
    }

    [Obsolete]
    public class ScheduledJobConsumedMessage : JobScheduleMessage
    {
        private const string NextRunTimerSpecifier = "NextRunTimer:";
        private const string JobIdSpecifier = "JobId:";

        public DateTime NextRunTimer { get; private set; }
        public long JobId { get; private set; }

        public ScheduledJobConsumedMessage(string fileName, DateTime nextRunTimer, long jobId, long scheduleId, string tenant, string name, DateTime timeStamp, string message)
            : base(fileName, scheduleId, tenant, name, timeStamp, message)
        {
            JobId = jobId;
            NextRunTimer = nextRunTimer;
        }

        public ScheduledJobConsumedMessage(string str) : base(str)
        {
        }

        public override void Parse(string output)
        {
            base.Parse(output);

            JobId = long.Parse(ExtractValueByPrefix(output, JobIdSpecifier));
            // DateTime.Parse reads the text with the current culture, and ToString writes
            // NextRunTimer in the current culture too, so both sides must use the same culture.
            NextRunTimer = DateTime.Parse(ExtractValueByPrefix(output, NextRunTimerSpecifier));
        }

        public override string ToString()
        {
            var output = base.ToString();
            var result = $"{output} {JobIdSpecifier} [{JobId}] {NextRunTimerSpecifier} [{NextRunTimer}]";
            return result;
        }

        public override bool Equals(object obj)
        {
            if (obj is ScheduledJobConsumedMessage message && base.Equals(obj))
            {
                // Beyond the inherited fields, only the minute and second of NextRunTimer are
                // compared. So 10:05:30 and 14:05:30 on different days count as equal, and JobId
                // is never compared.
                return NextRunTimer.Minute == message.NextRunTimer.Minute && NextRunTimer.Second == message.NextRunTimer.Second;
            }

            return false;
        }
    }
}
