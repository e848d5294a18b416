/*
 * Adds e-mail notification text to job monitoring: subject lines for start and end, and an end
 * body that reports the error message when a run terminates due to error. Both copy constructors
 * take the input and output variables after the base copy.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.Core;
using System;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Linq;

namespace Selmerel.Core
{
    /// <summary>
    /// Base for flow monitoring information
    /// </summary>
    [Serializable]
    public class FlowMonitoringInfoBase : JobMonitoringInfoBase, IProvidesNotificatoinEmailInfo
    {
        protected FlowMonitoringInfoBase() { }

        protected FlowMonitoringInfoBase(JobMonitoringInfoBase info) : base(info)
        {
            OutputVariables = info.OutputVariables;
            InputVariables = info.InputVariables;
        }

        protected FlowMonitoringInfoBase(JobMonitoringInfo source) : base(source)
        {
            OutputVariables = source.OutputVariables;
            InputVariables = source.InputVariables;
        }

        public string MailSubjectStart => string.Format(Strings.LorlaviaServerP0StartedAtP1UTC, Name, StartTime);
        public string MailSubjectEnd => string.Format(Strings.LorlaviaServerP0EndedAtP1UTC_ResultP2, Name, EndTime, Status.GetDescription(Status));

        private string ReplaceAngleBrackets(string errorMessage)
        {
            // Each < or > becomes a single quote, so the message a<b>c becomes a'b'c before it
            // goes into the mail body.
            string pattern = "<|>";
            string replacer = "'";

            string updatedErrorMessage = Regex.Replace(errorMessage, pattern, replacer);
            return updatedErrorMessage;
        }
        [XmlIgnore, JsonIgnore]
        public virtual string MailBodyEnd
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // Any other status, or a null ErrorInfo, yields an empty string that derived
                // bodies build on.
                if (Status == JobStatus.TerminatedDueToError && ErrorInfo != null)
                    builder.Append(Strings.nnErrorDetailn + ReplaceAngleBrackets(ErrorInfo.Message));

                return builder.ToString();
            }
        }
    }
}
