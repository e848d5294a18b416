/*
 * Shows the progress of one FileCopy in a WPF panel. Assigning FileCopy starts a one-second
 * DispatcherTimer. Each tick refreshes the progress bar, the description and the time and percent
 * labels from the copy, and hides the stop button once the copy leaves the Running state. At that
 * point it stops the timer and raises CopyEnded. The stop button and the IDE's FormClosing event
 * both cancel a running copy, but only the stop button raises CopyCancelled.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Selmerel.ServerManager
{
    public partial class FileCopyProgressWPF : BaseUserControlWPF
    {
        /// <summary>
        /// DispatcherTimer ticks on the UI thread, so the tick handler can update controls
        /// directly.
        /// </summary>
        private readonly DispatcherTimer _Timer;

        public FileCopyProgressWPF()
        {
            InitializeComponent();
            _Timer = new DispatcherTimer();
            _Timer.Interval = TimeSpan.FromSeconds(1);
            _Timer.Tick += _Timer_Tick;
            buttonStop.Click += buttonStop_Click;
            IdeManager.Instance.FormClosing += Instance_FormClosing;
        }

        [Browsable(false)]
        public CopyState CopyState
        {
            // CopyState and ErrorInfo read straight through to _FileCopy, so reading them before
            // FileCopy is set throws NullReferenceException.
            get { return _FileCopy.State; }
        }

        [Browsable(false)]
        public ErrorInfo ErrorInfo
        {
            get { return _FileCopy.ErrorInfo; }
        }

        private FileCopy _FileCopy;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FileCopy FileCopy
        {
            get
            {
                return _FileCopy;
            }
            set
            {
                _FileCopy = value;
                // Polling begins as soon as a copy is assigned. Assigning null does not stop the
                // timer; the tick handler simply returns while _FileCopy is null.
                _Timer.Start();
            }
        }

        private void Instance_FormClosing(object sender, CancelEventArgs e)
        {
            FileCopy copy = FileCopy;

            // Only a copy in the Running state is cancelled when the IDE form closes; a finished
            // or unstarted copy is left alone.
            if (copy != null && copy.State == CopyState.Running)
            {
                FileCopy.Cancel();
            }
        }

        public event EventHandler<EventArgs> CopyCancelled;

        public event EventHandler<EventArgs> CopyEnded;

        private void buttonStop_Click(object sender, EventArgs e)
        {
            FileCopy copy = _FileCopy;

            if (copy != null && copy.State == CopyState.Running)
            {
                _FileCopy.Cancel();
            }

            // CopyCancelled is raised even when no copy was running, for example after the copy
            // has already completed.
            CopyCancelled?.Invoke(this, EventArgs.Empty);
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            // While the copy is still None, the labels keep their current text and the timer keeps
            // ticking until the copy starts.
            if (_FileCopy == null || _FileCopy.State == CopyState.None)
            {
                return;
            }

            UpdateValues();

            // Completed, Canceled and Error all count as finished here. The final values have just
            // been shown by UpdateValues, so the timer stops and CopyEnded fires. No further tick
            // arrives unless FileCopy is assigned again.
            if (_FileCopy.State != CopyState.Running)
            {
                _Timer.Stop();
                CopyEnded?.Invoke(this, EventArgs.Empty);
            }

            buttonStop.Visibility = _FileCopy.State == CopyState.Running ? Visibility.Visible : Visibility.Collapsed;
        }

        private void UpdateValues()
        {
            UpdateProgressBar();
            DisplayDescription();
            DisplayTimeAndPercentRemaining();
        }

        private void UpdateProgressBar()
        {
            progressBarFileCopy.Value = FileCopy.PercentCopied;
        }

        private void DisplayDescription()
        {
            // The three finished states get fixed text, and Error adds the copy's error message.
            // Any other state describes the copy with its full source path, its size and the
            // destination directory.
            if (FileCopy.State == CopyState.Canceled)
            {
                labelDescription.Content = "Copy was cancelled by user.";
            }
            else if (FileCopy.State == CopyState.Error)
            {
                labelDescription.Content = $"Terminated with error. {FileCopy.ErrorInfo.Message}";
            }
            else if (FileCopy.State == CopyState.Completed)
            {
                labelDescription.Content = "Copy completed.";
            }
            else
            {
                string fileName = FilePath.GetFileName(FileCopy.SourceFilePath);
                string directoryName = FilePath.GetDirectoryName(FileCopy.DestinationFilePath, true);
                string shortFileName = Common.GetShortDisplayFileName(directoryName, 50);

                labelDescription.Content =
                    $"Copying {FileCopy.SourceFilePath} ({GetSize(FileCopy.SourceLength)}) to {directoryName}";
            }
        }

        private long gb = 1024 * 1024 * 1024;
        private long kb = 1024;
        private long mb = 1024 * 1024;

        /// <summary>
        /// Picks the largest unit the size reaches, stepping by 1024. For example, 512 gives "512
        /// bytes", 1536 gives 1536/1024 = "1.5 KB", and 3,221,225,472 gives "3.00 GB". Gigabytes
        /// show two decimals and the other units show one.
        /// </summary>
        public string GetSize(long size)
        {
            if (size < kb)
            {
                return $"{size} bytes";
            }

            if (size < mb)
            {
                return $"{(double)size / kb:F1} KB";
            }

            if (size < gb)
            {
                return $"{(double)size / mb:F1} MB";
            }

            return $"{(double)size / gb:F2} GB";
        }

        private void DisplayTimeAndPercentRemaining()
        {
            TimeSpan timeRemaining = FileCopy.TimeRemaining;
            int percentCopied = FileCopy.PercentCopied;
            var days = string.Empty;

            // Days appear only when at least one full day remains, while hours, minutes and
            // seconds always show two digits. For example, 1 day, 2 h, 5 min and 9 s gives "1 days
            // 02:05:09".
            if (timeRemaining.Days > 0)
            {
                days += $"{timeRemaining.Days} days ";
            }

            days += $"{timeRemaining.Hours:D2}:{timeRemaining.Minutes:D2}:{timeRemaining.Seconds:D2}";

            labelTimeLeft.Content = days;
            labelPercentComplete.Content = $"{percentCopied}%";
        }
    }
}
