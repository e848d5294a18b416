using System.Xml;
using Selmerel.UIRegression.AppiumCores;
using Selmerel.UIRegression.Localization;
using Selmerel.UIRegression.UIOperations;

namespace Selmerel.UIRegression.UITEST
{
    /// <summary>
    /// One recorded test case file (.Df, .Wf, .Wfs): the dataflow it was recorded on, with the
    /// recorded events appended under its root. The events are replayed in the designer, the
    /// resulting dataflow is saved as XML and compared with the file. The first failure decides the
    /// result type and the case stays failed.
    /// </summary>
    internal class TestCaseObject
    {
        private readonly ControlOperations _controlOperations = new ControlOperations();
        private LogEventsList _logEventsList;

        public TestCaseObject(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
        public TestType TestType { get; set; }
        public bool TestCaseResult { get; private set; } = true;
        /// <summary>
        /// Why the case failed; empty while it passes.
        /// </summary>
        public string ResultType { get; private set; } = string.Empty;
        public string ErrorTrace { get; private set; }
        public DateTime StartTime { get; private set; }
        public TimeSpan Duration { get; private set; }

        /// <summary>
        /// Launches the application for the first case of a run, reads the recorded events and
        /// opens a new document of the file's type. A launch failure is thrown and ends the run.
        /// </summary>
        public void TestSetup()
        {
            StartTime = DateTime.Now;
            if (!ApplicationManager.ApplicationRunning)
            {
                // The constructor sets the launch settings that LaunchApplication reads.
                _ = new ApplicationManager();
                ApplicationManager.LaunchApplication();
                ApplicationManager.ApplicationRunning = true;
            }

            try
            {
                _logEventsList = ReadLogEventsList();
            }
            catch (Exception ex)
            {
                SetFailure(LocMessages.Testcasefailedduetoinvalidlogfile.Text, ex.Message + "\n" + ex.StackTrace);
                return;
            }

            try
            {
                _controlOperations.OpenDocument(FilePath);
            }
            catch (Exception ex)
            {
                SetUiFailure(ex);
            }
        }

        public void ExecuteLogEvents()
        {
            if (!TestCaseResult) return;
            try
            {
                foreach (var logEvent in _logEventsList.logEvents)
                {
                    logEvent.ExecuteLogEvent();
                }
            }
            catch (Exception ex)
            {
                SetUiFailure(ex);
            }
        }

        /// <summary>
        /// Saves the document's dataflow through the toolbar to the fixed temp file and compares it
        /// with the test case file; the temp file is removed afterwards.
        /// </summary>
        public void CompareItemDataXml()
        {
            try
            {
                _controlOperations.Click(Control.TopToolbarSaveDocumentDataflowXmlBtn);

                // The designer writes the file after the click returns.
                var waitUntil = DateTime.Now + AppiumCore.DefaultFindElementTimeout;
                while (!File.Exists(XmlComparer.XmlFilePathCurrent) && DateTime.Now < waitUntil)
                {
                    Thread.Sleep(250);
                }

                var xmlComparer = new XmlComparer(FilePath);
                xmlComparer.BuildComparer();
                if (xmlComparer.GetDifferencesCount() > 0)
                {
                    SetFailure(LocMessages.Testcasefailedduetodifferentdocumentdataflow.Text, xmlComparer.GetXmlDifferences());
                }
            }
            catch (Exception ex)
            {
                SetUiFailure(ex);
            }
            finally
            {
                RunTestCases.DeleteFileIfExists(XmlComparer.XmlFilePathCurrent);
            }
        }

        /// <summary>
        /// After a UI failure the designer's state is unknown: a screenshot is saved in the results
        /// folder and the application is restarted for the next case.
        /// </summary>
        public void TestTeardown()
        {
            if (ResultType == LocMessages.TestcasefailedduetoUiException.Text)
            {
                ApplicationManager.TakeScreenshot(Path.Join(TestCaseDirectory.ResultsDir, Path.GetFileNameWithoutExtension(FilePath) + ".png"));
                ApplicationManager.RestartApplication();
            }
            Duration = DateTime.Now - StartTime;
        }

        private LogEventsList ReadLogEventsList()
        {
            var doc = new XmlDocument();
            doc.Load(FilePath);
            var logEventsNode = doc.SelectSingleNode("//LogEventsList");
            var logEventsList = logEventsNode == null ? null : LogEventsList.DeserializeFromXmlNode(logEventsNode);
            if (logEventsList == null || logEventsList.IsEmpty())
            {
                throw new Exception(LocMessages.ExceptionMessageXmlLogFileIsNotValid.Text);
            }
            return logEventsList;
        }

        private void SetUiFailure(Exception ex)
        {
            Log.Error(LocMessages.TestcasefailedduetoUiException.Text, ex, (int)LogVerbosity.Level1);
            SetFailure(LocMessages.TestcasefailedduetoUiException.Text, ex.Message + "\n" + ex.StackTrace);
        }

        private void SetFailure(string resultType, string errorTrace)
        {
            if (!TestCaseResult) return;
            TestCaseResult = false;
            ResultType = resultType;
            ErrorTrace = errorTrace;
        }
    }
}
