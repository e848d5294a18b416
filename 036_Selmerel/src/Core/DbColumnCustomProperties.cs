/*
 * Four string settings for a database column, such as active and inactive values.
 */
namespace Selmerel.Core
{
    public class DbColumnCustomProperties
    {
        public string ActiveValue { get; set; }
        public string InactiveValue { get; set; }
        public string CurrentRecordNewValue { get; set; }
        public string RelatedScdFieldName { get; set; }
    }
}
