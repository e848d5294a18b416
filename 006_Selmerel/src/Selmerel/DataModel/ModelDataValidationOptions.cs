/*
 * Holds settings for model data validation, with defaults: all three flags on and dates bounded
 * from 1900 to 2100.
 */
using System;

namespace Selmerel.DataModel
{
    public class ModelDataValidationOptions
    {
        public bool IdentifyCurrentRowOverlap { get; set; } = true;

        public DateTime MinEffectiveDate { get; set; } = new DateTime(1900, 1, 1);

        /// <summary>
        /// Defaults to 1 January 2100, 200 years after the MinEffectiveDate default.
        /// </summary>
        public DateTime MaxExpiryDate { get; set; } = new DateTime(2100, 1, 1);

        public bool CheckReferentialIntegrity { get; set; } = true;

        public bool CheckForDistinctSurrogateKey { get; set; } = true;
    }
}
