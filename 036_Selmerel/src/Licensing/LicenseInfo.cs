/*
 * Groups licensing details for one product: vendor company, support email and help website are
 * compile-time constants behind read-only properties, while name, version and license file path
 * come from the constructor.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Licensing
{
    public class LicenseInfo
    {
        private const string _Company = "Selmerel Software";
        private const string _Email = "support@vendor.example";
        private const string _Website = "http://help.vendor.example/entries/unlocking-with-serial-numbers";

        public LicenseInfo(string productName, string version, string licenseFilePath)
        {
            Product = productName;
            ProductVersion = version;
            LicenseFilePath = licenseFilePath;
        }

        public string Company => _Company;
        public string Email => _Email;
        public string Product { get; set; }
        public string Website => _Website;

        public string ProductVersion { get; set; }
        public string LicenseFilePath { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public string ProductEdition { get; set; }
    }
}
