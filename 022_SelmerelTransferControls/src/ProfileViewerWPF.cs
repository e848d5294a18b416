/*
 * Hosts one profile view at a time inside profileGrid, chosen by ViewType: transfer info, data
 * quality, field profile or record-level detail. Setting FilePath reads the log file through
 * TransferLogReader and keeps its document info and profile; for record-log and field-statistics
 * files it also switches mode and view at once. Each ViewType or ViewData assignment calls
 * ShowData, which builds a new child control. ShowControl detaches and cleans the previous child
 * before adding the new one. A DetailRequested event from a child switches to the record-detail
 * view.
 */
#nullable enable
using System;
using System.ComponentModel;

using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Log;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// This is a UI component used to display two views: TransferInfo and DataQuality.
    /// </summary>
    public partial class ProfileViewerWPF : BaseUserControlWPF, ICleanable
    {
        // Values of FieldProfileSourceField and FieldProfileDestinationField will be different when 2 source field profile tabs are open.
        internal string? FieldProfileSourceField { get; set; }

        internal string? FieldProfileDestinationField { get; set; }

        internal string? SearchKeyword { get; set; }

        private System.Windows.Controls.Control? _CurrentControl;

        private string? _FilePath;

        /// <summary>
        /// Filter applied to RecordLevelDetail
        /// </summary>
        private LogFilter? _LogFilter;

        /// <summary>
        /// ShowData sets Enabled on this on every call, so it must be assigned before ViewType,
        /// ViewData or FilePath is first set.
        /// </summary>
        internal ISelmerelBarTextBoxCommand _SearchTextBox;

        private ViewData _ViewData;

        private ViewType _ViewType;

        internal DataQualityMode DataQualityMode { get; private set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string? FilePath
        {
            get { return _FilePath; }
            set
            {
                _FilePath = value;
                ReadProfile();
            }
        }

        private DataProfile? Profile { get; set; }

        /// <summary>
        /// Document information containing profile date and times of the Profile-Exe.
        /// </summary>
        internal DocumentInfo Info { get; set; }

        private TransferLogReader? Reader { get; set; }

        /// <summary>
        /// Every assignment to this or to ViewData rebuilds the shown control, even when the value
        /// is unchanged.
        /// </summary>
        internal ViewType ViewType
        {
            get { return _ViewType; }
            set
            {
                _ViewType = value;
                ShowData();
            }
        }

        internal ViewData ViewData
        {
            get { return _ViewData; }
            set
            {
                _ViewData = value;
                ShowData();
            }
        }

        /// <summary>
        /// Allow data flow profile to show field profile
        /// </summary>
        public bool EligibleForFieldProfile
        {
            // False until a profile has been read, and also false when the source is a query and
            // the source side is shown.
            get
            {
                if (Info == null) return false;
                return !(Info.SourceType == "Query" && ViewData == ViewData.Source);
            }
        }

        /// <summary>
        /// Record-level views are offered only outside the two data flow modes.
        /// </summary>
        public bool EligibleForRecordLevelDetails
        {
            get
            {
                return (ProfileMode != ProfileMode.DataFlowProfile &&
                        ProfileMode != ProfileMode.DataFlowRecordLevelLog);
            }
        }

        /// <summary>
        /// Also excludes tree-mapper transfers. Info is read without a null check, so a profile
        /// must be loaded first.
        /// </summary>
        public bool EligibleForExportingSourceRecords
        {
            get
            {
                return (Info.MapperType != "TreeMapper" &&
                        ProfileMode != ProfileMode.DataFlowProfile &&
                        ProfileMode != ProfileMode.DataFlowRecordLevelLog);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LogFilter LogFilter
        {
            // With no filter set, each read returns a new filter at Information level, and the
            // stored field stays null.
            get { return _LogFilter ?? new LogFilter { LogLevel = LogLevelType.Information }; }
            set
            {
                // Setting a filter shows the record detail view for it at once, without changing
                // ViewType.
                _LogFilter = value;

                ShowRecordDetail(value);
            }
        }

        [Browsable(false)]
        public bool IsRegularExpression { get; set; }

        public ProfileMode ProfileMode { get; set; }

        public ProfileViewerWPF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A WPF control is never disposed, as in DocumentWindowBaseWPF.
        /// </summary>
        public bool IsDisposed => false;

        /// <summary>
        /// Detaches and cleans the current child the same way ShowControl does before a swap.
        /// </summary>
        public void Clean()
        {
            if ((_CurrentControl as IProfileViewControl) is IProfileViewControl c)
            {
                c.DetailRequested -= ProfileViewer_DetailRequested;
            }

            if (_CurrentControl as ICleanable is ICleanable d)
            {
                d.Clean();
            }
        }

        private void ShowData()
        {
            switch (ViewType)
            {
                case ViewType.TransferInfo:
                    ShowTransferInfo();
                    break;
                case ViewType.DataQuality:
                    ShowDataQuality();
                    break;
                case ViewType.FieldProfile:
                    // An ineligible field profile falls back to transfer info. That assignment
                    // re-enters ShowData, which shows the transfer info and sets the search box,
                    // so this call just returns.
                    if (!EligibleForFieldProfile)
                    {
                        ViewType = ViewType.TransferInfo;
                        return;
                    }
                    ShowFieldProfile();
                    break;
                case ViewType.RecordDetail:
                    ShowRecordDetail();
                    break;
            }

            // The search box can be used only in the record detail view.
            _SearchTextBox.Enabled = ViewType == ViewType.RecordDetail;
        }

        internal void ShowRecordDetail()
        {
            ShowRecordDetail(null);
        }

        // Often we need to refresh the view without filter -- so changing from Transfer Info tab to Record Detail tab
        // means that we want to show all records initially instead of the filtered ones.Filter is passed only when
        // we need a specific detail as needed by rows with Details link on Transfer Info page. 
        internal void ShowRecordDetail(LogFilter? filter)
        {
            nbProfile.Text = Selmerel.Localization.Localizable.Strings.RecordLevelInformation;

            // A new control is created on each call. ShowControl cleans the old one first, and
            // then ShowData loads the log file with the given filter, which may be null.
            var rlinfo = new RecordLevelDetailWPF();
            ShowControl(rlinfo);

            rlinfo.ShowData(FilePath!, filter!);
        }

        private void ShowFieldProfile()
        {
            // The header is the localized title followed by the side name.
            nbProfile.Text = $"{Selmerel.Localization.Localizable.Strings.FieldLevelDataProfile}{ViewData}";
            var objInfo = new FieldProfileControlWPF();

            // Each side remembers its own field, and null lets FieldProfileControlWPF pick its
            // default field.
            string? fieldName = (ViewData == ViewData.Source ? FieldProfileSourceField : FieldProfileDestinationField);
            ShowControl(objInfo);
            objInfo.ShowData(Profile!, ViewData, fieldName);
        }

        private void ShowDataQuality()
        {
            nbProfile.Text = Selmerel.Localization.Localizable.Strings.DataQuality;

            var dq = new DataQualityProfileWPF();
            ShowControl(dq);
            dq.ShowData(Profile!, ViewData);
        }

        private void ShowTransferInfo()
        {
            var ti = new TransferInfoWPF();

            // Hide "Transfer info" allow open record-level log immidiatly.
            if (ProfileMode == ProfileMode.DataFlowProfile ||
                ProfileMode == ProfileMode.DataFlowRecordLevelLog)
            {
                ti.DontShowTransferInfo = true;
            }

            nbProfile.Text = Selmerel.Localization.Localizable.Strings.TransferInformation;

            ShowControl(ti);
            ti.ShowData(Reader!);
        }

        /// <summary>
        /// Only the current child has DetailRequested wired up. The old child is unsubscribed and
        /// cleaned before removal, and profileGrid then holds only the new control.
        /// </summary>
        private void ShowControl(System.Windows.Controls.Control control)
        {
            if (_CurrentControl is not null)
            {
                if (_CurrentControl as IProfileViewControl is IProfileViewControl c)
                {
                    c.DetailRequested -= ProfileViewer_DetailRequested;
                }

                if (_CurrentControl as ICleanable is ICleanable d)
                {
                    d.Clean();
                }
            }

            if (control is IProfileViewControl fieldProfile)
            {
                fieldProfile.DetailRequested += ProfileViewer_DetailRequested;
            }

            _CurrentControl = control;
            this.profileGrid.Children.Clear();
            this.profileGrid.Children.Add(_CurrentControl);
        }

        private void ProfileViewer_DetailRequested(object sender, DetailRequestedEventArgs e)
        {
            // An Xml destination gets a message box instead, and the shown view stays as it is.
            if (Info.DestinationType == "Xml")  // better show unsupported for any xml destination
            {
                InfoBoxWPF.ShowMessage("Record level details for the Xml destination is not supported.");
                return;
            }

            ShowRecordDetail(e.Filter!);
            ViewType = ViewType.RecordDetail;
        }

        private void ReadProfile()
        {
            // Any failure while reading the file or switching views is shown in an error box. If
            // the reader cannot be created, the earlier Reader, Info and Profile values stay in
            // place.
            try
            {
                using (var reader = new TransferLogReader(FilePath!))
                {
                    Reader = reader;
                    Info = reader.DocumentInfo;
                    Profile = reader.Profile;

                    // Setting ViewType or ViewData here calls ShowData at once; FieldStatistics
                    // switches to FieldProfile before ViewData is changed, so the view is built
                    // twice.
                    switch (Info.PofileType)
                    {
                        // A complete profile only sets the mode; no view is built here until
                        // ViewType or ViewData is set.
                        case ProfileType.Complete:
                            ProfileMode = ProfileMode.Transfer;
                            break;
                        case ProfileType.RecordLog:
                            ProfileMode = ProfileMode.DataFlowRecordLevelLog;
                            ViewType = ViewType.RecordDetail;
                            break;
                        case ProfileType.FieldStatistics:
                            ProfileMode = ProfileMode.DataFlowProfile;
                            ViewType = ViewType.FieldProfile;
                            ViewData = ViewData.Destination;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this, ex);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // The header goes back to its localized default text until a view sets it again.
            nbProfile.Text = Localizable.Controls.ProfileViewer_nbProfile_Text;
        }
    }
}
