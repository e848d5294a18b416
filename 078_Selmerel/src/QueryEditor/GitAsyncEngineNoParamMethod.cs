/*
 * Runs a parameterless Git action on a thread-pool thread. Any exception from the action is caught
 * there and wrapped in a GitPossibleException, and the progress bar is hidden either way. Back in
 * the awaiting caller, a captured exception is rethrown as a GitException.
 */
using Selmerel.Core.Versioning.Git;
using static Selmerel.Localization.Localizable;
using System;
using System.Threading.Tasks;

namespace Selmerel.QueryEditor
{
    public class GitAsyncEngineNoParamMethod : GitAsyncEngineBase
    {
        public async Task PerformAsync(Action method, string progressMessage)
        {
            GitPossibleException gitPossibleException = await Task.Run(() => this.PerformWithProgress(method));
            if (gitPossibleException.IsException)
            {
                throw new GitException(gitPossibleException.Message, gitPossibleException);
            }
        }

        private GitPossibleException PerformWithProgress(Action method)
        {
            try
            {
                if (method != null)
                {
                    // A null action is skipped, and the call completes as if it had succeeded.
                    method();
                }
            }
            catch (Exception ex)
            {
                return new GitPossibleException(ex);
            }
            finally
            {
                // The finally block hides the bar whether the action returned or threw.
                this.progressBarUpdate.HideProgressBar(Strings.Finished);
            }
            return new GitPossibleException("");
        }
    }
}
