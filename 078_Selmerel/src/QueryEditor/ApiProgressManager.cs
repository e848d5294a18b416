/*
 * Tracks progress for one or more API tasks and shows it either in a cancellable progress dialog
 * or on the shared progress bar. SetProgressParameters stores the current task, the task count and
 * the steps per task. Each Write call turns a step number into a percentage with CalculateProgress
 * and passes the message to the dialog. The cancel button sets Cancelled and cancels the token
 * source that was handed to ShowProgressWindow. Call SetProgressParameters before reporting any
 * steps, so that the step count used in every percentage is set.
 */
using System;
using System.Threading;

using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor.Api_Browser;
using Selmerel.Core;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.QueryEditor
{
    public class ApiProgressManager
    {
        public bool Cancelled { get; set; }
        public bool IsVisible { get; set; }

        private Api_Browser.ApiProgressWPF _apiProgressGroupForm;
        private readonly ProgressBarController progressBarUpdate = ProgressBarController.GetInstance();

        /// <summary>
        /// Zero-based index of the current task. The task label adds one to it, so task 0 is shown
        /// as "Task 1".
        /// </summary>
        private int _taskNumber; //Current Task Number;
        private int _totalTasks; //No. of Task or No of Objects to be Processed
        private int _totalSteps; //No of steps within a single task
        /// <summary>
        /// Task label built by SetProgressParameters. WriteMessage puts it in front of each message
        /// only when _totalTasks is above zero.
        /// </summary>
        private string _progressAppendInfo; //Append to the message progress

        private CancellationTokenSource _cancellationTokenSource;

        public ApiProgressManager()
        {

        }

        /// <summary>
        /// With taskNumber 0 and totalTasks 3 the label reads "Task 1 of 3:". With the default
        /// totalTasks of 0 the label is built but never shown.
        /// </summary>
        public void SetProgressParameters(int taskNumber = 0, int totalTasks = 0, int totalSteps = 5)
        {
            _taskNumber = taskNumber;
            _totalTasks = totalTasks;
            _totalSteps = totalSteps;
            _progressAppendInfo = $"Task {taskNumber + 1} of {totalTasks}:";
        }

        /// <summary>
        /// Closes the dialog once the overall percentage reaches 100, so the last step of the last
        /// task ends the dialog without a separate close call.
        /// </summary>
        public void Write(string message, int stepNo, params object[] args)
        {
            WriteMessage(message, stepNo, args);

            if (CalculateProgress(stepNo) >= 100)
                CloseProgressWindow();
        }

        /// <summary>
        /// Stores the token source, attaches the cancel handler and sets IsVisible before
        /// ShowDialog, so a cancel is handled from the moment the dialog appears.
        /// </summary>
        public void ShowProgressWindow(CancellationTokenSource tokenSource)
        {
            _cancellationTokenSource = tokenSource;
            _apiProgressGroupForm = new ApiProgressWPF();
            _apiProgressGroupForm.CancelButtonClick += _apiProgressGroupForm_CancelButtonClick;
            IsVisible = true;
            _apiProgressGroupForm.ShowDialog();
        }

        /// <summary>
        /// Cancels the token source captured by ShowProgressWindow, which lets the running work see
        /// the cancellation through its token.
        /// </summary>
        private void _apiProgressGroupForm_CancelButtonClick()
        {
            Cancelled = true;
            IsVisible = false;
            _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Detaches the cancel handler before SetDone, so any later cancel click no longer touches
        /// the token source.
        /// </summary>
        public void CloseProgressWindow()
        {
            if (_apiProgressGroupForm != null)
            {
                _apiProgressGroupForm.CancelButtonClick -= _apiProgressGroupForm_CancelButtonClick;
                IsVisible = false;
                _apiProgressGroupForm.SetDone();
            }
            else
                _apiProgressGroupForm = null;
        }

        private void WriteOutput(string message, int percentage)
        {

            // DialogResult is compared with false, so a null result still lets the update through
            // and only an explicit false skips it. Any exception from the dialog update is caught
            // and dropped, so it never reaches the caller.
            if (_apiProgressGroupForm == null || _apiProgressGroupForm.DialogResult == false)
                return;

            try
            {
                _apiProgressGroupForm.SetLoadingText(message, percentage);
            }
            catch (Exception ex)
            {

            }
        }

        public void WriteMessage(string message, int stepNo, params object[] args)
        {
            var output = CalculateProgress(stepNo);
            // string.Format runs only when arguments are given, so a message with no arguments
            // passes through as it is, even if it contains braces.
            var formattedMessage = args.Length > 0 ? string.Format(message, args) : message;
            if (_totalTasks > 0)
                formattedMessage = _progressAppendInfo + " " + formattedMessage;
            WriteOutput(formattedMessage, output);
        }

        /// <summary>
        /// Sends progress to the shared progress bar, not to the dialog. Finished hides the bar. A
        /// state missing from the mapping is ignored, and a mapped state has its step turned into a
        /// percentage.
        /// </summary>
        public void Write(CapiBuilderState state)
        {
            if (state == CapiBuilderState.Finished)
            {
                progressBarUpdate.HideProgressBar(Localizable.Strings.CapiBuilderAIFinished);
                return;
            }
            if(!Api_Browser.CapiBuilderStateMapping.stateMapping.TryGetValue(state, out var progress))
                 return;

            var output = CalculateProgress(progress.Step);
            progressBarUpdate.UpdateProgress(progress.Message, output);
        }

        /// <summary>
        /// For a single task, step 2 of 5 gives (2/5)*100 = 40. For several tasks the earlier tasks
        /// count as completed steps: task 1 of 3 with 5 steps at step 2 gives (2+5)/15*100 = 46.67,
        /// which is truncated to 46.
        /// </summary>
        public int CalculateProgress(int stepNo)
        {
            if (_totalTasks == 0)
                return (int)((stepNo / (float)_totalSteps) * 100);

            return (int)((stepNo + _totalSteps * _taskNumber) / (float)(_totalSteps * _totalTasks) * 100);
        }
    }
}
