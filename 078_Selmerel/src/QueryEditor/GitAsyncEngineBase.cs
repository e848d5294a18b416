/*
 * Base class for Git work that runs in the background and reports progress. Creating an instance
 * shows the IDE progress bar. UpdateProgressBar then turns a processed and total count into a
 * formatted message and a whole percentage, and sends both to the shared progress bar controller.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using System;

namespace Selmerel.QueryEditor
{
    public abstract class GitAsyncEngineBase
    {
        public ProgressBarController progressBarUpdate = ProgressBarController.GetInstance();

        protected GitAsyncEngineBase() 
        { 
            IdeManager.Instance.Form.ShowProgressBar();
        }

        public void UpdateProgressBar(string progressMessage, int processedObjects, int totalObjects)
        {
            string progressText = GetProgressMessage(progressMessage, processedObjects, totalObjects);
            int percentageCompleted = Convert.ToInt32(GetPercentageCompleted(processedObjects, totalObjects));
            progressBarUpdate.UpdateProgress(progressText, percentageCompleted);
        }

        private string GetProgressMessage(string progressMessage, int processedObjects, int totalObjects)
        {
            // The format string gets the rounded percentage as {0}, the processed count as {1} and
            // the total as {2}.
            return string.Format(progressMessage, GetPercentageCompleted(processedObjects, totalObjects), processedObjects, totalObjects);
        }

        private decimal GetPercentageCompleted(int processedObjects, int totalObjects)
        {
            // A total of zero counts as 1, so 0 of 0 gives 0% instead of dividing by zero.
            totalObjects = totalObjects == 0 ? 1 : totalObjects;

            // decimal.Round with no mode rounds half to even: 1 of 8 gives 12.5, which becomes 12,
            // and 2 of 3 gives 66.67, which becomes 67.
            return decimal.Round((decimal)processedObjects / totalObjects * 100, 0);
        }
    }
}
