/*
 * Runs a UI regression pass over every test-case file in the test directory. EnvironmentSetup must
 * come first: it starts logging, backs up and removes the previous results and comparison file,
 * passes the executable path and test directory into the static ApplicationManager and
 * TestCaseDirectory, and starts WinAppDriver. UIAutomationToCompareXmlDocuments then runs each
 * case and records it. EnvironmentCleanup closes the application, writes the collected results and
 * stops the driver.
 */
using Selmerel.UIRegression.Localization;

namespace Selmerel.UIRegression.UITEST;

internal class RunTestCases
{
    #region Variables
    private TestResultFile RegResultFile = new TestResultFile();
    private int passedCount;
    private int failedCount;

    /// <summary>
    /// Set instead of thrown when the run fails, so cleanup still runs; the caller checks it
    /// afterwards.
    /// </summary>
    public Exception? FailureException { get; private set; }
    public string LorlaviaExePath = string.Empty;
    public string TestDirectory = string.Empty;

    #endregion

    #region Public Methods

    public void EnvironmentSetup()
    {
        Log.InitLogger();
        // The backup is taken before the results file is deleted; otherwise the previous run's
        // results would be lost.
        TestCaseDirectory.BackUpLastTestResult();

        DeleteFileIfExists(TestCaseDirectory.TestResultsFilePath);
        DeleteFileIfExists(XmlComparer.XmlFilePathCurrent);

        ApplicationManager.ApplicationRunning = false;

        ApplicationManager.ExeLocation = LorlaviaExePath;

        TestCaseDirectory.TestDirectory = TestDirectory;

        WinAppDriverManager.StartWinAppDriver();
    }

    public void EnvironmentCleanup()
    {
        // Any failure from killing the application is swallowed so that the results are still
        // written and the driver is stopped.
        try
        {
            ApplicationManager.KillApplication();
        }
        catch 
        {
            
        }
        RegResultFile.WriteTestResults(TestCaseDirectory.TestResultsFilePath);
        WinAppDriverManager.StopWinAppDriver();
    }

    public void UIAutomationToCompareXmlDocuments()
    {
        try
        {
            ExecuteCompareXmlDocuments();
        }
        catch (Exception ex)
        {
            FailureException = ex;
            Log.Error(string.Empty, ex);
        }
    }

    #endregion

    #region private and static Methods

    private void ExecuteCompareXmlDocuments()
    {
        var testcaseFilepaths = TestCaseDirectory.GetFilePathsFromTestDir();
        Log.Info(string.Format(LocMessages.TotalTestcasestorun.Text, testcaseFilepaths.Length), (int)LogVerbosity.Level0);

        if (testcaseFilepaths.Length == 0)
        {
            return;
        }
        for (int i = 0; i < testcaseFilepaths.Length; i++)
        {
            Log.Info(string.Format(LocMessages.Executingtestcase.Text, testcaseFilepaths[i]), (int)LogVerbosity.Level1);
            var testCaseObject = new TestCaseObject(testcaseFilepaths[i]) {TestType = TestType.DocumentDataflowComparison};

            testCaseObject.TestSetup();
            testCaseObject.ExecuteLogEvents();

            // The item data comparison only runs if the case has not already failed while
            // replaying its log events; teardown runs either way.
            if (testCaseObject.TestCaseResult)
            {
                testCaseObject.CompareItemDataXml();
            }

            testCaseObject.TestTeardown();

            Log.Info(string.Format(LocMessages.ResultofTestCase.Text, testcaseFilepaths[i], testCaseObject.TestCaseResult, testCaseObject.ResultType), (int)LogVerbosity.Level1);

            UpateTestResultCount(testCaseObject);
            RegResultFile.AddTestCase(testCaseObject);
            // i + 1 is the number of cases run so far, counting the current one.
            Log.Info(string.Format(LocMessages.CurrentExecutionStatus.Text, testcaseFilepaths.Length, i + 1, passedCount, failedCount), (int)LogVerbosity.Level0);
        }
    }

    private void UpateTestResultCount(TestCaseObject testCaseObject)
    {
        if (testCaseObject == null) return;
        if (testCaseObject.TestCaseResult)
        {
            passedCount++;
        }
        else
        {
            failedCount++;
        }
    }

    public static void DeleteFileIfExists(string filePath)
    {
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    #endregion
}
