namespace Selmerel.IDE
{
    /// <summary>
    /// A singleton controller class that can be used to update progressbar with a message and progress value.
    /// </summary>
    public class ActivityIndicatorController : ICanUpdateProgress
    {
        /// <summary>
        /// Created lazily on the first GetInstance call and reused after that, so every caller
        /// shares one set of subscribers.
        /// </summary>
        private static ActivityIndicatorController _newInstance = null;

        /// <summary>
        /// Occurs when progressbar should be updated with message and progress value.
        /// </summary>
        public event UpdateProgressBarDelegate ProgressUpdated;
        /// <summary>
        /// Occurs when the progress should be hidden.
        /// </summary>
        public event HideProgressBarDelegate HideProgress;

        /// <summary>
        /// Private so the only way to get an instance is GetInstance.
        /// </summary>
        private ActivityIndicatorController()
        {
        }

        #region ICanUpdateProgress Members

        public void UpdateProgress(string message, int progress)
        {
            this.OnUpdateProgress(message, progress);
        }

        protected void OnUpdateProgress(string message, int progress)
        {
            // Handlers run on the caller's thread, and with no subscriber the update is silently
            // dropped.
            this.ProgressUpdated?.Invoke(message, progress);
        }

        public void HideProgressBar(string message)
        {
            this.OnHideProgressBar(message);
        }

        private void OnHideProgressBar(string message)
        {
            // With no subscriber the hide request is silently dropped.
            this.HideProgress?.Invoke(message);
        }
        #endregion


        /// <summary>
        /// The null check and the assignment are not locked, so two threads calling this at once
        /// could each create an instance.
        /// </summary>
        public static ActivityIndicatorController GetInstance()
        {
            _newInstance = _newInstance ?? new ActivityIndicatorController();

            return _newInstance;
        }
    }
}
