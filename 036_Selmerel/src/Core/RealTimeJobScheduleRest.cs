using System;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
    /// Run as a RESTful API
    /// </summary>
    [Serializable]
    public class RealTimeJobScheduleRest : RealTimeScheduleBase
    {
        /// <summary>
        /// Returns a string describing the schedule
        /// </summary>
        public override string GetScheduleDetail()
        {
            return Strings.RESTService;
        }

        /// <summary>
        /// List of allowed file extensions including this schedule
        /// </summary>
        public override FileType[] AllowedFileTypes
        {
            // Replaces the base list, so only API files can use this schedule.
            get { return new FileType[] { FileType.API }; }
        }

        /// <summary>
        /// The unique resource URI 
        /// </summary>
        public string ResourceName { get; set; }

        public RestMethod RestMethod { get; set; }

        public RestFormatType RestFormat { get; set; }
    }

}
