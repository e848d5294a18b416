using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// Holds the start-up type and transaction settings of a real-time schedule. The WinForms
    /// copy's trigger-specific editors have no WPF copy.
    /// </summary>
    public class RealTimeJobScheduleControlWPF : BaseUserControlWPF, IScheduleControl
    {
        private readonly Label label1 = new Label();
        private readonly EnumComboBoxWPF comboBoxStartupType = new EnumComboBoxWPF { Margin = new Thickness(4), MinWidth = 200 };
        private readonly CheckBox checkBoxUseTransaction = new CheckBox { Margin = new Thickness(4) };
        private RealTimeScheduleBase _Schedule;
        private bool _Suspended;

        public RealTimeJobScheduleControlWPF()
        {
            var startupPanel = new StackPanel { Orientation = Orientation.Horizontal };
            startupPanel.Children.Add(label1);
            startupPanel.Children.Add(comboBoxStartupType);
            var panel = new StackPanel { Margin = new Thickness(4) };
            panel.Children.Add(startupPanel);
            panel.Children.Add(checkBoxUseTransaction);
            Content = panel;

            comboBoxStartupType.EnumType = typeof(RealTimeJobStartupType);
            // Subscribed only after EnumType is set, so selection changes while the list fills
            // never reach the handler.
            comboBoxStartupType.SelectionChanged += comboBoxStartupType_SelectionChanged;
            checkBoxUseTransaction.Checked += checkBoxUseTransaction_CheckedChanged;
            checkBoxUseTransaction.Unchecked += checkBoxUseTransaction_CheckedChanged;
        }

        /// <summary>
        /// Null or any other schedule type is ignored, and the previous schedule and view stay.
        /// </summary>
        public Schedule Schedule
        {
            get => _Schedule;
            set
            {
                if (value is not RealTimeScheduleBase schedule) return;

                _Schedule = schedule;
                RefreshView();
            }
        }

        protected override void RefreshView()
        {
            if (_Schedule == null) return;
            try
            {
                _Suspended = true;
                checkBoxUseTransaction.IsChecked = _Schedule.UseTransaction;
                comboBoxStartupType.CurrentEnumValue = _Schedule.StartType;
            }
            finally
            {
                _Suspended = false;
            }
        }

        private void comboBoxStartupType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_Suspended || _Schedule == null || comboBoxStartupType.CurrentEnumValue == null) return;

            _Schedule.StartType = (RealTimeJobStartupType)comboBoxStartupType.CurrentEnumValue;
        }

        private void checkBoxUseTransaction_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (_Suspended || _Schedule == null) return;

            _Schedule.UseTransaction = checkBoxUseTransaction.IsChecked == true;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Content = Localizable.Controls.RealTimeJobScheduleControl_label1_Text;
            checkBoxUseTransaction.Content = Localizable.Controls.RealTimeJobScheduleControl_checkBoxUseTransaction_Text;
        }
    }
}
