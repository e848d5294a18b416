/*
 * Runs the UI regression tests for CurrentItemPath by calling RunTestCasesCommandLine with the
 * path of Lorlavia.exe. The tests run on a separate thread while console output is captured in a
 * log file in a fixed temp folder. Perform blocks until that thread finishes.
 */
using System;
using System.Threading;
using Selmerel.Localization;
using Selmerel.UIRegression.UITEST;
using Selmerel.WindowsControls;
using System.IO;

namespace Selmerel.TransferControls
{
    internal abstract class ProjectExplorerCommandRunUITestBase : ProjectExplorerCommandBase
    {
        protected string CurrentItemPath { get; set; }

        protected override void Perform()
        {
            RunTestUsingCommandLine();
        }

        private void RunTestUsingCommandLine()
        {
            // Built from the process's current working directory, so the executable is found only
            // if the process was started there.
            string lorlaviaExePath = Path.Combine(Directory.GetCurrentDirectory(), "Lorlavia.exe");
            string testDir = CurrentItemPath;

            var location = @"C://temp//";
            var fullpath = "UiAutomationconsolelog.txt";

            // CreateDirectory does nothing when the folder already exists, so repeated runs reuse
            // it.
            Directory.CreateDirectory(location);

            // StreamWriter with a path overwrites any earlier log, so only the latest run's output
            // is kept.
            using (var writer = new StreamWriter(System.IO.Path.Join(location, fullpath)))
            {
                // Console output is redirected to the log for the whole process while the tests
                // run and is restored afterwards.
                var originalOut = Console.Out;
                Console.SetOut(writer);
                // Exceptions from the test run are caught and shown inside the worker thread, so
                // none reach Join or this method.
                var thread = new Thread(() =>
                {
                    try
                    {
                        RunTestCasesCommandLine.RunUITestToCompareDocumentXml(lorlaviaExePath, testDir);
                    }
                    catch (Exception ex)
                    {

                        InfoBoxWPF.ShowError(ex);
                    }
                });
                thread.Start();
                // Join blocks until the tests finish, so the console is not restored early.
                thread.Join();
                Console.SetOut(originalOut);
                writer.Flush();
                writer.Close();
            }
        }
    }
}
