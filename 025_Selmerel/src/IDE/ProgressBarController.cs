namespace Selmerel.IDE
{
    /// <summary>
    /// A singleton controller class that can be used to update progressbar with a message and progress value.
    /// </summary>
    public class ProgressBarController : ICanUpdateProgress
    {
        /// <summary>
        /// Created lazily on the first GetInstance call and shared by every caller afterward.
        /// </summary>
        private static ProgressBarController _newInstance = null;

        /// <summary>
        /// Occurs when progressbar should be updated with message and progress value.
        /// </summary>
        public event UpdateProgressBarDelegate ProgressUpdated;
        /// <summary>
        /// Raised when the progress bar should be hidden. With no subscriber, nothing happens.
        /// </summary>
        public event HideProgressBarDelegate HideProgress;

        private ProgressBarController()
        {
        }

        #region ICanUpdateProgress Members

        public void UpdateProgress(string message, int progress)
        {
            this.OnUpdateProgress(message, progress);
        }

        protected void OnUpdateProgress(string message, int progress)
        {
            // Runs handlers on the caller's thread. An update with no subscriber is dropped.
            this.ProgressUpdated?.Invoke(message, progress);
        }

        public void HideProgressBar(string message)
        {
            this.OnHideProgressBar(message);
        }

        private void OnHideProgressBar(string message)
        {
            this.HideProgress?.Invoke(message);
        }
        #endregion


        public static ProgressBarController GetInstance()
        {
            // Not locked, so concurrent first calls may each create an instance.
            _newInstance = _newInstance ?? new ProgressBarController();

            return _newInstance;
        }
    }
}
