/*
 * Shows the current server's license in a WPF panel and forwards its buttons and links to
 * LicenseRegistrationControl. RefreshLicenseInfo is the entry point. It fetches license and server
 * data from the current server and hands the license to the client license manager. It then fills
 * the labels through RefreshServerLabel, RefreshStatusLabel and RefreshExpirationDateLabel, and
 * finally sets button visibility through RefreshButtons. Click handlers are attached on Loaded and
 * detached on Unloaded, so they fire only while the control is loaded. LicenseRegistrationControl
 * must be assigned before the user clicks, because the forwarding handlers call it without a null
 * check.
 */
using System;
using System.Windows;

using Selmerel.Core;

namespace Selmerel.LicensingUI;

/// <summary>
/// Code-behind for the license info display control.
/// </summary>
public partial class LicenseInfoControlWPF
{
    #region Properties

    /// <summary>
    /// Target of every forwarding click handler below; it must be set by the code hosting this
    /// control before any button or link is clicked.
    /// </summary>
    public LicenseRegistrationControlWPF LicenseRegistrationControl { get; set; }

    #endregion

    #region Methods

    public LicenseInfoControlWPF()
    {
        // The label, button and hyperlink fields used below come from the XAML, so they exist only
        // after this call.
        InitializeComponent();
        // Handlers are wired on Loaded rather than here, so that Unloaded can remove them again
        // and a later Loaded does not attach them twice.
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;

        // ClientLite gets the plain title; every other product type gets the server variant.
        if (JaldaLinContext.ProductType == ProductType.ClientLite)
            labelTitle.Content = Localization.Localizable.Strings.LicenseInfo;
        else
            labelTitle.Content = Localization.Localizable.Strings.ServerLicenseInfo;

        // The copy button shows an icon instead of text content.
        buttonCopy.Content = new UserInterface.SelmerelDynamicImage
        {
            Source = WindowsControls.IconManager.GetImage(
               Localization.Localizable.Images.Copy16)
        };
    }

