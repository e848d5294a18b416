/*
 * Asks the user to open a project, create a new one or close, and returns the choice in
 * MessageBoxResult: OK for open, Yes for new and Cancel for close. The button handlers are
 * attached in code during construction, and the captions and message are set through write-only
 * properties. A flag set by the open and new buttons lets OnClosed turn any other way of closing
 * into Cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core.Support;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using MenuItem = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.MenuItem;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
    public partial class FormShowInfoRMxDpProjectToContinueWPF : BaseWindowWpf
    {
        /// <summary>
        /// Set only by the open and new buttons; while it is false, closing reports Cancel.
        /// </summary>
        private bool _resultSelected;

        /// <summary>
        /// The initial OK is replaced by Cancel in OnClosed unless a project button set the flag,
        /// so once the window has closed this default is never the result.
        /// </summary>
        public MessageBoxResult MessageBoxResult { get; set; } = MessageBoxResult.OK;

        public FormShowInfoRMxDpProjectToContinueWPF()
        {
            InitializeComponent();
            CustomInitialization();
            this.Icon = IconManager.GetProductIcon();
        }

        private void CustomInitialization()
        {
            SetEventsToControl();
        }

        public string OpenProjectButtonText
        {
            set
            {
                OpenProjectButton.Content = value;
            }
        }

        public string NewProjectButtonText
        {
            set
            {
                NewProjectButton.Content = value;
            }
        }

        public string CloseButtonText
        {
            set
            {
                CloseButton.Content = value;
            }
        }

        public string ProjectMessageText
        {
            set
            {
                ProjectMessage.Text = value;
            }
        }

        private void SetEventsToControl()
        {
            OpenProjectButton.Click += OpenProjectButton_Click;
            NewProjectButton.Click += NewProjectButton_Click;
            CloseButton.Click += CloseButton_Click;
        }

        /// <summary>
        /// Runs on every close, including the title-bar button; without the flag check, a window
        /// closed that way would keep the default OK and read as an open-project request.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (!_resultSelected)
            {
                MessageBoxResult = MessageBoxResult.Cancel;
            }
        }

        /// <summary>
        /// Leaves the flag false, so OnClosed sets Cancel again and the result stays Cancel.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Cancel;
            Close();
        }

        private void NewProjectButton_Click(object sender, RoutedEventArgs e)
        {
            _resultSelected = true;
            MessageBoxResult = MessageBoxResult.Yes;
            Close();
        }

        private void OpenProjectButton_Click(object sender, RoutedEventArgs e)
        {
            _resultSelected = true;
            MessageBoxResult = MessageBoxResult.OK;
            Close();
        }
    }
}
