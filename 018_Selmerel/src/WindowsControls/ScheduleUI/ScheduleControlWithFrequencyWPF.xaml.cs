/*
 * Hosts a WPF schedule editor that pairs a frequency combo box with a panel holding the editor for
 * the current Schedule. The combo is filled once, at construction, from a fixed list plus entries
 * that depend on the license. Picking an entry maps its localized text to a schedule type, creates
 * a fresh Schedule when the type changes and raises the instance-changed event. In the other
 * direction, RefreshView maps the current Schedule back to a combo entry and swaps the matching
 * child editor into panelHost, giving it that Schedule. Text equality with Strings values is the
 * only link between list entries and schedule types.
 */
using System;
using Selmerel.Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// Interaction logic for ScheduleControlWithFrequencyWPF.xaml
    /// </summary>
    public partial class ScheduleControlWithFrequencyWPF : BaseScheduleControlWPF
    {
        /// <summary>
        /// The child editor built for the current Schedule; it is replaced on every refresh and is
        /// null when no editor applies.
        /// </summary>
        private IScheduleControl _ScheduleControl;

        /// <summary>
        /// Backing value for ShowFrequencyLabel; writing it directly skips the label visibility and
        /// column updates done by the property setter.
        /// </summary>
        public bool _showFrequencyLabel = default;

        public ScheduleControlWithFrequencyWPF()
        {
            InitializeComponent();
            // In design mode the combo stays empty and no load handlers are attached.
            if (DesignMode)
                return;

            // The combo is filled and Daily selected before the selection handler is attached on
            // Loaded, so this first selection creates no schedule.
            FillFrequencyCombo();

            // Combo handlers are attached on Loaded and removed on Unloaded, so they are live only
            // while the control is in the visual tree, and a repeated Loaded after Unloaded does
            // not subscribe them twice.
            Loaded += ScheduleControlWithFrequencyWPF_Loaded;
            Unloaded += ScheduleControlWithFrequencyWPF_Unloaded;           
        }

        private void ScheduleControlWithFrequencyWPF_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            comboBoxFrequency.SelectionChanged += ComboBoxFrequency_SelectedIndexChanged;
            comboBoxFrequency.MouseWheel += ComboBoxFrequency_MouseWheel;
        }

        private void ScheduleControlWithFrequencyWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            comboBoxFrequency.SelectionChanged -= ComboBoxFrequency_SelectedIndexChanged;
            comboBoxFrequency.MouseWheel -= ComboBoxFrequency_MouseWheel;
        }

        /// <summary>
        /// I've added the following handler for the MouseWheel event because before
        /// I ran into a problem where scrolling changed the schedule frequency when
        /// the user was interacting with the time scheduler, this was an undesirable behavior
        /// </summary>
        private void ComboBoxFrequency_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        public bool IsShowingTransfer { get; set; }

        /// <summary>
        /// Initiaze frequency combobox with various frequency types
        /// </summary>
        private void FillFrequencyCombo()
        {
            List<string> frequencies =
                new List<string>
                    {
                        Strings.Once, 
                        Strings.Hourly,
                        Strings.Daily, 
                        Strings.Weekly, 
                        Strings.Monthly, 
                        Strings.WhenFileIsDropped, 
                        Strings.Continuous
                    };

            // The seven base entries come first, in this order, and any licensed extras are
            // appended after them.
            comboBoxFrequency.ItemsSource = FilterLicensedFrequencies(frequencies.ToArray());
            // Daily is the default selection; it is also the choice that is restored if nothing
            // else selects an entry.
            comboBoxFrequency.SelectedItem = Strings.Daily;
        }

        ///<summary>
        /// Append the frequencies allowed by the current license to the given ones.
        /// </summary>
        /// <returns>Filtered frequencies.</returns>
        private string[] FilterLicensedFrequencies(string[] freqs)
        {
            // The input is copied in its order, and each licensed extra is appended at most once.
            // For example, a plan that is not QA or experimental, with EDIConnect licensed but
            // neither Submission nor ModuleReportMiner, yields the seven base entries followed by
            // AS2Listener, eight in all.
            List<string> allowedFrequencies = new List<string>();

            foreach (var freq in freqs)
            {
                allowedFrequencies.Add(freq);
            }

            var currentPlan = JaldaLinContext.Client.LicenseManager.CurrentPackage;
            if (currentPlan.IsItemLicensed("Submission"))
            {
                allowedFrequencies.Add(Strings.Submission);
            }

            //since run on email drop can only be scheduled as part of a recipe, its only available for licensed customers
            if (currentPlan.IsQaOrExperimental || currentPlan.IsItemLicensed("ModuleReportMiner"))
            {
                allowedFrequencies.Add(Strings.WatchEmailInbox);
            }

            if (currentPlan.IsItemLicensed("EDIConnect"))
            {
                allowedFrequencies.Add(Strings.AS2Listener);
            }

            return allowedFrequencies.ToArray();
        }

        /// <summary>
        /// Show frequencycombobox occupying 2 columns and auto adjust.
        /// </summary>
        public void AdjustComboBox()
        {
            // The combo spans its own column and the next one.
            Grid.SetColumnSpan(comboBoxFrequency, 2);
        }

        /// <summary>
        /// Do not show file drop frequency option
        /// </summary>
        public void HideFileDroppedSchedule()
        {
            // Replacing ItemsSource can clear the selection. Saving the item first and assigning
            // it back keeps the user's choice when it is still in the list.
            var selectedFrequency = comboBoxFrequency.SelectedItem;
            // The filter uses the current items, so entries added for the license are kept and
            // only the file-drop entry is removed.
            comboBoxFrequency.ItemsSource = comboBoxFrequency.Items.Cast<string>().Where(freq => freq != Strings.WhenFileIsDropped).ToArray();
            comboBoxFrequency.SelectedItem = selectedFrequency;
        }

        /// <summary>
        /// On Selected index change assign instance according to freqency selected
        /// This event is mainly fired when client clicks on combo box
        /// </summary>
        private void ComboBoxFrequency_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While _Refreshing is set, the handler returns at once, so no new schedule is created
            // from that selection change.
            if (_Refreshing) return; 
            // A null selection, which can happen while the item list is being replaced, changes
            // nothing.
            if (comboBoxFrequency.SelectedItem == null) return;

            Type newScheduleType = null;
            // Each branch matches the selected text against a localized string; every combo entry
            // maps to exactly one schedule type.
            string selectedFrequency = comboBoxFrequency.SelectedItem.ToString();
            if (selectedFrequency == Strings.Once)
            {
                newScheduleType = typeof (RunOnceSchedule);
            }
            else if (selectedFrequency == Strings.Hourly)
            {
                newScheduleType = typeof (HourlySchedule);
            }
            else if (selectedFrequency == Strings.Daily)
            {
                newScheduleType = typeof (DailySchedule);
            }
            else if (selectedFrequency == Strings.Weekly)
            {
                newScheduleType = typeof (WeeklySchedule);
            }
            else if (selectedFrequency == Strings.Monthly)
            {
                newScheduleType = typeof (MonthlySchedule);
            }
            else if (selectedFrequency == Strings.WatchEmailInbox)
            {
                newScheduleType = typeof (RunOnEmailDropSchedule);
            }
            else if (selectedFrequency == Strings.WhenFileIsDropped)
            {
                newScheduleType = typeof (RunOnFileDropSchedule);
            }
            else if (selectedFrequency == Strings.Continuous)
            {
                newScheduleType = typeof (RunContinuouslySchedule);
            }
            else if (selectedFrequency == Strings.Submission)
            {
                newScheduleType = typeof(RunOnSubmissionSchedule);
            }
            else if (selectedFrequency == Strings.AS2Listener)
            {
                newScheduleType = typeof(AS2ListenerSchedule);
            }

            // A new instance is created only when the type differs, so choosing the entry that is
            // already shown keeps the existing Schedule and its settings. For example, going from
            // Daily to Weekly replaces a DailySchedule with a default WeeklySchedule.
            if (Schedule == null || Schedule.GetType() != newScheduleType)
            {
                Schedule = (Schedule)Activator.CreateInstance(newScheduleType);
                // The event is raised after Schedule is assigned, so listeners read the new
                // instance.
                RaiseInstanceChangedEvent();
            }
        }

        /// <summary>
        /// Set radio button which is mapped to schedules frequency
        /// </summary>
        private void SetRadioButton()
        {
            // With no Schedule, the combo keeps whatever entry it shows.
            if (Schedule == null) return;

            // This is the reverse of the selection handler's mapping. A Schedule of a type with no
            // branch here, such as RealTimeJobScheduleRest, leaves the current combo entry
            // unchanged.
            if (Schedule is RunOnceSchedule)
            {
                comboBoxFrequency.SelectedItem = Strings.Once;
            }
            else if (Schedule is HourlySchedule)
            {
                comboBoxFrequency.SelectedItem = Strings.Hourly;
            }
            else if (Schedule is DailySchedule)
            {
                comboBoxFrequency.SelectedItem = Strings.Daily;
            }
            else if (Schedule is WeeklySchedule)
            {
                comboBoxFrequency.SelectedItem = Strings.Weekly;
            }
            else if (Schedule is MonthlySchedule)
            {
                comboBoxFrequency.SelectedItem = Strings.Monthly;
            }
            else if (Schedule is RunOnSubmissionSchedule)
            {
                comboBoxFrequency.SelectedItem = Strings.Submission;
            }
            else if (Schedule is RunOnEmailDropSchedule)
            {
                comboBoxFrequency.SelectedItem = Strings.WatchEmailInbox;
            }
            else if (Schedule is RunOnFileDropSchedule)
            {
                comboBoxFrequency.SelectedItem = Strings.WhenFileIsDropped;
            }
            else if (Schedule is RunContinuouslySchedule)
            {
                comboBoxFrequency.SelectedItem = Strings.Continuous;
            }
            else if (Schedule is AS2ListenerSchedule)
            {
                comboBoxFrequency.SelectedItem = Strings.AS2Listener;
            }
        }

        /// <summary>
        /// Refresh contents of controls
        /// </summary>
        protected override void RefreshView()
        {
            // WPF elements may only be touched on the thread that owns them, so a call from
            // another thread is run synchronously through the Dispatcher.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(PerformRefreshView);
                return;
            }

            PerformRefreshView();
        }

        private void PerformRefreshView()
        {
            // The combo entry is synced before the child editor is rebuilt. Both steps read the
            // same Schedule.
            SetRadioButton();
            SetScheduleControl();
        }

        /// <summary>
        /// Create a new schedule control as per schedule type and show its UI
        /// </summary>
        private void SetScheduleControl()
        {
            // A new editor instance is built on every refresh, even when the schedule type has not
            // changed.
            _ScheduleControl = GetControl(Schedule);

            // The transfer flag is passed only to the file-drop editor, before it receives its
            // Schedule.
            if (_ScheduleControl is RunOnFileDropScheduleControlWPF fileDropControl)
            {
                fileDropControl.IsShowingTransfer = IsShowingTransfer;
            }

            // A null control (no schedule, NullSchedule, or an unexpected type) leaves the panel empty.
            if (_ScheduleControl is not System.Windows.Controls.UserControl control)
            {
                panelHost.Children.Clear();
                return;
            }
           

            // The child editor receives the same Schedule reference this control holds.
            _ScheduleControl.Schedule = Schedule;

            groupBox1.Visibility = _ScheduleControl != null
                                       ? System.Windows.Visibility.Visible
                                       : System.Windows.Visibility.Visible;

            // Clearing first keeps at most one child editor in panelHost.
            panelHost.Children.Clear();

            panelHost.Children.Add(control);
        }


        public bool ShowFrequencyLabel
        {
            get => _showFrequencyLabel;
            set
            {
                _showFrequencyLabel = value;
                // Hidden, unlike Collapsed, keeps the label's layout space.
                FrequencyLabel.Visibility = _showFrequencyLabel ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                // With the label shown, the combo sits in column 1 beside it; with the label
                // hidden, the combo moves to column 0.
                Grid.SetColumn(comboBoxFrequency, _showFrequencyLabel ? 1 : 0);
            }
        }

        /// <summary>
        /// Get control as per the schdule type
        /// </summary>
        /// <param name="schedule"></param>
        /// <returns></returns>
        private IScheduleControl GetControl(Schedule schedule)
        {
            // No schedule or a NullSchedule means no panel and no error; only types not listed
            // below show an error.
            if (schedule is null or NullSchedule)
            {
                return null;
            }

            // Checks run in this order, and the first matching type decides which editor is
            // created.
            if (schedule is RunOnceSchedule)
            {
                return new RunOnceScheduleControlWPF();
            }
            else if (schedule is HourlySchedule)
            {
                return new HourlyScheduleControlWPF();
            }
            else if (schedule is DailySchedule)
            {
                return new DailyScheduleControlWPF();
            }
            else if (schedule is WeeklySchedule)
            {
                return new WeeklyScheduleControlWPF();
            }
            else if (schedule is MonthlySchedule)
            {
                return new MonthlyScheduleControlWPF();
            }
            else if (schedule is RunOnSubmissionSchedule)
            {
                return new RunOnSubmissionScheduleControlWPF();
            }
            else if (schedule is RunOnEmailDropSchedule)
            {
                return new RunOnEmailDropScheduleControlWPF();
            }
            else if (schedule is RunOnFileDropSchedule)
            {
                return new RunOnFileDropScheduleControlWPF();
            }
            else if (schedule is RealTimeJobScheduleRest)
            {
                // This schedule type has an editor here but no combo entry.
                return new RealTimeJobScheduleControlWPF();
            }
            else if (schedule is RunContinuouslySchedule)
            {
                return new RunContinuouslyScheduleControlWPF();
            }
            else if (schedule is AS2ListenerSchedule)
            {
                return new AS2ListenerScheduleControlWPF();
            }
            else
            {
                // The unexpected type is reported to the user by its runtime type name, and null
                // is returned so the panel is cleared.
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.Error_UnexpectedScheduleTypeP0Encountered.Text, schedule.GetType().Name));
                return null;
            }

        }

        /// <summary>
        /// Commit Time Changes
        /// </summary>
        public void CommitTimeChanges()
        {
            // Removing keyboard focus makes the focused editor lose focus, so a binding that
            // updates its source on lost focus writes out the pending text.
            System.Windows.Input.Keyboard.ClearFocus();
        }
    }
}