    /// <summary>
    /// Removes exactly the set of handlers that OnLoaded adds; the two lists must stay in step, or
    /// a reload leaves duplicates or missing handlers.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        hyperlinkRMURL.Click        -= linkLabelRMURL_LinkClicked;
        linkLabelUpdate.Click       -= linkLabelUpdate_LinkClicked;
        hyperlinkLicensedModules.Click -= HyperlinkLicensedModules_Click;
        buttonCopy.Click            -= buttonCopy_Click;
        buttonDeactivate.Click      -= buttonDeactivate_Click;
        // The update button shares the handler that opens the extend view.
        buttonUpdateLicense.Click   -= linkLabelLicensedModules_LinkClicked;
        buttonLicenseOffline.Click  -= buttonLicenseOffline_Click;
        buttonActivateOnline.Click  -= buttonActivateOnline_Click;
        buttonLicenseOnline.Click   -= buttonLicenseOnline_Click;
        buttonClose.Click           -= buttonClose_Click;
        buttonActivateOffline.Click -= buttonActivateOffline_Click;
        buttonChangeLicense.Click   -= buttonChangeLicense_Click;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        hyperlinkRMURL.Click        += linkLabelRMURL_LinkClicked;
        linkLabelUpdate.Click       += linkLabelUpdate_LinkClicked;
        hyperlinkLicensedModules.Click += HyperlinkLicensedModules_Click;
        buttonCopy.Click            += buttonCopy_Click;
        buttonDeactivate.Click      += buttonDeactivate_Click;
        buttonUpdateLicense.Click   += linkLabelLicensedModules_LinkClicked;
        buttonLicenseOffline.Click  += buttonLicenseOffline_Click;
        buttonActivateOnline.Click  += buttonActivateOnline_Click;
        buttonLicenseOnline.Click   += buttonLicenseOnline_Click;
        buttonClose.Click           += buttonClose_Click;
        buttonActivateOffline.Click += buttonActivateOffline_Click;
        buttonChangeLicense.Click   += buttonChangeLicense_Click;
    }

    private void HyperlinkLicensedModules_Click(
       object sender, RoutedEventArgs e)
    {
        LicenseRegistrationControl.ShowModules();
    }

    private void linkLabelUpdate_LinkClicked(object sender, RoutedEventArgs e)
    {
        LicenseRegistrationControl.ShowExtend();
    }

    /// <summary>
    /// Rebuilds the whole panel from fresh server data; any exception in the server calls or UI
    /// updates hides all action buttons and shows an error box, leaving the labels in whatever
    /// state they reached.
    /// </summary>
    public void RefreshLicenseInfo()
    {
        try
        {
            LicenseInfo2 licenseInfo =
               JaldaLinContext.Client.Servers.Current.GetServerLicenseInfo();

            // This must run before the status and expiration labels, because both query
            // IsSoftExpired on this license manager.
            JaldaLinContext.Client.LicenseManager.InitializeClientLicense(
               licenseInfo.License, null);

            ServerMonitoringInfo serverInfo = JaldaLinContext.Client.Servers.Current.GetServerInfo();
            RefreshServerLabel(serverInfo);

            // A missing license key hides all detail rows, leaving only the status and server rows
            // to describe an unregistered install.
            if (string.IsNullOrEmpty(licenseInfo.LicenseKey))
                ShowValues(false);
            else
                ShowValues(true);

            RefreshStatusLabel(licenseInfo);

            textBlockUserVal.Text  = licenseInfo.LicensedToPerson;
            textBlockOrganizationVal.Text = licenseInfo.LIcensedToCompany;
            textBlockKeyVal.Text   = licenseInfo.LicenseKey;

            RefreshExpirationDateLabel(licenseInfo);

            textBlockRestrictionsVal.Text = "";
            bool someRestrictions = false;

            textBlockPackageVal.Text = licenseInfo.PackageName;

            // Client limit and tier rows start hidden here, overriding ShowValues; only the
            // MonolithServer branch can reveal the client limit again.
            labelClientLimit.Visibility      = Visibility.Hidden;
            textBlockClientLimitVal.Visibility = Visibility.Hidden;
            labelTier.Visibility             = Visibility.Hidden;
            textBlockTierVal.Visibility      = Visibility.Hidden;

            if (JaldaLinContext.ProductType == ProductType.MonolithServer)
            {
                // Both 0x35FF and int.MaxValue hide the client limit row; any other value, for
                // example 25, is shown as the text "25".
                if (licenseInfo.ClientLimit != 0x35FF && licenseInfo.ClientLimit != int.MaxValue)
                {
                    textBlockClientLimitVal.Visibility = Visibility.Visible;
                    labelClientLimit.Visibility        = Visibility.Visible;
                    textBlockClientLimitVal.Text       = licenseInfo.ClientLimit.ToString();
                }
                else
                {
                    textBlockClientLimitVal.Visibility = Visibility.Hidden;
                    labelClientLimit.Visibility        = Visibility.Hidden;
                }

                textBlockTierVal.Text = licenseInfo.Tier;
            }

            // Restrictions accumulate as one line each. Only the record limit uses -1 for "none";
            // the others use int.MaxValue. A record limit of 1000 and a CPU limit of 4 give two
            // lines.
            if (licenseInfo.RecordCountLimit != -1)
            {
                textBlockRestrictionsVal.Text +=
                   $"{Localization.Localizable.Strings.RecordLimit}: " +
                   $"{licenseInfo.RecordCountLimit.ToString()}\n";
                someRestrictions = true;
            }

            if (licenseInfo.MaxConcurrentJobs != int.MaxValue)
            {
                textBlockRestrictionsVal.Visibility = Visibility.Visible;
                textBlockRestrictionsVal.Text +=
                   $"{Localization.Localizable.Strings.MaxConcurrentJobs}: " +
                   $"{licenseInfo.MaxConcurrentJobs}\n";
                someRestrictions = true;
            }

            if (JaldaLinContext.ProductType != ProductType.ClientLite)
            {
                // The deployed jobs limit is listed for every product type except ClientLite.
                if (licenseInfo.MaxDeployedJobs != int.MaxValue)
                {
                    textBlockRestrictionsVal.Text +=
                       $"{Localization.Localizable.Strings.MaxDeployedJobs}: " +
                       $"{licenseInfo.MaxDeployedJobs}\n";
                    someRestrictions = true;
                }
            }

            if (licenseInfo.CPULimit != int.MaxValue)
            {
                textBlockRestrictionsVal.Text +=
                   $"{Localization.Localizable.Strings.CPULimit}: " +
                   $"{licenseInfo.CPULimit}\n";
                someRestrictions = true;
            }

            // The trial line does not set someRestrictions, so a trial with no other limits ends
            // up showing None instead.
            if (licenseInfo.IsTrial)
            {
                textBlockRestrictionsVal.Text +=
                   Localization.Localizable.Strings.Trial + "\n";
            }

            // With no limits the accumulated text is replaced by None; the row visibility then
            // stays as ShowValues left it.
            if (!someRestrictions)
            {
                textBlockRestrictionsVal.Text =
                   Localization.Localizable.Strings.None;
            }
            else
            {
                labelRestrictions.Visibility        = Visibility.Visible;
                textBlockRestrictionsVal.Visibility = Visibility.Visible;
            }

            RefreshButtons(licenseInfo);
        }
        catch (Exception ex)
        {
            DisableAllButtons();
            WindowsControls.InfoBoxWPF.ShowError(ex,
                Localization.Localizable.Strings.LicenseInfoError);
        }
    }

    /// <summary>
    /// Tries four cases in order and stops at the first that matches: an unexpired trial, a set
    /// grace period, a soft expiry that is not yet hard, and then a plain expiration date.
    /// </summary>
    private void RefreshExpirationDateLabel(LicenseInfo2 licenseInfo)
    {
        textBlockExpirationDateImp.Visibility = Visibility.Hidden;

        if (licenseInfo.TrialPeriod != DateTime.MinValue &&
           !licenseInfo.IsExpired)
        {
            textBlockExpirationDateVal.Text =
               licenseInfo.TrialPeriod.ToString() + " (" +
               Localization.Localizable.Strings.TrialPeriod + ")";

            if (licenseInfo.TrialPeriod >= DateTime.Now)
            {
                // Convert.ToInt32 rounds the fractional days to the nearest integer, so a trial
                // ending in 5.4 days shows 5 and one ending in 5.6 days shows 6.
                int days = Convert.ToInt32((licenseInfo.TrialPeriod -
                   DateTime.Now).TotalDays);
                textBlockExpirationDateImp.Text = string.Format(
                    Localization.Localizable.Strings.DaysRemainingTrial, days);
                textBlockExpirationDateImp.Visibility = Visibility.Visible;
            }

            textBlockExpirationDateImp.Visibility = Visibility.Visible;
            textBlockExpirationDateVal.Visibility = Visibility.Visible;
            return;
        }

        // A grace period set on the license takes precedence over the plain expiry. The day count
        // is taken from the grace date and is negative once that date has passed.
        if (licenseInfo.GracePeriod != DateTime.MinValue)
        {
            int days = Convert.ToInt32((licenseInfo.GracePeriod -
               DateTime.Now).TotalDays);
            textBlockExpirationDateVal.Text =
                licenseInfo.ExpirationDate.ToString() + " (" +
                Localization.Localizable.Strings.GracePeriod + ": " +
                licenseInfo.GracePeriod.ToString() + ")";
            textBlockExpirationDateImp.Text = string.Format(
                Localization.Localizable.Strings.DaysRemainingGracePeriod,
                days.ToString());
            textBlockExpirationDateImp.Visibility = Visibility.Visible;
            return;
        }

        // When the license is soft-expired but not hard-expired, the date and ExpiredGracePeriod
        // are shown without a remaining-days line.
        if (JaldaLinContext.Client.LicenseManager.IsSoftExpired() && !licenseInfo.IsExpired)
        {
            textBlockExpirationDateVal.Text =
                licenseInfo.ExpirationDate.ToString() + " (" +
                Localization.Localizable.Strings.GracePeriod + ": " +
                licenseInfo.ExpiredGracePeriod.ToString() + ")";
            return;
        }

        if (!licenseInfo.IsExpired)
        {
            textBlockExpirationDateVal.Text = licenseInfo.ExpirationDate.ToString();
            int days = Convert.ToInt32((licenseInfo.ExpirationDate -
               DateTime.Now).TotalDays);

            // The warning appears only from 30 days out; an expiry 12.7 days away shows 13.
            if (days <= 30)
            {
                textBlockExpirationDateImp.Text = string.Format(
                    Localization.Localizable.Strings.DaysRemainingSubscription, days.ToString());
                textBlockExpirationDateImp.Visibility = Visibility.Visible;
            }
        }
        else
        {
            textBlockExpirationDateVal.Text = licenseInfo.ExpirationDate.ToString();
        }
    }

    /// <summary>
    /// Status precedence: an activated license is reported as expired or activated; without
    /// activation, a missing key means unregistered and otherwise unactivated. All optional rows
    /// are hidden first so each branch shows only its own.
    /// </summary>
    private void RefreshStatusLabel(LicenseInfo2 licenseInfo)
    {
        textBlockStatusImp.Visibility     = Visibility.Hidden;
        textBlockRMURL.Visibility         = Visibility.Hidden;
        labelLicensedModules.Visibility   = Visibility.Hidden;
        textBlocklinkLabelUpdate.Visibility = Visibility.Hidden;

        if (licenseInfo.IsActivated)
        {
            // Trials skip this branch and are reported as activated even when the license manager
            // reports a soft expiry.
            if (!licenseInfo.IsTrial &&
               JaldaLinContext.Client.LicenseManager.IsSoftExpired())
            {
                // A hard expiry shows just Expired; a soft expiry adds the grace period note.
                if (licenseInfo.IsExpired)
                    textBlockStatusVal.Text =
                       Localization.Localizable.Strings.Expired;
                else
                    textBlockStatusVal.Text =
                       Localization.Localizable.Strings.Expired + " (" +
                       Localization.Localizable.Strings.GracePeriod + ")";

                // This product and type combination adds a renewal line and enables the store
                // hyperlink; every other combination shows the generic license-expired message
                // instead.
                if (JaldaLinContext.Product == Product.Express &&
                   JaldaLinContext.ProductType == ProductType.ClientLite)
                {
                    textBlockStatusVal.Text +=
                       "\n" +
                       Localization.Localizable.Strings.LicenseExpiredUrlRenew;
                    hyperlinkRMURL.IsEnabled         = true;
                    textBlockRMURL.Visibility        = Visibility.Visible;
                    textBlockLicensedModules.Visibility = Visibility.Visible;
                    labelLicensedModules.Visibility  = Visibility.Visible;
                }
                else
                {
                    textBlockStatusImp.Text =
                       Localization.Localizable.Messages.LicenseExpired.Text;
                    textBlockStatusImp.Visibility   = Visibility.Visible;
                    textBlockLicensedModules.Visibility = Visibility.Visible;
                    labelLicensedModules.Visibility = Visibility.Visible;
                }

                // The update link is offered in both expired variants, and return keeps the
                // Activated text from overwriting the status.
                textBlocklinkLabelUpdate.Visibility = Visibility.Visible;
                return;
            }

            textBlockStatusVal.Text =
               Localization.Localizable.Strings.Activated;

            // A stored offline activation code marks the activation as offline.
            if (!string.IsNullOrEmpty(licenseInfo.OfflineActivationCode))
                textBlockStatusVal.Text +=
                   $" ({Localization.Localizable.Strings.Offline})";

            return;
        }

        if (string.IsNullOrEmpty(licenseInfo.LicenseKey))
        {
            textBlockStatusVal.Text =
                Localization.Localizable.Strings.Unregistered;
            textBlockStatusImp.Text =
               Localization.Localizable.Messages.LicenseUnregistered.Text;
            textBlockStatusImp.Visibility = Visibility.Visible;
            return;
        }

        textBlockStatusVal.Text =
           Localization.Localizable.Strings.Unactivated;
        textBlockStatusImp.Text =
           Localization.Localizable.Messages.LicenseUnactivated.Text;
        textBlockStatusImp.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// An in-process service shows the embedded server label. Otherwise the current server URI is
    /// shown, or Unavailable when it is null, empty or whitespace.
    /// </summary>
    private void RefreshServerLabel(ServerMonitoringInfo serverInfo)
    {
        if (JaldaLinContext.ProductServiceType == ProductServiceType.InProc)
            textBlockServerVal.Text = Localization.Localizable.Strings.EmbeddedServer;
        else
        {
            string serverUri = JaldaLinContext.Client.Servers.CurrentServerUri;

            if (!string.IsNullOrWhiteSpace(serverUri))
                textBlockServerVal.Text = serverUri;
            else
                textBlockServerVal.Text = Localization.Localizable.Strings.Unavailable;
        }
    }

    #endregion

    #region Button Methods

    /// <summary>
    /// Shows or hides every detail row together; the modules hyperlink is disabled rather than
    /// hidden, so it cannot be clicked while the rows are hidden.
    /// </summary>
    private void ShowValues(bool b)
    {
        Visibility visibility = b ? Visibility.Visible : Visibility.Hidden;

        labelUser.Visibility              = visibility;
        labelOrganization.Visibility      = visibility;
        labelKey.Visibility               = visibility;
        labelExpirationDate.Visibility    = visibility;
        labelClientLimit.Visibility       = visibility;
        textBlockUserVal.Visibility       = visibility;
        textBlockOrganizationVal.Visibility = visibility;
        panelKey.Visibility               = visibility;
        textBlockKeyVal.Visibility        = visibility;
        buttonCopy.Visibility             = visibility;
        textBlockExpirationDateVal.Visibility = visibility;
        textBlockClientLimitVal.Visibility  = visibility;
        labelTier.Visibility              = visibility;
        textBlockTierVal.Visibility       = visibility;
        labelRestrictions.Visibility      = visibility;
        textBlockRestrictionsVal.Visibility = visibility;
        hyperlinkLicensedModules.IsEnabled  = b;
        textBlockLicensedModules.Visibility = visibility;
        labelLicensedModules.Visibility   = visibility;
    }

    /// <summary>
    /// Used after a failed refresh so that no licensing action is offered against stale data; the
    /// close button is left alone.
    /// </summary>
    private void DisableAllButtons()
    {
        buttonLicenseOffline.Visibility  = Visibility.Hidden;
        buttonActivateOnline.Visibility  = Visibility.Hidden;
        buttonLicenseOnline.Visibility   = Visibility.Hidden;
        buttonActivateOffline.Visibility = Visibility.Hidden;
        buttonDeactivate.Visibility      = Visibility.Hidden;
        buttonChangeLicense.Visibility   = Visibility.Hidden;
        buttonUpdateLicense.Visibility   = Visibility.Hidden;
    }

    /// <summary>
    /// Each button is set explicitly to visible or hidden, so the result does not depend on an
    /// earlier refresh. Without a key and without activation only offline licensing is offered. A
    /// key enables change and deactivate, and an activated key also enables update.
    /// </summary>
    private void RefreshButtons(LicenseInfo2 licenseInfo)
    {
        // In a cloud deployment, a license tier of 4 suppresses the activate and deactivate
        // buttons, while change and update stay available.
        bool isCloudTenant = JaldaLinContext.IsCloudDeployment && licenseInfo?.License?.Tier == 4;

        if (!licenseInfo.IsActivated && string.IsNullOrEmpty(licenseInfo.LicenseKey))
            buttonLicenseOffline.Visibility = Visibility.Visible;
        else
            buttonLicenseOffline.Visibility = Visibility.Hidden;

        if (IsActivateButtonVisible(licenseInfo))
        {
            buttonActivateOnline.Visibility  = isCloudTenant ? Visibility.Hidden : Visibility.Visible;
            buttonActivateOffline.Visibility = isCloudTenant ? Visibility.Hidden : Visibility.Visible;
        }
        else
        {
            buttonActivateOnline.Visibility  = Visibility.Hidden;
            buttonLicenseOnline.Visibility   = Visibility.Hidden;
            buttonActivateOffline.Visibility = Visibility.Hidden;
        }

        if (!string.IsNullOrEmpty(licenseInfo.LicenseKey))
            buttonDeactivate.Visibility = isCloudTenant ? Visibility.Hidden : Visibility.Visible;
        else
            buttonDeactivate.Visibility = Visibility.Hidden;

        if (!string.IsNullOrEmpty(licenseInfo.LicenseKey))
            buttonChangeLicense.Visibility = Visibility.Visible;
        else
            buttonChangeLicense.Visibility = Visibility.Hidden;

        if (licenseInfo.IsActivated && !string.IsNullOrEmpty(licenseInfo.LicenseKey))
            buttonUpdateLicense.Visibility = Visibility.Visible;
        else
            buttonUpdateLicense.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Activation is offered only for a license that has a key, is not yet activated and is not
    /// expired without a grace period. An expired license that still has a grace period date
    /// therefore returns true.
    /// </summary>
    private bool IsActivateButtonVisible(LicenseInfo2 licenseInfo)
    {
        if (licenseInfo.IsActivated)
            return false;

        if (string.IsNullOrEmpty(licenseInfo.LicenseKey))
            return false;

        if (licenseInfo.IsExpired &&
           licenseInfo.GracePeriod == DateTime.MinValue)
            return false;

        return true;
    }

    /// <summary>
    /// These handlers only forward to the matching view on LicenseRegistrationControl.
    /// </summary>
    private void buttonActivateOffline_Click(object sender, EventArgs e)
    {
        LicenseRegistrationControl.ShowActivateOffline();
    }

    private void buttonActivateOnline_Click(object sender, EventArgs e)
    {
        LicenseRegistrationControl.ShowActivateOnline();
    }

    private void buttonDeactivate_Click(object sender, EventArgs e)
    {
        LicenseRegistrationControl.ShowDeactivate();
    }

    private void buttonExtend_Click(object sender, EventArgs e)
    {
        LicenseRegistrationControl.ShowExtend();
    }

    private void buttonLicenseOffline_Click(object sender, EventArgs e)
    {
        LicenseRegistrationControl.ShowLicenseOffline();
    }

    private void buttonLicenseOnline_Click(object sender, EventArgs e)
    {
        LicenseRegistrationControl.ShowLicenseOnline();
    }

    private void buttonClose_Click(object sender, EventArgs e)
    {
        LicenseRegistrationControl.CloseControl();
    }

    private void buttonChangeLicense_Click(object sender, EventArgs e)
    {
        LicenseRegistrationControl.ShowChangeLicense();
    }

    private void linkLabelLicensedModules_LinkClicked(object sender, RoutedEventArgs e)
    {
        LicenseRegistrationControl.ShowExtend();
    }

    /// <summary>
    /// Copies whatever key text is displayed; the button is hidden when there is no key.
    /// </summary>
    private void buttonCopy_Click(object sender, EventArgs e)
    {
        Clipboard.SetText(textBlockKeyVal.Text);
    }

    /// <summary>
    /// UseShellExecute lets the shell open the address in the default browser; with it false,
    /// Process.Start would try to run the address as an executable.
    /// </summary>
    private void linkLabelRMURL_LinkClicked(object sender, RoutedEventArgs e)
    {
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
        {
            FileName = "https://store.vendor.example/products/reportminer-express",
            UseShellExecute = true
        });
    }

    #endregion
}
