/*
 * Schedules a job to run on file submission, with its own API connection settings and no timer.
 * The constructor turns on WatchSubmission.
 */
using System;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    [Serializable]
    public class RunOnSubmissionSchedule : RunOnFileDropSchedule, ISubmissionSettings
    {
        /// <summary>
        /// This declares a property separate from the inherited PollingIntervalInSeconds, so code
        /// working through the base type reads the inherited one.
        /// </summary>
        public int PollingIntervalInSeconds { get; set; } = 30;

        public RunOnSubmissionSchedule()
        {
            WatchSubmission = true;
        }

        public string Url { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public long OrganizationID { get; set; }

        /// <summary>
        /// Does not call the base Verify, so the directory and polling checks are skipped. Each
        /// missing field adds its own message, and an OrganizationID of 0 counts as missing.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (string.IsNullOrEmpty(Url))
            {
                context.Messages.Add(new VerificationError(Messages.APIUrlIsRequired.Text));
            }

            if (string.IsNullOrEmpty(UserName))
            {
                context.Messages.Add(new VerificationError(Messages.APIUserNameIsRequired.Text));
            }

            if (string.IsNullOrEmpty(Password))
            {
                context.Messages.Add(new VerificationError(Messages.APIPasswordIsRequired.Text));
            }

            if (OrganizationID == 0)
            {
                context.Messages.Add(new VerificationError(Messages.OrganizationIsRequired.Text));
            }
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            //no timer for this schedule
            return DateTimeMaxValue;
        }

        public override string GetScheduleDetail()
        {
            return Strings.RunWhenAFileIsSubmitted;
        }
    }
}
