/*
 * A browser document window that shows the start page, with the address chosen by theme and
 * licence. The home URI is computed once at construction and again on every theme change. It comes
 * from StartPageThemeService first, and from the licence-based defaults when that yields null. The
 * service maps each visual theme to a table of page addresses and falls back to a fixed address
 * when the theme or page key is missing.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Windows.Themes;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Licensing;
using static Selmerel.Localization.Localizable;

using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPF;

namespace Selmerel.IDE
{
    public class DocumentWindowStartPageWPF : DocumentWindowBrowserBaseWPF
    {
        private readonly string _DefaultPage = "https://darkstartpage.example/";
        private readonly string _TrialLorlaviaDefaultPage = "https://data-stack.example/";
        private readonly string _TrialCustomerPortalDefaultPage = "http://www.vendor.example/customer-portal/cloud-startup-page/";
        private readonly string _TrialReportMinorDefaultPage = "http://www.vendor.example/reportminer/reportminer-trial-startup-page/";

        public DocumentWindowStartPageWPF(IDocumentWindow holder) : base(new WebViewBrowserControlWPF(), holder)
        {
            SetDocumentProperties();
            AssignEvents();
            // Subscribes to a static theme event, so HomeUri is recomputed whenever the theme
            // switches.
            ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
        }

        private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
        {
            AssignEvents();
        }

        private void SetDocumentProperties()
        {
            Name = Strings.StartPageDocumentName;
            Text = Strings.StartPage;
        }

        /// <summary>
        /// Despite its name, this only recomputes HomeUri. UriKind.Absolute requires the chosen
        /// string to be an absolute address, or the Uri constructor throws.
        /// </summary>
        private void AssignEvents()
        {
            HomeUri = new Uri(StartPageUri, UriKind.Absolute);
        }

        private string StartPageUri => GetStartPageUri();
            
        private string GetStartPageUri()
        {
            var dynamicUri = StartPageThemeService.GetStartPageUrl();
            if (dynamicUri != null)
            {
                return dynamicUri;
            }

            // Non-trial licences get the fixed default page; full-trial licences get one of the
            // trial pages at random.
            if (!JaldaLinContext.Client.LicenseManager.CurrentLicensingInfo.IsFullTrial)
            {
                return _DefaultPage;
            }

            return GetFullTrailLicensePageUri();
        }

        private string GetFullTrailLicensePageUri()
        {
            // The upper bound of Random.Next is exclusive, so the result is 1, 2 or 3, each
            // selecting one trial page with equal chance. A new Random is created on every call.
            var randomNumberTillFour = new Random().Next(1, 4);

            return randomNumberTillFour switch
            {
                1 => _TrialLorlaviaDefaultPage,
                2 => _TrialCustomerPortalDefaultPage,
                3 => _TrialReportMinorDefaultPage,
                _ => string.Empty
            };
        }

        /// <summary>
        /// Re-applies the localized name and caption after the base class refreshes its strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            Name = Strings.StartPageDocumentName;
            Text = Strings.StartPage;
        }
    }

    public static class StartPageThemeService
    {

        /// <summary>
        /// The outer key is the visual theme and the inner key is a page name such as StartPage or
        /// TrialLorlavia.
        /// </summary>
        private static Dictionary<VisualThemes, Dictionary<string, string>> _ThemeUrlMappings = new()
        {
            {
                VisualThemes.DarkMode, new Dictionary<string, string>
                {
                    { "StartPage", "https://darkstartpage.example/" },
                    { "DefaultPage", "https://darkstartpage.example/" },
                    { "TrialLorlavia", "https://darkstartpage.example/" },
                    { "CustomerPortal", "http://www.vendor.example/customer-portal/cloud-startup-page/" },
                    { "ReportMinor", "http://www.vendor.example/reportminer/reportminer-trial-startup-page/" }
                }
            },
            {
                VisualThemes.LightMode, new Dictionary<string, string>
                {
                    { "StartPage", "https://data-stack.example/" },
                    { "DefaultPage", "https://data-stack.example/" },
                    { "TrialLorlavia", "https://data-stack.example/" },
                    { "CustomerPortal", "http://www.vendor.example/customer-portal/cloud-startup-page/" },
                    { "ReportMinor", "http://www.vendor.example/reportminer/reportminer-trial-startup-page/" }
                }
            }
        };

        public static  string GetStartPageUrl()
        {
            return GetThemeSpecificUrl("StartPage");
        }

        public static string GetTrialLorlaviaPageUrl()
        {
            return GetThemeSpecificUrl("TrialLorlavia");
        }
        
        /// <summary>
        /// Reads the theme from IdeForm.VisualColorSchemaType at call time, so the result follows
        /// the current theme. An unmapped theme or unknown key returns the fallback address instead
        /// of null.
        /// </summary>
        public static string GetThemeSpecificUrl(string pageKey)
        {
            var theme = Selmerel.IDE.WPF.IdeForm.VisualColorSchemaType;

            if (_ThemeUrlMappings.TryGetValue(theme, out var themeUrls))
            {
                if (themeUrls.TryGetValue(pageKey, out var url))
                {
                    return url;
                }
            }

            return "https://data-stack.example/";
        }
    }
}
