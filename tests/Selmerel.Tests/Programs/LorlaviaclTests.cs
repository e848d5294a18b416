using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Tests.Programs;

[TestClass]
public class LorlaviaclTests
{
    // lorlaviacl's Program and its Main are internal; the test starts it as the runtime does.
    internal static (int ExitCode, string Out, string Error) RunLorlaviacl(params string[] args)
    {
        var main = Type.GetType("lorlaviacl.Program, lorlaviacl", true)
            .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
        var output = new StringWriter();
        var error = new StringWriter();
        var oldOut = Console.Out;
        var oldError = Console.Error;
        Console.SetOut(output);
        Console.SetError(error);
        try
        {
            var exitCode = (int)main.Invoke(null, new object[] { args });
            return (exitCode, output.ToString(), error.ToString());
        }
        finally
        {
            Console.SetOut(oldOut);
            Console.SetError(oldError);
        }
    }

    [TestMethod]
    public void QuestionMarkPrintsTheHelp()
    {
        var (_, output, error) = RunLorlaviacl("-?");

        StringAssert.Contains(output, "lorlaviacl [-H <ServerUri>]");
        StringAssert.Contains(output, "-H ServerUri         Server to use for the command.");
        StringAssert.Contains(output, "-L <username::password>");
        StringAssert.Contains(output, "-R filePath          Run the specified dataflow or workflow file.");
        Assert.AreEqual("", error);
    }

    [TestMethod]
    public void ALoginWithoutAnActionIsRefusedBeforeAnyConnection()
    {
        var (exitCode, output, error) = RunLorlaviacl("-L", "admin::secret");

        Assert.AreEqual(-1, exitCode);
        StringAssert.Contains(error, "At least one required argument was not present.");
        StringAssert.Contains(output, "Use the question mark switch to view help.");
    }

    [TestMethod]
    public void UiAutomationWithOneArgumentNamesItsOwnSwitch()
    {
        var (exitCode, _, error) = RunLorlaviacl("-Y", "Lorlavia.exe");

        Assert.AreEqual(-1, exitCode);
        StringAssert.Contains(error, "Command to run UIAutomation: -Y <LorlaviaExePath>::<TestDir>");
    }
}
