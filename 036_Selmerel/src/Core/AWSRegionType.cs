/*
 * Lists supported region codes, each tied to its hyphenated text.
 */
namespace Selmerel.Core
{
    public enum AWSRegionType
    {
        /// <summary>
        /// Identifiers cannot hold hyphens, so the attribute carries the real code text.
        /// </summary>
        [EnumDescription("us-west-1")] us_west_1,
        [EnumDescription("us-east-1")] us_east_1,
        [EnumDescription("eu-west-1")] eu_west_1,
        [EnumDescription("eu-west-2")] eu_west_2,
        [EnumDescription("eu-central-1")] eu_central_1,
        [EnumDescription("ap-southeast-1")] ap_southeast_1,
    }
}
