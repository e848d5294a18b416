/*
 * A WPF control that edits a ServerDiagnosticOptions object held in CurrentInstance through three
 * checkboxes and a retention-days text box. Change handlers are attached when the control loads
 * and removed when it unloads. They write each user edit straight into the options object and set
 * AnyChanges. RefreshView copies the model into the controls while _Suspended is set, so those
 * programmatic writes are not echoed back, and then clears AnyChanges. It also disables every
 * input when no current server name is available.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public partial class ServerDiagnosticOptionsControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// While true, every change handler returns at once, so values written by RefreshView are
        /// not copied back and do not count as edits.
        /// </summary>
        bool _Suspended;
        /// <summary>
        /// Set by each accepted user edit and cleared at the end of RefreshView, so it means the
        /// model was edited since the last refresh.
        /// </summary>
        public bool AnyChanges;

        public ServerDiagnosticOptionsControlWPF()
        {
            InitializeComponent();
            // Subscribing in Loaded and unsubscribing in Unloaded pairs each attach with a detach,
            // so a control that loads again is subscribed once rather than twice.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            checkBoxTrackDBConnections.Click += CheckBoxTrackDBConnections_CheckedChanged;
            checkBoxTrackFilleStreams.Click += CheckBoxTrackFileStreams_CheckedChanged;
            checkBoxEnableExceptionLogging.Click += CheckBoxEnableExceptionLogging_CheckedChanged;
            textBoxExceptionLogRetentionDays.TextChanged += TextBoxExceptionLogRetentionDays_TextChanged;
        }

        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            checkBoxTrackDBConnections.Click -= CheckBoxTrackDBConnections_CheckedChanged;
            checkBoxTrackFilleStreams.Click -= CheckBoxTrackFileStreams_CheckedChanged;
            checkBoxEnableExceptionLogging.Click -= CheckBoxEnableExceptionLogging_CheckedChanged;
            textBoxExceptionLogRetentionDays.TextChanged -= TextBoxExceptionLogRetentionDays_TextChanged;
        }

        public ServerDiagnosticOptions DiagnosticOptions
        {
            // Uses an as cast, so this yields null whenever CurrentInstance holds a different
            // type.
            get => CurrentInstance as ServerDiagnosticOptions;
            set => CurrentInstance = value;
        }

        void CheckBoxTrackFileStreams_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;

            // IsChecked is a bool?, so an indeterminate (null) state is stored as false.
            DiagnosticOptions.TrackFileStreams = checkBoxTrackFilleStreams.IsChecked.GetValueOrDefault();
            AnyChanges = true;
        }

        void CheckBoxTrackDBConnections_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;

            DiagnosticOptions.TrackDBConnections = checkBoxTrackDBConnections.IsChecked.GetValueOrDefault();
            AnyChanges = true;
        }

        void CheckBoxEnableExceptionLogging_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;

            DiagnosticOptions.EnableExceptionLogging = checkBoxEnableExceptionLogging.IsChecked.GetValueOrDefault();
            AnyChanges = true;
        }

        void TextBoxExceptionLogRetentionDays_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;

            // Unparseable text such as "", "3a" or a value beyond int range leaves the model and
            // AnyChanges unchanged, while "30" stores 30.
            if (int.TryParse(textBoxExceptionLogRetentionDays.Text, out var value))
            {
                DiagnosticOptions.ExceptionLogRetentionLimitInDays = value;
                AnyChanges = true;
            }
        }

        protected override void RefreshView()
        {
            try
            {
                // Setting Text below raises TextChanged, which this flag makes the handler ignore.
                _Suspended = true;

                checkBoxTrackFilleStreams.IsChecked = DiagnosticOptions.TrackFileStreams;
                checkBoxTrackDBConnections.IsChecked = DiagnosticOptions.TrackDBConnections;
                checkBoxEnableExceptionLogging.IsChecked = DiagnosticOptions.EnableExceptionLogging;
                textBoxExceptionLogRetentionDays.Text = DiagnosticOptions.ExceptionLogRetentionLimitInDays.ToString();

                // A missing server name counts as server down, and the inputs are then disabled.
                if (IsServerDown())
                {
                    checkBoxTrackDBConnections.IsEnabled = false;
                    checkBoxTrackFilleStreams.IsEnabled = false;
                    checkBoxEnableExceptionLogging.IsEnabled = false;
                    textBoxExceptionLogRetentionDays.IsEnabled = false;
                }
            }
            finally
            {
                // Because this runs in finally, the flag is cleared even if reading the model
                // throws; otherwise every later user edit would be ignored.
                _Suspended = false;
            }

            // Cleared only after the controls match the model.
            AnyChanges = false;
        }

        protected bool IsServerDown()
        {
            // The null-conditional chain treats a missing Servers, Current, ServerInfo or
            // ServerName the same way: as down.
            if (JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null)
                return true;
            return false;
        }

        protected override void LocalizeStrings()
        {
            checkBoxTrackDBConnections.Content = Localizable.Controls.ServerDiagnosticOptions_trackDbConnections_Text;
            checkBoxTrackFilleStreams.Content = Localizable.Controls.ServerDiagnosticOptions_trackFileStreams_Text;
            checkBoxEnableExceptionLogging.Content = "Enable exception logging";
            base.LocalizeStrings();
        }
    }
}
