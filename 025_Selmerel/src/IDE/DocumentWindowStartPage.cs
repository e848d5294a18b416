/*
 * Start-page browser window whose home address is chosen once, at construction. A start page URL
 * configured for the client wins. Otherwise a full trial license gets one of three trial pages
 * picked at random, and everyone else gets the default page.
 */
using System;
using Selmerel.Core;

namespace Selmerel.IDE
{
    public class DocumentWindowStartPage : DocumentWindowBrowserBase
    {
        private readonly string _DefaultPage = "http://www.vendor.example/product/getting-started";

        private readonly string _TrialLorlaviaDefaultPage =
            "http://www.vendor.example/product/pricing/trial-startup-page/";

        private readonly string _TrialReportMinorDefaultPage = "http://www.vendor.example/reports/trial-startup-page/";

        private readonly string _TrialCustomerPortalDefaultPage =
            "http://www.vendor.example/portal/cloud-startup-page/";

        public DocumentWindowStartPage()
        {
            // The chosen address must be absolute, or the Uri constructor throws.
            HomeUri = new Uri(StartPageURI, UriKind.Absolute);
        }

        private string StartPageURI
        {
            get
            {
                var projectStartPage = JaldaLinContext.Client.StartPageURL;
                if (projectStartPage == null)
                {
                    if (JaldaLinContext.LicenseManager.CurrentLicensingInfo.IsFullTrial)
                    {
                        var randomPage = new Random();
                        // Next(1, 4) excludes its upper bound and returns 1, 2 or 3, so each trial
                        // page has an equal chance.
                        var num = randomPage.Next(1, 4);
                        switch (num)
                        {
                            case 1:
                                return _TrialLorlaviaDefaultPage;
                            case 2:
                                return _TrialCustomerPortalDefaultPage;
                            case 3:
                                return _TrialReportMinorDefaultPage;
                        }
                    }

                    return _DefaultPage;
                }

                return projectStartPage;
            }
        }
    }
}
