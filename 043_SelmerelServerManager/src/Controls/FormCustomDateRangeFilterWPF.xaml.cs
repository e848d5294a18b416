/*
 * Dialog for choosing a start date and an end date in dd/MM/yyyy form, either typed or picked on a
 * calendar. Typing is limited to digits, and each change is reformatted with slashes, parsed, and
 * stored in StartDate or EndDate. A calendar pick goes to whichever date box last had focus. Each
 * valid change checks again that the end is not before the start, and otherwise shows an error and
 * disables OK. OK closes the dialog with a true result only when both boxes parse.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Selmerel.BaseControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager.Controls
{
	public partial class FormCustomDateRangeFilterWPF : OKCancelDialogFormWPF
	{
        /// <summary>
        /// Both dates start at MinValue, so the order check passes until a real date is entered.
        /// </summary>
        public DateTime StartDate = DateTime.MinValue;
        public DateTime EndDate = DateTime.MinValue;
        private TextBox _lastFocusedTextBox;
		public FormCustomDateRangeFilterWPF()
		{
			InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
		}

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            monthCalendar1.SelectedDatesChanged += MonthCalendar1_DateSelected;
            monthCalendar1.GotMouseCapture += MonthCalendar1_GotMouseCapture;
            startDateTextBox.TextChanged += StartDateTextBox_TextChanged;
            endDateTextBox.TextChanged += EndDateTextBox_TextChanged;
            startDateTextBox.PreviewTextInput += DateTextBox_PreviewTextInput;
            endDateTextBox.PreviewTextInput += DateTextBox_PreviewTextInput;
            startDateTextBox.GotFocus += TextBox_GotFocus;
            endDateTextBox.GotFocus += TextBox_GotFocus;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            monthCalendar1.SelectedDatesChanged -= MonthCalendar1_DateSelected;
            monthCalendar1.GotMouseCapture -= MonthCalendar1_GotMouseCapture;
            startDateTextBox.TextChanged -= StartDateTextBox_TextChanged;
            endDateTextBox.TextChanged -= EndDateTextBox_TextChanged;
            startDateTextBox.PreviewTextInput -= DateTextBox_PreviewTextInput;
            endDateTextBox.PreviewTextInput -= DateTextBox_PreviewTextInput;
            startDateTextBox.GotFocus -= TextBox_GotFocus;
            endDateTextBox.GotFocus -= TextBox_GotFocus;
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            _lastFocusedTextBox = sender as TextBox;
        }

        private void MonthCalendar1_DateSelected(object sender, SelectionChangedEventArgs e)
        {
            var selectedDates = monthCalendar1.SelectedDates;

            if (selectedDates.Count > 0)
            {
                // Before either box has had focus, a calendar pick sets the start date.
                if (_lastFocusedTextBox == startDateTextBox || _lastFocusedTextBox == null)
                {
                    StartDate = selectedDates[0];
                    startDateTextBox.Text = StartDate.ToString("dd/MM/yyyy");
                }
                else if (_lastFocusedTextBox == endDateTextBox)
                {
                    EndDate = selectedDates[0];
                    endDateTextBox.Text = EndDate.ToString("dd/MM/yyyy");
                }

                ValidateDateDifference();
            }
        }

        /// <summary>
        /// Releases the mouse capture the calendar takes when a day or month item is clicked, so
        /// the calendar does not hold the mouse after a pick and the next click goes straight to
        /// other controls.
        /// </summary>
        private void MonthCalendar1_GotMouseCapture(object sender, MouseEventArgs e)
        {
            if (e.OriginalSource is UIElement element && (element is CalendarDayButton || element is CalendarItem))
            {
                element.ReleaseMouseCapture();
            }
        }

        private void StartDateTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            startDateTextBox.Text = FormatDateText(startDateTextBox.Text);
            // Reformatting replaces the whole text, so the caret is moved to the end to keep
            // typing going forward.
            startDateTextBox.CaretIndex = startDateTextBox.Text.Length;

            // An incomplete or invalid date only shows the error message; StartDate keeps its
            // previous value.
            if (ValidateDateFormat(startDateTextBox, Messages.PleaseSelectStartDateDDMMYYYY.Text) is DateTime date)
            {
                StartDate = date;
                ValidateDateDifference();
            }
        }

        private void EndDateTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            endDateTextBox.Text = FormatDateText(endDateTextBox.Text);
            endDateTextBox.CaretIndex = endDateTextBox.Text.Length;

            if (ValidateDateFormat(endDateTextBox, Messages.PleaseSelectEndDateDDMMYYYY.Text) is DateTime date)
            {
                EndDate = date;
                ValidateDateDifference();
            }
        }

        private void DateTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex(@"[^0-9]+");
            // Blocks any typed text that contains a non-digit; the slashes are supplied by
            // FormatDateText instead.
            e.Handled = regex.IsMatch(e.Text);
        }

        private void ValidateDateDifference()
        {
            // Equal dates pass, so a range of a single day is valid.
            if (EndDate >= StartDate)
            {
                errorMessage.Visibility = Visibility.Collapsed;
                bitmapButtonOK.IsEnabled = true;
            }
            else
            {
                errorMessage.Content = Messages.StartDateShouldBeGreaterThanEndDate.Text;
                errorMessage.Visibility = Visibility.Visible;
                bitmapButtonOK.IsEnabled = false;
            }
        }

        private DateTime? ValidateDateFormat(TextBox textBox, string error)
        {
            // The parse is exact and uses the invariant culture, so text like 12/34/5678 is
            // formatted correctly but still fails, because 34 is not a month.
            if (DateTime.TryParseExact(textBox.Text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            {
                errorMessage.Content = string.Empty;
                errorMessage.Visibility = Visibility.Collapsed;
                bitmapButtonOK.IsEnabled = true;
                return date;
            }

            errorMessage.Content = error;
            errorMessage.Visibility = Visibility.Visible;
            bitmapButtonOK.IsEnabled = false;
            return null;
        }

        public void SetDates(DateTime startDate, DateTime endDate)
        {
            // The new dates are applied only when both differ from the current ones; if either one
            // matches, neither box is changed.
            if (startDate != StartDate && endDate != EndDate)
            {
                StartDate = startDate;
                startDateTextBox.Text = StartDate.ToString("dd/MM/yyyy");

                EndDate = endDate;
                endDateTextBox.Text = EndDate.ToString("dd/MM/yyyy");
            }
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Both boxes are parsed again, so OK does nothing while either box holds incomplete
            // text, even if the other box's valid parse enabled the button.
            if (ValidateDateFormat(startDateTextBox, Messages.PleaseSelectStartDateDDMMYYYY.Text) == null)
                return;
            if (ValidateDateFormat(endDateTextBox, Messages.PleaseSelectEndDateDDMMYYYY.Text) == null)
                return;
            DialogResult = true;
        }

        private string FormatDateText(string input)
        {
            // Keeps only the digits, then inserts a slash at index 4 and then at index 2, so the
            // first insert does not shift the second: 12345678 becomes 1234/5678 and then
            // 12/34/5678. The cut at 10 characters drops any further digits.
            string digits = Regex.Replace(input, "[^0-9]", "");
            if (digits.Length > 4)
                digits = digits.Insert(4, "/");
            if (digits.Length > 2)
                digits = digits.Insert(2, "/");
            return digits.Substring(0, Math.Min(10, digits.Length));
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            startLabel.Content = Localization.Localizable.Controls.SelectStartDate_startDate_Text;
            endLabel.Content = Localization.Localizable.Controls.SelectEndDate_endDate_Text;
        }
    }
}
