/*
 * Shows license details. Assigning LicenseInfo fills labels with the licensee, company, key, trial
 * restrictions, file version, CPU count, expiry text and package name, and null blanks them. Two
 * links open the diagnostics dialog, fed from DiagnosticInfo, and the license registration dialog.
 * LocalizeStrings writes captions into several of the same value labels, so whichever of it and
 * the LicenseInfo setter runs last decides what those labels show.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Navigation;
using Selmerel.Core;
using Selmerel.LicensingUI;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for LicenseInfoControlWpf.xaml
    /// </summary>
    public partial class LicenseInfoControlWpf
    {
        // Inside Selmerel.ServerManager the name Controls means the namespace; the strings are Localizable.Controls.
        private static Selmerel.Localization.LocControls Controls => Selmerel.Localization.Localizable.Controls;
        public LicenseInfoControlWpf()
        {
            InitializeComponent();
            HandleVisibilty();
        }

        private void HandleVisibilty()
        {
            // The provider info link is collapsed in cloud deployments unless the license package
            // is QA or experimental; in every other case it keeps its XAML visibility.
            if (JaldaLinContext.IsCloudDeployment && !JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                LinkProviderInfoBlock.Visibility = Visibility.Collapsed;
            }
        }

        public LicenseInfo LicenseInfo
        {
            get
            {
                return null;
            }
            set
            {
                LabelLicensedTo.Content = value != null ? value.LicensedToPerson : "";
                LabelLicensedToCompany.Content = value != null ? value.LicensedToCompany : "";
                LabelLicenseKey.Content = value != null ? value.LicenseKey : "";
                LabelTrialRestrictions.Content = value != null ? value.TrialRestriction : "";
                // A file version of 0 shows as blank, the same as having no license.
                LabelLicFileVersion.Content = value != null && value.LicenseFileVersion != 0 ? value.LicenseFileVersion.ToString() : "";

                if (value != null)
                {
                    // Without a license key, only the expiry and CPU labels are blanked; the
                    // package name below is still filled in.
                    if (string.IsNullOrEmpty(value.LicenseKey))
                    {
                        LabelExpirationDate.Content = "";
                        LabelLicensedCpus.Content = "";
                    }
                    else
                    {
                        // int.MaxValue stands for no CPU limit and shows the no-restrictions text;
                        // any other count, such as 8, shows as the number.
                        LabelLicensedCpus.Content = value.LicensedCPUs == int.MaxValue ? Strings.NoRestrictions : value.LicensedCPUs.ToString();
                        // DateTime.MinValue marks an unset date, and the first branch that matches
                        // wins. For example, with trial and grace dates unset and a soft-expired
                        // license that expired yesterday, the third branch shows the expiration
                        // date with its grace period. Only the last two branches format dates with
                        // the invariant culture; the first two use the current culture.
                        if (value.TrialPeriod != DateTime.MinValue)
                        {
                            LabelExpirationDate.Content = value.TrialPeriod + " (" + Strings.TrialPeriod + ")";
                        }
                        else if (value.GracePeriod != DateTime.MinValue)
                        {
                            LabelExpirationDate.Content = value.ExpirationDate + " (" + Strings.GracePeriod + ": " + value.GracePeriod + ")";
                        }
                        else if (JaldaLinContext.Client.LicenseManager.IsSoftExpired() && value.ExpirationDate < DateTime.Now)
                        {
                            LabelExpirationDate.Content =
                                value.ExpirationDate.ToString(CultureInfo.InvariantCulture) + " (" + Strings.GracePeriod + ": " +
                                value.ExpirationGracePeriod + ")";
                        }
                        else
                        {
                            LabelExpirationDate.Content = value.ExpirationDate.ToString(CultureInfo.InvariantCulture);
                        }
                    }

                    LabelPackageName.Content = value.PackageName;
                    // A trial license gets the trial text in parentheses appended after the
                    // package name.
                    if (value.TrialPeriod != DateTime.MinValue)
                    {
                        LabelPackageName.Content += " (" + Strings.Trial + ")";
                    }
                }
                else
                {
                    // Null clears these labels as well, so nothing from an earlier assignment
                    // remains.
                    LabelExpirationDate.Content = "";
                    LabelLicensedCpus.Content = "";
                    LabelPackageName.Content = "";
                }
            }
        }

        public DbProviderDiagnosticInfo DiagnosticInfo { get; set; }

        private void buttonLicense_Click(object sender, EventArgs e)
        {
            InfoBoxWPF.ShowMessage(Messages.NotYetImplemented.Text);
        }

        private void linkLabelProviderInfo_LinkClicked(object sender, RequestNavigateEventArgs e)
        {
            // The dialog receives whatever DiagnosticInfo holds at click time, which is null if it
            // was never assigned.
            var frm = new DiagnosticsFormWPF();
            frm.DiagnosticInfo = DiagnosticInfo;
            frm.ShowDialog();
        }

        private void linkLabelManageLicense_LinkClicked(object sender, RequestNavigateEventArgs e)
        {
            var frm = new FormLicenseRegistrationWPF();
            frm.ShowDialog();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            Label1.Content = Controls.LicenseInfoControl_label1_Text;
            LabelLicensedTo.Content = Controls.LicenseInfoControl_labelLicensedTo_Text;
            Label3.Content = Controls.LicenseInfoControl_label3_Text;
            Label4.Content = Controls.LicenseInfoControl_label4_Text;
            Label5.Content = Controls.LicenseInfoControl_label5_Text;
            LabelExpiresOnLabel.Content = Controls.LicenseInfoControl_labelExpiresOnLabel_Text;
            Label7.Content = Controls.LicenseInfoControl_label7_Text;
            ButtonLicense.Content = Controls.LicenseInfoControl_buttonLicense_Text;
            LabelLicensedToCompany.Content = Controls.LicenseInfoControl_labelLicensedToCompany_Text;
            LabelLicenseKey.Content = Controls.LicenseInfoControl_labelLicenseKey_Text;
            LabelLicensedCpus.Content = Controls.LicenseInfoControl_labelLicensedCpus_Text;
            LabelTrialRestrictions.Content = Controls.LicenseInfoControl_labelTrialRestrictions_Text;
            LabelExpirationDate.Content = Controls.LicenseInfoControl_labelExpirationDate_Text;
            Label2.Content = Controls.LicenseInfoControl_label2_Text;
            LabelPackageName.Content = Controls.LicenseInfoControl_labelPackageName_Text;
            // Link texts live in inline collections, so each is cleared before its new text is
            // added; otherwise every call would append another copy.
            LinkLabelProviderInfo.Inlines.Clear();
            LinkLabelProviderInfo.Inlines.Add(Controls.LicenseInfoControl_linkLabelProviderInfo_Text);
            LinkLabelManageLicense.Inlines.Clear();
            LinkLabelManageLicense.Inlines.Add(Controls.LicenseInfoControl_linkLabelManageLicense_Text);
        }
    }
}
