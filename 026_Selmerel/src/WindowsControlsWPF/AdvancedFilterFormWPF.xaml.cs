/*
 * A dialog that fills its filter controls when it loads: servers, HTTP methods, status codes and
 * client IPs, with both content-type selectors set to All. Each list starts with an "All" entry
 * and normally selects index 0. Each list is filled inside its own try/catch that shows an error
 * box, so one failing source leaves the other lists usable. getAdvancedFilter then copies the
 * current selections into a new DashboardAdvancedFilterInfo, keeping that class's empty defaults
 * for blank response size and URL. ServerHealthInfos must be assigned before the window loads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.VisualizationDashboard;
using Selmerel.WindowsControls;


namespace Selmerel.WindowsControlsWPF
{
    /// <summary>
    /// Interaction logic for AdvancedFilterFormWPF.xaml
    /// </summary>
    public partial class AdvancedFilterFormWPF : OKCancelDialogFormWPF
    {
        /// <summary>
        /// Read only when the window loads; if it is still null then, the server list holds only
        /// its "All" entry and an error is shown.
        /// </summary>
        public ServerHealthInfo[] ServerHealthInfos { get; set; }

        public AdvancedFilterFormWPF()
        {
            InitializeComponent();
            // Filling is deferred to Loaded so that properties assigned after construction, such
            // as ServerHealthInfos, are already in place.
            Loaded += AdvancedFilterForm_Load;
        }
        private void InitUI()
        {
            FillServerList();
            FillRequestMethodList();
            FillResponseStatusList();
            FillIPList();
            FillEnumComboBoxes();
        }

        private void FillEnumComboBoxes()
        {
            // Both selectors use RequestContentType because the filter info stores the request and
            // response types as that same enum.
            this.enumComboBoxRequestContentType.EnumType = typeof(RequestContentType);
            this.enumComboBoxRequestContentType.CurrentEnumValue = RequestContentType.All;

            this.enumComboBoxReponseContentType.EnumType = typeof(RequestContentType);
            this.enumComboBoxReponseContentType.CurrentEnumValue = RequestContentType.All;
        }

        /// <summary>
        /// Builds a new object on each call, so separate calls return independent snapshots of the
        /// dialog.
        /// </summary>
        public DashboardAdvancedFilterInfo getAdvancedFilter()
        {
            var advancedFilter = new DashboardAdvancedFilterInfo();
            HandleAdvancedFilter(advancedFilter);

            return advancedFilter;
        }

        private void HandleAdvancedFilter(DashboardAdvancedFilterInfo advancedFilter)
        {
            SetAdvancedFilter(advancedFilter);
            SetAdvancedFilterResponseSize(advancedFilter);
            SetAdvancedFilterURL(advancedFilter);
        }

        private void SetAdvancedFilter(DashboardAdvancedFilterInfo advancedFilter)
        {
            // The as-casts give null when nothing is selected, which replaces the filter's "All"
            // defaults with null.
            advancedFilter.ServerName = this.comboBoxServerName.SelectedItem as string;
            advancedFilter.Status = this.comboBoxstatus.SelectedItem as string;
            advancedFilter.RequestMethod = this.comboBoxrequestmethod.SelectedItem as string;
            advancedFilter.RequestContentType = (RequestContentType)this.enumComboBoxRequestContentType.CurrentEnumValue;
            advancedFilter.ResponseContentType = (RequestContentType)this.enumComboBoxReponseContentType.CurrentEnumValue;
            // An empty numeric box counts as a duration of 0.
            advancedFilter.ResponseDuration = (float)(this.numericUpDownRespnseDuration.Value ?? 0);
            advancedFilter.RequestIP = this.comboBoxRequestIP.SelectedItem as string;
        }

        private void SetAdvancedFilterResponseSize(DashboardAdvancedFilterInfo advancedFilter)
        {
            // A blank or whitespace-only box keeps the default empty string; otherwise the trimmed
            // text is used, so "  512 " becomes "512".
            if (!string.IsNullOrEmpty(this.textBoxReponseSize.Text.Trim()))
            {
                advancedFilter.ResponseSize = this.textBoxReponseSize.Text.Trim();
            }
        }

        private void SetAdvancedFilterURL(DashboardAdvancedFilterInfo advancedFilter)
        {
            if (!string.IsNullOrEmpty(this.textBoxURL.Text.Trim()))
            {
                advancedFilter.URL = this.textBoxURL.Text.Trim();
            }
        }

        public bool VerifyAdvancedFilter()
        {
            // True only when both response size and URL hold non-blank text; if either is blank
            // the result is false.
            return !string.IsNullOrEmpty(this.textBoxReponseSize.Text.Trim()) && !string.IsNullOrEmpty(this.textBoxURL.Text.Trim());
        }

        #region Load "All" in comboboxes
        private void FillIPList()
        {
            try
            {
                HandleIPAddresses();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void HandleIPAddresses()
        {
            // The server is queried before "All" is added, so a failure here leaves the IP list
            // empty with no selection while the error is shown.
            var ipAddresses = JaldaLinContext.Client.Servers.Current.GetIPAddressFromRequest();
            this.comboBoxRequestIP.Items.Add("All");

            AddIPAddresses(ipAddresses);

            this.comboBoxRequestIP.SelectedIndex = 0;
        }

        private void AddIPAddresses(IEnumerable<string> ipAddresses)
        {
            foreach (var ipAddress in ipAddresses)
            {
                this.comboBoxRequestIP.Items.Add(ipAddress);
            }
        }

        private void FillRequestMethodList()
        {
            try
            {
                HandleRequestMethods();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void HandleRequestMethods()
        {
            this.comboBoxrequestmethod.Items.Add("All");

            AddHttpMethods();

            this.comboBoxrequestmethod.SelectedIndex = 0;
        }

        private void AddHttpMethods()
        {
            // The list shows enum descriptions rather than member names, and the chosen string
            // goes unchanged into RequestMethod.
            var httpMethods = EnumProcessor.GetDescriptions(typeof(HttpVerb));

            foreach (var httpMethod in httpMethods)
            {
                this.comboBoxrequestmethod.Items.Add(httpMethod);
            }
        }

        private void FillResponseStatusList()
        {
            try
            {
                HandleResponseStatus();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void HandleResponseStatus()
        {
            this.comboBoxstatus.Items.Add("All");

            AddHttpStatusCodes();

            this.comboBoxstatus.SelectedIndex = 0;
        }

        private void AddHttpStatusCodes()
        {
            // Status entries are descriptions of System.Net.HttpStatusCode members, and the chosen
            // text becomes the filter's Status.
            var httpStatusCodes = EnumProcessor.GetDescriptions(typeof(System.Net.HttpStatusCode));

            foreach (var httpStatusCode in httpStatusCodes)
            {
                this.comboBoxstatus.Items.Add(httpStatusCode);
            }
        }

        private void FillServerList()
        {
            try
            {
                FillServerComboBox();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void FillServerComboBox()
        {
            // "All servers" is added before the null check, so a missing ServerHealthInfos leaves
            // that single entry with no selection, and the thrown ServerException is shown by
            // FillServerList.
            this.comboBoxServerName.Items.Add(EnumProcessor.GetDescription(ServerFilter.AllServers));

            if (this.ServerHealthInfos == null)
            {
                throw new ServerException(Selmerel.Localization.Localizable.Messages.ServerIsNotConnected_PleaseConnectToAServer.Text);
            }

            AddServerNames();

            this.comboBoxServerName.SelectedIndex = 0;
        }

        private void AddServerNames()
        {
            // Server names are added in array order after the "All servers" entry, so index 0
            // always stays the unfiltered choice.
            foreach (ServerHealthInfo sessionInfo in this.ServerHealthInfos)
            {
                this.comboBoxServerName.Items.Add(sessionInfo.ServerName);
            }
        }
        #endregion
        private void AdvancedFilterForm_Load(object sender, EventArgs e)
        {
            InitUI();
        }
    }
}
