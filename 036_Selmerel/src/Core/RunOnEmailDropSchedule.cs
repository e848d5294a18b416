using System;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Base;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
    /// Run whenever a new file is found at the pop3/pop3s email
    /// </summary>
    [Serializable]
    public class RunOnEmailDropSchedule : RunOnFileDropSchedule
    {
        public EmailFilters EmailFilters { get; set; }

        public override string GetScheduleDetail()
        {
            // EmailConnectInfo is not set by the constructor, so it must be assigned before this
            // is called.
            return string.Format(Strings.RunWhenAFileIsReceivedInEmailP0 , EmailConnectInfo.ExtractEmailAddress());
        }

        public RunOnEmailDropSchedule()
        {
            // Polling is always switched on, and the filters are never null after construction.
            EmailFilters = new EmailFilters();
            UsePolling = true;
        }

        /// <summary>
        /// Gets or sets the credentials for the email from which files will be pulled.
        /// </summary>
        /// <value>
        /// The email connect info.
        /// </value>
        public EmailConnectInfo EmailConnectInfo { get; set; }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            // Never timer-driven. Runs are triggered by arriving email.
            return DateTimeMaxValue;
        }

        /// <summary>
        /// Does not call the base Verify, so the directory and polling checks of file arrival
        /// schedules are skipped.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
     
        }
    }
}
