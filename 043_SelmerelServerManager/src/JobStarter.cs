/*
 * Routes a document object to the launcher overload that matches its runtime type, and shows an
 * error dialog for any other type; a separate class bundles the settings a job start can carry.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Plain mutable bag of start settings with public fields and no validation, so callers fill in
    /// whichever fields apply.
    /// </summary>
    public class JobStartContext
    {
        #region Variables

        public byte[] ArchiveBytes;
        public ObservedDocument Document;
        public string FilePath;
        public bool IsMonitor;
        public bool IsRegression;
        public bool IsRegressionBaseline;
        public bool IsSynchronousStart;
        public string Name;
        public PushdownOption PushdownOption;
        public RegressionProperties RegressionProperties;
        public RegressionType RegressionType;

        #endregion Variables
    }

    public class JobStarter : IJobStarter
    {
        #region Methods

        public void StartAndMonitorJob(object document, string name, JobOptions options = null)
        {
            // Type tests run in order and the first match wins, so a document matching several
            // branches goes to the earliest one.
            if (document is DataflowDocument dataflowDocument)
            {
                // The options argument is passed on only to the dataflow launcher; the other
                // launchers get no job options.
                TransferStarter.Start(dataflowDocument, name, null, options);
            }
            else if (document is WorkflowDocumentBase workflowDocument)
            {
                TransferStarter.Start(workflowDocument, name, null, null);
            }
            else if (document is UdDocument udDocument)
            {
                TransferStarter.Start(udDocument, name);
            }
            else
            {
                // Unrecognized types are reported to the user, naming the full type, instead of
                // throwing.
                InfoBoxWPF.ShowError(string.Format(Messages.UnexpectedDocumentTypeP0.Text, document.GetType().FullName));
            }
        }

        #endregion Methods
    }
}
