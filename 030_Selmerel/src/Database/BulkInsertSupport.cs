/*
 * Exposes a fixed license code string for bulk insert support.
 */
namespace Selmerel.Database
{

    public class BulkInsertSupport
    {
        public string LicenseCode => "BulkInsertSupported";
    }
}
