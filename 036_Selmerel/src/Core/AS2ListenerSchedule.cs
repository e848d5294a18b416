/*
 * Holds a schedule tied to a partner profile, with partner and filter text, a start time taken
 * when the object is created, and a started flag. Its detail text names the partner, and
 * verification checks nothing but the partner.
 */
namespace Selmerel.Core
{
    using Selmerel.Localization;
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class AS2ListenerSchedule : Schedule
    {
        public string Partner { get; set; } = string.Empty;

        public string Filter { get; set; } = string.Empty;

        [XmlAttribute] public DateTimeOffset StartTime = GetCurrentTimeLocal();

        public bool TaskStarted { get; set; }

        public override string GetScheduleDetail()
        {
            return "AS2 Listener scheduled for Partner: " + Partner;
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
        {
            // A null, empty or whitespace-only partner counts as missing and adds one error to the
            // context's messages.
            if (string.IsNullOrWhiteSpace(Partner))
                context.Messages.Add(new VerificationError(Localizable.Messages.PleasePickAPartnerProfile.Text));
        }
    }
}
