/*
 * Plain settable holder for company name, application text and support email.
 */
namespace Selmerel.Packaging
{
    public class ProductCompanyInfo
    {
        public string CompanyName { get; set; }

        public string ApplicationText { get; set; }

        public string SupportEmail { get; set; }
    }
}
