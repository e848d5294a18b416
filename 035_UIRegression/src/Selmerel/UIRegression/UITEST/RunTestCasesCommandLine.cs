/*
 * Runs one full regression pass from the command line. It flags the process through an environment
 * variable, then runs setup, the test cases and cleanup in that order. Afterwards it clears the
 * flag and rethrows any stored run failure.
 */
namespace Selmerel.UIRegression.UITEST;

public class RunTestCasesCommandLine
{
    public static void RunUITestToCompareDocumentXml(string lorlaviaExePath, string testDir)
    {
        Environment.SetEnvironmentVariable("LaunchedFromWinAppDriver", "True");
        var runTestCases = new RunTestCases
        {
            LorlaviaExePath = lorlaviaExePath,
            TestDirectory = testDir
        };

        runTestCases.EnvironmentSetup();
        runTestCases.UIAutomationToCompareXmlDocuments();
        runTestCases.EnvironmentCleanup();

        Environment.SetEnvironmentVariable("LaunchedFromWinAppDriver",
            null);

        if (runTestCases.FailureException != null)
        {
            throw runTestCases.FailureException;
        }
    }
}
