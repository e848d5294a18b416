/*
 * Holds the integrity-validation target parameters. Data model verification and referential
 * integrity checking are both on by default. It also holds a message level, which defaults to its
 * enum default, and a validation log path limited to LOG files.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.DataModel
{

    public class IntegrityValidationTargetOptions
    {
        /// <summary>
        /// Whether to Verify the Data Model before data movement.
        /// </summary>
        [Parameterize(7)]
        public bool VerifyDataModel { get; set; } = true;

        [Parameterize(8, ParameterLabel = "Verify Referential Integrity")]
        public bool CheckReferentialIntegrity { get; set; } = true;

        [Parameterize(9)]
        public ValidationMessageLevel MessageLevel { get; set; }

        [ParameterizeFilePath(11, FileTypesAllowed = [FileType.LOG])]
        public FilePath ValidationLogFilePath { get; set; } = new();

    }
}
