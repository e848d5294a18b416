/*
 * Settings for the information vault builder: fact merging, numeric-only extraction and date-time
 * relationship handling.
 */
namespace Selmerel.Transfer
{
    public class InformationVaultBuilderOptions
    {
        public bool MergeFactsWithCommonHubs { get; set; }

        public bool ExtractNumericFieldsOnly { get; set; }

        public DateTimeRelationships DateTimeRelationship { get; set; }
    }
}
